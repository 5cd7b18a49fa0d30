/*
 * Tracks one key binding with optional modifier flags and turns per-frame polling into press,
 * double press, hold and release events. Update must run every frame. While the key is not held,
 * it waits for CheckHold, which needs the key plus every modifier flag on that KeyInfo, then
 * records PressTime and fires Press with a count of 1 or 2. While held, it refreshes the hold
 * duration each frame until the key-up frame fires Release. Event add accessors ignore a handler
 * that is already subscribed, and ToKeyCode and ContainedList expand modifier flags into their
 * concrete left and right keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ScriptingLibrary {
    [Serializable]
    public class KeysExtended {
        #region Nested Classes/Enumerations
        [Serializable]
        public class KeyInfo {
            public KeyCode Key;
            [EnumFlags]
            public Modifiers Modifier;

            public KeyInfo(KeyCode Key) : this(Key, 0) { }
            public KeyInfo(KeyCode Key, Modifiers Modifier) {
                this.Key = Key;
                this.Modifier = Modifier;
            }
        }

        [Flags]
        public enum Modifiers { Shift = 0x1, Control = 0x2, Alt = 0x4, PlatformSpecific = 0x8 }
        #endregion

        #region Class Constants
        /// <summary>
        /// A press counts as a double press when it comes within 0.5 seconds of the previous press
        /// time.
        /// </summary>
        public const float DOUBLE_PRESS_DELAY = 0.5f;
        #endregion

        #region Class Variables
        CommonDelegates.IntHandler PressCaller;
        CommonDelegates.VoidHandler DoublePressCaller;
        CommonDelegates.FloatHandler HoldCaller;
        CommonDelegates.VoidHandler ReleaseCaller;
        CommonDelegates.FloatHandler SpamRateCaller;
        #endregion

        #region Class Variables
        [SerializeField]
        KeyInfo _Primary;
        [SerializeField]
        KeyInfo _Secondary;
        bool _isHeld = false;
        static List<Modifiers> _ModifiersValues;
        #endregion
        #region Class Properties
        public KeyInfo Primary { get { return _Primary; } set { _Primary = value; } }
        public KeyInfo Secondary { get { return _Secondary; } set { _Secondary = value; } }

        /// <summary>
        /// Setting true recomputes HoldDuration from PressTime and fires Hold, so Update
        /// reassigning true on every held frame is what produces the per-frame Hold calls; setting
        /// false zeroes the duration.
        /// </summary>
        public bool isHeld {
            get { return _isHeld; }
            private set {
                this._isHeld = value;
                if (value) {
                    this.HoldDuration = Time.unscaledTime - this.PressTime;
                    if (HoldCaller != null) { HoldCaller(HoldDuration); }
                }
                else { this.HoldDuration = 0; }
            }
        }

        public float PressTime { get; private set; }
        public float DoublePressTime { get; private set; }
        public float HoldDuration { get; private set; }

        public bool hasSubscribers {
            get {
                return PressCaller != null || DoublePressCaller != null || HoldCaller != null || ReleaseCaller != null || SpamRateCaller != null;
            }
        }

        /// <summary>
        /// Filled on first access and cached in a static field shared by every instance.
        /// </summary>
        public static List<Modifiers> ModifiersValues { get { if (_ModifiersValues == null) { _ModifiersValues = Extensions.GetList<Modifiers>(); } return _ModifiersValues; } }
        #endregion

        #region Class Events
        public event CommonDelegates.IntHandler Press {
            // The null check is needed because GetInvocationList cannot be called on a null
            // delegate; a handler already in the list is not added again, so subscribing it twice
            // still fires it once.
            add { if (this.PressCaller == null || !this.PressCaller.GetInvocationList().Contains(value)) { this.PressCaller += value; } }
            remove { this.PressCaller -= value; }
        }

        public event CommonDelegates.VoidHandler DoublePress {
            add { if (this.DoublePressCaller == null || !this.DoublePressCaller.GetInvocationList().Contains(value)) { this.DoublePressCaller += value; } }
            remove { this.DoublePressCaller -= value; }
        }

        public event CommonDelegates.FloatHandler Hold {
            add { if (this.HoldCaller == null || !this.HoldCaller.GetInvocationList().Contains(value)) { this.HoldCaller += value; } }
            remove { this.HoldCaller -= value; }
        }

        public event CommonDelegates.VoidHandler Release {
            add { if (this.ReleaseCaller == null || !this.ReleaseCaller.GetInvocationList().Contains(value)) { this.ReleaseCaller += value; } }
            remove { this.ReleaseCaller -= value; }
        }

        public event CommonDelegates.FloatHandler SpamRate {
            add { if (this.SpamRateCaller == null || !this.SpamRateCaller.GetInvocationList().Contains(value)) { this.SpamRateCaller += value; } }
            remove { this.SpamRateCaller -= value; }
        }
        #endregion

        #region Class Methods
        /// <summary>
        /// Only single flags match a case; a combined value such as Shift with Control falls to the
        /// default and returns false. PlatformSpecific accepts either Windows keys or Command keys.
        /// </summary>
        public static bool isModifierHeld(Modifiers Modifier) {
            switch (Modifier) {
                case Modifiers.Shift:
                    return Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
                case Modifiers.Control:
                    return Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
                case Modifiers.Alt:
                    return Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
                case Modifiers.PlatformSpecific: return Input.GetKey(KeyCode.LeftWindows) || Input.GetKey(KeyCode.RightWindows) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.RightCommand);
                default: return false;
            }
        }

        /// <summary>
        /// Each single flag yielded by GetFlags adds its left and right keys, so Shift and Alt give
        /// LeftShift, RightShift, LeftAlt and RightAlt; PlatformSpecific adds both the Windows and
        /// the Command pairs.
        /// </summary>
        public List<KeyCode> ToKeyCode(Modifiers Modifier) {
            List<KeyCode> keys = new List<KeyCode>();

            foreach (Modifiers m in Modifier.GetFlags()) {
                switch (m) {
                    case Modifiers.Shift:
                        keys.Add(KeyCode.LeftShift);
                        keys.Add(KeyCode.RightShift);
                        break;
                    case Modifiers.Control:
                        keys.Add(KeyCode.LeftControl);
                        keys.Add(KeyCode.RightControl);
                        break;
                    case Modifiers.Alt:
                        keys.Add(KeyCode.LeftAlt);
                        keys.Add(KeyCode.RightAlt);
                        break;
                    case Modifiers.PlatformSpecific:
                        keys.Add(KeyCode.LeftWindows);
                        keys.Add(KeyCode.RightWindows);
                        keys.Add(KeyCode.LeftCommand);
                        keys.Add(KeyCode.RightCommand);
                        break;
                }
            }

            return keys;
        }

        /// <summary>
        /// Example: a press at 10.0 sets PressTime to 10.0 and fires Press(1); a press at 10.3
        /// finds 0.3 within the delay and DoublePressTime unequal, so it fires Press(2) and
        /// DoublePress; a third press at 10.6 finds pastTime equal to DoublePressTime and fires
        /// only Press(1), so a triple press yields a single double.
        /// </summary>
        public void Update() {
            if (!isHeld) {
                if (CheckHold()) {
                    // Because PressTime and DoublePressTime both start at zero, the first press
                    // never counts as a double.
                    float pastTime = this.PressTime;
                    this.PressTime = Time.unscaledTime;
                    // PressTime is set first, so the Hold event fired by this assignment reports a
                    // duration of zero on the press frame.
                    this.isHeld = true;

                    if (!Mathf.Approximately(DoublePressTime, pastTime) && Time.unscaledTime - pastTime <= DOUBLE_PRESS_DELAY) {
                        DoublePressTime = Time.unscaledTime;
                        if (PressCaller != null) { PressCaller(2); }
                        if (DoublePressCaller != null) { DoublePressCaller(); }
                    }
                    else { if (PressCaller != null) { PressCaller(1); } }
                }
            }
            else { if (CheckRelease()) { this.isHeld = false; if (ReleaseCaller != null) { ReleaseCaller(); } } else { isHeld = true; } }
        }

        bool CheckHold() {
            // The && operators bind tighter than ||, so each key is paired with its own modifier
            // check and the secondary is tried only when it is assigned.
            return Input.GetKey(Primary.Key) && GetModifiersHeld(true) || Secondary.Key != KeyCode.None && Input.GetKey(Secondary.Key) && GetModifiersHeld(false);
        }

        bool CheckRelease() {
            return Input.GetKeyUp(Primary.Key) || Secondary.Key != KeyCode.None && Input.GetKeyUp(Secondary.Key);
        }

        private bool GetModifiersHeld(bool isPrimary) {
            // A Modifier of zero requires nothing; otherwise every modifier value the flags
            // contain must be down, so Control with Shift needs a Control key and a Shift key.
            if ((isPrimary ? Primary : Secondary).Modifier == 0) { return true; }
            foreach (Modifiers m in ModifiersValues) {
                if (((isPrimary ? Primary : Secondary).Modifier).Contains(m) && !isModifierHeld(m)) { return false; }
            }

            return true;
        }

        /// <summary>
        /// Collects every key the binding involves, with None entries and duplicates removed; for
        /// example, A with Shift as primary and Shift alone as secondary gives A, LeftShift and
        /// RightShift.
        /// </summary>
        public List<KeyCode> ContainedList() {
            List<KeyCode> list = new List<KeyCode>();

            list.Add(Primary.Key);
            list.Add(Secondary.Key);
            list.AddRange(ToKeyCode(Primary.Modifier));
            list.AddRange(ToKeyCode(Secondary.Modifier));
            list.RemoveAll(delegate(KeyCode kc) { return kc == KeyCode.None; });
            return list.Distinct().ToList();
        }
        #endregion
        #region Constructors
        /// <summary>
        /// A modifier of zero means none is required, and a secondary of KeyCode.None switches off
        /// the second binding.
        /// </summary>
        public KeysExtended(KeyCode Primary) : this(Primary, 0, KeyCode.None, 0) { }
        public KeysExtended(KeyCode Primary, Modifiers PrimaryModifier) : this(Primary, PrimaryModifier, KeyCode.None, 0) { }
        public KeysExtended(KeyCode Primary, KeyCode Secondary) : this(Primary, 0, Secondary, 0) { }
        public KeysExtended(KeyCode Primary, Modifiers PrimaryModifier, KeyCode Secondary, Modifiers SecondaryModifier) : this(new KeyInfo(Primary, PrimaryModifier), new KeyInfo(Secondary, SecondaryModifier)) { }

        public KeysExtended(KeyInfo Primary, KeyInfo Secondary) {
            this.Primary = Primary;
            this.Secondary = Secondary;
        }
        #endregion
    }
}
