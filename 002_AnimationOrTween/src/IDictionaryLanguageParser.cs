/*
 * Contract for parsing a named file into a list of locale text entries.
 */
using System;
using System.Collections.Generic;

public interface IDictionaryLanguageParser
{
	List<LocaleTextEntry> Parse(String fileName);
}
