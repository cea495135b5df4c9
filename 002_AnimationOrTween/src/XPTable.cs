/*
 * ScriptableObject asset holding an XP table as a float array.
 */
using UnityEngine;

[System.Serializable]
public class XPTable : ScriptableObject {
	
	public float[] _xpTable;
	
	public float[] XpTable {get { return _xpTable; } }
	
}
