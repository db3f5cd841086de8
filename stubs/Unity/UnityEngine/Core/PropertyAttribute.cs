// Stand-in for UnityEngine.PropertyAttribute (Unity engine): the base of editor display attributes; no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {

    }
}
