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
		// The shown level is one less than the saved level, while the multiplier is the saved
		// level itself; for a saved level of 3 this shows level 2 and multiplier 3.
		_level.text = (PlayerSaveUtil.Instance.PlayerLevel()-1).ToString();
		_multiplier.text = (PlayerSaveUtil.Instance.PlayerLevel()).ToString();
		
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
