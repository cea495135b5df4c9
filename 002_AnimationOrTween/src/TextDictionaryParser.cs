/*
 * Reads "key=text" lines from a file into locale entries. Reading stops at the first line that
 * fails, which is logged, and the entries read so far are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextDictionaryParser : IDictionaryLanguageParser
{
	public TextDictionaryParser() { }

    public List<LocaleTextEntry> Parse(string fileName)
    {
        List<LocaleTextEntry> localeTextEntries = new List<LocaleTextEntry>();

        if (fileName != null)
        {
            try
            {
                using TextReader tr = new StreamReader(fileName);
                while (tr.Peek() != -1)
                {
                    string fileLine = tr.ReadLine();
                    // The text is all after the first equals sign; a line without one throws at the
                    // index below.
                    string[] keyText = fileLine.Split(new char[] { '=' }, 2);

                    LocaleTextEntry locTextEntry = new LocaleTextEntry();
                    locTextEntry.key = keyText[0];
                    // Trim removes every quote at either end: title="Hello" gives key "title" and
                    // text Hello. The key keeps any spaces around the equals sign.
                    locTextEntry.text = keyText[1].Trim('"');

                    localeTextEntries.Add(locTextEntry);
                }
                tr.Close();
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        return localeTextEntries;
    }
}
