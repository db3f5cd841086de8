// Stand-in for UnityEngine.SerializeField (Unity engine): marks a private field as kept by the engine's serializer (copies, JsonUtility).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {

    }
}
