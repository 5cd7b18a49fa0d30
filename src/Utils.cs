using UnityEngine;

/// <summary>
/// Various utility methods 
/// </summary>
public class Utils : MonoBehaviour 
{
    /// <summary>
    /// Sets the environment visibility
    /// Could do using layers but I wouldn't recommend it as it's not performant for mobile
    /// </summary>
    /// <param name="status">whether to show or hide the environment</param>
    public static void SetEnvironment(bool status)
    {
        // Set first so StartTour sees the new visibility even while the renderers are still being
        // changed.
        GameManager.instance.environmentVisible = status;

        //disable all the renderers to make it invisible, and disable colliders
        Renderer[] environment = GameObject.Find("Environment").GetComponentsInChildren<Renderer>();
        foreach (var renderer in environment)
        {
            renderer.enabled = status;
        }

        SelectableObjectMobile[] environmentSelectables = GameObject.Find("Environment").GetComponentsInChildren<SelectableObjectMobile>();

        foreach (var selectable in environmentSelectables)
        {
            selectable.isSelectable = status;
        }

        // Tour objects are made unselectable along with the environment, so no tour can be started
        // while it is hidden.
        SelectableObjectMobile[] tourObjectSelectables = GameObject.Find("Tour Objects").GetComponentsInChildren<SelectableObjectMobile>();

        foreach (var selectable in tourObjectSelectables)
        {
            selectable.isSelectable = status;
        }

        // Canvases are disabled separately because the Renderer search does not cover UI canvases.
        Canvas[] canvasRenderers = GameObject.Find("Environment").GetComponentsInChildren<Canvas>();
        foreach (var renderer in canvasRenderers)
        {
            renderer.enabled = status;
        }

    }
}
