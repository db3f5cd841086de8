// Stand-in for UnityEngine.UI.Selectable (Unity UI): base of the controls; holds interactable, transition, colors and
// target graphic. A control is interactable when it and every CanvasGroup above it (up to one ignoring its parents)
// allow it. The target graphic shows the normal or disabled tint.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        private static readonly List<Selectable> s_Selectables = new List<Selectable>();

        private bool m_Interactable = true;
        /// <summary>
        /// Nothing here assigns this, so no tint is ever shown; Unity exposes it as targetGraphic.
        /// </summary>
        private Graphic m_TargetGraphic;

        protected Selectable()
        {
            // Registered at construction and never removed here; Unity lists a Selectable only
            // while it is enabled.
            s_Selectables.Add(this);
        }

        public Transition transition { get; set; } = Transition.ColorTint;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                {
                    EventSystem.current.SetSelectedGameObject(null);
                }
                ShowState();
            }
        }

        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.interactable) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        private void ShowState()
        {
            if (transition != Transition.ColorTint || m_TargetGraphic == null) return;
            Color tint = (m_Interactable ? colors.normalColor : colors.disabledColor) * colors.colorMultiplier;
            m_TargetGraphic.CrossFadeColor(tint, 0f, true, true);
        }

        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }
}
