// Stand-in for UnityEngine.UI.GridLayoutGroup (Unity UI): children in cells of one size; preferred size from the
// cell count along the constrained axis.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        private int m_ConstraintCount = 2;

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; } = Constraint.Flexible;
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }

        protected override float PreferredSize(int axis)
        {
            int n = rectChildren.Count;
            int columns, rows;
            if (constraint == Constraint.FixedColumnCount)
            {
                // Unity uses constraintCount columns even with fewer children: 2 children at a
                // count of 3 give 3 columns there and 2 here.
                columns = Mathf.Min(constraintCount, Mathf.Max(1, n));
                rows = Mathf.CeilToInt(n / (float)constraintCount);
            }
            else if (constraint == Constraint.FixedRowCount)
            {
                rows = Mathf.Min(constraintCount, Mathf.Max(1, n));
                columns = Mathf.CeilToInt(n / (float)constraintCount);
            }
            else
            {
                // Unity works out flexible rows from the current width rather than from a square
                // root.
                columns = Mathf.CeilToInt(Mathf.Sqrt(n));
                rows = columns > 0 ? Mathf.CeilToInt(n / (float)columns) : 0;
            }
            if (axis == 0) return padding.horizontal + columns * cellSize.x + Mathf.Max(0, columns - 1) * spacing.x;
            return padding.vertical + rows * cellSize.y + Mathf.Max(0, rows - 1) * spacing.y;
        }
    }
}
