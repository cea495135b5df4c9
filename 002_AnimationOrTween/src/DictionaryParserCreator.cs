/*
 * Picks a parser by file extension, matched case-sensitively: ".txt" and ".csv" each get a parser,
 * while any other extension, ".TXT" included, gets null.
 */
using System.IO;

public class DictionaryParserCreator
{
    public static IDictionaryLanguageParser Create(string fileName)
    {
        string fileExtension = Path.GetExtension(fileName);

        if (fileExtension.Equals(".txt")) return new TextDictionaryParser();
        if (fileExtension.Equals(".csv")) return new CsvDictionaryParser();

        return null;
    }
}
