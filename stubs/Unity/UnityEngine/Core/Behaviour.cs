// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled; enabling and
// disabling an awake one calls its OnEnable/OnDisable as Unity does.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool isEnabled = true;

        /// <summary>Awake has been called.</summary>
        internal bool awoken;

        /// <summary>OnEnable has been called with no OnDisable since.</summary>
        internal bool enabledCalled;

        /// <summary>Start has been called (or is no longer due).</summary>
        internal bool started;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                UnityHost.OnBehaviourEnabledChanged(this);
            }
        }

        /// <summary>Sets the flag only (a copy made by Instantiate).</summary>
        internal void SetEnabledSilently(bool value) => isEnabled = value;

        public bool isActiveAndEnabled => isEnabled && owner != null && owner.activeInHierarchy && !destroyed;
    }
}
