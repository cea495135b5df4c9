/*
 * Picks the texture for the current language from a list, falling back to the entry marked "EN",
 * and puts it on this object's material when the component wakes.
 */
using System;
using UnityEngine;

public class LocaleTexture : MonoBehaviour {
    public Textures[] _localizedTextures;
    
    public static Texture2D GetTexture(Textures[] localizedTextures)
    {
        Textures engTexture = null;
        foreach (Textures texture in localizedTextures)
        {
            if (texture.Lang == "EN") engTexture = texture;
            if (texture.Lang == LocaleManager.CurrentLang) return texture.LocTexture;
        }
        if (engTexture != null) return engTexture.LocTexture;
        Debug.LogWarning("Missing Texture Locale Cfg!");
        return null;
    }

    public void Awake()
    {
        // sharedMaterial is the material asset shared by every renderer that uses it, so all of
        // them get this texture.
        renderer.sharedMaterial.mainTexture = GetTexture(_localizedTextures);
    }

    [Serializable]
    public class Textures
    {
        public string _lang;
        public Texture2D _locTexture;

        public string Lang { get { return _lang; } }
        public Texture2D LocTexture { get { return _locTexture; } }
    }
}
