/*
 * Shows or hides a badge that counts purchasable things, once, when Start runs. Depending on
 * _affordableType it gets a count either from the store item manager or from the heroes screen. A
 * count of zero hides this object and the optional label. A positive count shows both and writes
 * the number into the label. Update is empty, so the badge is not refreshed after Start.
 */
using UnityEngine;

public class AffordableItemsController : MonoBehaviour {

    public enum AffordableType{

        HeroesUpgrades,
        ShopItems
    }

    public UILabel _label;

    public AffordableType _affordableType;

	// Use this for initialization
	void Start () {
        if (_affordableType == AffordableType.ShopItems)
        {
            int itensToBuy = StoreItemManager.Instance.GetAffordableItems();

            if (itensToBuy == 0)
            {
                gameObject.SetActive(false);
                // _label is optional; Unity's boolean check skips it when it is unassigned or
                // destroyed.
                if (_label)
                {
                    _label.gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(true);
                if (_label)
                {
                    _label.gameObject.SetActive(true);
                    _label.text = itensToBuy.ToString();
                }
            }

        }
        else if (_affordableType == AffordableType.HeroesUpgrades)
        {
            // The heroes count comes from a static call, and shop items come from
            // StoreItemManager's singleton; apart from that, both branches behave the same.
            int itensToBuy = HeroesScreenHandler.CanAffordAnyUpgrade();

            if (itensToBuy == 0)
            {
                gameObject.SetActive(false);
                if (_label)
                {
                    _label.gameObject.SetActive(false);
                }
            }
            else
            {
                gameObject.SetActive(true);
                if (_label)
                {
                    _label.gameObject.SetActive(true);
                    _label.text = itensToBuy.ToString();
                }
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
