/*
 * Serializable pair of a text object and a sprite object, exposed through read-write properties
 * over the public fields.
 */
using System;
using UnityEngine;

[Serializable]
public class LoadingHint
{
    public GameObject _text;
    public GameObject _sprite;

    public GameObject Sprite
    {
        get { return _sprite; }
        set { _sprite = value; }
    }
    public GameObject Text
    {
        get { return _text; }
        set { _text = value; }
    }
}
