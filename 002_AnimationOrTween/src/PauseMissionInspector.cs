/*
 * Shows one mission slot of the pause screen, chosen by _indice, and refreshes it every frame.
 * Update looks the slot up among MissionTracker's current missions. When none matches, it falls
 * back to the coming-soon placeholder. It creates the icon and background only while the icon
 * holder is empty, then sets the description and progress text for the completed, coming-soon or
 * in-progress case.
 */
using UnityEngine;

public class PauseMissionInspector : MonoBehaviour
{
    #region Properties

    public int _indice = 0;

    public Transform _iconPosition;
    public Transform _iconBgPosition;
    public UILabel _progress;
    public UILabel _description;

    #endregion

    #region Unity Methods

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        MissionInfo currentMission = null;
        // There is no break, so if several missions share the index, the last match wins.
        foreach(MissionInfo info in MissionTracker.Instance.CurrentMissions)
        {
            if(info.Indice == _indice)
                currentMission = info;
        }

        if(currentMission == null)
            currentMission = MissionTracker.Instance.MoreMissionCommingSoon;

        // Icons are created only when the icon holder has no children, so a later change of
        // mission in this slot keeps the first icon.
        if (_iconPosition.transform.childCount == 0)
        {
            int iconDepth = 0;
            GameObject missionIcon = MissionTracker.Instance.InstantiateIconOfMission(currentMission.MissionID);
            if (missionIcon != null)
            {
                Vector3 scale = missionIcon.transform.localScale;
                missionIcon.transform.parent = _iconPosition;
                missionIcon.transform.localPosition = Vector3.zero;
                missionIcon.transform.localScale = scale;
                iconDepth = missionIcon.GetComponent<UISprite>().depth;
            }

            GameObject bg = MissionTracker.Instance.InstantiateIconBgOfMission(currentMission.MissionID);
            if (bg != null)
            {
                Vector3 scale = bg.transform.localScale;
                bg.transform.parent = _iconBgPosition;
                bg.transform.localPosition = Vector3.zero;
                bg.transform.localScale = scale;
                UISprite sprite = bg.GetComponent<UISprite>();
                // The background goes one depth below the icon so it renders behind; with no icon
                // it gets depth -1.
                sprite.depth = iconDepth - 1;
            }
        }

        // A completed mission takes priority: it shows the localized "completed" text and blank
        // progress, even when it is the placeholder.
        if (currentMission != null && currentMission.IsCompleted)
        {
            _description.text = LocaleManager.GetString("completed");
            _progress.text = string.Empty;
        }
        else
        {
            if (currentMission.IsMoreMissionsSoon)
            {
                _description.text = LocaleManager.GetString("MoreMissionsComingSoon");
                _progress.text = string.Empty;
            }
            else
            {
                _description.text = currentMission.Description;
                _progress.text = currentMission.GetProgressString();
            }
        }
    }

    #endregion
}
