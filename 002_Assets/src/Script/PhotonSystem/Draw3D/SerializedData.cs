using System;
using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// A line as it travels to the others and to the web service (JSON): the whole line, or the points added since
    /// the last partial update.
    /// </summary>
    [Serializable]
    public class SerializedData
    {
        public string lineId;
        public LineType type;
        public Color color;
        public Vector3[] points = new Vector3[0];
        public ulong utcTime;

        public SerializedData()
        {
        }

        public SerializedData(Draw3DLine line, int fromPoint)
        {
            lineId = line.lineId;
            type = line.Type;
            color = line.color;
            utcTime = line.utcTime;
            int count = Math.Max(0, line.points.Count - fromPoint);
            points = line.points.GetRange(Math.Min(fromPoint, line.points.Count), count).ToArray();
        }

        public Draw3DLine SerializedLine()
        {
            Draw3DLine line = new Draw3DLine();
            line.lineId = lineId;
            line.Type = type;
            line.color = color;
            line.utcTime = utcTime;
            line.points = new List<Vector3>(points ?? new Vector3[0]);
            return line;
        }
    }
}
