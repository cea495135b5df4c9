/*
 * Drives the special-offer popup. Instance finds a popup in the scene or loads one from Resources.
 * A loaded copy measures its clip area after 0.1 s and fills it with one card per product in the
 * active offer. ShowPopup activates every child and subscribes to purchase completion; HidePopup
 * deactivates them and unsubscribes. A completed purchase hides the popup and, through ItemBought,
 * releases the offer unless it is unlimited. While the popup is shown, Update rewrites the
 * countdown label every frame.
 */
using UnityEngine;
using System.Collections;
using System;

public class SpecialOfferPopupController : MonoBehaviour
{
	public UIPanel _listPanel;
	public UISlicedSprite _backGround;
    /// <summary>
    /// Only a copy loaded through Instance runs InitializeComponents. A popup already in the scene
    /// does not build its list by this route.
    /// </summary>
    public static SpecialOfferPopupController _instance;
    public GameObject _offerCardInstance;

    public GameObject _topLimiter;
    public GameObject _bottomLimiter;
    public UILabel _timeLimitLabel;
    TimeSpan _timeRemaining;
    /// <summary>
    /// True between ShowPopup and HidePopup; it gates the countdown in Update.
    /// </summary>
    private bool _isShowing;

    void Start()
    {
        // Closes with the banner when the offer runs out while the popup is open.
        SpecialOfferManager.Instance.ReleasedSpecialOffer += HidePopup;
    }
    public void NotNowPressed()
    {
        HidePopup();
    }

    public void BuyPressed()
    {
        // Buys the offer's IAP product. Closing the popup and releasing the offer happen in the
        // completion handlers that ShowPopup subscribed.
        IAPManager.Instance.PerformPurchase(SpecialOfferManager.Instance.ActiveSpecialOffer.IapOfferProduct);
    }
    public static SpecialOfferPopupController Instance
    {

        get
        {
            if (!_instance)
            {
                _instance = FindObjectOfType(typeof(SpecialOfferPopupController)) as SpecialOfferPopupController;
                if (!_instance)
                {
                    // Loaded by resource path; this runs only when no popup exists in the scene.
                    GameObject resource = Resources.Load("Popup/SpecialOfferPopup", typeof(GameObject)) as GameObject;
                    var instantiatedGameObject = (GameObject)Instantiate(resource);
                    _instance = instantiatedGameObject.GetComponent<SpecialOfferPopupController>();
                    _instance.InitializeComponents();
                }
            }
            return _instance;
        }

    }

    public void ShowPopup()
    {
        
        _isShowing = true;
        // Removed first so each handler is subscribed once however often the popup opens; HidePopup
        // removes both, ItemBought its own, and OnDestroy both when the popup goes with its scene.
        IAPManager.Instance.PurchaseCompleteAndroid -= HidePopup;
        IAPManager.Instance.PurchaseCompleteAndroid -= ItemBought;
        IAPManager.Instance.PurchaseCompleteAndroid += HidePopup;
        IAPManager.Instance.PurchaseCompleteAndroid += ItemBought;
        // Works on _instance rather than this, so it always affects the cached popup object.
        foreach (Transform child in _instance.gameObject.transform)
        {
            child.gameObject.SetActive(true);
        }
        _timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;
    }

    public void ItemBought()
    {
        IAPManager.Instance.PurchaseCompleteAndroid -= ItemBought;
        Debug.Log("reached item bought callb with no crash");
        // Unlimited packs stay active after purchase. Others are released with false, unlike the
        // expiry release with true in the store card.
        if (!SpecialOfferManager.Instance.ActiveSpecialOffer.UnlimitedOfferPack)
        {
            SpecialOfferManager.Instance.ReleaseActiveSpecialOffer(false);
        }
    }
    public void HidePopup()
    {
        _isShowing = false;
        IAPManager.Instance.PurchaseCompleteAndroid -= HidePopup;
        IAPManager.Instance.PurchaseCompleteAndroid -= ItemBought;
        Debug.Log("reached here with no crash");
        foreach (Transform child in _instance.gameObject.transform)
        {
            child.gameObject.SetActive(false);
        }
    }
    void OnDestroy()
    {
        SpecialOfferManager.Instance.ReleasedSpecialOffer -= HidePopup;
        IAPManager.Instance.PurchaseCompleteAndroid -= HidePopup;
        IAPManager.Instance.PurchaseCompleteAndroid -= ItemBought;
    }
    public void InitializeComponents()
    {
        StartCoroutine(SetStorePanelMeasures());
    }

    IEnumerator SetStorePanelMeasures()
    {
        yield return new WaitForSeconds(0.1f);
        // The clip spans from the top limiter's y minus its y scale down to the bottom label's y
        // plus one line height. For example, top 300 with scale 40 and bottom -200 with line
        // height 30 give 260 and -170. The panel is then 430 tall and centered at 45.
        float topOffset = _topLimiter.transform.localScale.y;
        float topPos = _topLimiter.transform.localPosition.y - topOffset;

        float bottomOffset = _bottomLimiter.GetComponent<UILabel>().lineHeight;
        float bottomPos = _bottomLimiter.transform.localPosition.y + bottomOffset;

        float PanelSize = topPos - bottomPos;

        // Only the y center and the height change; x and width keep the panel's existing values.
        _listPanel.clipRange = new Vector4(
            _listPanel.clipRange.x,
            (topPos + bottomPos) / 2,
            _listPanel.clipRange.z,
            PanelSize);

        CreateList();
    }

    void CreateList()
    {
        // Cards are stacked downward from the clip area's top edge, each step being 1.05 times a
        // card background's y scale. With the top at 260 and a scale of 100, cards sit at 260, 155
        // and 50, at z -1.
        for (int i = 0; i < SpecialOfferManager.Instance.ActiveSpecialOffer.ProductsIncluded.Length; i++)
        {
            GameObject instantiatedObject = (GameObject)Instantiate(_offerCardInstance);
            instantiatedObject.transform.parent = _listPanel.transform;

            
            SpecialOfferCardController cardPanel = instantiatedObject.GetComponentInChildren<SpecialOfferCardController>();
            instantiatedObject.transform.localPosition = new Vector3(0f, _listPanel.clipRange.y + _listPanel.clipRange.w / 2 - (i * cardPanel.BackGround.transform.localScale.y * 1.05f), -1f);
            instantiatedObject.transform.localScale = Vector3.one;
            cardPanel.SetupCard(SpecialOfferManager.Instance.ActiveSpecialOffer.ProductsIncluded[i]);
            
        }
    }


    private void Update()
    {
        if (_isShowing)
        {
            _timeRemaining = SpecialOfferManager.Instance.ActiveSpecialOffer.ValidTime - DailyRewardsManager.Instance.ServerTime;
            // Whole days are counted in the hours; after expiry the parts turn negative.
            _timeLimitLabel.text = LocaleManager.GetString("SpecialOfferEnds") + " " + ((int)_timeRemaining.TotalHours).ToString()
                + "h:" + _timeRemaining.Minutes.ToString()
                + "m:" + _timeRemaining.Seconds.ToString() + "s";
        }
    }
}
