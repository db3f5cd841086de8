/*
 * Keeps lines in a dictionary keyed by line id, gives each a LineRenderer on a child object, and
 * destroys that object on delete. Local strokes start in Create3DLine; received ones enter through
 * CopyLine or AddToLine. Serialize sends a whole line, while SerializePartial sends only the
 * points added since the last send, both tracked through the line's sentPointCount. The
 * Deserialize methods turn JSON back into data objects and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// The lines a drawing device shows: each kept by id with a line renderer under this object; turns lines into the
    /// JSON the others and the web service get (whole, or the points added since the last partial update) and back.
    /// </summary>
    public class PDSDrawLinesHelper : MonoBehaviour
    {
        [SerializeField] private float lineWidth = 0.005f;
        private readonly Dictionary<string, Draw3DLine> lines = new Dictionary<string, Draw3DLine>();

        // The lines kept now
        protected ICollection<Draw3DLine> Lines
        {
            get { return lines.Values; }
        }

        public Draw3DLine Create3DLine(Color color)
        {
            Draw3DLine line = new Draw3DLine();
            // The N format gives 32 hex digits without hyphens.
            line.lineId = Guid.NewGuid().ToString("N");
            line.color = color;
            AddLine(line, true);
            return line;
        }

        public void AddLine(Draw3DLine line, bool createRenderer)
        {
            // With createRenderer true a fresh renderer is always built; otherwise one is built
            // only when the line has none. The width is fixed from lineWidth at this point.
            if (createRenderer || line.lineRenderer == null)
            {
                GameObject go = new GameObject("Line_" + line.lineId);
                go.transform.SetParent(transform, false);
                line.lineRenderer = go.AddComponent<LineRenderer>();
                line.lineRenderer.startWidth = lineWidth;
                line.lineRenderer.endWidth = lineWidth;
            }
            // A line whose id is already kept replaces the earlier entry.
            lines[line.lineId] = line;
            line.Refresh();
        }

        public Draw3DLine GetLine(string lineId)
        {
            Draw3DLine line;
            // The null check matters because a dictionary lookup with a null key throws.
            return lineId != null && lines.TryGetValue(lineId, out line) ? line : null;
        }

        // The first line (not being deleted) within radius of the point
        public Draw3DLine GetLineNear(Vector3 point, float radius)
        {
            foreach (Draw3DLine line in lines.Values)
            {
                if (!line.IsDeleting && line.IsNear(point, radius))
                {
                    return line;
                }
            }
            return null;
        }

        public Draw3DLine CopyLine(Draw3DLine line, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            Draw3DLine copied = new Draw3DLine();
            copied.lineId = line.lineId;
            // MergeTo copies the points into a new list, so the copy never shares the source's
            // list.
            line.MergeTo(copied, simplifiedTolerence, smoothPointSegmentLength);
            AddLine(copied, true);
            return copied;
        }

        public Draw3DLine AddToLine(Draw3DLine line, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            Draw3DLine started = new Draw3DLine();
            started.lineId = line.lineId;
            // Added before AddTo, so the renderer exists when AddTo refreshes it.
            AddLine(started, true);
            line.AddTo(started, simplifiedTolerence, smoothPointSegmentLength);
            return started;
        }

        public void DeleteLine(string lineId)
        {
            Draw3DLine line = GetLine(lineId);
            if (line == null)
            {
                return;
            }
            lines.Remove(lineId);
            if (line.lineRenderer != null)
            {
                Destroy(line.lineRenderer.gameObject);
                // Clearing the reference turns later Refresh calls on this line into no-ops.
                line.lineRenderer = null;
            }
        }

        // Removes every line; the one being drawn (if any) keeps its renderer to be added back
        public void ClearAllLines(Draw3DLine exceptLine)
        {
            // Iterates over a copy, because removing from the dictionary while enumerating it
            // throws.
            foreach (Draw3DLine line in new List<Draw3DLine>(lines.Values))
            {
                if (line == exceptLine)
                {
                    lines.Remove(line.lineId);
                }
                else
                {
                    DeleteLine(line.lineId);
                }
            }
        }

        public void UpdateLineTime(string lineId, ulong utcTime)
        {
            Draw3DLine line = GetLine(lineId);
            if (line != null)
            {
                line.utcTime = utcTime;
            }
        }

        public void ActivateAllLines()
        {
            foreach (Draw3DLine line in lines.Values)
            {
                // Clearing IsDeleting also reactivates each line's renderer object.
                line.IsDeleting = false;
            }
        }

        public string Serialize(Draw3DLine line)
        {
            line.sentPointCount = line.points.Count;
            return JsonUtility.ToJson(new SerializedData(line, 0));
        }

        public string SerializePartial(Draw3DLine line)
        {
            // Example: after Serialize of a 10-point line, sentPointCount is 10. Five more points
            // then make SerializePartial pass 10 and set the count to 15, and calling it again
            // with no new points passes 15.
            SerializedData data = new SerializedData(line, line.sentPointCount);
            line.sentPointCount = line.points.Count;
            return JsonUtility.ToJson(data);
        }

        public SerializedData DeserializeLine(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                SerializedData data = JsonUtility.FromJson<SerializedData>(json);
                // Data without a line id counts as invalid.
                return data != null && !string.IsNullOrEmpty(data.lineId) ? data : null;
            }
            catch (Exception e)
            {
                Debug.LogError("[PDSDrawLinesHelper][DeserializeLine] " + e.Message);
                return null;
            }
        }

        public SerializedDataSet Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            try
            {
                return JsonUtility.FromJson<SerializedDataSet>(json);
            }
            catch (Exception e)
            {
                Debug.LogError("[PDSDrawLinesHelper][Deserialize] " + e.Message);
                return null;
            }
        }
    }
}
