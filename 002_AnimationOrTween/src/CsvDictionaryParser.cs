/*
 * Reads a locale file line by line into key and text entries. Each line is split at its first
 * semicolon or, when it has none, at its first comma. A read error is logged and the entries
 * gathered so far are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class CsvDictionaryParser : IDictionaryLanguageParser
{
	public CsvDictionaryParser() { }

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
                    // The semicolon wins even when a comma comes earlier: "greet,Hi;there" gives
                    // key "greet,Hi" and text "there".
                    int separatorIndex = fileLine.IndexOf(';');
                    // A line with neither sign leaves -1 here, and Substring then throws, which
                    // ends the read.
                    if (separatorIndex == -1) separatorIndex = fileLine.IndexOf(',');
					
                    LocaleTextEntry locTextEntry = new LocaleTextEntry();
                    locTextEntry.key = fileLine.Substring(0, separatorIndex);
                    locTextEntry.text = fileLine.Substring(separatorIndex + 1);

                    localeTextEntries.Add(locTextEntry);
                }
                tr.Close();
            }
            catch (System.Exception e)
            {
                // Any failure is only logged; the caller gets the entries read so far, and the
                // reader is closed as the try block is left.
                Debug.LogError("Error at: " + fileName + " (" + e.Message + ") - Probably wrong line ending, blank lines or missing key/value separator.");
            }
        }

        return localeTextEntries;
    }
}
