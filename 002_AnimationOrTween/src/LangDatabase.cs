/*
 * Asset holding the key and text entries that LocaleManager copies into its lookup table.
 */
using UnityEngine;

public class LangDatabase : ScriptableObject
{
    public LocaleTextEntry[] stringTable;
}
