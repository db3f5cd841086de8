/*
 * Flat, serializable copy of a drawn line for sending. The constructor copies a line's fields and
 * its points from a start index on. SerializedLine builds a line back, as a WhiteboardLine when
 * the type says so.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// A line as it travels to the others and to the web service (JSON): the whole line, or the points added since
    /// the last partial update (a whiteboard line with its board).
    /// </summary>
    [Serializable]
    public class SerializedData
    {
        public string lineId;
        public LineType type;
        public Color color;
        public Vector3[] points = new Vector3[0];
        public ulong utcTime;
        // The whiteboard a whiteboard line is on
        public long boardId = WhiteboardLine.InvalidId;

        public SerializedData()
        {
        }

        public SerializedData(Draw3DLine line, int fromPoint)
        {
            lineId = line.lineId;
            type = line.Type;
            color = line.color;
            utcTime = line.utcTime;
            // Only a WhiteboardLine carries a board; other lines keep boardId at InvalidId.
            WhiteboardLine whiteboardLine = line as WhiteboardLine;
            if (whiteboardLine != null)
            {
                boardId = whiteboardLine.boardId;
            }
            // Both values are clamped so that a start past the end gives no points: with 5 points
            // and fromPoint 7, count is 0 and the range starts at 5.
            int count = Math.Max(0, line.points.Count - fromPoint);
            points = line.points.GetRange(Math.Min(fromPoint, line.points.Count), count).ToArray();
        }

        public Draw3DLine SerializedLine()
        {
            Draw3DLine line = type == LineType.WhiteboardLine ? new WhiteboardLine { boardId = boardId } : new Draw3DLine();
            line.lineId = lineId;
            line.Type = type;
            line.color = color;
            line.utcTime = utcTime;
            // A null points array becomes an empty list.
            line.points = new List<Vector3>(points ?? new Vector3[0]);
            return line;
        }
    }
}
