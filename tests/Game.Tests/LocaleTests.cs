/*
 * Checks LocaleManager and the helpers around it. Cfg builds a LangDatabaseCfg in memory, TempFile
 * writes a dictionary file for the parsers, and ShownTexture and ResizedLabel build an object and
 * let its locale component act. Most tests call GameRuntime.Start first, so LocaleManager begins
 * unloaded. A database is then loaded either by a language code looked up in a scene
 * LocaleContainer, or straight from a config object.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LocaleTests
{
    /// <summary>
    /// keyTexts holds alternating key and text strings; ("endsIn", "Termina em") gives one entry,
    /// at index 0.
    /// </summary>
    static LangDatabaseCfg Cfg(string defaultFont, string[] fontNames, params string[] keyTexts)
    {
        var cfg = ScriptableObject.CreateInstance<LangDatabaseCfg>();
        cfg._langDB = ScriptableObject.CreateInstance<LangDatabase>();
        cfg._langDB.stringTable = new LocaleTextEntry[keyTexts.Length / 2];
        for (int i = 0; i < keyTexts.Length; i += 2)
            cfg._langDB.stringTable[i / 2] = new LocaleTextEntry { key = keyTexts[i], text = keyTexts[i + 1] };
        cfg._defaultFont = defaultFont;
        // Each font config gets only its name, which is enough for GetFontCfg's lookup by name.
        cfg._fontCfg = Array.ConvertAll(fontNames, n => new FontCfg { _name = n });
        return cfg;
    }

    static string TempFile(string name, string text)
    {
        // Every call gets a new data dir, so files written by different tests do not collide.
        string path = Path.Combine(GameRuntime.NewDataDir(), name);
        File.WriteAllText(path, text);
        return path;
    }

    [Fact]
    public void MainLoadsEnglishAndItsMenuShowsEnglishTexts()
    {
        GameRuntime.Start("Main");
        Engine.Run(0.2f);

        Assert.True(LocaleManager.Initialized);
        Assert.Equal("EN", LocaleManager.CurrentLang);
        Assert.Equal("Ends in", LocaleManager.GetString("endsIn"));
        FontCfg font = LocaleManager.CurrentFontCfg[0];
        // After loading, the reference font's replacement is the font the current language uses.
        Assert.Same(font.fontToUse, font.ReferenceFont.replacement);
        var banner = GameRuntime.Find<GoldDiggerBannerController>();
        Assert.StartsWith("Ends in ", banner._timeLabel.text);
    }

    [Fact]
    public void SceneLocaleContainerWinsOverResources()
    {
        GameRuntime.Start();
        var container = new GameObject("LocaleContainer").AddComponent<LocaleContainer>();
        // A LocaleContainer in the scene supplies "pt", and LoadDatabase takes it rather than a
        // Resources asset.
        container._locales = new[] { new LocaleContainer.Locale { _lang = "pt", _langDatabaseCfg = Cfg("", new string[0], "endsIn", "Termina em") } };

        LocaleManager.LoadDatabase("pt");

        Assert.Equal("pt", LocaleManager.CurrentLang);
        Assert.Equal("Termina em", LocaleManager.GetString("endsIn"));
    }

    [Fact]
    public void GetStringGivesTheKeyWhenUnknownOrUnloadedAndColourTagsStrip()
    {
        GameRuntime.Start();
        // Before any database is loaded, GetString returns the key itself.
        Assert.Equal("endsIn", LocaleManager.GetString("endsIn"));

        LocaleManager.LoadDatabase(Cfg("", new string[0], "red", "[#ff0000]Red [#00ff00]Green"));

        Assert.Equal("noSuchKey", LocaleManager.GetString("noSuchKey"));
        Assert.Equal("[#ff0000]Red [#00ff00]Green", LocaleManager.GetString("red"));
        // GetString keeps the bracketed colour codes; GetUnformattedString removes them, leaving
        // "Red Green".
        Assert.Equal("Red Green", LocaleManager.GetUnformattedString("red"));
    }

    [Fact]
    public void GetFontCfgFindsByNameElseTheDefaultAndWarnsWhenUnloaded()
    {
        GameRuntime.Start();
        // Before loading, GetFontCfg returns null and logs a warning.
        Assert.Contains("CurrentFontCfg not ready!", GameRuntime.Log(() => Assert.Null(LocaleManager.GetFontCfg("Title"))));

        LocaleManager.LoadDatabase(Cfg("Body", new[] { "Body", "Title" }));

        Assert.Equal("Title", LocaleManager.GetFontCfg("Title").Name);
        // An unknown name falls back to the config's default font, here "Body".
        Assert.Equal("Body", LocaleManager.GetFontCfg("Other").Name);
    }

    [Fact]
    public void TextFileGivesKeysAndUnquotedTextsUpToABadLine()
    {
        // The surrounding quotes are dropped from the title; "broken line" has no '=', so parsing
        // stops there and "late" is never read.
        string file = TempFile("en.txt", "title=\"Zombie Run\"\nplay=Play\nbroken line\nlate=Late\n");

        var entries = DictionaryParserCreator.Create(file).Parse(file);

        Assert.Equal(new[] { "title", "play" }, entries.ConvertAll(e => e.key).ToArray());
        Assert.Equal(new[] { "Zombie Run", "Play" }, entries.ConvertAll(e => e.text).ToArray());
    }

    [Fact]
    public void CsvSplitsAtSemicolonElseCommaAndOtherExtensionsHaveNoParser()
    {
        // Line a has a ';', so its text keeps its comma; line b has none and splits at the comma;
        // "broken" ends the parse before c.
        string file = TempFile("en.csv", "a;One, two\nb,Three\nbroken\nc;Late\n");

        var entries = DictionaryParserCreator.Create(file).Parse(file);

        Assert.IsType<CsvDictionaryParser>(DictionaryParserCreator.Create(file));
        Assert.Equal(new[] { "a", "b" }, entries.ConvertAll(e => e.key).ToArray());
        Assert.Equal(new[] { "One, two", "Three" }, entries.ConvertAll(e => e.text).ToArray());
        // The parser is chosen by file extension, and .xml has none.
        Assert.Null(DictionaryParserCreator.Create("en.xml"));
    }

    static Texture2D ShownTexture(params LocaleTexture.Textures[] textures)
    {
        var go = new GameObject("Sign");
        // The object stays inactive while its components are added, so LocaleTexture finds its
        // textures and the renderer's material when it is activated.
        go.SetActive(false);
        // The true argument lets Activator use a non-public parameterless constructor.
        go.AddComponent<Renderer>().sharedMaterial = (Material)Activator.CreateInstance(typeof(Material), true);
        go.AddComponent<LocaleTexture>()._localizedTextures = textures;
        go.SetActive(true);
        return (Texture2D)go.renderer.sharedMaterial.mainTexture;
    }

    [Fact]
    public void LocaleTextureShowsTheCurrentLanguageElseEnglish()
    {
        GameRuntime.Start();
        new GameObject("LocaleContainer").AddComponent<LocaleContainer>()._locales =
            new[] { new LocaleContainer.Locale { _lang = "FR", _langDatabaseCfg = Cfg("", new string[0]) } };
        LocaleManager.LoadDatabase("FR");
        var en = new LocaleTexture.Textures { _lang = "EN", _locTexture = new Texture2D(1, 1) };
        var fr = new LocaleTexture.Textures { _lang = "FR", _locTexture = new Texture2D(1, 1) };

        Assert.Same(fr._locTexture, ShownTexture(en, fr));
        // With only an EN entry, the French language falls back to the English texture.
        Assert.Same(en._locTexture, ShownTexture(en));
    }

    static UILabel ResizedLabel()
    {
        var label = new GameObject("Label").AddComponent<UILabel>();
        label.gameObject.AddComponent<OrientalFontResizer>()._newFontSize = 30;
        // Two steps let the resizer read the language and scale the label.
        Engine.Step();
        Engine.Step();
        return label;
    }

    [Fact]
    public void OrientalFontResizerScalesLabelsOnlyForOrientalLanguages()
    {
        GameRuntime.Start();
        try
        {
            // Under Russian, the label is scaled to the resizer's size of 30 on x and y; with no
            // language set, its scale stays 1.
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", "Russian");
            UILabel russian = ResizedLabel();
            Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
            UILabel english = ResizedLabel();

            Assert.Equal(new Vector3(30, 30, 1), russian.transform.localScale);
            Assert.Equal(Vector3.one, english.transform.localScale);
        }
        finally { Environment.SetEnvironmentVariable("GAME_LANGUAGE", null); }
    }
}
