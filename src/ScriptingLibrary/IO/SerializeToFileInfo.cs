/*
 * Describes where a serialized file lives: a file name, a directory name, a base location and a
 * set of nested folders, kept in fields that Unity and protobuf can serialize. Read-only
 * properties expose each part. AbsoluteFilepath joins them through GetDirectory, which adds the
 * location root, then the nested folders, then the directory name. SaveFolder is derived from that
 * same joined path.
 */
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;

namespace ScriptingLibrary.IO {
	[Serializable()]
	public struct SerializeToFileInfo {

		[SerializeField()]
		[ProtoMember(1)]
		[Tooltip("The filename with extension.  Directly follows the DirectoryName.")]
		private string _FileName;
		[ProtoMember(2)]
		[Tooltip("The directory name.  Should not begin or end with a directory separator character.")]
		[SerializeField()]
		private string _DirectoryName;
		[ProtoMember(3)]
		[SerializeField()]
		[Tooltip("Directory information to prepend to the DirectoryName.")]
		private DirectoryLocations _DirectoryLocation;
		/// <summary>
		/// Unlike the three fields above, this one has no ProtoMember number. It is a flags value,
		/// and FileUtility.GetDirectory turns the chosen flags into folder text.
		/// </summary>
		[SerializeField()]
		[EnumFlags()]
		[Tooltip("Defines directories that DirectoryName is nested within.  The order is always \"Developer\\Project\". For most DirectoryLocations, it is recommended to use both.")]
		private NestedDirectories _NestedWithin;

		#region - Constructors -
		/// <summary>
		/// Defaults to the Documents location, an empty directory name and only the Developer
		/// nested folder.
		/// </summary>
		public SerializeToFileInfo(string Filename) : this(Filename, string.Empty, DirectoryLocations.Documents, NestedDirectories.Developer) { }
		/// <summary>
		/// Stores the parameters as given, with no validation and no trimming of separators.
		/// </summary>
		public SerializeToFileInfo(string FileName, string DirectoryName, DirectoryLocations DirectoryLocation, NestedDirectories NestedWithin) {
			_FileName = FileName;
			_DirectoryName = DirectoryName;
			_DirectoryLocation = DirectoryLocation;
			_NestedWithin = NestedWithin;
		}
		#endregion

		#region - Properties n' Stuff -
		public string FileName {
			get { return _FileName; }
			private set { _FileName = value; }
		}
		public string DirectoryName {
			get { return _DirectoryName; }
			private set { _DirectoryName = value; }
		}

		public DirectoryLocations DirectoryLocation {
			get { return _DirectoryLocation; }
			private set { _DirectoryLocation = value; }
		}
		public NestedDirectories NestedWithin {
			get { return _NestedWithin; }
			private set { _NestedWithin = value; }
		}

		/// <summary>
		/// Path.GetDirectoryName drops the file name and the separator before it. For example,
		/// "Saves" + separator + "a.dat" gives "Saves".
		/// </summary>
		public string SaveFolder { get { return Path.GetDirectoryName(AbsoluteFilepath); } }
		/// <summary>
		/// GetDirectory puts a separator after the location and the directory name, so FileName is
		/// appended directly. With location Absolute, no nesting and DirectoryName "Saves", "a.dat"
		/// gives "Saves" + separator + "a.dat".
		/// </summary>
		public string AbsoluteFilepath { get { return GetDirectory() + FileName; } }
		#endregion

		#region - Methods -
		private string GetDirectory() {
			string Output;

			// Absolute adds no root, which leaves the path relative.
			Output = (DirectoryLocation == DirectoryLocations.Absolute ? string.Empty : FileUtility.GetFolderPath(this.DirectoryLocation) + Path.DirectorySeparatorChar);

			// The nested folders sit between the location root and DirectoryName.
			Output += FileUtility.GetDirectory(NestedWithin);

			// A null or empty DirectoryName adds nothing, so the file sits directly inside the
			// nested folders.
			Output += (string.IsNullOrEmpty(DirectoryName) ? string.Empty : DirectoryName + Path.DirectorySeparatorChar);

			return Output;
		}

		/// <summary>
		/// Builds the same string as AbsoluteFilepath from separate values, with no instance
		/// needed, and then replaces forward slashes with backslashes.
		/// </summary>
		private static string GetFilepathDisplay(string FileName, string DirectoryName, DirectoryLocations DirectoryLocation, NestedDirectories NestedWithin) {
			string NewPath;

			NewPath = (DirectoryLocation == DirectoryLocations.Absolute ? string.Empty : FileUtility.GetFolderPath(DirectoryLocation) + Path.DirectorySeparatorChar);

			NewPath += FileUtility.GetDirectory(NestedWithin);

			NewPath += (string.IsNullOrEmpty(DirectoryName) ? string.Empty : DirectoryName + Path.DirectorySeparatorChar);

			NewPath += FileName;

			NewPath = NewPath.Replace('/', '\\');

			return NewPath;
		}

		/// <summary>
		/// Logs an error and returns a default struct, with null names and default enum values,
		/// whether or not Filepath is null.
		/// </summary>
		public static SerializeToFileInfo FromFileInfo(FileInfo Filepath) {
			Debug.LogError("This method is not supported yet.");
			if(Filepath == null) { return new SerializeToFileInfo(); }
			return new SerializeToFileInfo();
		}
		#endregion


	}
}
