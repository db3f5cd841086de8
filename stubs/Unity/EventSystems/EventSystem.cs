// Stand-in for UnityEngine.EventSystems.EventSystem (Unity UI): holds the selected object (sending select/deselect
// events).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();
        private GameObject m_Selected;
        private bool m_Selecting;

        /// <summary>
        /// Unlike Unity, whose getter only reads its list of enabled systems and whose setter logs
        /// an error for an unknown one, this stub searches the scene when no listed system is
        /// active and adds unknown systems.
        /// </summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                for (int i = s_Systems.Count - 1; i >= 0; i--) if (s_Systems[i].isActiveAndEnabled) return s_Systems[i];
                foreach (EventSystem found in FindObjectsOfType<EventSystem>()) if (!s_Systems.Contains(found)) s_Systems.Add(found);
                return s_Systems.Count > 0 ? s_Systems[s_Systems.Count - 1] : null;
            }
            set
            {
                if (value == null) return;
                s_Systems.Remove(value);
                s_Systems.Add(value);
            }
        }

        // As in Unity: the system enabled last is the current one.
        private void OnEnable() { current = this; }

        private void OnDisable() { s_Systems.Remove(this); }

        public GameObject currentSelectedGameObject { get { return m_Selected; } }

        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_Selecting)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_Selecting = true;
            try
            {
                if (selected == m_Selected) return;
                ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.deselectHandler);
                m_Selected = selected;
                ExecuteEvents.Execute(m_Selected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_Selecting = false;
            }
        }
    }
}
