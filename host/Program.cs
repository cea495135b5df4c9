// The start: does Unity's part for the game's scripts. It builds the first scene (or the scene named
// as the first argument, as the editor starts a scene; README.md says which start alone), runs the
// frame loop and takes commands on standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

static class Program
{
    /// <summary>
    /// Loads the scene named in args[0], or the first scene. It runs one frame before reading any
    /// input. The loop ends when a quit is requested, when standard input ends, or when Run returns
    /// false.
    /// </summary>
    static int Main(string[] args)
    {
        if (args.Length > 0) Engine.Load(args[0]);
        else Engine.LoadFirstScene();
        Engine.Step();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = Split(line);
            // Blank lines and lines whose first word begins with # are skipped without being
            // echoed. Split has already removed quotes, so a quoted "#x" is skipped too.
            if (words.Count == 0 || words[0].StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(words)) break;
            }
            catch (Exception e)
            {
                // A failing command, such as one with a missing word or an unparsable number,
                // prints the exception. The loop then carries on with the next line.
                Console.WriteLine("Error: " + e);
            }
        }
        // Application.Quit is called only when no quit was requested yet, so it is not called a
        // second time.
        if (!Engine.QuitRequested) Application.Quit();
        return 0;
    }

    /// <summary>
    /// Returns false only for quit. Each command except show and quit advances the engine
    /// afterwards: send, key, gui and pause by one Step, while touch and wait by a span of time.
    /// </summary>
    static bool Run(List<string> w)
    {
        switch (w[0])
        {
            case "send":
                var target = Find(w[1]);
                if (target == null) { Console.WriteLine("No active object named " + w[1]); return true; }
                // A fourth word is converted by Arg and passed as the message argument. Any
                // further words are ignored.
                if (w.Count > 3) target.SendMessage(w[2], Arg(w[3]));
                else target.SendMessage(w[2]);
                Engine.Step();
                return true;
            case "touch":
                // touch x y [seconds] holds the touch for the given time, or one frame by default,
                // and then runs the engine for the same time.
                Engine.Touch(F(w[1]), F(w[2]), w.Count > 3 ? F(w[3]) : Engine.FrameTime);
                Engine.Run(w.Count > 3 ? F(w[3]) : Engine.FrameTime);
                return true;
            case "key":
                Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                Engine.Step();
                return true;
            case "gui":
                Engine.PressGui(w[1]);
                Engine.Step();
                return true;
            case "pause":
                Engine.Background(F(w[1]));
                Engine.Step();
                return true;
            case "wait":
                Engine.Run(w.Count > 1 ? F(w[1]) : 1f);
                return true;
            case "show":
                Show();
                return true;
            case "quit":
                return false;
            default:
                Console.WriteLine("Unknown command " + w[0]);
                return true;
        }
    }

    // The object by name (an instantiated prefab's "(Clone)" aside), else the one carrying a component of that class;
    // NAME#N is the Nth such active object in the order `show` lists them.
    static GameObject Find(string name)
    {
        // For "Zombie#2" the name becomes Zombie and n becomes 2. Because of hash > 0, a name that
        // starts with # keeps its #.
        int n = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out n)) name = name.Substring(0, hash);
        // GameObject.Find is only tried for the first match. For n above 1 the search goes
        // straight to the listed objects.
        var found = n == 1 ? GameObject.Find(name) : null;
        if (found != null) return found;
        var active = Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf).SelectMany(o => Listed(o.transform)).ToList();
        var matches = active.Where(o => o.name.Replace("(Clone)", "") == name).ToList();
        // Component class names are matched only when no object name matches.
        if (matches.Count == 0) matches = active.Where(o => o.GetComponents<MonoBehaviour>().Any(c => c.GetType().Name == name)).ToList();
        return matches.ElementAtOrDefault(n - 1);
    }

    static IEnumerable<GameObject> Listed(Transform t)
    {
        // Yields the object, then each active child's subtree, depth first. This is the order in
        // which Show prints them.
        return new[] { t.gameObject }.Concat(t.Cast<Transform>().Where(c => c.gameObject.activeSelf).SelectMany(Listed));
    }

    static void Show()
    {
        Console.WriteLine("Scene " + Application.loadedLevelName);
        foreach (var go in Engine.Objects.Where(o => o.transform.parent == null && o.activeSelf))
            Show(go.transform, 1);
    }

    static void Show(Transform t, int depth)
    {
        // Indents two spaces per level, and top-level objects are at depth 1.
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        var p = t.position;
        // With the invariant culture, a position prints as (1.5, 0, -30): at most two decimals,
        // and no trailing zeros.
        sb.Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z));
        var label = t.GetComponent<UILabel>();
        if (label != null && label.enabled) sb.Append(" \"" + label.text + "\"");
        var sprite = t.GetComponent<UISprite>();
        if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) sb.Append(" [" + sprite.spriteName + "]");
        var widget = t.GetComponent<UIWidget>();
        if (widget != null && !widget.enabled) sb.Append(" (hidden)");
        Console.WriteLine(sb);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Show(child, depth + 1);
    }

    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    static object Arg(string s)
    {
        int i;
        float f;
        // Tried in order: "3" gives int 3, "3.5" gives float 3.5, "true" gives a bool, and
        // anything else stays a string.
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
        if (s == "true" || s == "false") return s == "true";
        return s;
    }

    static List<string> Split(string line)
    {
        var words = new List<string>();
        var sb = new StringBuilder();
        bool quoted = false, any = false;
        foreach (char c in line)
        {
            // Quotes toggle quoting and are dropped. Inside quotes whitespace is kept, so say "a
            // b" c gives [say, a b, c], and "" gives one empty word.
            if (c == '"') { quoted = !quoted; any = true; }
            else if (char.IsWhiteSpace(c) && !quoted) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; }
            else { sb.Append(c); any = true; }
        }
        if (any) words.Add(sb.ToString());
        return words;
    }
}
