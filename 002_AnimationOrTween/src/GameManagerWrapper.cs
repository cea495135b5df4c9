/*
 * Lazily created singleton that reports which game manager is active and fetches the hero from it,
 * preferring the main game's manager when both exist.
 */
using UnityEngine;

public class GameManagerWrapper : MonoBehaviour 
{
	
	private static GameManagerWrapper _instance;
	
	public enum GameManagerType
	{
		MainGame,
		GoldDiggerGame,
		None
	};
	
	public GameManagerType CurrentGame
	{
		get
		{
			if (GameManager.Instance != null)
			{
				return GameManagerType.MainGame;
			}
			else
			if (GameGoldDiggerManager.Instance != null)
			{
				return GameManagerType.GoldDiggerGame;
			}
			
			return GameManagerType.None;
		}
	}
	
	public static GameManagerWrapper Instance
	{
		get
		{
			if(!_instance)
			{
			    // Reuses an instance already in the scene; otherwise builds a new GameObject
			    // holding one.
			    _instance = FindObjectOfType(typeof(GameManagerWrapper)) as GameManagerWrapper;
			
				if(!_instance)
				{
					_instance = new GameObject("GameManagerWrapper").AddComponent(
			        typeof(GameManagerWrapper)) as GameManagerWrapper;
				}
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		
	}
	
	void Update() 
	{
		
	}
	
	public HeroController GetHero()
	{
		if (GameManager.Instance != null)
		{
			return GameManager.Instance.Hero;
		}
		else
		if (GameGoldDiggerManager.Instance != null)
		{
			return GameGoldDiggerManager.Instance.Hero;
		}
		// Null when neither manager exists.
		return null;
	}
}
