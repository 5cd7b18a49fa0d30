/*
 * Switches a scene between a lighting setup and normal play, and runs in the editor as well as in
 * play mode. Each mode walks three configured lists: objects whose active state follows
 * onLightingEnabled, objects whose static flag follows it, and objects whose renderers get the
 * lighting or the game material. Game mode applies the negation of each flag, so one entry
 * describes both states. UpdateGUI copies each referenced object's name into the entry's hidden
 * name field, which Unity shows as the element label in inspector arrays.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LightingManager : MonoBehaviour
{
  [System.Serializable]
  public class EnableObject
  {
    [HideInInspector]
    public string name;
    public GameObject gameObject;
    /// <summary>
    /// onLightingEnabled is the state used in lighting mode; game mode uses its negation.
    /// </summary>
    public bool onLightingEnabled;

    public void UpdateName()
    {
      if (gameObject != null)
      {
        name = gameObject.name;
      }
      else
      {
        name = string.Empty;
      }
    }
  }

  [System.Serializable]
  public class MaterialSwap
  {
    [HideInInspector]
    public string name;
    public GameObject gameObject;
    public Material lightingMaterial;
    public Material gameMaterial;
    /// <summary>
    /// With isGroup set, every Renderer on the object and its active children gets the material.
    /// Otherwise only the Renderer on the object itself changes, and that Renderer must exist.
    /// </summary>
    public bool isGroup;

    public void UpdateName()
    {
      if (gameObject != null)
      {
        name = gameObject.name;
      }
      else
      {
        name = string.Empty;
      }
    }
  }

  public EnableObject[] activeSwaps;
  public EnableObject[] staticSwaps;
  public MaterialSwap[] materialSwaps;

  /// <summary>
  /// Only the two switch methods set this field. It is private and not serialized, so after a
  /// reload it starts false whatever state the scene objects are in.
  /// </summary>
  private bool isLightingMode = false;

  public void SwitchToLightingMode()
  {
    isLightingMode = true;

    for (int i = 0; i < activeSwaps.Length; ++i)
    {
      // A null gameObject in any entry throws here, which stops the remaining entries from being
      // processed.
      activeSwaps[i].gameObject.SetActive(activeSwaps[i].onLightingEnabled);
    }

    for (int i = 0; i < staticSwaps.Length; ++i)
    {
      staticSwaps[i].gameObject.isStatic = staticSwaps[i].onLightingEnabled;
    }

    for (int i = 0; i < materialSwaps.Length; ++i)
    {
      if (materialSwaps[i].isGroup)
      {
        // Without a true argument, GetComponentsInChildren includes the object itself but skips
        // inactive children.
        Renderer[] renderers = materialSwaps[i].gameObject.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < renderers.Length; ++j)
        {
          // Assigning .sharedMaterial uses the asset itself, so no per-renderer copy is made and
          // left in the scene from edit mode.
          renderers[j].sharedMaterial = materialSwaps[i].lightingMaterial;
        }
      }
      else
      {
        // This throws if the object has no Renderer.
        materialSwaps[i].gameObject.GetComponent<Renderer>().sharedMaterial = materialSwaps[i].lightingMaterial;
      }
    }
  }

  public void SwitchToGameMode()
  {
    isLightingMode = false;


    for (int i = 0; i < activeSwaps.Length; ++i)
    {
      // An entry with onLightingEnabled true is hidden in game mode, and the other way round.
      activeSwaps[i].gameObject.SetActive(!activeSwaps[i].onLightingEnabled);
    }

    for (int i = 0; i < staticSwaps.Length; ++i)
    {
      staticSwaps[i].gameObject.isStatic = !staticSwaps[i].onLightingEnabled;
    }


    for (int i = 0; i < materialSwaps.Length; ++i)
    {
      if (materialSwaps[i].isGroup)
      {
        Renderer[] renderers = materialSwaps[i].gameObject.GetComponentsInChildren<Renderer>();
        for (int j = 0; j < renderers.Length; ++j)
        {
          renderers[j].sharedMaterial = materialSwaps[i].gameMaterial;
        }
      }
      else
      {
        materialSwaps[i].gameObject.GetComponent<Renderer>().sharedMaterial = materialSwaps[i].gameMaterial;
      }
    }
  }

  public bool IsLightingMode()
  {
    return isLightingMode;
  }

  public void UpdateGUI()
  {
    for (int i = 0; i < activeSwaps.Length; ++i)
    {
      activeSwaps[i].UpdateName();
    }

    for (int i = 0; i < staticSwaps.Length; ++i)
    {
      staticSwaps[i].UpdateName();
    }

    for (int i = 0; i < materialSwaps.Length; ++i)
    {
      materialSwaps[i].UpdateName();
    }
  }

}
