// Stand-in for the Cardboard SDK's Cardboard, CardboardController, CardboardHead and CardboardEye: the device is not rebuilt; the host sets the head's pose.
using UnityEngine;

/// <summary>The scene's Cardboard object.</summary>
public class Cardboard : MonoBehaviour
{
    public enum Eye { Left, Right, Center }

    /// <summary>Returns the scene's Cardboard object, making one if there is none.</summary>
    public static Cardboard Create()
    {
        var sdk = FindObjectOfType<Cardboard>();
        return sdk != null ? sdk : new GameObject("Cardboard").AddComponent<Cardboard>();
    }

    /// <summary>The scene's stereo rig controller, or null.</summary>
    public static CardboardController Controller { get { return FindObjectOfType<CardboardController>(); } }
}

/// <summary>The stereo rig: the scene's head and eyes.</summary>
public class CardboardController : MonoBehaviour
{
    public CardboardHead Head { get { return FindObjectOfType<CardboardHead>(); } }
    public CardboardEye[] Eyes { get { return FindObjectsOfType<CardboardEye>(); } }
}

/// <summary>The head; the host sets its transform as the device would.</summary>
public class CardboardHead : MonoBehaviour
{
    /// <summary>The ray from the head's position along its forward.</summary>
    public Ray Gaze { get { return new Ray(transform.position, transform.forward); } }
}

/// <summary>One eye of the rig: its camera and which eye it is.</summary>
public class CardboardEye : MonoBehaviour
{
    public Cardboard.Eye eye;
    public Camera cam { get { return GetComponent<Camera>(); } }
}
