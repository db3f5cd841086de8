// Stand-in for UnityEngine.Renderer (Unity engine): what a renderer holds (materials, shadow settings, enabled);
// nothing is drawn. `material` gives this renderer its own copy of the shared material on first use, as Unity does.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_SharedMaterials = new Material[0];
        private Material[] m_OwnMaterials;

        // Instance that made m_OwnMaterials (a copy made by Instantiate makes its own).
        private int m_OwnMaterialsOwner;
        private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;
        public bool allowOcclusionWhenDynamic { get; set; } = true;
        public Transform probeAnchor { get; set; }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                Material[] list = (Material[])m_SharedMaterials.Clone();
                if (list.Length == 0) list = new Material[1];
                list[0] = value;
                sharedMaterials = list;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set
            {
                m_SharedMaterials = (Material[])(value ?? new Material[0]).Clone();
                m_OwnMaterials = null;
            }
        }

        public Material material
        {
            get
            {
                Material[] own = materials;
                return own.Length > 0 ? own[0] : null;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (m_OwnMaterials == null || m_OwnMaterials.Length != m_SharedMaterials.Length || m_OwnMaterialsOwner != GetInstanceID())
                {
                    m_OwnMaterialsOwner = GetInstanceID();
                    m_OwnMaterials = new Material[m_SharedMaterials.Length];
                    for (int i = 0; i < m_SharedMaterials.Length; i++)
                    {
                        Material shared = m_SharedMaterials[i];
                        if (shared == null) continue;
                        var copy = new Material(shared);
                        copy.name = shared.name + " (Instance)";
                        m_OwnMaterials[i] = copy;
                    }
                    m_SharedMaterials = (Material[])m_OwnMaterials.Clone();
                }
                return (Material[])m_OwnMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        /// <summary>World bounds: the local bounds moved by the transform (a unit-free point when there is no mesh).</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds();
                if (transform == null) return local;
                return WorldBounds(local, transform.localToWorldMatrix);
            }
        }

        /// <summary>The box round a local box turned, scaled and moved by m (a collider's world bounds too).</summary>
        internal static Bounds WorldBounds(Bounds local, Matrix4x4 m)
        {
            Vector3 c = m.MultiplyPoint(local.center);
            Vector3 e = local.extents;
            Vector3 ax = m.MultiplyVector(new Vector3(e.x, 0f, 0f));
            Vector3 ay = m.MultiplyVector(new Vector3(0f, e.y, 0f));
            Vector3 az = m.MultiplyVector(new Vector3(0f, 0f, e.z));
            Vector3 ext = new Vector3(
                System.Math.Abs(ax.x) + System.Math.Abs(ay.x) + System.Math.Abs(az.x),
                System.Math.Abs(ax.y) + System.Math.Abs(ay.y) + System.Math.Abs(az.y),
                System.Math.Abs(ax.z) + System.Math.Abs(ay.z) + System.Math.Abs(az.z));
            return new Bounds(c, ext * 2f);
        }

        internal virtual Bounds LocalBounds() { return new Bounds(); }
    }
}
