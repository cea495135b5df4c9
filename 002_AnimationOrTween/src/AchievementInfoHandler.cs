/*
 * Fills one achievement row in the UI from the assigned Achievement: title and description labels,
 * a progression label, and, once the achievement is complete, a copy of its card icon under the
 * icon position. AchievementInfo must be set before SetupContainer is called, because every step
 * reads it.
 */
using UnityEngine;

public class AchievementInfoHandler : MonoBehaviour
{
    public UISprite _background;
    public GameObject _iconPos;
    
    public UILabel _description;
    public UILabel _name;
    public UILabel _progression;

    public Achievement _achievementInfo;

    public UISprite Background
    {
        set { _background = value; }

        get { return _background; }
    }            

    public GameObject IconPos
    {
        get { return _iconPos; }
    }                            
    
    public UILabel Description
    {
        set { _description = value; }

        get { return _description; }
    }
    
    public UILabel Name
    {
        set { _name = value; }

        get { return _name; }
    }

    public UILabel Progression
    {
        set { _progression = value; }

        get { return _progression; }
    }
    
    public Achievement AchievementInfo
    {
        set { _achievementInfo = value; }

        get { return _achievementInfo; }
    }

    public void SetupContainer()
    {        
        _description.text = _achievementInfo.DescriptionText;
        _name.text = _achievementInfo.TitleText;

        // On a repeated setup, only the first existing child is removed, and only when a
        // replacement icon is about to be created, so icons don't stack.
        if(_iconPos.transform.childCount > 0 && _achievementInfo.CardIcon != null && _achievementInfo.VerifyStatus() >= 1.0f)
        {
            DestroyImmediate(_iconPos.transform.GetChild(0).gameObject);
        }
        
        if (_achievementInfo.CardIcon != null && _achievementInfo.VerifyStatus() >= 1.0f)
        {
            // The prefab is cloned and parented to the icon slot at zero offset; the prefab's
            // local scale is copied back explicitly because reparenting this way does not keep it.
            var icon = (GameObject)Instantiate(_achievementInfo.CardIcon);
            icon.transform.parent = _iconPos.transform;
            icon.transform.localPosition = Vector3.zero;
            icon.transform.localScale = _achievementInfo.CardIcon.transform.localScale;
            // The NGUI drag component and a collider let the icon take touch input inside the
            // scrolling panel.
            icon.AddComponent<UIDragPanelContents>();
            icon.AddComponent<BoxCollider>();

            // Both labels re-anchor to the icon's sprite so they lay out relative to the new icon.
            _description.GetComponentInChildren<UIAnchor>().widgetContainer = icon.GetComponentInChildren<UISprite>();
            _name.GetComponentInChildren<UIAnchor>().widgetContainer = icon.GetComponentInChildren<UISprite>();                   
        }
        
        // Progression text is refreshed in every case, complete or not.
        _progression.text = _achievementInfo.GetProgression();
    }

}
