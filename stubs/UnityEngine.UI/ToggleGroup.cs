// Stand-in for UnityEngine.UI.ToggleGroup (Unity UI package): the toggles that name it as their group are radio buttons.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        /// <summary>Turns off every other active toggle of this group.</summary>
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this) other.isOn = false;
            }
        }

        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            foreach (Toggle other in Object.FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isOn) return true;
            }
            return false;
        }
    }
}
