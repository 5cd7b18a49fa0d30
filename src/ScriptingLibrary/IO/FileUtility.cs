/*
 * Resolves a DirectoryLocations value to a folder path. The path comes from Unity's Application
 * paths, from .NET Environment.GetFolderPath, or from the Windows Shell32 known-folder call for
 * folders that SpecialFolder has no member for. GetFolderPath is the hub. GetDeveloperName,
 * GetProjectName and GetDirectory build on its persistent-data result, and the known-folder cases
 * go through GetGuid and then GetPath. ToDirectoryLocation maps the other way, from SpecialFolder.
 * The Shell32 cases need Windows, where that library exists.
 */
using System;
using System.Runtime.InteropServices;

namespace ScriptingLibrary.IO
{
	public static class FileUtility
	{
		/// <summary>
		/// The Guid is marshalled as LPStruct so that it is passed by pointer. The return value is
		/// an HRESULT, and the output string is allocated by the shell, so the caller must free it;
		/// GetPath does that.
		/// </summary>
		[DllImport(@"Shell32.dll")]
		private static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out IntPtr ppszPath);
		/// <summary>
		/// Builds a relative prefix from the requested parts, each ending in a separator. For
		/// example, with a persistent data path ending in "A/B", requesting both Developer and
		/// Project gives "A/B/", and requesting Project alone gives "B/". If no part is requested,
		/// the result is an empty string.
		/// </summary>
		public static string GetDirectory(NestedDirectories NestedDirectory)
		{
			return (NestedDirectory.Contains(NestedDirectories.Developer) ? FileUtility.GetDeveloperName + System.IO.Path.DirectorySeparatorChar : string.Empty) +
						 (NestedDirectory.Contains(NestedDirectories.Project) ? FileUtility.GetProjectName + System.IO.Path.DirectorySeparatorChar : string.Empty);
		}
		/// <summary>
		/// The name of the parent folder of Application.persistentDataPath. For a path ending in
		/// "A/B" this is "A".
		/// </summary>
		public static string GetDeveloperName
		{
			get { return new System.IO.DirectoryInfo(FileUtility.GetFolderPath(DirectoryLocations.PersistentDataPath)).Parent.Name; }
		}
		/// <summary>
		/// Returns the same value as GetDeveloperName.
		/// </summary>
		public static string GetCompanyName
		{
			get{ return FileUtility.GetDeveloperName; }
		}
		/// <summary>
		/// The last folder name of Application.persistentDataPath. For a path ending in "A/B" this
		/// is "B".
		/// </summary>
		public static string GetProjectName
		{
			get{ return new System.IO.DirectoryInfo(FileUtility.GetFolderPath(DirectoryLocations.PersistentDataPath)).Name; }
		}
		/// <summary>
		/// The Unity cases return Application paths, and most system folders come from
		/// Environment.GetFolderPath. Folders with no SpecialFolder member are resolved through
		/// GetPath, which throws an ExternalException when Shell32 reports failure.
		/// </summary>
		public static string GetFolderPath(DirectoryLocations DirectoryLocation)
		{
			switch(DirectoryLocation)
			{
				// Absolute resolves to an empty string, so a caller's own path is used unchanged
				// when it is combined with this result.
				case DirectoryLocations.Absolute: return string.Empty;
				case DirectoryLocations.DataPath: return UnityEngine.Application.dataPath;
				case DirectoryLocations.PersistentDataPath: return UnityEngine.Application.persistentDataPath;
				case DirectoryLocations.StreamingAssetsPath: return UnityEngine.Application.streamingAssetsPath;
				case DirectoryLocations.TemporaryCachePath: return UnityEngine.Application.temporaryCachePath;
				case DirectoryLocations.Contacts: return GetPath(GetGuid(DirectoryLocations.Contacts));
				case DirectoryLocations.Desktop: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				case DirectoryLocations.DesktopDirectory: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
				case DirectoryLocations.Documents: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
				case DirectoryLocations.Downloads: return GetPath(GetGuid(DirectoryLocations.Downloads));
				case DirectoryLocations.Favorites: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Favorites);
				// Built from the Documents folder plus a fixed subfolder name; nothing checks that
				// the folder exists.
				case DirectoryLocations.Games: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments) + System.IO.Path.DirectorySeparatorChar + @"My Games";
				case DirectoryLocations.Links: return GetPath(GetGuid(DirectoryLocations.Links));
				case DirectoryLocations.Music: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyMusic);
				case DirectoryLocations.Pictures: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
				case DirectoryLocations.Profile: return GetPath(GetGuid(DirectoryLocations.Profile));
				case DirectoryLocations.SavedGames: return GetPath(GetGuid(DirectoryLocations.SavedGames));
				case DirectoryLocations.SavedSearches: return GetPath(GetGuid(DirectoryLocations.SavedSearches));
				case DirectoryLocations.Screenshots: return GetPath(GetGuid(DirectoryLocations.Screenshots));
				case DirectoryLocations.Videos: return GetPath(GetGuid(DirectoryLocations.Videos));
				case DirectoryLocations.AppDataCommon: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
				case DirectoryLocations.AppDataLocal: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
				case DirectoryLocations.AppDataLocalLow: return GetPath(GetGuid(DirectoryLocations.AppDataLocalLow));
				case DirectoryLocations.AppDataRoaming: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
				case DirectoryLocations.ProgramFiles: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
				case DirectoryLocations.ProgramFilesCommon: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
				case DirectoryLocations.ProgramFilesX86: return GetPath(GetGuid(DirectoryLocations.ProgramFilesX86));
				case DirectoryLocations.ProgramFilesX86Common: return GetPath(GetGuid(DirectoryLocations.ProgramFilesX86Common));
				case DirectoryLocations.System: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
				case DirectoryLocations.SystemX86: return GetPath(GetGuid(DirectoryLocations.SystemX86));
				case DirectoryLocations.Cookies: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Cookies);
				case DirectoryLocations.History: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.History);
				case DirectoryLocations.InternetCache: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache);
				case DirectoryLocations.Fonts: return GetPath(GetGuid(DirectoryLocations.Fonts));
				case DirectoryLocations.Recent: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Recent);
				case DirectoryLocations.SendTo: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.SendTo);
				case DirectoryLocations.StartMenu: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu);
				case DirectoryLocations.Startup: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Startup);
				case DirectoryLocations.Templates: return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Templates);
				case DirectoryLocations.UserPinned: return GetPath(GetGuid(DirectoryLocations.UserPinned));
				// Unlisted values also give an empty string, just like Absolute.
				default: return string.Empty;
			}
		}
		/// <summary>
		/// Each listed SpecialFolder maps to the DirectoryLocations value that GetFolderPath
		/// resolves back to the same folder.
		/// </summary>
		public static DirectoryLocations ToDirectoryLocation(System.Environment.SpecialFolder SpecialFolder)
		{
			switch(SpecialFolder)
			{
				case System.Environment.SpecialFolder.Desktop: return DirectoryLocations.Desktop;
				// Programs and MyComputer have no counterpart, so they map to Absolute. Passing
				// the result to GetFolderPath therefore gives an empty string, not that folder.
				case System.Environment.SpecialFolder.Programs: return DirectoryLocations.Absolute;
				case System.Environment.SpecialFolder.MyDocuments: return DirectoryLocations.Documents;
				case System.Environment.SpecialFolder.Favorites: return DirectoryLocations.Favorites;
				case System.Environment.SpecialFolder.Startup: return DirectoryLocations.Startup;
				case System.Environment.SpecialFolder.Recent: return DirectoryLocations.Recent;
				case System.Environment.SpecialFolder.SendTo: return DirectoryLocations.SendTo;
				case System.Environment.SpecialFolder.StartMenu: return DirectoryLocations.StartMenu;
				case System.Environment.SpecialFolder.MyMusic: return DirectoryLocations.Music;
				case System.Environment.SpecialFolder.DesktopDirectory: return DirectoryLocations.DesktopDirectory;
				case System.Environment.SpecialFolder.MyComputer: return DirectoryLocations.Absolute;
				case System.Environment.SpecialFolder.Templates: return DirectoryLocations.Templates;
				case System.Environment.SpecialFolder.ApplicationData: return DirectoryLocations.AppDataRoaming;
				case System.Environment.SpecialFolder.LocalApplicationData: return DirectoryLocations.AppDataLocal;
				case System.Environment.SpecialFolder.InternetCache: return DirectoryLocations.InternetCache;
				case System.Environment.SpecialFolder.Cookies: return DirectoryLocations.Cookies;
				case System.Environment.SpecialFolder.History: return DirectoryLocations.History;
				case System.Environment.SpecialFolder.CommonApplicationData: return DirectoryLocations.AppDataCommon;
				case System.Environment.SpecialFolder.System: return DirectoryLocations.System;
				case System.Environment.SpecialFolder.ProgramFiles: return DirectoryLocations.ProgramFiles;
				case System.Environment.SpecialFolder.MyPictures: return DirectoryLocations.Pictures;
				case System.Environment.SpecialFolder.CommonProgramFiles: return DirectoryLocations.ProgramFilesCommon;
				// Every other SpecialFolder also falls back to Absolute.
				default: return DirectoryLocations.Absolute;
			}
		}
		/// <summary>
		/// Covers exactly the fourteen locations that GetFolderPath sends to GetPath, so those
		/// calls never reach the throwing default. Calling this with any other value raises an
		/// ArgumentException.
		/// </summary>
		private static Guid GetGuid(DirectoryLocations Location)
		{
			switch(Location)
			{
				case DirectoryLocations.Contacts: return new Guid(@"{56784854-C6CB-462B-8169-88E350ACB882}");
				case DirectoryLocations.Downloads: return new Guid(@"{374DE290-123F-4565-9164-39C4925E467B}");
				case DirectoryLocations.Links: return new Guid(@"{BFB9D5E0-C6A9-404C-B2B2-AE6DB6AF4968}");
				case DirectoryLocations.Profile: return new Guid(@"{5E6C858F-0E22-4760-9AFE-EA3317B67173}");
				case DirectoryLocations.SavedGames: return new Guid(@"{4C5C32FF-BB9D-43B0-B5B4-2D72E54EAAA4}");
				case DirectoryLocations.SavedSearches: return new Guid(@"{7D1D3A04-DEBB-4115-95CF-2F29DA2920DA}");
				case DirectoryLocations.Screenshots: return new Guid(@"{B7BEDE81-DF94-4682-A7D8-57A52620B86F}");
				case DirectoryLocations.Videos: return new Guid(@"{18989B1D-99B5-455B-841C-AB7C74E4DDFC}");
				case DirectoryLocations.AppDataLocalLow: return new Guid(@"{A520A1A4-1780-4FF6-BD18-167343C5AF16}");
				case DirectoryLocations.ProgramFilesX86: return new Guid(@"{7C5A40EF-A0FB-4BFC-874A-C0F2E0B9FA8E}");
				case DirectoryLocations.ProgramFilesX86Common: return new Guid(@"{DE974D24-D9C6-4D3E-BF91-F4455120B917}");
				case DirectoryLocations.SystemX86: return new Guid(@"{D65231B0-B2F1-4857-A4CE-A8E7C6EA7D27}");
				case DirectoryLocations.Fonts: return new Guid(@"{FD228CB7-AE11-4AE3-864C-16F3910AB8FE}");
				case DirectoryLocations.UserPinned: return new Guid(@"{9E3995AB-1F9C-4F13-B827-48B24B6C7174}");
				default: throw new System.ArgumentException("Passed DirectoryLocations was not one of the values that uses the external Shell32 method.");
			}
		}
		/// <summary>
		/// A null token (zero) asks for the current user's folder. DontVerify returns the path
		/// without checking that the folder exists.
		/// </summary>
		private static string GetPath(Guid FolderGuid)
		{
			IntPtr pszPath;
			int result = SHGetKnownFolderPath(FolderGuid, (uint)KnownFolderFlags.DontVerify, new IntPtr(0), out pszPath);
			// A non-negative HRESULT means success.
			if (result >= 0)
			{
				try
				{
					// The finally block frees the shell-allocated string even if the conversion
					// throws. The managed copy that is returned does not depend on that buffer.
					return Marshal.PtrToStringUni(pszPath);
				}
				finally
				{
					Marshal.FreeCoTaskMem(pszPath);
				}
			}
			else
			{
				// The failing HRESULT is kept as the exception's ErrorCode.
				throw new ExternalException("Unable to retrieve the known folder path. It may not be available on this system.", result);
			}
		}
		/// <summary>
		/// These are bit flags that can be combined with OR; GetPath passes DontVerify alone.
		/// </summary>
		[Flags]
		private enum KnownFolderFlags : uint
		{
			SimpleIDList = 0x00000100,
			NotParentRelative = 0x00000200,
			DefaultPath = 0x00000400,
			Init = 0x00000800,
			NoAlias = 0x00001000,
			DontUnexpand = 0x00002000,
			DontVerify = 0x00004000,
			Create = 0x00008000,
			NoAppcontainerRedirection = 0x00010000,
			AliasOnly = 0x80000000
		}
	}
}
