/*
 * Converts objects of type T to and from bytes with BinaryFormatter. Both directions build a fresh
 * formatter and register surrogates for Vector3 and Quaternion through AddSurrogateSelector.
 * Reading also installs MessageBinder, which limits the types a stream may name. Null or empty
 * input maps to an empty array or default(T), and a SerializationException is logged and mapped
 * the same way.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

namespace CommonComponent
{
  /// <summary>
  /// serialization helper
  /// </summary>
  public static class SerializationHelper<T>
  {
    /// <summary>
    /// add surrogate selector
    /// </summary>
    /// <param name="formatter">formatter</param>
    private static void AddSurrogateSelector(BinaryFormatter formatter)
    {
      // A new selector is built on each call, so formatters share no state, and
      // StreamingContextStates.All makes the surrogates apply in every streaming context.
      SurrogateSelector surrogateSelector = new SurrogateSelector();
      SerializationSurrogate vector3SS = new SerializationSurrogate(typeof(Vector3));
      SerializationSurrogate quaternionSS = new SerializationSurrogate(typeof(Quaternion));
      surrogateSelector.AddSurrogate(typeof(Vector3), new StreamingContext(StreamingContextStates.All), vector3SS);
      surrogateSelector.AddSurrogate(typeof(Quaternion), new StreamingContext(StreamingContextStates.All), quaternionSS);
      formatter.SurrogateSelector = surrogateSelector;
    }

    /// <summary>
    /// binder letting only the types messages are made of be read: the program's own, Vector3 and Quaternion
    /// </summary>
    private class MessageBinder : SerializationBinder
    {
      public override Type BindToType(string assemblyName, string typeName)
      {
        // Keeps only the simple assembly name, e.g. "Asm, Version=..., Culture=neutral" becomes
        // "Asm", so matching ignores version and culture.
        string name = assemblyName.Split(',')[0];
        // Any type from this helper's own assembly is accepted by its full name, but from other
        // assemblies only Vector3 and Quaternion pass; a name the own assembly does not contain
        // also yields null.
        Type type = name == typeof(MessageBinder).Assembly.GetName().Name ? typeof(MessageBinder).Assembly.GetType(typeName)
          : name == typeof(Vector3).Assembly.GetName().Name && typeName == typeof(Vector3).FullName ? typeof(Vector3)
          : name == typeof(Quaternion).Assembly.GetName().Name && typeName == typeof(Quaternion).FullName ? typeof(Quaternion) : null;
        if (type == null)
        {
          throw new SerializationException("Type not allowed in a message: " + typeName + ", " + assemblyName);
        }
        return type;
      }
    }

    /// <summary>
    /// serialize
    /// </summary>
    /// <param name="data">data</param>
    public static byte[] SerializeToBytes(T data)
    {
      // A null object becomes an empty array, which DeserializeFromBytes turns back into
      // default(T).
      if (data == null)
      {
        return new byte[0];
      }
      MemoryStream ms = new MemoryStream();
      try
      {
        BinaryFormatter formatter = new BinaryFormatter();
        AddSurrogateSelector(formatter); // add SerializationSurrogate for Vector3 and Quaternion
        formatter.Serialize(ms, data);
        return ms.GetBuffer();
      }
      catch (SerializationException e)
      {
        // Only SerializationException is caught here; other exceptions thrown by Serialize reach
        // the caller.
        UnityEngine.Debug.LogWarning("[SerializationHelper] SerializationException: " + e.Message);
        return new byte[0];
      }
      finally
      {
        ms.Close();
      }
    }

    /// <summary>
    /// deserialize from data bytes
    /// </summary>
    /// <param name="binData">binary data</param>
    public static T DeserializeFromBytes(byte[] binData)
    {
      if (binData == null)
      {
        return default(T);
      }
      else if (binData.Length == 0)
      {
        return default(T);
      }
      else // deserialize data
      {
        MemoryStream ms = new MemoryStream(binData);
        try
        {
          BinaryFormatter formatter = new BinaryFormatter();
          AddSurrogateSelector(formatter); // add SerializationSurrogate for Vector3 and Quaternion
          // The binder is set only when reading, so writing accepts any serializable type, but
          // reading it back fails unless each type passes MessageBinder.
          formatter.Binder = new MessageBinder();
          return (T)formatter.Deserialize(ms);
        }
        catch (SerializationException e)
        {
          // A type rejected by MessageBinder also ends here, so callers get default(T) and cannot
          // tell it apart from empty input.
          UnityEngine.Debug.LogWarning("[SerializationHelper] SerializationException: " + e.Message);
          return default(T);
        }
        finally
        {
          ms.Close();
        }
      }
    }
  }
}
