/*
 * Checks that the curved UI helper moves a pointer collider onto the spot where a 90-degree curved
 * canvas bends its element, and sizes the collider's box to match. The helper is wired the way a
 * prefab would wire it: its private fields are set by reflection while its object is inactive, and
 * only then is the object activated. The expected position follows from the canvas width, the
 * curve angle and the element's offset from the canvas centre.
 */
using System.Reflection;
using CurvedUI;
using UnityEngine;
using VRMeeting.SyncUiObj;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class CurvedUiTests
    {
        [Fact]
        public void PointerColliderSitsWhereTheCurvedCanvasShowsTheElement()
        {
            UnityHost.Reset();
            var canvas = new GameObject("Canvas", typeof(RectTransform));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1000f, 500f);
            var curvedCanvas = canvas.AddComponent<CurvedUISettings>();
            // A 90-degree curve over the 1000-wide canvas gives a radius of 1000 / (π/2) ≈ 636.6.
            curvedCanvas.Angle = 90;
            RectTransform button = Child(canvas, "Button");
            RectTransform colliderRect = Child(canvas, "ButtonCollider");
            // The collider object stays inactive until every field is wired, so the helper never
            // runs with empty references.
            colliderRect.gameObject.SetActive(false);
            colliderRect.gameObject.AddComponent<BoxCollider>();
            var helper = colliderRect.gameObject.AddComponent<PDSCurvedUiHelper>();
            // As the menu prefab wires the helper: its curved canvas, the element it covers and a box resized to it.
            Wire(helper, "curvedUiSettings", curvedCanvas);
            Wire(helper, "baseCanvasRect", canvas.transform);
            Wire(helper, "targetRect", button);
            Wire(helper, "UpdateBoxSize", true);
            colliderRect.gameObject.SetActive(true);
            UnityHost.Run(2);

            // 400 of the 1000 wide canvas bent over 90 degrees: 36 degrees round a 636.6 radius.
            Vector3 position = colliderRect.position;
            // Tracing it: x = 636.6 · sin 36° ≈ 374.2 and z = −636.6 · (1 − cos 36°) ≈ −121.6, and
            // the box turns by the same 36 degrees.
            Assert.Equal(374.2f, position.x, 1);
            Assert.Equal(-121.6f, position.z, 1);
            Assert.Equal(36f, colliderRect.rotation.eulerAngles.y, 1);
            // The box takes the element's 100 by 50 size and keeps a depth of 1.
            Assert.Equal(new Vector3(100f, 50f, 1f), colliderRect.GetComponent<BoxCollider>().size);
            UnityHost.Reset();
        }

        private static RectTransform Child(GameObject canvas, string name)
        {
            var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
            rect.SetParent(canvas.transform, false);
            rect.sizeDelta = new Vector2(100f, 50f);
            // The element sits 400 right of the canvas centre; that offset is 400/1000 of the
            // width, which is 36 of the curve's 90 degrees.
            rect.anchoredPosition = new Vector2(400f, 0f);
            return rect;
        }

        /// <summary>
        /// GetField with DeclaredOnly looks only at the type it is called on, so the loop walks up
        /// the base types until one of them declares the field, whether public or private. If no
        /// type in the chain declares it, nothing is set.
        /// </summary>
        private static void Wire(object component, string field, object value)
        {
            for (var t = component.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(component, value);
                    return;
                }
            }
        }
    }
}
