/*
 * Serializable key and text pair treated as a value: two entries are equal when both key and text
 * match. The hash uses key alone, which equal entries share.
 */
using System;

[System.Serializable]
public class LocaleTextEntry
{
      public string key;
      public string text;

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        LocaleTextEntry eObj = obj as LocaleTextEntry;
        // Casting to object keeps this null check from calling the overloaded operator.
        if ((object)eObj == null)
        {
            return false;
        }
        else
        {
            return this.key == eObj.key && this.text == eObj.text;
        }
    }

    public override int GetHashCode()
    {
        return key.GetHashCode();
    }

    public static bool operator ==(LocaleTextEntry a, LocaleTextEntry b)
    {
        if (ReferenceEquals(a, b)) return true;
        if ((object)a == null || (object)b == null) return false;
        return (a.key == b.key && a.text == b.text);
    }
    public static bool operator !=(LocaleTextEntry a, LocaleTextEntry b)
    {
        return !(a == b);
    }
}
