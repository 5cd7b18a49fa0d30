/*
 * Runs a tour of one object. StartTour flags a tour as in progress and starts a coroutine, which
 * switches to the tour skybox, moves the object's hierarchy onto the visible planet layer, and
 * plays a path while the object's colliders are off. When the path ends, the player orbits the
 * current object at a fixed distance, swinging round toward wherever the head looks on the
 * horizontal plane, until Home is selected. SetTourObject can swap or clear the object mid-tour,
 * and a null object pauses the orbit. At the end, the GUIs fade, a sound plays, and under
 * RoomManager's cover fade the room is restored and the object goes back to the hidden layer.
 */
using UnityEngine;
using System.Collections;

public class TourManager : MonoBehaviour
{
  public float planetRotateAccel;
  public float planetRotateMaxSpeed;
  public float deadZoneAmount;

  public SharedCode.MovePath tourPaths;
  public GameObject[] tourObjects;

  private Transform playerVehicleTransform;
  private int invisiblePlanetLayer;
  private int visiblePlanetLayer;
  private HomeGUI homeGUI;
  private AudioManager audioManager;

  private GameObject currentTourObject;
  private GameObject lastTourObject;

  void Start()
  {
    playerVehicleTransform = GameManager.instance.playerVehicle.transform;
    invisiblePlanetLayer = LayerMask.NameToLayer("Planet");
    visiblePlanetLayer = LayerMask.NameToLayer("CurrentPlanet");
    homeGUI = GameManager.instance.homeGUI;
    audioManager = GameManager.instance.audioManager;
  }

  /// <summary>
  /// The previous object is kept so its GUI can fade out when the current one is cleared. Passing
  /// null pauses the orbit loop until a new object is set.
  /// </summary>
  public void SetTourObject(GameObject tourObject)
  {
    lastTourObject = currentTourObject;
    currentTourObject = tourObject;
  }

  public void StartTour(int tourIndex, Vector3 initialPlayerPos)
  {
    SelectableTour.tourInProgress = true;

    // The same index picks both the object and the path, so tourObjects and the paths must line
    // up.
    currentTourObject = tourObjects[tourIndex];
    StartCoroutine(ViewTourObject(tourIndex, initialPlayerPos));
  }

