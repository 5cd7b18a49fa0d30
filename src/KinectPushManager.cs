/*
 * Holds the push gesture settings, a push distance and angle grouped under an inspector header,
 * plus one boolean flag, on a singleton component.
 */
using UnityEngine;

using ScriptingLibrary;

public class KinectPushManager : Singleton<KinectPushManager> {
    public bool isAllowingPushInferred;

    [Header("Push Gesture Behaviors")]
    public float PushDistance = .3f;
    public float PushAngle = 30f;

    internal override void Initialize() { }
}
