/*
 * Drives a shader outline on this object's renderer through the IPlayController direction flag.
 * Setting isPlayingForward applies the lock and change rule, hands the direction to the inherited
 * three-argument Play, and raises OnPlayedEvent. The update handlers read the inherited Percent
 * and map it onto outline width and color.
 */
using UnityEngine;
using System.Linq;

using ScriptingLibrary;
using ScriptingLibrary.CommonDelegates;

public class OutlinePlayer : ValuePlayerObject, IPlayController
{
	public event BoolHandler OnPlayedEvent
	{
		add
		{
			// Skips a handler that is already subscribed, so each handler is called once per play.
			if(OnPlayedCaller == null || !OnPlayedCaller.GetInvocationList().Contains(value))
			 	OnPlayedCaller += value;
		}
		remove{ OnPlayedCaller -= value; }
	}

	private BoolHandler OnPlayedCaller;

	private bool
		_isPlayingForward;
	
	public bool
		isPlayingForward
    { 
        get{ return _isPlayingForward; } 
		set
		{
			if(isPlayingLocked)
				return;
			
			bool onChange = (_isPlayingForward != value);
			
			_isPlayingForward = value;

			// When PlayRequiresChange is set, setting the same direction again neither plays nor
			// raises the event.
			if(!PlayRequiresChange || onChange)
			{
				Play(value);
				
				if(OnPlayedCaller != null)
					OnPlayedCaller(value);
			}
		}
    }

	[SerializeField][Header("Player Settings")]
	private bool _isPlayingLocked;
	public bool
		isPlayingLocked 
	{
		get { return _isPlayingLocked; }
		set { _isPlayingLocked = value; }
	}
	
	[SerializeField] private bool _PlayRequiresChange;
	public bool PlayRequiresChange{ get { return _PlayRequiresChange; } }

	[Header("Outline Player Settings")]
	public float
		OutlineValueEmpty,
		OutlineValueFull = 0.005f;

	public Color
		OutlineColorEmpty = new Color(0f, 0.682f, 0.937f, 0f),
			OutlineColorFull = new Color(0f, 0.682f, 0.937f, 1f);

	private Renderer
		_renderer;

	public Renderer renderer 
	{ 
		get
		{ 
			if(_renderer == null)
				_renderer = GetComponent<Renderer>();
			return _renderer; 
		}
	}
	
    protected void Play(bool isPlaying)
	{		
		Play(isPlaying, null, null);
	}

	/// <summary>
	/// Mathf.Lerp clamps Percent to 0–1; at 0.5 with the defaults, the width is 0.0025 and the
	/// color alpha is 0.5. The material property gives this renderer its own copy.
	/// </summary>
	protected override void HandlePercentUpdate ()
	{
		renderer.material.SetFloat("_Outline", Mathf.Lerp(OutlineValueEmpty, OutlineValueFull, Percent));
		renderer.material.SetColor("_OutlineColor", Color.Lerp(OutlineColorEmpty, OutlineColorFull, Percent));
	}

	/// <summary>
	/// The editor path writes sharedMaterial, which changes the material asset for every renderer
	/// using it instead of creating a copy.
	/// </summary>
	protected override void HandlePercentEditorUpdate ()
	{
		renderer.sharedMaterial.SetFloat("_Outline", Mathf.Lerp(OutlineValueEmpty, OutlineValueFull, Percent));
		renderer.sharedMaterial.SetColor("_OutlineColor", Color.Lerp(OutlineColorEmpty, OutlineColorFull, Percent));
	}
}
