/*
 * Finds the first image file in a configured folder whose path contains a given substring, then
 * decodes it into a Texture2D on demand. FileLoaded and FileImage are lazy: reading FileImage
 * reads FileLoaded, which runs the folder search. Each caches a non-null result and retries on
 * later reads while still null. ClearData resets both caches, so the next read searches and
 * decodes again.
 */
using UnityEngine;
using ScriptingLibrary;
using System.IO;

public class LoadImageFromFile:MonoBehaviour
{
	[Header("File Location Settings")]
	[SerializeField]
	[Tooltip(@"Directory location for use when in a build.  If isDirectoryRelative, location is in /executablename_Data.")]
	protected string DirectoryLocationBuild;
	public string DirectoryLocation
	{
		get{ return DirectoryLocationBuild; }
		set{ DirectoryLocationBuild = value; }
	}
	public bool isIncludingSubfolders;
	[Space(10)]
	public string NameContains;

	protected FileInfo _FileLoaded;
	public FileInfo FileLoaded
	{
		get
		{
			if (_FileLoaded == null)
			{
				_FileLoaded = GetFile();
			}
			return _FileLoaded;
		}
		set{ _FileLoaded = value; }
	}

	protected Texture2D _FileImage;
	public Texture2D FileImage
	{
		get
		{
			if (_FileImage == null)
			{
				GetImageFromFile(ref _FileImage);
			}
			return _FileImage;
		}
		set{ _FileImage = value; }
	}

	[Header("Behavior")]
	public bool isLoadingOnAwake = true;
	public bool isDirectoryRelative = true;

	/// <summary>
	/// Reading this can trigger the file search.
	/// </summary>
	public bool isFilePresent
	{
		get{ return FileLoaded != null && FileLoaded.Exists; }
	}

	/// <summary>
	/// Unlike FileImage, this never triggers a load.
	/// </summary>
	public bool isTextureLoaded
	{
		get{ return _FileImage != null; }
	}

	protected virtual void Awake()
	{
		if (isLoadingOnAwake)
		{
			LoadImage();
		}
	}

	public Texture2D LoadImage()
	{
		return FileImage;
	}

	public void ClearData(bool isDisposing)
	{
		if (isDisposing && _FileImage != null)
		{
			// A Texture2D is a Unity object that garbage collection does not free, so it is
			// destroyed explicitly. Any error from Destroy is ignored, and the caches are still
			// reset.
			try{Destroy(_FileImage);}catch{}
		}
		_FileLoaded = null;
		_FileImage = null;
	}

	private FileInfo GetFile()
	{
		string directoryPath = DirectoryLocation;
		DirectoryInfo directory;
		try
		{
			// A relative path is joined to Application.dataPath; for example, "Images" becomes
			// dataPath plus separator plus "Images". An invalid path makes the constructor throw,
			// which is turned into a null result.
			directory = new DirectoryInfo((isDirectoryRelative) ?
				Application.dataPath + Path.DirectorySeparatorChar + directoryPath :
				directoryPath);
		}
		catch{return null;}
		if (directory == null || !directory.Exists)
		{
			return null;
		}
		FileInfo file = GetFirstMatch(Directory.GetFiles(directory.FullName));
		if (file != null && file.Exists)
		{
			return file;
		}
		if (isIncludingSubfolders)
		{
			// The recursive search also covers the top folder again, but that folder had no match
			// or the method would already have returned.
			file = GetFirstMatch(Directory.GetFiles(directory.FullName,"*",SearchOption.AllDirectories));
			if (file != null && file.Exists)
			{
				return file;
			}
		}
		return null;
	}

	/// <summary>
	/// Files are tried in the order GetFiles returns them. Each file whose path matches is opened
	/// and its contents tested with IsImage. Errors from opening a file are not caught here.
	/// </summary>
	private FileInfo GetFirstMatch(string[] Files)
	{
		FileInfo Check;
		foreach(string file in Files)
		{
			if (file.Contains(NameContains))
			{
				Check = new FileInfo(file);
				using(FileStream fs = Check.OpenRead())
				{
					if (fs.IsImage())
					{
						Debug.Log("Match found: " + file);
						return Check;
					}
				}
			}
		}
		return null;
	}

	private void GetImageFromFile(ref Texture2D Output)
	{
		if (FileLoaded == null || !FileLoaded.Exists)
		{
			return;
		}
		// The whole file is read into one buffer sized from FileInfo.Length.
		byte[] fileData = new byte[FileLoaded.Length];
		using(FileStream fs = FileLoaded.OpenRead())
		{
			fs.Read(fileData,0,fileData.Length);
		}

		// The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image. It
		// is kept only when the file decodes.
		Texture2D Loaded = new Texture2D(1,1);
		// If decoding fails, Output keeps its null value, so the next FileImage read retries.
		if (!Loaded.LoadImage(fileData))
		{
			return;
		}
		Output = Loaded;
	}
}
