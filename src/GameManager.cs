/*
 * Holds scene-wide references to the player, environment, skybox materials and the other managers,
 * and other scripts reach them through a static instance property. Awake keeps the first instance,
 * destroys the game object of any later one, caps the frame rate at 60, and wipes all saved
 * preferences when resetSaveData is ticked.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
  public GameObject playerVehicle;
  public GameObject playerHead;
  public GameObject environment;
  public HomeGUI homeGUI;
  public Material roomSkyboxMaterial;
  public Material tourSkyboxMaterial;
  public Material modelSkyboxMaterial;
  public CollectableManager collectableManager;
  public RoomManager roomManager;
  public TourManager tourManager;
  public HoverManager hoverManager;
  public AudioManager audioManager;
  public ClickSelectionManager clickSelectionManager;
  public LanguageManager languageManager;
  public EventManager eventManager;
  public bool resetSaveData;

  private static GameManager _instance;

  public static GameManager instance
  {
    get
    {
      // If this is read before this component's Awake has run, the instance is found by searching
      // the scene instead.
      if (_instance == null)
      {
        _instance = FindObjectOfType<GameManager>();
      }
      return _instance;
    }
  }

  [HideInInspector]
  public bool environmentVisible = true;

  private void Awake()
  {
    if (_instance == null)
    {
      _instance = this;
    }
    else if (this != _instance)
    {
      // Destroy is deferred to the end of the frame, so the rest of Awake still runs for the
      // duplicate.
      Destroy(this.gameObject);
    }

    Application.targetFrameRate = 60;

    // Because Awake runs before Start, clearing here also removes the saved language before
    // LanguageManager reads it in its Start.
    if (resetSaveData)
      PlayerPrefs.DeleteAll();
  }
}
