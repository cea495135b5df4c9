/*
 * Asset listing the level databases that LevelManager.Load keys by their vehicle type.
 */
using System;
using UnityEngine;

[System.Serializable]
public class LevelSettings : ScriptableObject {
    public LevelDatabase[] _databases;

    public LevelDatabase[] Databases { get { return _databases; } set { _databases = value; } }
}
