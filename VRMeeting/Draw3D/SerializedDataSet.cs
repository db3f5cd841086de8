/*
 * Wraps the list of serialized lines in one object, so the whole set reads and writes as a single
 * JSON value.
 */
using System;
using System.Collections.Generic;

namespace Draw3D
{
    /// <summary>
    /// All the lines of a room as the web service hands them to a client joining (JSON).
    /// </summary>
    [Serializable]
    public class SerializedDataSet
    {
        public List<SerializedData> serializedData = new List<SerializedData>();
    }
}
