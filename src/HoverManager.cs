/*
 * Places and scales the hover canvas that holds the gaze cursor when the selector reports a
 * look-at, then tells the hover selector to show or hide. The handlers are attached in OnEnable
 * and removed in OnDisable, so a disabled manager receives no events.
 */
using UnityEngine;

public class HoverManager : MonoBehaviour
{
  public HoverSelector hoverSelector;

  private Transform hoverCanvasTransform;
  private Vector3 hoverCanvasScale;
  public float maxDist = 3.0f;
  public float scaleRatio = 0.5f;

  private void Awake()
  {
    hoverCanvasTransform = SharedCode.Select.instance.cursor.transform.parent;
    // The original scale is cached once, so each hover scales from it instead of compounding on
    // the previous hover's scale.
    hoverCanvasScale = hoverCanvasTransform.localScale;
  }

  private void OnEnable()
  {
    SharedCode.Select.OnLookAt += HoverEnter;
    SharedCode.Select.OnLookAway += HoverExit;
  }

  private void OnDisable()
  {
    SharedCode.Select.OnLookAt -= HoverEnter;
    SharedCode.Select.OnLookAway -= HoverExit;
  }

  private void HoverEnter()
  {
    float dist = Vector3.Distance(GameManager.instance.playerVehicle.transform.position, SharedCode.Select.instance.GetLastHit().transform.position);

    // Example: a hit 6 units away is clamped to maxDist 3, which gives local z = 3 and a scale of
    // base × 3 × 0.5 = 1.5 × base. A hit at distance 0 shrinks the canvas to zero.
    dist = Mathf.Clamp(dist, 0, maxDist);
    hoverCanvasTransform.localPosition = new Vector3(0, 0, dist);
    hoverCanvasTransform.localScale = hoverCanvasScale * dist * scaleRatio;

    hoverSelector.ReceiveHover(true, null);
  }

  private void HoverExit()
  {
    hoverSelector.ReceiveHover(false, null);
  }
}
