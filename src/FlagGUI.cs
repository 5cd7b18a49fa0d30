using UnityEngine;

/// <summary>
/// Flag on a model's high-detail mesh; it can be selected only once the model is being viewed.
/// </summary>
public class FlagGUI : MonoBehaviour
{
    SelectableObjectMobile selectableObject;

    void Awake()
    {
        selectableObject = GetComponent<SelectableObjectMobile>();
        // Flags stay unselectable until Init is called.
        selectableObject.isSelectable = false;
    }

    public void Init()
    {
        // As in InfographicGUI, Init may come before Awake has cached the component.
        if (!selectableObject)
        {
            selectableObject = GetComponent<SelectableObjectMobile>();
        }
        selectableObject.isSelectable = true;
    }
}
