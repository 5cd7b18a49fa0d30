using ProtoBuf;
using UnityEngine;


namespace ScriptingLibrary.IO
{
	/// <summary>
	/// Both protobuf-net and Unity store these values as integers, so existing numbers must never
	/// change. Each group starts at a multiple of 20, which leaves room to add entries inside a
	/// group.
	/// </summary>
	[System.Serializable]
	[ProtoBuf.ProtoContract]
	public enum DirectoryLocations
	{
		//Unity-specific directories:
		Absolute = 0,
		DataPath = 1,
		PersistentDataPath = 2,
		StreamingAssetsPath = 3,
		TemporaryCachePath = 4,

		//Normal directories:
		Contacts = 20,               //C:/[[username]]/Contacts/
		Desktop = 21,                //C:/[[username]]/Desktop/
		DesktopDirectory = 22,       //C:/[[username]]/Desktop/
		Documents = 23,              //C:/Users/[[username]]/Documents/
		Downloads = 24,              //C:/[[username]]/Downloads/
		Favorites = 25,              //C:/[[username]]/Favorites/
		Games = 26,                  //C:/[[username]]/Saved Games/
		Links = 27,                  //C:/[[username]]/Links/
		Music = 28,                  //C:/[[username]]/Music/
		Pictures = 29,               //C:/Users/[[username]]/Pictures/
		Profile = 30,                //C:/[[username]]/Profile/
		SavedGames = 31,             //C:/[[username]]/Saved Games/
		SavedSearches = 32,          //C:/[[username]]/Searches/
		Screenshots = 33,            //C:/[[username]]/Pictures/Screenshots/
		Videos = 34,                 //C:/[[username]]/Videos/

		//Application data:
		AppDataCommon = 40,       //C:/Users/[[username]]/AppData/(Local + LocalLow + Roaming)/
		/// <summary>
		/// These three folders are the ones AppDataCommon spans together.
		/// </summary>
		AppDataLocal = 41,        //C:/Users/[[username]]/AppData/Local/
		AppDataLocalLow = 42,     //C:/Users/[[username]]/AppData/LocalLow/
		AppDataRoaming = 43,      //C:/Users/[[username]]/AppData/Roaming/

		//Windows-specific directories:
		ProgramFiles = 60,            //C:/Program Files/
		ProgramFilesCommon = 61,      //C:/Program Files/Common Files/
		ProgramFilesX86 = 62,         //C:/Program Files (x86)/
		ProgramFilesX86Common = 63,   //C:/Program Files (x86)/Common Files/
		System = 64,                  //C:/Windows/System32/
		SystemX86 = 65,               //C:/Windows/SysWOW64/

		//Miscellaneous:
		Cookies = 80,			//C:/[[username]]/Cookies/
		History = 81,			//C:/[[username]]/History/
		InternetCache = 82,	//C:/[[username]]/Temporary Internet Files/

		//To be deprecated:
		Fonts = 100,
		/// <summary>
		/// Keep these numbers reserved even if the entries go, so old stored values never map to
		/// new members.
		/// </summary>
		Recent = 101,
		SendTo = 102,
		StartMenu = 103,
		Startup = 104,
		Templates = 105,
		UserPinned = 106,
	}
	//End of enum DirectoryLocations.
}
//End of namespace ScriptingLibrary.IO