  private IEnumerator ViewTourObject(int tourIndex, Vector3 initialPlayerPos)
  {
    RenderSettings.skybox = GameManager.instance.tourSkyboxMaterial;

    // The true argument includes inactive children, so they also move to the visible layer.
    foreach (Transform trans in currentTourObject.GetComponentsInChildren<Transform>(true))
    {
      trans.gameObject.layer = visiblePlanetLayer;
    }

    if (currentTourObject.GetComponentInChildren<CometGUI>())
    {
      currentTourObject.GetComponentInChildren<CometGUI>().StartCometParticle();
    }

    foreach (Collider col in currentTourObject.GetComponentsInChildren<Collider>())
    {
      col.enabled = false;
    }
    tourPaths.StartMovement(tourIndex);
    while (tourPaths.isActive)
    {
      yield return 0;
    }
    foreach (Collider col in currentTourObject.GetComponentsInChildren<Collider>())
    {
      col.enabled = true;
    }

    // dist is measured once, where the path leaves the player, and stays the orbit radius for
    // every later object.
    Vector3 playerToObject = playerVehicleTransform.position - currentTourObject.transform.position;
    Vector3 dir = playerToObject.normalized;
    float dist = playerToObject.magnitude;

    Transform headTransform = GameManager.instance.playerHead.transform;
    bool beginInspecting = true;

    // speed is the fraction of the remaining angle closed per second, built up by acceleration.
    float speed = 0;
    // Home selected during a trip between objects ends the tour once the trip brings the next one.
    while (!homeGUI.selected || currentTourObject == null)
    {
      if (currentTourObject != null)
      {
        if (beginInspecting)
        {
          homeGUI.FadeIn();
          currentTourObject.GetComponentInChildren<PlanetGUI>().FadeIn();
          beginInspecting = false;
        }

        dir = (currentTourObject.transform.position - playerVehicleTransform.position).normalized;
        float currentAngle = Mathf.Atan2(dir.z, dir.x);
        // Subtracting π turns the player-to-object bearing into the object-to-player bearing.
        // Example: an object due +x of the player gives atan2 = 0, minus π gives −π, and cos(−π) =
        // −1 places the player on the object's −x side.
        currentAngle -= Mathf.PI;

        Vector3 xzForward = new Vector3(headTransform.forward.x, 0, headTransform.forward.z).normalized;
        float seekAngle = Mathf.Atan2(xzForward.z, xzForward.x);
        // The head's flat forward gets the same shift, so reaching seekAngle puts the player
        // opposite the look direction, with the object straight ahead.
        seekAngle -= Mathf.PI;

        // Once nearly aligned, speed drops to zero so the next swing starts slowly.
        if (Mathf.Abs(currentAngle - seekAngle) < .01f)
        {
          speed = 0;
        }

        // LerpAngle goes the short way round. Example: with planetRotateAccel 1 at 60 fps, speed
        // is about 0.5 after 30 frames, so the next frame closes about 0.5/60 ≈ 0.8% of the gap,
        // capped by planetRotateMaxSpeed.
        float angle = Mathf.LerpAngle(currentAngle * Mathf.Rad2Deg, seekAngle * Mathf.Rad2Deg, speed * Time.deltaTime) * Mathf.Deg2Rad;
        speed = Mathf.Clamp(speed + planetRotateAccel * Time.deltaTime, 0, planetRotateMaxSpeed);

        Vector3 newPos = currentTourObject.transform.position;
        newPos.x += Mathf.Cos(angle) * dist;
        // Only x and z follow the orbit; the player keeps its own height.
        newPos.y = playerVehicleTransform.position.y;
        newPos.z += Mathf.Sin(angle) * dist;
        playerVehicleTransform.position = newPos;
      }
      else
      {
        // This branch runs after SetTourObject clears the object. The GUIs fade once, using
        // lastTourObject because the current object is null.
        if (!beginInspecting)
        {
          homeGUI.FadeOut();
          lastTourObject.GetComponentInChildren<PlanetGUI>().FadeOut();
          beginInspecting = true;
        }
        speed = 0;
      }

      yield return 0;
    }

    if (currentTourObject.GetComponentInChildren<CometGUI>())
    {
      currentTourObject.GetComponentInChildren<CometGUI>().StopCometParticle();
    }

    // The tour flag clears here, before the cover fade, while the scene restore waits for the
    // callback.
    SelectableTour.tourInProgress = false;
    currentTourObject.GetComponentInChildren<PlanetGUI>().FadeOut();
    homeGUI.FadeOut();
    audioManager.PlaySound(AudioManager.AudioClipNameType.Return, AudioManager.AudioSourceType.Unity, false, 1.0f, 0.0f, 0.0f);

    // The callback runs while the overlay covers the view, and it captures initialPlayerPos and
    // currentTourObject.
    GameManager.instance.roomManager.FadeOutForTour(() =>
    {
      Utils.SetEnvironment(true);
      RenderSettings.skybox = GameManager.instance.roomSkyboxMaterial;
      playerVehicleTransform.position = initialPlayerPos;
      playerVehicleTransform.rotation = Quaternion.identity;
      // For an object named "Moon", the parent's whole hierarchy goes back to the hidden layer,
      // not just the object.
      if (currentTourObject.name == "Moon")
      {
        currentTourObject = currentTourObject.transform.parent.gameObject;
      }
      foreach (Transform trans in currentTourObject.GetComponentsInChildren<Transform>(true))
      {
        trans.gameObject.layer = invisiblePlanetLayer;
      }
      GameManager.instance.collectableManager.UpdateCollectables();
      GameManager.instance.eventManager.StartRoom();
    }
    );
  }
}
