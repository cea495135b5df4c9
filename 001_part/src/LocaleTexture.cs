using UnityEngine;

public class LocaleTexture : MonoBehaviour {
	
	public Textures[] _localizedTextures;
	
	public void Awake()
	{
		// sharedMaterial changes the texture for every renderer using this material.
		renderer.sharedMaterial.mainTexture = GetTexture(_localizedTextures);
	}
	
	public static Texture2D GetTexture(Textures[] localizedTextures)
	{
		Textures enTexture = null;
		
		// A CurrentLang match returns at once; otherwise EN, else null.
		foreach(Textures lt in localizedTextures)
		{
			if(lt.Lang == "EN")
			{
				enTexture = lt;
				
			}
			
			if(lt.Lang == LocaleManager.CurrentLang)
			{
				return lt.LocTexture;

			}
		}
		
		if(enTexture != null)
		{
			return enTexture.LocTexture;
		}
		
		Debug.LogWarning("Missing Texture Locale Cfg!");
		return null;
	}
	
	[System.Serializable]
	public class Textures
	{
		public string _lang;
		public Texture2D _locTexture;
		
		public string Lang {get { return _lang;}}
		public Texture2D LocTexture {get { return _locTexture;}}
	}
}
