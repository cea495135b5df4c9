/*
 * Builds a vertical list of achievement entries inside a clipped UI panel. Start enables the panel
 * and starts CreateList. After a short wait, CreateList fits the panel's clip area between a top
 * and a bottom limiter object. It then creates one container per achievement from
 * AchievementManager through CreateAchievement, feeding each call the handler it returned last.
 * The first handler is kept through a ref parameter, and every later entry is placed at a multiple
 * of the entry height below it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementScreenHandler : MonoBehaviour
{
	public GameObject _achievementContainer;
	public UIPanel _achievementListPanel;
	public GameObject _panelTopLimiter;
	public GameObject _panelBottomLimiter;

	public int _panelOffSet = -20;

	void Start ()
	{
		_achievementListPanel.enabled = true;
		StartCoroutine(CreateList ());
	}
	
	void OnDestroy(){
	}

	void Update ()
	{
		
	}
	
	private AchievementInfoHandler CreateAchievement (Achievement achievement, AchievementInfoHandler lastAchievementAdded, int positionInList, ref AchievementInfoHandler firstHandler)
	{
		GameObject newAchievement = (GameObject)Instantiate (_achievementContainer);

		newAchievement.transform.parent = _achievementListPanel.transform;
		newAchievement.transform.localScale = _achievementContainer.transform.localScale;

		AchievementInfoHandler newAchievementHandler = newAchievement.GetComponent<AchievementInfoHandler> ();
		newAchievementHandler.AchievementInfo = achievement;
		// The clip height w is only used when it is positive; otherwise the screen height stands
		// in, so a panel whose clip area is not yet sized still gives a usable top edge.
		float candidateHeight = (_achievementListPanel.clipRange.w > 0) ? _achievementListPanel.clipRange.w : Screen.height;
		// Top edge of the clip area minus 10 units. Example: clipRange.y = 0 and w = 400 give 0 +
		// 200 - 10 = 190.
		float offSetPosition = _achievementListPanel.clipRange.y + candidateHeight / 2 - 10;
		// Runs on the first call only: it writes the caller's variable through ref, so later calls
		// see it set and skip this branch.
		if (firstHandler == null) {
			firstHandler = newAchievementHandler;
			newAchievement.transform.localPosition = new Vector3 (0, offSetPosition, 0);
		}
		// The first entry arrives with a null previous handler and keeps the position set above.
		// Each later entry sits positionInList * 1.1 background heights below, leaving a 10% gap.
		// Example: height 50 at position 2 is 110 units down.
		if (lastAchievementAdded != null) {

			newAchievement.transform.localPosition = new Vector3 (0, offSetPosition + firstHandler.Background.transform.position.y - newAchievementHandler.Background.transform.localScale.y * positionInList * 1.1f, 0);
			
		}
		// Runs after AchievementInfo is assigned and the entry is placed, so setup sees both.
		newAchievementHandler.SetupContainer ();
		//return the fetched handler to help on the position calculations
		return newAchievementHandler;
	}
	
	private IEnumerator CreateList ()
	{
		// WaitForSeconds counts scaled time, so this delay does not finish while Time.timeScale is
		// 0.
		yield return new WaitForSeconds (0.1f);
		// The list is only built while the panel has no children, so running this again does not
		// add duplicate entries.
		if (_achievementListPanel.transform.childCount == 0) {
			//calculate the top, bottom and middle point based on the top and bottom limiters
			_achievementListPanel.transform.localPosition = new Vector3 (0, -1, 0);
			// The inner edges of the limiters bound the list. The lower edge of the top limiter is
			// its y minus its scale, and the upper edge of the bottom limiter is its y plus its
			// scale. Example: y = 300 and -300 with scale 40 give 260 and -260, a size of 520 and
			// a centre of 0.
			float topOffset = _panelTopLimiter.transform.localScale.y;
			float topPos = _panelTopLimiter.transform.localPosition.y - topOffset;
			float bottomOffset = _panelBottomLimiter.transform.localScale.y;
			float bottomPos = _panelBottomLimiter.transform.localPosition.y + bottomOffset;
			float PanelSize = topPos - bottomPos;
			// Only the clip centre y and height w change; x and z keep their values.
			_achievementListPanel.clipRange = new Vector4 (_achievementListPanel.clipRange.x, (topPos + bottomPos) / 2, _achievementListPanel.clipRange.z, PanelSize);
			AchievementInfoHandler lastAchievement = null;
			// With an empty achievement array no entries are made, but the panel is still enabled.
			if (AchievementManager.Instance.AchievementList.Achievements.Length > 0) {
				int position = 0;
				AchievementInfoHandler firstOnList = null;
				for (int i = 0; i < AchievementManager.Instance.AchievementList.Achievements.Length; i++) {
					lastAchievement = CreateAchievement (AchievementManager.Instance.AchievementList.Achievements [i], lastAchievement, position, ref firstOnList);
					position++;
				}
			}


			_achievementListPanel.enabled = true;
		}
	}
}
