/*
 * Toggles the master sound-effect volume between zero and a fixed 0.5 when this button is
 * selected, and swaps the icon to match. Both selection events reach the same Toggle. Each toggle
 * disables the button's selection for selectCooldown seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SharedCode;
using ScriptingLibrary;

public class SFXGUI : MonoBehaviour 
{
    public Image sfxImage;
    public Sprite sfxOnSprite;
    public Sprite sfxOffSprite;
    HoverSelector hoverSelector;
    AudioManager audioManager;
    SelectableObjectMobile selectableObject;
    public float selectCooldown = 1.0f;
    float sfxVolume;

    void Awake()
    {
        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        audioManager = GameManager.instance.audioManager;
        selectableObject = GetComponent<SelectableObjectMobile>();
        sfxVolume = 0.5f;
        // Only whether the stored value is zero picks the icon; without the key, the sprite set on
        // the Image stays.
        if (PlayerPrefs.HasKey("SFXVolume"))
        {
            if( PlayerPrefs.GetFloat("SFXVolume") == 0.0f )
                sfxImage.sprite = sfxOffSprite;
            else
                sfxImage.sprite = sfxOnSprite;
        }
    }

    void OnEnable()
    {
        Select.OnSelectPass += Toggle;
        hoverSelector.OnSelectEvent += Toggle;
    }

    void OnDisable()
    {
        Select.OnSelectPass -= Toggle;
        hoverSelector.OnSelectEvent -= Toggle;
    }

    void Toggle(HoverSelector.SelectionEvents SelectionEvent)
    {
        Toggle();
    }

    void Toggle()
    {
        // Every button receives the event, so only the one last hit reacts.
        if (Select.instance.GetLastHit().transform == transform)
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioManager.AudioClipNameType.Select,
                                            AudioManager.AudioSourceType.Unity);           
            
            // Unmuting restores sfxVolume, which is always 0.5 here, rather than the level before
            // muting.
            if (audioManager.MasterSFXVolume == 0.0f)
            {
                audioManager.MasterSFXVolume = sfxVolume;
                sfxImage.sprite = sfxOnSprite;
            }
            else
            {
                audioManager.MasterSFXVolume = 0.0f;
                sfxImage.sprite = sfxOffSprite;
            }

            StartCoroutine(SelectCooldown());
        }
    }   

    /// <summary>
    /// Stops a single selection from toggling the sound back and forth during the cooldown.
    /// </summary>
    IEnumerator SelectCooldown()
    {
        selectableObject.isSelectable = false;
        yield return new WaitForSeconds(selectCooldown);
        selectableObject.isSelectable = true;
    }
}
