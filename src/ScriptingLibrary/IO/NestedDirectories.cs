using System;
using UnityEngine;
using ProtoBuf;


namespace ScriptingLibrary.IO
{
	/// <summary>
	/// Flags: values are powers of two, so Developer | Project is 3.
	/// </summary>
	[System.Serializable]
	[ProtoBuf.ProtoContract]
	[Flags]
	public enum NestedDirectories
	{
		Developer = 1,
		Project = 2,
	}
	//End of enum NestedDirectories.
}
//End of namespace ScriptingLibrary.IO
