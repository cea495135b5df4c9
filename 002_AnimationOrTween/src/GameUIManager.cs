/*
 * Lazily found-or-created singleton that builds the in-game UI from Resources prefabs. It hands
 * out the resulting HUD, life bar, point pop, hint and main screen components. Load instantiates
 * each piece under the UI camera only if its field is still empty, so calling it again keeps
 * existing pieces. The HUD must exist before the hint manager is built, because the hint manager
 * is given a widget found inside the HUD. Unload destroys the HUD and main screen components, and
 * the transformation bar methods drive the HUD's timer slider.
 */
using UnityEngine;

public class GameUIManager : MonoBehaviour
{
    private static GameUIManager _instance;
    
    public HUDHandler _HUDPanel;
	public LifeBarManager _lifeBarManager;
	public EnemyPointPopManager _pointPopManager;
	public UIHintManager _uiHintManager;
	public MainScreenHandler _mainScreen;
	
	public static GameUIManager Instance
	{
		get
		{
			if(!_instance)
			{
			    _instance = FindObjectOfType(typeof(GameUIManager)) as GameUIManager;
			
				if(!_instance)
				{
					_instance = new GameObject("GameUIManager").AddComponent(
			        typeof(GameUIManager)) as GameUIManager;
				}
			}
			return _instance;
		}
	}
	
	// -------------------------------------------------------------------------
	public HUDHandler HUDPanel { get { return _HUDPanel; } }
	public LifeBarManager LifeBarManager { get { return _lifeBarManager; } }
	public EnemyPointPopManager PointPopManager { get { return _pointPopManager; } }
	public UIHintManager UIHintManager { get { return _uiHintManager; } }
	public MainScreenHandler MainScreen { get { return _mainScreen; } }
	
	// -------------------------------------------------------------------------
	public void Load()
	{
        // Every UI piece is parented to this camera transform, so this path must exist in the
        // scene before Load runs.
        Transform uiCamera = GameObject.Find("/UI Root (2D)/Camera").transform;

		// Creates HUD ------------------------------------------------
		if(!_HUDPanel)
		{
            GameObject hudPrefab = (GameObject)Resources.Load("GameUI/HUD");
            GameObject newHud = Instantiate(hudPrefab) as GameObject;
			
			if(newHud)
			{
				_HUDPanel = newHud.GetComponent<HUDHandler>();
                newHud.transform.parent = uiCamera;
				newHud.transform.localRotation = Quaternion.identity;
				newHud.transform.localScale = Vector3.one;
                // Unlike the other pieces, the HUD keeps its prefab's local offset instead of
                // being zeroed.
                newHud.transform.localPosition = hudPrefab.transform.localPosition;
			}
		}
		
		// Creates LifeBars -------------------------------------------
		if(!_lifeBarManager)
		{
            GameObject newLifeBarManager = Instantiate(Resources.Load("GameUI/LifeBarManager")) as GameObject;
			if(newLifeBarManager)
			{
				_lifeBarManager = newLifeBarManager.GetComponent<LifeBarManager>();
				newLifeBarManager.transform.parent = uiCamera;
				// Position is set after parenting, so this places the piece at the world origin,
				// not at a local offset.
				newLifeBarManager.transform.position = Vector3.zero;
				newLifeBarManager.transform.localRotation = Quaternion.identity;
				newLifeBarManager.transform.localScale = Vector3.one;
			}
		}
		
		// Creates LifePointPopManager -------------------------------------------		
		if(!_pointPopManager)
		{
			GameObject popMng = Instantiate(Resources.Load("GameUI/PointPopManager")) as GameObject;
			
			if(popMng)
			{
				_pointPopManager = popMng.GetComponent<EnemyPointPopManager>();
				popMng.transform.parent = uiCamera;
				popMng.transform.position = Vector3.zero;
				popMng.transform.localRotation = Quaternion.identity;
				popMng.transform.localScale = Vector3.one;
			}
		}
		
		// Creates UIHintManager -------------------------------------------		
		if(!_uiHintManager)
		{
			GameObject uihint = Instantiate(Resources.Load("GameUI/UIHintManager")) as GameObject;
			
			if(uihint)
			{
				_uiHintManager = uihint.GetComponent<UIHintManager>();
				uihint.transform.parent = uiCamera;
				uihint.transform.localPosition = Vector3.zero;
				uihint.transform.localRotation = Quaternion.identity;
				uihint.transform.localScale = Vector3.one;
				
                // Relies on _HUDPanel having been set earlier in this method or by an earlier
                // Load; the hint manager draws inside this HUD background widget.
                Transform sprite = _HUDPanel.gameObject.transform.FindChild("SpriteHUDBackground2");
                UIWidget container = sprite.GetComponent<UIWidget>();
				
				_uiHintManager.SetContainer(container);
			}
		}
		
		if (!_mainScreen)
		{ 
			GameObject mainScreen = Instantiate(Resources.Load("GameUI/MainScreen")) as GameObject;
			if (mainScreen)
			{ 
				_mainScreen = mainScreen.GetComponent<MainScreenHandler>(); 
				mainScreen.transform.parent = uiCamera;
				mainScreen.transform.position = Vector3.zero;
				mainScreen.transform.localRotation = Quaternion.identity;
				mainScreen.transform.localScale = Vector3.one;
			}
		}
	}
	
	public void Unload()
	{
		if(_HUDPanel)
		{
			Destroy(_HUDPanel);
		}
		
        if (HUDPanel.TransformationTimer)
        {
            Destroy(HUDPanel.TransformationTimer);
        }
		
		if(_mainScreen)
		{
			Destroy(_mainScreen);
		}
	}
	
	// -------------------------------------------------------------------------
	public void SetupTransformationBar()
	{
        // Only activates the bar; its slider value is left for UpdateTransformationBar to set.
        HUDPanel.TransformationTimer.gameObject.SetActive(true);
	}
	
	public void UpdateTransformationBar(float percent)
	{
		// The slider shows the complement of percent; for example, 0.25 sets it to 0.75. Zero or a
		// negative value hides the bar instead.
		if(percent > 0)
		{
            HUDPanel.TransformationTimer.gameObject.SetActive(true);
			HUDPanel.TransformationTimer.SetSliderValue(1-percent);
		}
		else
		{
            HUDPanel.TransformationTimer.gameObject.SetActive(false);
		}
	}
	
	// -------------------------------------------------------------------------
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public void GameStarted()
	{
		
	}
}
