// Stand-in for UnityEngine.LineRenderer (Unity engine): holds the line's points, width and colors (nothing is drawn).
using System;

namespace UnityEngine
{
    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                var p = new Vector3[Math.Max(0, value)];
                Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length));
                m_Positions = p;
            }
        }

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException("index");
            var p = (Vector3[])m_Positions.Clone();
            p[index] = position;
            m_Positions = p;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length) throw new ArgumentOutOfRangeException("index");
            return m_Positions[index];
        }

        public void SetPositions(Vector3[] positions)
        {
            var p = (Vector3[])m_Positions.Clone();
            Array.Copy(positions, p, Math.Min(p.Length, positions.Length));
            m_Positions = p;
        }

        public int GetPositions(Vector3[] positions)
        {
            int n = Math.Min(positions.Length, m_Positions.Length);
            Array.Copy(m_Positions, positions, n);
            return n;
        }

        /// <summary>
        /// The points are taken as local and moved by the transform, whereas Unity's default
        /// useWorldSpace takes them as world positions; the line's width is also left out of the
        /// box here.
        /// </summary>
        internal override Bounds LocalBounds()
        {
            if (m_Positions.Length == 0) return new Bounds();
            var b = new Bounds(m_Positions[0], Vector3.zero);
            foreach (Vector3 p in m_Positions) b.Encapsulate(p);
            return b;
        }
    }
}
