/*
 * Shared void delegate signatures, each taking one value of the named type or, for VoidHandler,
 * none; BoolHandler is the OnPlayedEvent type used by the play controllers.
 */
using UnityEngine;

namespace ScriptingLibrary
{
	namespace CommonDelegates
	{
		#region MonoDelegates

		public delegate void BoolHandler(bool Enabled);
		public delegate void FloatHandler(float Value);
		public delegate void IntHandler(int Value);
		public delegate void ObjectHandler(object Caller);
		public delegate void RaycastHitHandler(RaycastHit Hit);
		public delegate void StringHandler(string Text);
		public delegate void Texture2DHandler(Texture2D Tex);
		public delegate void Vector2Handler(Vector2 Direction);
		public delegate void VoidHandler();

		#endregion
	}
}
