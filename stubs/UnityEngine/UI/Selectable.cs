// Stand-in for Unity's UI controls (UnityEngine.UI): Selectable, Button, Toggle, ToggleGroup and InputField hold their state and raise their events.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class InputField : Selectable { }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        ToggleGroup _group;

        public ToggleEvent onValueChanged = new ToggleEvent();

        /// <summary>A change invokes onValueChanged; turning on switches the rest of its group off.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value) { return; }
                _isOn = value;
                if (value && _group != null) { _group.NotifyToggleOn(this); }
                onValueChanged.Invoke(value);
            }
        }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) { _group.toggles.Remove(this); }
                _group = value;
                if (_group == null) { return; }
                _group.toggles.Add(this);
                if (_isOn) { _group.NotifyToggleOn(this); }
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (var toggle in toggles.ToArray()) { if (toggle != on) { toggle.isOn = false; } }
        }

        public void SetAllTogglesOff()
        {
            foreach (var toggle in toggles.ToArray()) { toggle.isOn = false; }
        }
    }
}
