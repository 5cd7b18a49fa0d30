/*
 * Tracks which collectables the player has selected, using one PlayerPrefs integer per collectable
 * name: 0 for not collected, 1 for collected. Start gathers the collectables from the room array
 * and from the children of the infographic parents, seeds missing keys with 0 and applies the
 * stored flags. A selection from Select or from the hover selector sets the key of the last-hit
 * collectable to 1.
 */
using SharedCode;


using System.Collections.Generic;
using UnityEngine;


public class CollectableManager : MonoBehaviour
{
    public Collectable[] roomCollectables;


    public GameObject[] infographicCollectableParents;


    private List<Collectable> collectables;


    private HoverSelector hoverSelector;


    private void OnEnable()
    {
        Select.OnSelectPass += CheckCollectables;

        // Start subscribes the hover selector the first time; this covers each later enable.
        if (hoverSelector)
        {
            hoverSelector.OnSelectEvent += CheckCollectables;
        }
    }


    private void OnDisable()
    {
        Select.OnSelectPass -= CheckCollectables;

        if (hoverSelector)
        {
            hoverSelector.OnSelectEvent -= CheckCollectables;
        }
    }


    private void Start()
    {
        collectables = new List<Collectable>(roomCollectables);
        for (int i = 0; i < infographicCollectableParents.Length; i++)
        {
            collectables.AddRange(infographicCollectableParents[i].GetComponentsInChildren<Collectable>());
        }

        hoverSelector = GameManager.instance.hoverManager.hoverSelector;
        hoverSelector.OnSelectEvent += CheckCollectables;

        // Keys are collectable names, so collectables that share a name share one flag.
        for(int i = 0; i < collectables.Count; i++)
        {
            if (!PlayerPrefs.HasKey(collectables[i].GetName()))
            {
                PlayerPrefs.SetInt(collectables[i].GetName(), 0);
            }
        }

        UpdateCollectables();

    }


    private void CheckCollectables(HoverSelector.SelectionEvents SelectionEvent)
    {
        CheckCollectables();
    }

    /// <summary>
    /// Looks only at Select's last hit. It writes the flag but does not call UpdateCollectables, so
    /// the collectable's shown state changes only on a later UpdateCollectables call.
    /// </summary>
    private void CheckCollectables()
    {
        Collectable col = Select.instance.GetLastHit().transform.GetComponent<Collectable>();
        if (col != null)
        {
            PlayerPrefs.SetInt(col.GetName(), 1);
        }
    }


    public void UpdateCollectables()
    {
        for (int i = 0; i < collectables.Count; i++)
        {
            if (PlayerPrefs.HasKey(collectables[i].GetName()))
            {
                collectables[i].SetCollectable(PlayerPrefs.GetInt(collectables[i].GetName()) == 1);
            }
        }
    }


}
