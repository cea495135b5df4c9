using UnityEngine;
using System.Collections.Generic;

public class LangDatabaseDict : ScriptableObject {

	public List<string> _symbols;
	
	public List<string> Symbols
	{
		// Replaces the list reference; the previous list is neither copied nor merged.
		set{_symbols = value;}
		get{return _symbols;}
	}
	
}
