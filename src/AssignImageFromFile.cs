/*
 * Shows an image file's texture on whichever Renderer, Image or RawImage sits on the same
 * GameObject, checked in that order. It can also resize the UI rect to fit the image and write the
 * file name into a Text, shortening the name to fit. Awake is overridden so that AssignImage runs
 * in place of the base class's LoadImage. Reading FileImage inside AssignImage starts the base
 * class's lazy file search and decode.
 */
using UnityEngine;
using UnityEngine.UI;
using ScriptingLibrary;
using System;
using System.IO;

public class AssignImageFromFile:LoadImageFromFile
{
	[Header("Image Settings")]
	public ImageResizeOptions ImageResizeOption;
	[Header("Filename Display Settings")]
	public Text FilenameDisplay;

	[Header("Renderer Settings")]
	public string TextureType = "_MainTex";
	public bool isFilenameTrimmed = true;
	public string FilenameTrimmedSeparator = " ... ";
	private Renderer _renderer;
	/// <summary>
	/// The component is looked up only while the cached field is null. A destroyed component also
	/// compares equal to null in Unity, so a later read looks it up again.
	/// </summary>
	public Renderer renderer
	{
		get
		{
			if (_renderer == null)
			{
				_renderer = GetComponent<Renderer>();
			}
			return _renderer;
		}
	}
	private Image _image;
	public Image image
	{
		get
		{
			if (_image == null)
			{
				_image = GetComponent<Image>();
			}
			return _image;
		}
	}
	private RawImage _rawImage;
	public RawImage rawImage
	{
		get
		{
			if (_rawImage == null)
			{
				_rawImage = GetComponent<RawImage>();
			}
			return _rawImage;
		}
	}

	/// <summary>
	/// Gives the first component type present, in the order Renderer, Image, RawImage, or null if
	/// none is present. AssignImage does nothing when this is null.
	/// </summary>
	public Type GetComponentType
	{
		get
		{
			return (renderer != null) ?
				typeof(Renderer):
				(image != null) ?
					typeof(Image):
					(rawImage != null) ?
						typeof(RawImage):
						null;
		}
	}

	protected override void Awake()
	{
		if (isLoadingOnAwake)
		{
			AssignImage();
		}
	}
	public void AssignImage()
	{
		// Reading FileImage here loads and decodes the file the first time. If no file is found or
		// it fails to decode, the method returns before touching any component.
		if (FileImage == null || GetComponentType == null)
		{
			return;
		}

		if (renderer != null)
		{
			renderer.material.SetTexture(TextureType,FileImage);
		}
		else
		{
			if (image != null)
			{
				// The sprite covers the whole texture, and its pivot is at the centre.
				image.sprite = Sprite.Create(FileImage,new Rect(0,0,FileImage.width,FileImage.height),Vector2.one * 0.5f);
			}
			else if (rawImage != null)
			{
				rawImage.texture = FileImage;
			}
			// Resizing applies only on the UI branches; a Renderer's material gets the texture
			// with no size change.
			RectTransform rectTransform = GetComponent<RectTransform>();
			if (rectTransform != null && ImageResizeOption != ImageResizeOptions.None)
			{
				if (ImageResizeOption == ImageResizeOptions.FileDimensions)
				{
					rectTransform.sizeDelta = new Vector2(FileImage.width,FileImage.height);
				}
				else if (ImageResizeOption == ImageResizeOptions.KeepRectWidth)
				{
					// Keeps the rect width and scales the height by the image aspect ratio. For
					// example, a width of 200 and a 400x300 file give round(200/400*300) = 150. A
					// zero image width yields a height of 0 rather than a division by zero.
					rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x,(Mathf.Approximately(FileImage.width,0)) ? 0 : Mathf.Round((rectTransform.sizeDelta.x / FileImage.width) * FileImage.height) );
				}
				else if (ImageResizeOption == ImageResizeOptions.KeepRectHeight)
				{
					// Mirror of the width case: a height of 150 and a 400x300 file give a width of
					// round(150/300*400) = 200.
					rectTransform.sizeDelta = new Vector2((Mathf.Approximately(FileImage.height,0)) ? 0 : Mathf.Round((rectTransform.sizeDelta.y / FileImage.height) * FileImage.width),rectTransform.sizeDelta.y);
				}
			}
		}


		SetFilenameDisplay();
	}

	/// <summary>
	/// Clears only the first component found, in the same priority order. The texture itself and
	/// the base class caches are left as they are.
	/// </summary>
	public void ClearImage()
	{
		if (renderer != null)
		{
			renderer.material.SetTexture(TextureType,null);
		}
		else if (image != null)
		{
			image.sprite = null;
		}
		else if (rawImage != null)
		{
			rawImage.texture = null;
		}
	}

	public void SetFilenameDisplay()
	{
		if (FilenameDisplay == null)
		{
			return;
		}
		RectTransform rectTransform = FilenameDisplay.GetComponent<RectTransform>();
		FilenameDisplay.text = FileLoaded.Name;
			// The full name is measured first. Once it overflows, characters are dropped from the
			// end of the base name one at a time, and the separator plus extension are re-appended
			// and re-measured on each pass. For example, "photograph.png" could become "photo ...
			// .png". The loop stops when the text fits or the base name is empty.
			if (isFilenameTrimmed)
			{
				float maxWidth = rectTransform.rect.width;
				float currentWidth = LayoutUtility.GetPreferredWidth(rectTransform);
				if (currentWidth > maxWidth)
				{
					string Filename = Path.GetFileNameWithoutExtension(FileLoaded.Name);
					string Extension = Path.GetExtension(FileLoaded.Name);
					Extension = FilenameTrimmedSeparator + Extension;
				while(currentWidth > maxWidth && Filename.Length > 0)
				{
					Filename = Filename.Substring(0,Filename.Length - 1);
					FilenameDisplay.text = Filename + Extension;
					currentWidth = LayoutUtility.GetPreferredWidth(rectTransform);
				}
			}
		}
	}
	/// <summary>
	/// None leaves the rect untouched. FileDimensions sets the rect to the image's pixel size.
	/// </summary>
	public enum ImageResizeOptions
	{
		None,
		FileDimensions,
		KeepRectWidth,
		KeepRectHeight
	}
}
