// Stand-in for UnityEngine.Behaviour: a component that can be enabled; enabling and disabling an
// active MonoBehaviour calls its OnEnable and OnDisable.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                Engine.EnabledChanged(this);
            }
        }

        internal void SetEnabledSilently(bool value)
        {
            enabledFlag = value;
        }

        public bool isActiveAndEnabled
        {
            get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; }
        }
    }
}
