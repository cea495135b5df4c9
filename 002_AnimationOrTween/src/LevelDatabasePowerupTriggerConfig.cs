/*
 * Holds the minimum and maximum spawn times for power-up triggers, exposed read-only to
 * LevelDatabase.
 */
using System;

[Serializable]
public class LevelDatabasePowerupTriggerConfig
{

	public float _minTimeSpawn;
	public float _maxTimeSpawn;

	public float MaxTimeSpawn
	{
		get
		{
			return _maxTimeSpawn;
		}
	}

	public float MinTimeSpawn
	{
		get
		{
			return _minTimeSpawn;
		}
	}
}
