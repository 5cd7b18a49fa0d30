/*
 * Fades a full-view overlay and a hyperspeed particle effect for moves between the room, a model
 * view and a tour. Each fade is a coroutine that adds frame time to a timer, samples an
 * AnimationCurve at timer/duration, writes the result into the alpha of a colour on an instanced
 * material, and yields once per frame. Mind the crossed names: FadeInForModel starts the coroutine
 * that fades the overlay away, and FadeOutForModel starts the one that brings it up.
 * FadeOutForTour covers the view and starts hyperspeed, then runs the caller's callback once the
 * cover fade finishes, then reveals the view and fades hyperspeed out.
 */
using UnityEngine;
using System.Collections;

public class RoomManager : MonoBehaviour
{
  public Material roomBlackoutMaterial;
  public Material tourBlackoutMaterial;

  public GameObject overlay;
  private Material overlayMaterial;

  public GameObject hyperspeed;
  private Material hyperSpeedMaterial;

  public AnimationCurve fadeOutModel;
  public float fadeOutModelTime;
  public AnimationCurve fadeInModel;
  public float fadeInModelTime;

  public AnimationCurve fadeOutTour;
  public float fadeOutTourTime;
  public AnimationCurve fadeInTour;

  public float fadeInTourTime;
  public AnimationCurve fadeInHyperspeed;

  public float fadeInHyperspeedTime;
  public AnimationCurve fadeOutHyperspeed;
  public float fadeOutHyperspeedTime;

  /// <summary>
  /// Invoked after the cover fade completes, while the overlay is up, so the caller can rearrange
  /// the scene behind it.
  /// </summary>
  public delegate void TourCallback();

  // Use this for initialization
  void Start()
  {
    // Reading .material gives this renderer its own material instance, so the alpha changes below
    // do not touch the shared asset.
    overlayMaterial = overlay.GetComponent<MeshRenderer>().material;
    hyperSpeedMaterial = hyperspeed.GetComponent<ParticleSystemRenderer>().material;
    // Hyperspeed starts fully transparent, so enabling it later shows nothing until its fade-in
    // raises the alpha.
    Color temp = hyperSpeedMaterial.GetColor("_TintColor");
    temp.a = 0;
    hyperSpeedMaterial.SetColor("_TintColor", temp);

    // The scene opens by fading the overlay away.
    FadeInForModel();
  }

  public void FadeInForModel()
  {
    StartCoroutine(FadeOutModel());
  }

  public void FadeOutForModel()
  {
    StartCoroutine(FadeInModel());
  }

  private IEnumerator FadeInModel()
  {
    // The blackout material is swapped in only when both blackout materials are assigned. The
    // instance is then read again, because the later SetColor calls must target the new material.
    if (roomBlackoutMaterial && tourBlackoutMaterial)
    {
      overlay.GetComponent<MeshRenderer>().material = roomBlackoutMaterial;
      overlayMaterial = overlay.GetComponent<MeshRenderer>().material;
    }

    overlay.SetActive(true);

    Color baseColor = overlayMaterial.GetColor("_Color");

    float currTimer = 0.0f;
    // Example: with fadeInModelTime 0.5 at 60 fps, about 30 frames sample the curve at 1/30, 2/30
    // and so on. The last sample can pass 1 because the timer overshoots. A duration of zero or
    // less skips the loop and leaves alpha unchanged.
    while (currTimer < fadeInModelTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeInModel.Evaluate(currTimer / fadeInModelTime);
      baseColor.a = alpha;
      overlayMaterial.SetColor("_Color", baseColor);

      yield return 0;
    }
  }

