/*
 * Fades and scales a world-space icon by its distance from the device view. Awake measures the
 * starting distance, subscribes each handler to the SelectableObject's OnDistanceEvent and applies
 * it once so the icon starts in the right state; OnDestroy unsubscribes. A missing fader or scale
 * transform disables only that half.
 */
using UnityEngine;

using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;


public class ViewIconDisplay : MonoBehaviour 
{
    public const float CameraFOV = 80;

	[Header("Fade Settings")]
	public AnimationCurve FadeDistanceCurve = AnimationCurve.Linear(5f, 0f, 12f, 1f);

	[Header("Icon Size Settings")]
	public float DistanceFixedSize = 30f;
	public Transform ScaleTransform;

	public CanvasGroup DistanceFader;

    private SelectableObject _selectableObject;
    private SelectableObject selectableObject 
    { 
        get
        {
            if(_selectableObject == null)
                _selectableObject = GetComponent<SelectableObject>();
            return _selectableObject;
        }
    }

	private float? _FadeDistanceBegin = null;
	private float FadeDistanceBegin 
	{ 
		get
		{
			if(_FadeDistanceBegin == null)
				_FadeDistanceBegin = FadeDistanceCurve.GetEndTime();
			return _FadeDistanceBegin.Value;
		}
	}

	private float? 
		_FrustumHeightFixed = null;
	/// <summary>
	/// Cached on first read, so later changes to DistanceFixedSize do not update it.
	/// </summary>
	public float FrustumHeightFixed{ get{ if(_FrustumHeightFixed == null) _FrustumHeightFixed = FrustumHeightFromDistance(DistanceFixedSize); return _FrustumHeightFixed.Value; } } 

	private Vector3 ScaleTransformBase;

	private void Awake()
	{
        if(selectableObject == null)
        {
            Debug.LogError("SelectableObject was not assigned on \"" + name + "\".");
            // Without a SelectableObject this component removes itself, since both handlers need
            // its event.
            Destroy(this);
            return;
        }

		Vector3 currentPosition = transform.position;
		Vector3 clickPosition = ClickSelectionManager.Instance.DeviceView.transform.position;
		float Distance = Vector3.Distance(currentPosition, clickPosition);

		if(DistanceFader != null)
		{
			selectableObject.OnDistanceEvent += OnDistanceFade;
			OnDistanceFade(Distance);
		}
		else
        {
			Debug.LogError("DistanceFader unassigned on \"" + name + "\".  Skipping icon fading.");
        }


		if(ScaleTransform != null)
		{
			// The base scale is captured once here; OnDistanceScale multiplies from it, so scaling
			// never compounds.
			ScaleTransformBase = ScaleTransform.localScale;

			selectableObject.OnDistanceEvent += OnDistanceScale;
			OnDistanceScale(Distance);
		}
		else
        {
			Debug.LogError("ScaleTransform unassigned on \"" + name + "\".  Skipping icon scaling.");
        }
	}

    private void OnDestroy()
    {
        if(selectableObject != null)
        {
            selectableObject.OnDistanceEvent -= OnDistanceFade;
            selectableObject.OnDistanceEvent -= OnDistanceScale;
        }
    }

	private void OnDistanceFade(float Distance)
	{
		// Up to the curve's end time the curve sets alpha, e.g. a distance of 8.5 on the default
		// curve gives 0.5; beyond that the icon is fully opaque.
		if(Distance <= FadeDistanceBegin)
			DistanceFader.alpha = FadeDistanceCurve.Evaluate(Distance);
		else
			DistanceFader.alpha = 1;
	}

	private void OnDistanceScale(float Distance)
	{
		if(Distance > DistanceFixedSize)
		{
			// The tangent cancels, so scale is Distance / DistanceFixedSize: at 60 with the
			// default 30 the icon doubles in size, keeping its on-screen size.
			float scale = (FrustumHeightFromDistance(Distance) / FrustumHeightFixed);
			ScaleTransform.localScale = new Vector3(scale * ScaleTransformBase.x, scale * ScaleTransformBase.y, scale * ScaleTransformBase.z);
		}
		else
		{
			ScaleTransform.localScale = ScaleTransformBase;
		}
	}

	private float FrustumHeightFromDistance(float Distance)
    {
        // Visible height at a given distance for a field of view of CameraFOV degrees:
        // 2·d·tan(40°), about 1.68·d.
        return (2 * Distance * Mathf.Tan(CameraFOV * 0.5f * Mathf.Deg2Rad));
    }
}
