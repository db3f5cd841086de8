/*
 * Holds one stroke's points and colour, and after every change mirrors them into its LineRenderer
 * if one is attached. Points arrive one at a time through AddPoint, are replaced wholesale by
 * MergeTo, or are extended by AddTo from another received line. OnLineCreated then thins them with
 * an iterative Douglas-Peucker pass. IsNear finds the line under an eraser: it first rejects
 * points outside a cached, padded bounding box, then measures the distance to each segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Draw3D
{
    /// <summary>
    /// One stroke drawn in space: its id, type, colour and points (world space), the server time it was saved at, and
    /// the renderer showing it once a lines helper keeps it. Points are thinned (Douglas-Peucker, simplified tolerance)
    /// when the stroke ends.
    /// </summary>
    [Serializable]
    public class Draw3DLine
    {
        public string lineId;
        [SerializeField] private LineType type = Draw3DTypes.LINE_TYPE_DRAW;
        public Color color = Color.white;
        public List<Vector3> points = new List<Vector3>();
        public ulong utcTime;

        // How many points have gone to the others in partial updates
        [NonSerialized] public int sentPointCount;
        [NonSerialized] public LineRenderer lineRenderer;
        [NonSerialized] private bool isDeleting;
        /// <summary>
        /// Valid only while hasBoundingBox is true; every change to points clears that flag, and
        /// IsNear rebuilds the box on its next call.
        /// </summary>
        [NonSerialized] private Bounds boundingBox;
        [NonSerialized] private bool hasBoundingBox;

        public LineType Type
        {
            get { return type; }
            set { type = value; }
        }

        // A line being deleted is hidden until the deletion is confirmed (or put back if it fails)
        public bool IsDeleting
        {
            get { return isDeleting; }
            set
            {
                isDeleting = value;
                if (lineRenderer != null)
                {
                    lineRenderer.gameObject.SetActive(!isDeleting);
                }
            }
        }

        public void AddPoint(Vector3 point, bool isDrawing, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            points.Add(point);
            hasBoundingBox = false;
            Refresh();
        }

        public void OnLineCreated(bool isLocal, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            points = Simplify(points, simplifiedTolerence);
            Refresh();
        }

        public void AddBoundingBox()
        {
            if (points.Count == 0)
            {
                hasBoundingBox = false;
                return;
            }
            // Starting from a zero-size box at the first point lets Encapsulate grow it to exactly
            // the points' extent; a default box would also take in the origin.
            boundingBox = new Bounds(points[0], Vector3.zero);
            foreach (Vector3 p in points)
            {
                boundingBox.Encapsulate(p);
            }
            hasBoundingBox = true;
        }

        public void OnDeletingFailed(string error)
        {
            Debug.LogError("[Draw3DLine][OnDeletingFailed] line:" + lineId + " error:" + error);
            IsDeleting = false;
        }

        // This line is a later part of target (a partial update): its points follow target's
        public void AddTo(Draw3DLine target, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            target.color = color;
            target.Type = Type;
            // Points are appended after target's own, so partial updates must arrive in order;
            // unlike MergeTo, this does not copy utcTime.
            target.points.AddRange(points);
            target.hasBoundingBox = false;
            target.Refresh();
        }

        // This line is the saved whole of target: it replaces what target has so far
        public void MergeTo(Draw3DLine target, float simplifiedTolerence, float smoothPointSegmentLength)
        {
            target.color = color;
            target.Type = Type;
            target.utcTime = utcTime;
            // An update with no points keeps target's points and takes only its colour, type and
            // time.
            if (points.Count > 0)
            {
                target.points = new List<Vector3>(points);
                target.hasBoundingBox = false;
            }
            target.Refresh();
        }

        // Whether a point is within radius of the stroke
        public bool IsNear(Vector3 point, float radius)
        {
            if (!hasBoundingBox)
            {
                AddBoundingBox();
            }
            if (!hasBoundingBox)
            {
                return false;
            }
            // Bounds.Expand grows the size, so radius * 2 moves each face out by radius: a box
            // from x 0 to 1 with radius 0.03 becomes x -0.03 to 1.03.
            Bounds grown = boundingBox;
            grown.Expand(radius * 2f);
            if (!grown.Contains(point))
            {
                return false;
            }
            // A single point has no segment, so the check falls back to the distance from that
            // point; comparing squared lengths avoids a square root.
            if (points.Count == 1)
            {
                return (points[0] - point).sqrMagnitude <= radius * radius;
            }
            for (int i = 1; i < points.Count; ++i)
            {
                if (DistanceToSegment(point, points[i - 1], points[i]) <= radius)
                {
                    return true;
                }
            }
            return false;
        }

        public void Refresh()
        {
            if (lineRenderer == null)
            {
                return;
            }
            lineRenderer.startColor = color;
            lineRenderer.endColor = color;
            lineRenderer.positionCount = points.Count;
            lineRenderer.SetPositions(points.ToArray());
        }

        private static float DistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float lengthSq = ab.sqrMagnitude;
            // t is where p projects onto ab, as a fraction of its length, clamped to the segment.
            // For a (0,0,0), b (1,0,0) and p (0.5,1,0) it gives t 0.5 and distance 1; p (2,0,0)
            // clamps to t 1, distance 1. A zero-length segment measures from a.
            float t = lengthSq <= 0f ? 0f : Mathf.Clamp01(Vector3.Dot(p - a, ab) / lengthSq);
            return (p - (a + ab * t)).magnitude;
        }

        private static List<Vector3> Simplify(List<Vector3> input, float tolerance)
        {
            // Two points cannot be thinned, and a tolerance of zero or less keeps every point;
            // either way a copy is returned.
            if (input.Count < 3 || tolerance <= 0f)
            {
                return new List<Vector3>(input);
            }
            bool[] keep = new bool[input.Count];
            keep[0] = true;
            keep[input.Count - 1] = true;
            Stack<KeyValuePair<int, int>> ranges = new Stack<KeyValuePair<int, int>>();
            ranges.Push(new KeyValuePair<int, int>(0, input.Count - 1));
            while (ranges.Count > 0)
            {
                KeyValuePair<int, int> range = ranges.Pop();
                float farthest = 0f;
                int index = -1;
                for (int i = range.Key + 1; i < range.Value; ++i)
                {
                    float d = DistanceToSegment(input[i], input[range.Key], input[range.Value]);
                    if (d > farthest)
                    {
                        farthest = d;
                        index = i;
                    }
                }
                // A point is kept only when it is strictly farther than tolerance from the chord.
                // Index stays -1 when the range has no inner points or all of them lie on the
                // chord. Example: (0,0,0), (0.5,0.005,0), (1,0,0) with tolerance 0.01 drops the
                // middle point, since 0.005 is not above 0.01.
                if (index >= 0 && farthest > tolerance)
                {
                    keep[index] = true;
                    ranges.Push(new KeyValuePair<int, int>(range.Key, index));
                    ranges.Push(new KeyValuePair<int, int>(index, range.Value));
                }
            }
            List<Vector3> output = new List<Vector3>();
            for (int i = 0; i < input.Count; ++i)
            {
                if (keep[i])
                {
                    output.Add(input[i]);
                }
            }
            return output;
        }
    }
}
