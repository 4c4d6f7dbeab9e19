// Stand-in for UnityEngine.UI.Selectable, Navigation, Button, Toggle and ToggleGroup: interactable state (also
// off under a CanvasGroup that is not interactable), the click events and the toggle's value.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>Stand-in for Unity's Navigation (only the mode is kept).</summary>
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode
        {
            None = 0,
            Automatic = 3
        }

        [SerializeField]
        private Mode m_Mode;

        public Mode mode
        {
            get => m_Mode;
            set => m_Mode = value;
        }

        public static Navigation defaultNavigation => new Navigation { m_Mode = Mode.Automatic };
    }

    /// <summary>Stand-in for Unity's Selectable.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private Navigation m_Navigation = Navigation.defaultNavigation;

        [SerializeField]
        private bool m_Interactable = true;

        public Navigation navigation
        {
            get => m_Navigation;
            set => m_Navigation = value;
        }

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        /// <summary>Interactable itself and not blocked by a non-interactable CanvasGroup above it.</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                {
                    if (g.enabled && !g.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>Active in the hierarchy and enabled, so it takes clicks.</summary>
        public bool IsActive() => isActiveAndEnabled;
    }

    /// <summary>Stand-in for Unity's Button: its onClick event (the host invokes it for a click).</summary>
    public class Button : Selectable
    {
        /// <summary>The event a click raises.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick => m_OnClick;
    }

    /// <summary>Stand-in for Unity's Toggle: setting isOn to a new value raises onValueChanged.</summary>
    public class Toggle : Selectable
    {
        /// <summary>The event a value change raises, with the new value.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>The group whose other toggles go off when this one goes on.</summary>
        public ToggleGroup group;

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    // As in Unity: in a group that allows no switch-off, the last toggle on stays on.
                    if (group != null && IsActive() && (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff)))
                    {
                        m_IsOn = true;
                        group.NotifyToggleOn(this);
                    }
                    if (m_IsOn == value)
                    {
                        onValueChanged.Invoke(m_IsOn);
                    }
                }
            }
        }
    }

    /// <summary>Stand-in for Unity's ToggleGroup: of the active toggles naming it as their group, at most one is on.</summary>
    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in FindObjectsOfType<Toggle>())
            {
                if (other.group == this && other != toggle)
                {
                    other.isOn = false;
                }
            }
        }

        internal bool AnyTogglesOn()
        {
            return Array.Exists(FindObjectsOfType<Toggle>(), t => t.group == this && t.isOn);
        }
    }
}
