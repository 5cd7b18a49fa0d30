/*
 * Works as a music on/off button. When a select event's last hit is this object, it plays a select
 * sound and toggles the audio manager's master music volume between 0 and a fixed level. It swaps
 * the icon sprite to match, then blocks reselection for selectCooldown seconds. Awake picks the
 * starting sprite from the saved "MusicVolume" preference.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using ScriptingLibrary;

public class MusicGUI : MonoBehaviour
{
    HoverSelector hoverSelector;
    AudioManager audioManager;
    SelectableObjectMobile selectableObject;

    float musicVolume;
    public Image musicImage;
    public Sprite musicOnSprite;
    public Sprite musicOffSprite;

    /// <summary>
    /// Seconds the button stays unselectable after each toggle.
    /// </summary>
    public float selectCooldown = 1;

    void Awake()
    {
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        audioManager = GameManager.instance.audioManager;
        selectableObject = GetComponent<SelectableObjectMobile>();
        // Unmuting always restores this fixed .35, not any earlier volume.
        musicVolume = .35f;

        // With no saved key, the sprite set in the scene is left unchanged.
        if (PlayerPrefs.HasKey("MusicVolume"))
        {
            if (PlayerPrefs.GetFloat("MusicVolume") == 0)
            {
                musicImage.sprite = musicOffSprite;
            }
            else
            {
                musicImage.sprite = musicOnSprite;
            }
        }
    }

    void OnEnable()
    {
        SharedCode.Select.OnSelectPass += Toggle;
        hoverSelector.OnSelectEvent += Toggle;
    }

    void OnDisable()
    {
        SharedCode.Select.OnSelectPass -= Toggle;
        hoverSelector.OnSelectEvent -= Toggle;
    }

    void Toggle(HoverSelector.SelectionEvents SelectionEvent)
    {
        Toggle();
    }

    void Toggle()
    {
        if (SharedCode.Select.instance.GetLastHit().transform == transform)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipNameType.Select, AudioManager.AudioSourceType.Unity, false, 1f, 0f, 0f, null);
            // Decides from the manager's current volume, not from the sprite shown.
            if (audioManager.MasterMusicVolume == 0)
            {
                audioManager.MasterMusicVolume = musicVolume;
                musicImage.sprite = musicOnSprite;
            }
            else
            {
                audioManager.MasterMusicVolume = 0;
                musicImage.sprite = musicOffSprite;
            }
            // Disables selection for the cooldown so one press cannot toggle twice.
            StartCoroutine(SelectCooldown());
        }
    }

    IEnumerator SelectCooldown()
    {
        selectableObject.isSelectable = false;
        yield return new WaitForSeconds(selectCooldown);
        selectableObject.isSelectable = true;
    }
}