  private IEnumerator FadeOutModel()
  {
    if (roomBlackoutMaterial && tourBlackoutMaterial)
    {
      overlay.GetComponent<MeshRenderer>().material = roomBlackoutMaterial;
      overlayMaterial = overlay.GetComponent<MeshRenderer>().material;
    }

    Color baseColor = overlayMaterial.GetColor("_Color");

    //fadeout
    float currTimer = 0.0f;
    while (currTimer < fadeOutModelTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeOutModel.Evaluate(currTimer / fadeOutModelTime);
      // The curve is inverted here, so a curve rising from 0 to 1 takes alpha from 1 down to 0.
      baseColor.a = 1 - alpha;
      overlayMaterial.SetColor("_Color", baseColor);

      yield return 0;
    }
    // The overlay is deactivated only after the fade ends, so it stops drawing once it has turned
    // transparent.
    overlay.SetActive(false);
  }

  public void FadeOutForTour(TourCallback callback)
  {
    // Both coroutines run side by side, and the hyperspeed fade-in keeps its own timing separate
    // from the overlay's.
    StartCoroutine(FadeInTour(callback));
    StartCoroutine(FadeInHyperspeed());
  }

  private IEnumerator FadeInTour(TourCallback callback)
  {
    if (roomBlackoutMaterial && tourBlackoutMaterial)
    {
      overlay.GetComponent<MeshRenderer>().material = tourBlackoutMaterial;
      overlayMaterial = overlay.GetComponent<MeshRenderer>().material;
    }

    overlay.SetActive(true);

    Color baseColor = overlayMaterial.GetColor("_Color");

    float currTimer = 0.0f;
    while (currTimer < fadeInTourTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeInTour.Evaluate(currTimer / fadeInTourTime);
      baseColor.a = alpha;
      overlayMaterial.SetColor("_Color", baseColor);

      yield return 0;
    }

    // Waits one more frame after the final alpha write, so the fully covered frame is drawn before
    // the callback changes the scene.
    yield return 0;
    callback();

    // The reveal and the hyperspeed fade-out start only after the callback returns. If the
    // callback throws, this coroutine stops and neither of them starts.
    StartCoroutine(FadeOutTour());
    StartCoroutine(FadeOutHyperspeed());
  }

  private IEnumerator FadeInHyperspeed()
  {
    // The effect is activated before its alpha rises from the transparent value set in Start.
    hyperspeed.SetActive(true);

    Color baseColor = hyperSpeedMaterial.GetColor("_TintColor");

    float currTimer = 0.0f;
    while (currTimer < fadeInHyperspeedTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeInHyperspeed.Evaluate(currTimer / fadeInHyperspeedTime);
      baseColor.a = alpha;
      hyperSpeedMaterial.SetColor("_TintColor", baseColor);

      yield return 0;
    }
  }

  private IEnumerator FadeOutTour()
  {
    if (roomBlackoutMaterial && tourBlackoutMaterial)
    {
      // The reveal swaps in the room blackout material even though the cover used the tour one.
      // Its colour is then read fresh, so the first frames use that material's colour with alpha
      // from the inverted curve.
      overlay.GetComponent<MeshRenderer>().material = roomBlackoutMaterial;
      overlayMaterial = overlay.GetComponent<MeshRenderer>().material;
    }

    Color baseColor = overlayMaterial.GetColor("_Color");

    //fadeout
    float currTimer = 0.0f;
    while (currTimer < fadeOutTourTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeOutTour.Evaluate(currTimer / fadeOutTourTime);
      baseColor.a = 1 - alpha;
      overlayMaterial.SetColor("_Color", baseColor);

      yield return 0;
    }

    overlay.SetActive(false);
  }

  private IEnumerator FadeOutHyperspeed()
  {
    // Only the alpha is rewritten; the tint's RGB stays as FadeInHyperspeed left it.
    Color baseColor = hyperSpeedMaterial.GetColor("_TintColor");

    //fadeout
    float currTimer = 0.0f;
    while (currTimer < fadeOutHyperspeedTime)
    {
      currTimer += Time.deltaTime;

      float alpha = fadeOutHyperspeed.Evaluate(currTimer / fadeOutHyperspeedTime);
      baseColor.a = 1 - alpha;
      hyperSpeedMaterial.SetColor("_TintColor", baseColor);

      yield return 0;
    }
  }
}
