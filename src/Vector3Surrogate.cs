/*
 * Surrogate for .NET formatter serialization that stores a Vector3 as three named floats, x, y and
 * z, and rebuilds it from them.
 */
using System.Runtime.Serialization;
using UnityEngine;

sealed class Vector3Surrogate : ISerializationSurrogate
{
    // Method called to serialize a Vector3 object
    public void GetObjectData(System.Object obj,
                                        SerializationInfo info, StreamingContext context)
    {

        Vector3 v3 = (Vector3)obj;
        info.AddValue("x", v3.x);
        info.AddValue("y", v3.y);
        info.AddValue("z", v3.z);
    }

    // Method called to deserialize a Vector3 object
    public System.Object SetObjectData(System.Object obj,
       SerializationInfo info, StreamingContext context,
       ISurrogateSelector selector)
    {

        // Vector3 is a struct, so obj is unboxed into a copy; the filled copy must be returned,
        // because changing v3 leaves obj as it was.
        Vector3 v3 = (Vector3)obj;
        v3.x = (float)info.GetValue("x", typeof(float));
        v3.y = (float)info.GetValue("y", typeof(float));
        v3.z = (float)info.GetValue("z", typeof(float));
        return v3;
    }
}
