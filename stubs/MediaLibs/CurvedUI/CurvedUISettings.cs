// Stand-in for CurvedUI.CurvedUISettings (CurvedUI, Asset Store): bends a canvas around a vertical cylinder whose arc
// spans Angle degrees over the canvas width, and maps flat canvas positions onto that cylinder.
using UnityEngine;

namespace CurvedUI
{
    /// <summary>
    /// Only a cylinder bend is modelled, unlike CurvedUI, whose Shape setting also offers ring and
    /// sphere bends.
    /// </summary>
    public class CurvedUISettings : MonoBehaviour
    {
        [SerializeField]
        int angle = 90;

        public int Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>World position of a canvas-local position once the canvas is curved.</summary>
        public Vector3 CanvasToCurvedCanvas(Vector3 pos)
        {
            float radius;
            float theta;
            if (!GetBend(pos, out radius, out theta))
            {
                return transform.TransformPoint(pos);
            }
            // the edges come towards the viewer, who looks at the canvas along its forward axis
            Vector3 curved = new Vector3(radius * Mathf.Sin(theta), pos.y, pos.z - radius * (1f - Mathf.Cos(theta)));
            return transform.TransformPoint(curved);
        }

        /// <summary>World normal (facing like the canvas forward axis) at a canvas-local position once the canvas is curved.</summary>
        public Vector3 CanvasToCurvedCanvasNormal(Vector3 pos)
        {
            float radius;
            float theta;
            if (!GetBend(pos, out radius, out theta))
            {
                return transform.forward;
            }
            return transform.TransformDirection(new Vector3(Mathf.Sin(theta), 0f, Mathf.Cos(theta))).normalized;
        }

        bool GetBend(Vector3 pos, out float radius, out float theta)
        {
            radius = 0f;
            theta = 0f;
            RectTransform rect = GetComponent<RectTransform>();
            if (angle == 0 || rect == null || rect.rect.width <= 0f)
            {
                return false;
            }
            radius = rect.rect.width / (angle * Mathf.Deg2Rad);
            theta = pos.x / radius;
            return true;
        }
    }
}
