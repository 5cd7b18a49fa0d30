/*
 * Shows one sprite from a list, picked by a 0 to 1 Percent, and runs in edit mode too. Awake drops
 * null sprites and reapplies the serialized percent, since the inspector writes _Percent without
 * the setter.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace ScriptingLibrary
{
	[RequireComponent(typeof(Image))]
	[ExecuteInEditMode]
	public class UISpriteSetter : UIBase
	{
		#region Properties
		[Range(0, 1)]
		[SerializeField]
		private float _Percent					= 0;
		public float Percent
		{
			get { return _Percent; }
			set
			{
				_Percent	= Mathf.Clamp01(value);
				
				// With five sprites, 0.3 gives round(0.3 × 4) = 1; an empty list yields -1 or 0,
				// which Index then ignores.
				Index		= Mathf.RoundToInt(Percent * (Sprites.Count - 1));
			}
		}
		
		private int _Index						= -1;
		public int Index
		{
			get { return _Index; }
			private set
			{
				int previousIndex	= _Index;
				
				_Index		= value;
				// The sprite is only pushed on a change within range. The index starts at -1, so the
				// first index set, 0 included, pushes its sprite.
				if (_Index != previousIndex && _Index >= 0 && _Index < Sprites.Count)
					ImageComponent.sprite = Sprites[_Index];
			}
		}

		public List<Sprite> Sprites				= new List<Sprite>();

		private Image _ImageComponent			= null;
		private Image ImageComponent
		{
			get
			{
				if (null == _ImageComponent)
					_ImageComponent = gameObject.GetComponent<Image>();
				return _ImageComponent;
			}
		}
		#endregion Properties
		
		#region Functions
		void Awake()
		{
			for (int i = 0; i < Sprites.Count; ++ i)
			{
				if (null == Sprites[i])
				{
					Debug.LogError("Sprite at index " + i + " on \"" + name + "\" is null.  Removing.", gameObject);
					Sprites.RemoveAt(i --);
				}
			}
			
			Percent		= _Percent;
		}
		#endregion Functions
	}
}
