/*
 * Reads and moves this transform's position among its siblings; HierarchyOrderMax is -1 for an
 * object without a parent.
 */
using UnityEngine;

namespace ScriptingLibrary
{
public class Hierarchy : MonoBehaviour
{
    #region Properties
    public int HierarchyOrder { get { return transform.GetSiblingIndex(); } set { transform.SetSiblingIndex(value); } }
    public int HierarchyOrderMax { get { return transform.parent == null ? -1 : transform.parent.childCount - 1; } }
    #endregion

	#region Hierarchy Modifying Methods
    /// <summary>
    /// Returns the index read back after the move rather than index + Delta.
    /// </summary>
    public int HierarchyOrderChange(int Delta = 1)
    {
        var index = transform.GetSiblingIndex();
        transform.SetSiblingIndex(index + Delta);
        return transform.GetSiblingIndex();
    }
	#endregion
}
}
