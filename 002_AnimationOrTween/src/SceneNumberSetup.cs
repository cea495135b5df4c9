using UnityEngine;

public class SceneNumberSetup : MonoBehaviour {
	
	public UILabel _level;
	public UILabel _levelTitle;
	public UILabel _multiplier;
	public UILabel _multiplierTitle;
	public UILabel _bestScore;
	public UILabel _bestScoreTitle;
	

	// Use this for initialization
	void Start () {
		// As on the missions screen: the saved level, and the multiplier one above it; for a saved
		// level of 3 this shows level 3 and multiplier 4.
		_level.text = PlayerSaveUtil.Instance.PlayerLevel().ToString();
		_multiplier.text = (PlayerSaveUtil.Instance.PlayerLevel()+1).ToString();
		
		// The best score and its title are switched on only once a record above zero exists;
		// "#,##0" formats 12345 as 12,345.
		if(PlayerSaveUtil.Instance.PlayerBestRecord>0)
		{
			_bestScore.text = PlayerSaveUtil.Instance.PlayerBestRecord.ToString("#,##0")+LocaleManager.GetString("pts");
			_bestScore.gameObject.SetActive(true);
			_bestScoreTitle.gameObject.SetActive(true);
		}
		
			
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
