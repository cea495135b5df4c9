/// <summary>
/// Offers language and country lookups whose private calls return fixed strings, so both results
/// never change.
/// </summary>
public class LocalizationInfo
{
    #region API Calls

    private static string APP_GetLanguage()	{return "unkown_Language";}
    private static string APP_GetCountry()	{return "unkown_Country";}

    #endregion

    public static string GetLanguage () {
        return APP_GetLanguage ();
    }

    public static string GetCountry () {
        return APP_GetCountry ();
    }
}
