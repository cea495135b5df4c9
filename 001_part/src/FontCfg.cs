/*
 * Holds one named font setup: font asset, material, scale, position, and line and character
 * spacing, read through getter properties.
 */
using UnityEngine;

public partial class FontCfg
{
	public string _name;
	public TextAsset _font;	
	public Material _fontMaterial;	
	public float _scale;
	public Vector3 _position;
	public float _lineSpacing;
	public float _characterSpacing;
	
	/// <summary>
	/// Each getter returns its field unchanged, with no checks.
	/// </summary>
	public string Name {get { return _name;}}
	public TextAsset Font {get { return _font;}}
	public Material FontMaterial {get { return _fontMaterial;}}
	public float Scale {get { return _scale;}}
	public Vector3 Position {get { return _position;}}
	public float LineSpacing {get { return _lineSpacing;}}
	public float CharacterSpacing {get { return _characterSpacing;}}
}
