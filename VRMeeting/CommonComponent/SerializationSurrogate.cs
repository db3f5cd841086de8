/*
 * Writes a Vector3 or Quaternion as the named floats x, y, z and, for Quaternion only, w, and
 * rebuilds the struct from those same names. Each instance handles the single type given to its
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// serialization surrogate
  /// </summary>
  public class SerializationSurrogate : ISerializationSurrogate
  {
    /// <summary>
    /// Chooses the branch in both methods. For any other type, GetObjectData writes nothing and
    /// SetObjectData returns obj unchanged.
    /// </summary>
    private Type type;
    public SerializationSurrogate(Type type)
    {
      this.type = type;
    }
    public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
    {
      if (type == typeof(Vector3))
      {
        Vector3 v = (Vector3)obj;
        info.AddValue("x", v.x);
        info.AddValue("y", v.y);
        info.AddValue("z", v.z);
      }
      else if (type == typeof(Quaternion))
      {
        Quaternion q = (Quaternion)obj;
        info.AddValue("x", q.x);
        info.AddValue("y", q.y);
        info.AddValue("z", q.z);
        info.AddValue("w", q.w);
      }
    }
    public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
    {
      if (type == typeof(Vector3))
      {
        // obj holds a boxed struct, so v is a copy; it is edited, then assigned back to obj and
        // returned, because changing v alone would leave the boxed object untouched.
        Vector3 v = (Vector3)obj;
        v.x = (float)info.GetValue("x", typeof(float));
        v.y = (float)info.GetValue("y", typeof(float));
        v.z = (float)info.GetValue("z", typeof(float));
        obj = v;
      }
      else if (type == typeof(Quaternion))
      {
        Quaternion q = (Quaternion)obj;
        q.x = (float)info.GetValue("x", typeof(float));
        q.y = (float)info.GetValue("y", typeof(float));
        q.z = (float)info.GetValue("z", typeof(float));
        q.w = (float)info.GetValue("w", typeof(float));
        obj = q;
      }
      return obj;
    }
  }
}
