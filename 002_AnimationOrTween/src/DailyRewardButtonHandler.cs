/*
 * Drives the siren light on the daily reward button. It mirrors the manager's AnyDailyActive flag
 * at start, then follows the DailyIsActive and DailyIsInactive events, and a click opens the daily
 * reward scene.
 */
using UnityEngine;

public class DailyRewardButtonHandler : MonoBehaviour
{
    public GameObject _dailyRewardScreenPrefab;
    GameObject _dailyRewardScreenInstance;

    public GameObject _sirenOff;
    public GameObject _sirenOn;

    // Use this for initialization
    void Start()
    {
        DailyRewardsManager.Instance.DailyIsActive += TurnLightsOn;
        DailyRewardsManager.Instance.DailyIsInactive += TurnLightsOff;
        
        if (DailyRewardsManager.Instance.AnyDailyActive)
        {
            _sirenOn.SetActive(true);
        }
        else
        {
            _sirenOn.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the persistent manager from calling into this destroyed button.
        DailyRewardsManager.Instance.DailyIsActive -= TurnLightsOn;
        DailyRewardsManager.Instance.DailyIsInactive -= TurnLightsOff;
    }

    public void TurnLightsOn()
    {
        _sirenOn.SetActive(true);
    }

    public void TurnLightsOff()
    {
        _sirenOn.SetActive(false);
    }

    public void DailyRewardClicked()
    {
        ScreenFlowRecorder.Instance.GoToLevel("DailyRewardScene");
    }

    // Update is called once per frame
    void Update()
    {

    }
}
