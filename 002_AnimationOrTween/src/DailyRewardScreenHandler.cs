/*
 * Builds the daily reward screen. It labels the player's current day and creates one card per
 * reward inside the clipped panel. After a short wait it sizes the panel's clip area between two
 * limiter objects and lays the cards out in a column, moving them up so the furthest day is in
 * view. Escape or Close goes back one screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyRewardScreenHandler : MonoBehaviour
{
    public GameObject _dailyRewardContainer;

    public UIPanel _panel;
    public UILabel _furthestDayLabel;

    public GameObject _panelTopLimiter;
    public GameObject _panelBottomLimiter;

    /// <summary>
    /// Upward shift applied to all cards. AjustCardPos sets it only when the furthest day would
    /// fall below the visible area; otherwise it stays 0.
    /// </summary>
    float _distanceToGoUp = 0;

    public int _panelOffSet = -20;
    // Use this for initialization
    void Start() 
    {
        StartCoroutine(SetupDailyRewards());
    }
	
    public IEnumerator SetupDailyRewards()
    {
        // FurthestDaily counts from 0, so it is shown plus one.
        _furthestDayLabel.text = LocaleManager.GetString("Day") + " " + (PlayerSaveUtil.Instance.FurthestDaily + 1).ToString();

        foreach (DailyReward reward in DailyRewardsManager.Instance.DailyRewards)
        {
            CreateRewardCard(reward);
        }

        // Layout is delayed by 0.1 seconds rather than done in the same frame the cards are
        // created.
        yield return new WaitForSeconds(.1f);

        AjustPanelAndContent();
    }

    void AjustPanelAndContent()
    {
        // The limiters' scales act as their heights. Example: top at y 300 with scale 50 and
        // bottom at y -300 with scale 50 give edges at 250 and -250, so the clip area is centred
        // at 0 with height 500.
        float panelTopLimit = _panelTopLimiter.transform.localScale.y;
        float panelTopPosition = _panelTopLimiter.transform.localPosition.y - panelTopLimit;

        float panelBottomLimit = _panelBottomLimiter.transform.localScale.y;
        float panelBottomPosition = _panelBottomLimiter.transform.localPosition.y + panelBottomLimit;

        float panelHeight = panelTopPosition - panelBottomPosition;

        _panel.clipRange = new Vector4(_panel.clipRange.x, ((panelTopPosition + panelBottomPosition) / 2f), _panel.clipRange.z, panelHeight);

        foreach (DailyReward reward in DailyRewardsManager.Instance.DailyRewards)
        {
            AjustCardPos(reward);
        }

        // The shift is applied only after every card is placed, because it is known only once the
        // furthest day has been handled.
        foreach (DailyReward reward in DailyRewardsManager.Instance.DailyRewards)
        {
            reward.UiHandler.gameObject.transform.localPosition += new Vector3(0, _distanceToGoUp, 0);
        }
    }

    void AjustCardPos(DailyReward reward)
    {
        // A zero clip height falls back to the screen height.
        float clipHeight = _panel.clipRange.w > 0 ? _panel.clipRange.w : Screen.height;

        // Cards stack downward from the clip top with 10% spacing. With a top of 250 and a card
        // height of 100, day 0 sits at 250 and day 3 at 250 - 330 = -80.
        reward.UiHandler.transform.localPosition = new Vector3(0, _panel.clipRange.y + (clipHeight / 2f) - (reward.UiHandler.BackGround.transform.localScale.y * reward.DayId * 1.1f), 0);

        if (reward.DayId == PlayerSaveUtil.Instance.FurthestDaily)
        {
            float totalPanelScale = (reward.UiHandler.BackGround.transform.localScale.y * DailyRewardsManager.Instance.DailyRewards.Length);

            // Reads the first array element's card position, so that card must be placed first.
            // Example: ten cards of height 100 (total 1000, clip 500) with furthest day 5 give
            // margin -300, slot 350 and top -400; there is no overlap, so every card moves up 350.
            // For day 9 the top comes to 40, above -250, so the 290 overlap (plus the bottom
            // limiter's height unless its pivot is Center) is taken off, leaving 500.
            if (totalPanelScale > _panel.clipRange.w)
            {
                DailyRewardUIHandler firstDailyUISpot = DailyRewardsManager.Instance.DailyRewards[0].UiHandler;
                DailyRewardUIHandler furthestDailyUI = reward.UiHandler;

                float panelFurthestDailyMargin = firstDailyUISpot.gameObject.transform.localPosition.y - (furthestDailyUI.BackGround.transform.localScale.y * reward.DayId * 1.1f);

                if (panelFurthestDailyMargin < 0)
                {
                    float slotForShowingFurthiestDaily = panelFurthestDailyMargin * -1 + furthestDailyUI.BackGround.transform.localScale.y / 2;

                    float furthestDailyMarginTop = firstDailyUISpot.gameObject.transform.localPosition.y + slotForShowingFurthiestDaily;

                    furthestDailyMarginTop -= totalPanelScale;

                    if (furthestDailyMarginTop > -(_panel.clipRange.w / 2))
                    {
                        float overlap = _panel.clipRange.w / 2f + furthestDailyMarginTop;
                        float bottomLimiterScale = _panelBottomLimiter.GetComponent<UIWidget>().pivot == UIWidget.Pivot.Center ? 0 : _panelBottomLimiter.transform.localScale.y;

                        slotForShowingFurthiestDaily -= (overlap + bottomLimiterScale);
                    }

                    _distanceToGoUp = slotForShowingFurthiestDaily;
                }
            }
        }
    }

    void CreateRewardCard(DailyReward reward)
    {
        GameObject container = (GameObject)Instantiate(_dailyRewardContainer);
        container.transform.parent = _panel.gameObject.transform;
        // Reparenting keeps the world scale, so the prefab's local scale is set again.
        container.transform.localScale = _dailyRewardContainer.transform.localScale;

        container.GetComponent<DailyRewardUIHandler>().SetupCard(reward);
    }

	// Update is called once per frame
	void Update () 
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Close();
        }
	}

    public void Close()
    {
        ScreenFlowRecorder.Instance.GoBackALevel();
    }
}
