/*
 * Pairs a primary key with an optional secondary key and answers pressed, held and released
 * queries through Unity's Input, true when either key qualifies. A secondary of KeyCode.None is
 * skipped, so the single-key constructor gives a binding that checks only the primary.
 */
using System;
using UnityEngine;

namespace ScriptingLibrary {
    [Serializable]
    public class Keys {
        public KeyCode Primary, Secondary;

        public Keys(KeyCode Primary, KeyCode Secondary) { this.Primary = Primary; this.Secondary = Secondary; }
        public Keys(KeyCode Primary) : this(Primary, KeyCode.None) { }

        public virtual bool isPressed { get { return Input.GetKeyDown(Primary) || Secondary != KeyCode.None && Input.GetKeyDown(Secondary); } }
        public virtual bool isHeld { get { return Input.GetKey(Primary) || Secondary != KeyCode.None && Input.GetKey(Secondary); } }
        public virtual bool isReleased { get { return Input.GetKeyUp(Primary) || Secondary != KeyCode.None && Input.GetKeyUp(Secondary); } }

        public virtual bool isAssigned { get { return Primary != KeyCode.None || Secondary != KeyCode.None; } }
    }
}
