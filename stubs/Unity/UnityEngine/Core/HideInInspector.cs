// Stand-in for UnityEngine.HideInInspector (Unity engine): hides a field in the editor; no effect here.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {

    }
}
