using UnityEngine;
public class GameGoldDiggerUIManager : MonoBehaviour
{
	// variables used in the editor
	public LifeBarManager _lifeBarManager;
	public LifeBarManager LifeBarManager {get {return _lifeBarManager;}}
	
	// shared instance methods
	private static GameGoldDiggerUIManager _instance;
	
	/// <summary>
	/// Never returns null. It falls back to a scene search, then to a new empty object carrying
	/// this component.
	/// </summary>
	public static GameGoldDiggerUIManager Instance {
		get {
			if(!_instance) {
				// check scene
				_instance = FindObjectOfType(typeof(GameGoldDiggerUIManager)) as GameGoldDiggerUIManager;
				
				if (!_instance) {					
					var obj = new GameObject();
					obj.name = "GameGoldDiggerUIManager";
					_instance = obj.AddComponent(typeof (GameGoldDiggerUIManager)) as GameGoldDiggerUIManager;
				}
			}
			return _instance; 
		}
	}
		

	/// <summary>
	/// Load game interfaces.
	/// </summary>
	public void Load () {
		
		// load layers
		Transform parent = GameObject.Find("/UI Root (2D)/Camera").transform;
		
		// load game play UI
		if (!_lifeBarManager) {
			// The life bar is created only when none is assigned. The camera parent is found by
			// path and must exist, or .transform throws.
			GameObject newLifeBarManager = Instantiate(Resources.Load("GameUI/LifeBarManager")) as GameObject;
           
			if (newLifeBarManager) {
                
				_lifeBarManager = newLifeBarManager.GetComponent<LifeBarManager>();
				
				// rearrange the tree transoform
				newLifeBarManager.transform.parent = parent;
				
				// Position is reset in world space, while rotation and scale are local to the
				// camera parent.
				newLifeBarManager.transform.position = Vector3.zero;
				newLifeBarManager.transform.localRotation = Quaternion.identity;
				newLifeBarManager.transform.localScale = Vector3.one;
			}
		}

	}
	/// <summary>
	/// Unload game playing interfaces.
	/// </summary>
    public void Unload()
    {
        if (_lifeBarManager)
        {
			// This removes only the component. Its GameObject stays in the hierarchy.
			Destroy(_lifeBarManager);
        }
    }

	/// <summary>
	/// Called when object awakes.
	/// </summary>
	void Awake () {
		
	}
	
	/// <summary>
	/// Called to start the game.
	/// </summary>
	void Start () {
		
	}
    

	/// <summary>
	/// Called every frame.
	/// </summary>
	void Update () {

	}
}
