/*
 * Runs a hero selection and upgrade screen built from NGUI widgets. It lays out a scrollable row
 * of hero icons and shows the browsed hero's level stars, magnet pips and stat bars. It sells
 * level-ups, magnet levels, hero unlocks, and shield or double-coin items. Setup is a chain of
 * coroutines started from Start: it sizes the panel clip, reads the saved hero, spawns the row and
 * wires star and magnet effect events back to ReloadHeroStats. _selectedHero is the hero being
 * browsed and can differ from the saved PlayerSaveUtil selection until SwichSavedHero copies it
 * across. Coin purchases change the wallet directly, while in-app purchases go through IAPManager
 * delegates that the handlers remove again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeroesScreenHandler : MonoBehaviour
{
	public Camera _heroPanelCamera;
	/// <summary>
	/// Bars for bought levels use the filled color and all other bars the empty color; the future
	/// color is blended in only while an upgrade waits for confirmation.
	/// </summary>
	public Color _upgradeEmptyColor;
	public Color _upgradeFilledColor;
	public Color _upgradeFutureColor;
	/// <summary>
	/// Flash turns this on fully opaque and fades it to clear whenever a star or magnet effect
	/// raises FlashScreen.
	/// </summary>
	public UITexture _whiteFlash;
	public GameObject _shieldIconNode;
	public GameObject _doubleCoinIconNode;
	/// <summary>
	/// Holds one star per hero level. Its length is also the level at which ReloadHeroStats shows
	/// MAX instead of a price.
	/// </summary>
	public UISprite[] _playerLevelStars;
	/// <summary>
	/// Holds one pip per magnet level, and its length caps magnet upgrades: with three pips, levels
	/// 0 to 2 can be bought and level 3 shows as maxed.
	/// </summary>
	public UISprite[] _magnetLevels;
	public UISprite[] _fireRateUpgrades;
	public UISprite[] _rangeUpgrades;
	public UISprite[] _powerUpgrades;
	/// <summary>
	/// Candidate entries for the hero row; SpawnHeroList keeps only those that pass its ownership
	/// and limited-offer test.
	/// </summary>
	public HeroPanelInfo[] _selectableHeroes;
	public GameObject _limitedOfferBanner;
	/// <summary>
	/// SetPanelMesures uses this sprite's position and scale to set the clip area of _heroPanel.
	/// </summary>
	public UIFilledSprite _spriteToAjustPanel;
	public UIPanel _heroPanel;
	private UIDraggablePanel _heroDragPanel;
	public GameObject _heroContainer;
	public GameObject _colliderHelperNode;
	/// <summary>
	/// The hero currently browsed in the row. Stat, button and cost lookups in this class read it,
	/// not the saved selection.
	/// </summary>
	private HeroWalletInfo.HeroType _selectedHero;
	/// <summary>
	/// The container drawn with the saved-hero marker. AddHeroToPanel sets it for the saved hero,
	/// and SwichSavedHero moves the marker from it to _currentSelectedContainer, so both must be
	/// set before that call.
	/// </summary>
	private HeroContainerController _lastSelectedContainer;
	/// <summary>
	/// The container last chosen through HeroSelected; DragFinished springs the row back so this
	/// container sits under the helper node.
	/// </summary>
	private HeroContainerController _currentSelectedContainer;
	/// <summary>
	/// Holds the spawned container GameObjects in spawn order; collider sizing and row shifting
	/// iterate over it.
	/// </summary>
	private ArrayList _allHeroContainers;
	public Transform _3dVehiclesNode;
	public GameObject _commingSoonGroup;
	public GameObject _mainPanelGroup;
	/// <summary>
	/// Shown only while an unowned hero is previewed; every method that toggles it sets
	/// _disableForPreviewGroup to the opposite state.
	/// </summary>
	public GameObject[] _previewGroup;
	public GameObject[] _disableForPreviewGroup;
	public UILabel _heroNameLabel;
	public UILabel _playerCurrency;
	public UILabel _levelCost;
	/// <summary>
	/// The buy, max and confirm groups below are switched so that SetBuyButtonToBuy,
	/// SetBuyButtonMaxed and SetBuyButtonToConfirm each leave exactly one group visible.
	/// </summary>
	public GameObject[] _buyUpgradeObjects;
	public GameObject[] _buyButtonMaxObjects;
	public GameObject[] _confirmBuyUpgradeObjects;
	public GameObject[] _playWithHeroButton;
	public GameObject[] _unlockHeroButtons;
	public GameObject[] _magnetButtonBuy;
	public GameObject[] _magnetButtonMaxed;
	public GameObject[] _shieldBuyButton;
	public GameObject[] _shieldOwnedButton;
	public GameObject[] _doubleCoinBuyButton;
	public GameObject[] _doubleCoinOwnedButton;
	/// <summary>
	/// While this is true, Update calls BlinkBars, which moves _percentageYellow between 0 and 1 in
	/// the direction given by _blinkingYellow.
	/// </summary>
	private bool _blinkingBars;
	private bool _blinkingYellow;
	private float _percentageYellow;
	/// <summary>
	/// Blend units per second. At 2, one sweep from the empty color to the future color takes half
	/// a second and a full blink takes one second.
	/// </summary>
	public float _blinkVelocity = 2f;
	private void Start()
	{
		// The list must exist before SpawnHeroList adds containers to it, which happens two
		// coroutine waits later.
		_allHeroContainers = new ArrayList();
		// Setup continues as SetPanelMesures, then AddHeroesHeads, then SpawnHeroList; each is
		// started by the previous one after a 0.1 second wait.
		base.StartCoroutine(this.SetPanelMesures());
		PlayerSaveUtil.Instance.EverEnteredHeroScreen = true;
	}
	private IEnumerator SetPanelMesures()
	{
		yield return new WaitForSeconds(0.1f);
		float panelX = this._heroPanel.clipRange.x;
		// Centers the clip vertically on the sprite's top edge. The clip becomes as wide as the
		// sprite and 150 units taller, and keeps its old x. For example, a sprite at y -100 with
		// scale 400 by 200 gives a clip of (x, 0, 400, 350).
		float panelY = this._spriteToAjustPanel.transform.localPosition.y + this._spriteToAjustPanel.transform.localScale.y / 2f;
		this._heroPanel.clipRange = new Vector4(panelX, panelY, this._spriteToAjustPanel.transform.localScale.x, this._spriteToAjustPanel.transform.localScale.y + 150f);
		base.StartCoroutine(this.AddHeroesHeads());
		yield break;
	}
	private IEnumerator AddHeroesHeads()
	{
		yield return new WaitForSeconds(0.1f);
		// Set from the save before SpawnHeroList and the reload calls below, since all of them
		// read _selectedHero.
		this._selectedHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		// StartCoroutine runs SpawnHeroList only as far as its first yield here. The rest of the
		// row is built on later frames while this method continues.
		base.StartCoroutine(this.SpawnHeroList());
		UISprite[] playerLevelStars = this._playerLevelStars;
		for (int playerStarIndex = 0; playerStarIndex < playerLevelStars.Length; playerStarIndex++)
		{
			UISprite star = playerLevelStars[playerStarIndex];
			StarLvlUpEffectController starFx = star.GetComponent<StarLvlUpEffectController>();
			// When a star's effect ends it reloads the stats so the new star lights up, and it
			// also flashes the screen. These subscriptions are made once each time the screen
			// starts.
			starFx.FxFinished += new Action(this.ReloadHeroStats);
			starFx.FlashScreen += new Action(this.FlashScreen);
		}
		UISprite[] magnetLevels = this._magnetLevels;
		for (int magnetIndex = 0; magnetIndex < magnetLevels.Length; magnetIndex++)
		{
			UISprite magnet = magnetLevels[magnetIndex];
			MagnetLvlUpEffectController magnetFx = magnet.GetComponent<MagnetLvlUpEffectController>();
			magnetFx.FxFinished += new Action(this.ReloadHeroStats);
			magnetFx.FlashScreen += new Action(this.FlashScreen);
		}
		// Starts in play mode. ReloadHeroStats then switches to unlock mode through
		// UpdateUnlockHeroButton if the saved hero is not owned.
		this.SetHeroButtonToPlay();
		this.ReloadHeroStats();
		this.UpdateMagnetButton();
		this.UpdateShieldButton();
		this.UpdateDoubleCoinButton();
		yield break;
	}
	public void UpsellClicked()
	{
		// Passes 0 as the cost, whereas HasEnoughCurrency passes the price the player could not
		// pay.
		IAPManager.Instance.AskForUpsell(0);
	}
	private IEnumerator SpawnHeroList()
	{
		// Cached so DragFinished can be registered on it once the row is built.
		this._heroDragPanel = this._heroPanel.GetComponent<UIDraggablePanel>();
		GameObject lastHero = null;
		// Widens the clip to 2.2 times the width set in SetPanelMesures while keeping its center
		// and height; a width of 400 becomes 880.
		this._heroPanel.clipRange = new Vector4(this._heroPanel.clipRange.x, this._heroPanel.clipRange.y, this._heroPanel.clipRange.z * 2.2f, this._heroPanel.clipRange.w);
		// Sum of the icon widths, used after the loop to give every container the same collider
		// width.
		float listLength = 0f;
		for (int heroInfoIndex = 0; heroInfoIndex < this._selectableHeroes.Length; heroInfoIndex++)
		{
			HeroPanelInfo info = this._selectableHeroes[heroInfoIndex];
			HeroUpgradeGroup upgradeInfo = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(info.HeroType);
			DateTime offerDateTimeFrom = new DateTime(1000, 1, 1);
			DateTime offerDateTimeTo = new DateTime(1000, 1, 1);
			if (upgradeInfo != null)
			{
				// The offer window is built in the current year from the month and day stored for
				// the hero. When upgradeInfo is null, both bounds keep their early default.
				offerDateTimeFrom = new DateTime(DateTime.Now.Year, upgradeInfo.TimeLimitMonthFrom, upgradeInfo.TimeLimitDayFrom);
				offerDateTimeTo = new DateTime(DateTime.Now.Year, upgradeInfo.TimeLimitMonthTo, upgradeInfo.TimeLimitDayTo);
			}
			// A hero is listed when it is the None placeholder, is already owned, is not a limited
			// offer, or the current moment lies strictly between the two bounds. Unowned
			// limited-offer heroes outside their window are left out. Conditions are checked left
			// to right, so upgradeInfo is only read after the None and owned checks fail.
			if (info.HeroType == HeroWalletInfo.HeroType.None || PlayerSaveUtil.Instance.Wallet.GetHeroOfType(info.HeroType).Owned || !upgradeInfo.IsLimitedOffer || (DateTime.Compare(DateTime.Now, offerDateTimeFrom) > 0 && DateTime.Compare(DateTime.Now, offerDateTimeTo) < 0))
			{
				lastHero = this.AddHeroToPanel(info, lastHero);
				listLength += lastHero.gameObject.transform.localScale.x;
				// Spawns one hero per frame.
				yield return null;
			}
		}
		// Waits one more frame so every container exists and is placed before colliders are sized.
		yield return null;
		foreach (GameObject container in this._allHeroContainers)
		{
			HeroContainerController containerController = container.GetComponent<HeroContainerController>();
			BoxCollider collider = containerController.GetComponent<BoxCollider>();
			// Each collider gets the average icon width minus 5, leaving a gap between
			// neighbouring tap areas. For example, four icons 150 wide give 600 / 4 - 5 = 145.
			collider.size = new Vector3(listLength / this._allHeroContainers.Count - 5f, containerController.GetComponent<BoxCollider>().size.y, containerController.GetComponent<BoxCollider>().size.z);
			if ((int)containerController.HeroPanelInfo.HeroType == PlayerSaveUtil.Instance.SelectedHero)
			{
				// Shifts the whole row at once, without a spring, so the saved hero starts under
				// the helper node.
				this.SetHeroesPosition(container.gameObject.transform.localPosition);
			}
		}
		// Registered only after the row is built, so a drag during spawning triggers no snap-back.
		this._heroDragPanel.onDragFinished = new UIDraggablePanel.OnDragFinished(this.DragFinished);
		yield break;
	}
	private void DragFinished()
	{
		// Depends on HeroSelected having set _currentSelectedContainer; after any drag the row
		// springs back to that container.
		this.DragHeroPanelTo(this._currentSelectedContainer.transform.localPosition);
	}
	public void DragHeroPanelTo(Vector3 positionOfContainer)
	{
		// Computes the offset that brings the given container under _colliderHelperNode. Only x is
		// kept, so the row slides horizontally. With the helper at x 0 and the container at x 300,
		// every container springs 300 units left with strength 6. AddHeroToPanel also wires each
		// container's HeroClicked event here.
		Vector3 deltaCorrection = this._colliderHelperNode.transform.localPosition - positionOfContainer;
		foreach (GameObject container in this._allHeroContainers)
		{
			deltaCorrection = new Vector3(deltaCorrection.x, 0f, 0f);
			SpringPosition.Begin(container, container.transform.localPosition + deltaCorrection, 6f);
		}
	}
	private void SetHeroesPosition(Vector3 positionOfTheSelectedHero)
	{
		// Same offset as DragHeroPanelTo, but applied instantly; it is used once, when the row is
		// first built.
		Vector3 deltaCorrection = this._colliderHelperNode.transform.localPosition - positionOfTheSelectedHero;
		foreach (GameObject container in this._allHeroContainers)
		{
			deltaCorrection = new Vector3(deltaCorrection.x, 0f, 0f);
			container.transform.localPosition += deltaCorrection;
		}
	}
	public void UpdateMagnetButton()
	{
		int upgradeLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
		// With three magnet pips, levels 0, 1 and 2 show the buy button and level 3 shows the
		// maxed state.
		if (upgradeLevel < this._magnetLevels.Length)
		{
			this.SetMagnetToBuy();
		}
		else
		{
			this.SetMagnetToMax();
		}
	}
	private void SetMagnetToBuy()
	{
		GameObject[] magnetButtonMaxed = this._magnetButtonMaxed;
		for (int magnetButtonMaxedIndex = 0; magnetButtonMaxedIndex < magnetButtonMaxed.Length; magnetButtonMaxedIndex++)
		{
			GameObject magnetMaxedObject = magnetButtonMaxed[magnetButtonMaxedIndex];
			magnetMaxedObject.SetActive(false);
		}
		GameObject[] magnetButtonBuy = this._magnetButtonBuy;
		for (int magnetButtonBuyIndex = 0; magnetButtonBuyIndex < magnetButtonBuy.Length; magnetButtonBuyIndex++)
		{
			GameObject magnetBuyObject = magnetButtonBuy[magnetButtonBuyIndex];
			magnetBuyObject.SetActive(true);
			// Only the object with this exact name gets the price, read from MagnetCosts at the
			// current level; at level 1 it shows MagnetCosts[1], the price of the next level.
			if (magnetBuyObject.name.Equals("LabelUpgradeMagnetCost"))
			{
				int magnetLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
				int cost = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).MagnetCosts[magnetLevel];
				UILabel label = magnetBuyObject.GetComponent<UILabel>();
				label.text = cost.ToString();
			}
		}
	}
	private void SetMagnetToMax()
	{
		GameObject[] magnetButtonMaxed = this._magnetButtonMaxed;
		for (int magnetButtonMaxedIndex = 0; magnetButtonMaxedIndex < magnetButtonMaxed.Length; magnetButtonMaxedIndex++)
		{
			GameObject magnetMaxedObject = magnetButtonMaxed[magnetButtonMaxedIndex];
			magnetMaxedObject.SetActive(true);
		}
		GameObject[] magnetButtonBuy = this._magnetButtonBuy;
		for (int magnetButtonBuyIndex = 0; magnetButtonBuyIndex < magnetButtonBuy.Length; magnetButtonBuyIndex++)
		{
			GameObject magnetBuyObject = magnetButtonBuy[magnetButtonBuyIndex];
			magnetBuyObject.SetActive(false);
		}
	}
	public void UpgradeMagnetClicked()
	{
		int upgradeLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
		// Bounds the level so MagnetCosts and _magnetLevels are never indexed past the last
		// purchasable level.
		if (upgradeLevel < this._magnetLevels.Length)
		{
			int levelCost = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).MagnetCosts[upgradeLevel];
			// When the player is short, HasEnoughCurrency has already opened the upsell, and
			// nothing else happens.
			if (this.HasEnoughCurrency(levelCost))
			{
				int magnetCurrentLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
				// The pip at the current level's index is the one being earned, so level 1
				// animates the second pip. Its effect later raises FxFinished, which lights the
				// pip through ReloadHeroStats.
				MagnetLvlUpEffectController magnetFx = this._magnetLevels[magnetCurrentLevel].GetComponent<MagnetLvlUpEffectController>();
				base.StartCoroutine(magnetFx.ShowLevelUpEffect());
				// Deducts the price, then stores current level + 1 as the new magnet level.
				PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - levelCost);
				PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).AddUpgradeOfType(HeroUpgrade.AttributeType.Magnet, magnetCurrentLevel + 1);
				SoundController.Instance.PlaySFX("MagnetUpgrade");
				// Refreshes the button so reaching the last level swaps it to the maxed state.
				this.UpdateMagnetButton();
			}
		}
	}
	public void UpgradeHeroClicked()
	{
		// A level-up takes two clicks. The first shows the confirm buttons and blinks the bars
		// that the next level would fill.
		this.SetBuyButtonToConfirm();
		this.StartBlinkingBars(true);
	}
	public void ConfirmUpgradeHeroClicked()
	{
		HeroWalletInfo heroInfo = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero);
		HeroUpgradeGroup upgradeGroup = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroInfo.Type);
		// Reads the entry at HeroLevel + 1, so a hero at level 2 pays the cost stored in entry 3.
		HeroUpgradeLevels nextUpgradeInfo = upgradeGroup.HeroUpgradeLevels[heroInfo.HeroLevel + 1];
		int levelCost = nextUpgradeInfo.Cost;
		if (this.HasEnoughCurrency(levelCost))
		{
			// Currency is deducted only inside the coroutine, after the white fade finishes.
			base.StartCoroutine(this.ProcessLevelUp(levelCost, nextUpgradeInfo));
		}
		// StartCoroutine has already run ProcessLevelUp up to its first yield, so this reset is
		// painted over from the next frame. Clearing _blinkingBars stops Update from recoloring
		// the bars at the same time. When the player is short, these two steps still end the
		// blink.
		this.SetUpgradeBarColors(this._upgradeEmptyColor);
		this._blinkingBars = false;
	}
	public void CancelUpgradeHeroClicked()
	{
		// ReloadHeroStats calls this first every time, so any reload leaves confirm mode and stops
		// the blink.
		this.SetBuyButtonToBuy();
		this.SetUpgradeBarColors(this._upgradeEmptyColor);
		this._blinkingBars = false;
	}
	private void UpdateUnlockHeroButton()
	{
		HeroWalletInfo info = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero);
		// Owned heroes get play mode whether or not they are the saved one; only unowned heroes
		// get unlock mode.
		if (info.Owned && (int)this._selectedHero == PlayerSaveUtil.Instance.SelectedHero)
		{
			this.SetHeroButtonToPlay();
		}
		else if (info.Owned)
		{
			this.SetHeroButtonToPlay();
		}
		else
		{
			this.SetHeroButtonToUnlock();
		}
		HeroUpgradeGroup heroUpgradeGroup = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(info.Type);
		// The banner shows only for an unowned limited-offer hero. The None check comes first, so
		// the placeholder's upgrade group is never read here.
		if (info.Type != HeroWalletInfo.HeroType.None && heroUpgradeGroup.IsLimitedOffer && !PlayerSaveUtil.Instance.Wallet.GetHeroOfType(info.Type).Owned)
		{
			this._limitedOfferBanner.SetActive(true);
		}
		else
		{
			this._limitedOfferBanner.SetActive(false);
		}
	}
	public void PlayWithHeroClicked()
	{
		// Stores the browsed hero as the saved selection before asking for an automatic game start
		// and loading the Main scene.
		this.SwichSavedHero();
		ScreenFlowRecorder.Instance.StartGameAutomaticly = true;
		SuggestedItemManager.Instance.NotifyTrigger("mediaBrixNotSpendingMoney");
		ScreenFlowRecorder.Instance.GoToLevel("Main");
	}
	public void UnlockHeroClicked()
	{
		// Coin heroes are paid for directly from the wallet; heroes flagged as IAP go through
		// IAPManager instead.
		if (!PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).IapHero)
		{
			int cost = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).HeroUnlockCost;
			if (this.HasEnoughCurrency(cost))
			{
				// Deducts the cost and marks the hero owned, then calls SwichSavedHero so the
				// unlock buttons turn into play. It then reloads, and Save writes everything at
				// once.
				PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - cost);
				PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).Owned = true;
				this.SwichSavedHero();
				this.ReloadHeroStats();
				PlayerSaveUtil.Instance.Save();
			}
		}
		else
		{
			// PerformPurchase is called before the handlers are added to IAPManager.
			IAPManager.Instance.PerformPurchase(IAPType.IAPHero, this._selectedHero);
			IAPManager instance = IAPManager.Instance;
			// The success handler and the failure handler each remove both when one of them runs.
			instance.PurchaseCompleteAndroid = (Action)Delegate.Combine(instance.PurchaseCompleteAndroid, new Action(this.HeroIAPSucessAndroid));
			instance.PurchaseFailed = (Action<string>)Delegate.Combine(instance.PurchaseFailed, new Action<string>(this.HeroIAPFailed));
		}
	}
	private void HeroIAPSucessAndroid()
	{
		// Does not set Owned itself. It moves the saved marker, reloads and saves, then
		// unsubscribes. Delegate.Remove matches by target and method, so the fresh delegate
		// instances remove the ones added in UnlockHeroClicked.
		this.SwichSavedHero();
		this.ReloadHeroStats();
		PlayerSaveUtil.Instance.Save();
		IAPManager instance = IAPManager.Instance;
		instance.PurchaseCompleteAndroid = (Action)Delegate.Remove(instance.PurchaseCompleteAndroid, new Action(this.HeroIAPSucessAndroid));
		instance.PurchaseFailed = (Action<string>)Delegate.Remove(instance.PurchaseFailed, new Action<string>(this.HeroIAPFailed));
	}
	private void HeroIAPFailed(string error)
	{
		// Only unsubscribes both handlers and leaves the screen as it was.
		IAPManager instance = IAPManager.Instance;
		instance.PurchaseCompleteAndroid = (Action)Delegate.Remove(instance.PurchaseCompleteAndroid, new Action(this.HeroIAPSucessAndroid));
		instance.PurchaseFailed = (Action<string>)Delegate.Remove(instance.PurchaseFailed, new Action<string>(this.HeroIAPFailed));
	}
	private void SetHeroButtonToPlay()
	{
		// Normal mode shows the standard widgets, hides the preview, shows play, hides unlock, and
		// makes the upgrade buttons clickable again.
		GameObject[] disableForPreviewGroup = this._disableForPreviewGroup;
		for (int disableForPreviewGroupIndex = 0; disableForPreviewGroupIndex < disableForPreviewGroup.Length; disableForPreviewGroupIndex++)
		{
			GameObject disableForPreviewObject = disableForPreviewGroup[disableForPreviewGroupIndex];
			disableForPreviewObject.SetActive(true);
		}
		GameObject[] previewGroup = this._previewGroup;
		for (int previewGroupIndex = 0; previewGroupIndex < previewGroup.Length; previewGroupIndex++)
		{
			GameObject previewObject = previewGroup[previewGroupIndex];
			previewObject.SetActive(false);
		}
		GameObject[] playWithHeroButton = this._playWithHeroButton;
		for (int playWithHeroButtonIndex = 0; playWithHeroButtonIndex < playWithHeroButton.Length; playWithHeroButtonIndex++)
		{
			GameObject playObject = playWithHeroButton[playWithHeroButtonIndex];
			playObject.SetActive(true);
		}
		GameObject[] unlockHeroButtons = this._unlockHeroButtons;
		for (int unlockHeroButtonsIndex = 0; unlockHeroButtonsIndex < unlockHeroButtons.Length; unlockHeroButtonsIndex++)
		{
			GameObject unlockObject = unlockHeroButtons[unlockHeroButtonsIndex];
			unlockObject.SetActive(false);
		}
		this.SetActiveAllButtons(true);
	}
	private void SetHeroButtonToUnlock()
	{
		// Preview mode is the reverse of SetHeroButtonToPlay: it shows the locked hero's preview
		// and unlock controls instead of the stats widgets.
		GameObject[] disableForPreviewGroup = this._disableForPreviewGroup;
		for (int disableForPreviewGroupIndex = 0; disableForPreviewGroupIndex < disableForPreviewGroup.Length; disableForPreviewGroupIndex++)
		{
			GameObject disableForPreviewObject = disableForPreviewGroup[disableForPreviewGroupIndex];
			disableForPreviewObject.SetActive(false);
		}
		GameObject[] previewGroup = this._previewGroup;
		for (int previewGroupIndex = 0; previewGroupIndex < previewGroup.Length; previewGroupIndex++)
		{
			GameObject previewObject = previewGroup[previewGroupIndex];
			previewObject.SetActive(true);
		}
		HeroPanelInfo[] selectableHeroes = this._selectableHeroes;
		for (int selectableHeroIndex = 0; selectableHeroIndex < selectableHeroes.Length; selectableHeroIndex++)
		{
			HeroPanelInfo info = selectableHeroes[selectableHeroIndex];
			info.HeroPreview.SetActive(false);
			// Only the browsed hero's preview stays active. The SetActive(false) above is
			// overwritten in the same pass when the types match.
			if (info.HeroType == this._selectedHero)
			{
				info.HeroPreview.SetActive(true);
			}
			else
			{
				info.HeroPreview.SetActive(false);
			}
		}
		GameObject[] playWithHeroButton = this._playWithHeroButton;
		for (int playWithHeroButtonIndex = 0; playWithHeroButtonIndex < playWithHeroButton.Length; playWithHeroButtonIndex++)
		{
			GameObject playObject = playWithHeroButton[playWithHeroButtonIndex];
			playObject.SetActive(false);
		}
		GameObject[] unlockHeroButtons = this._unlockHeroButtons;
		for (int unlockHeroButtonsIndex = 0; unlockHeroButtonsIndex < unlockHeroButtons.Length; unlockHeroButtonsIndex++)
		{
			GameObject unlockObject = unlockHeroButtons[unlockHeroButtonsIndex];
			// For IAP heroes, every object whose name contains Coin is hidden; all other unlock
			// objects are shown.
			if (PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).IapHero && unlockObject.name.Contains("Coin"))
			{
				unlockObject.SetActive(false);
			}
			else
			{
				unlockObject.SetActive(true);
			}
			// The cost label shows HeroUnlockCost for coin heroes; for IAP heroes both branches
			// hide it, whatever FindIAPByHeroType returns.
			if (unlockObject.name.Equals("UnlockHeroCost"))
			{
				UILabel label = unlockObject.GetComponent<UILabel>();
				if (PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).IapHero)
				{
					IAPProduct result = IAPManager.Instance.FindIAPByHeroType(this._selectedHero);
					if (result != null)
					{
						label.enabled = false;
					}
					else
					{
						label.enabled = false;
					}
				}
				else
				{
					label.enabled = true;
					label.text = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).HeroUnlockCost.ToString();
				}
			}
			// IAP heroes hide UnlockLabel and get the localized Buy text on their button; coin
			// heroes get the UnlockHeroButton text.
			if (PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).IapHero)
			{
				if (unlockObject.name.Equals("UnlockLabel"))
				{
					unlockObject.SetActive(false);
				}
				if (unlockObject.name.Equals("UnlockButton"))
				{
					UILabel childLabel = unlockObject.GetComponentInChildren<UILabel>();
					childLabel.text = LocaleManager.GetString("Buy");
				}
			}
			else if (unlockObject.name.Equals("UnlockButton"))
			{
				UILabel childLabel = unlockObject.GetComponentInChildren<UILabel>();
				childLabel.text = LocaleManager.GetString("UnlockHeroButton");
			}
		}
		// Keeps upgrade, magnet, shield and double-coin buy buttons visible but unclickable while
		// an unowned hero is previewed.
		this.SetActiveAllButtons(false);
	}
	private void SetActiveAllButtons(bool active)
	{
		// Does not hide anything. Each object goes through SetWidgetActive, which switches its
		// collider and dims its children.
		GameObject[] buyUpgradeObjects = this._buyUpgradeObjects;
		for (int buyUpgradeObjectsIndex = 0; buyUpgradeObjectsIndex < buyUpgradeObjects.Length; buyUpgradeObjectsIndex++)
		{
			GameObject buyUpgradeObject = buyUpgradeObjects[buyUpgradeObjectsIndex];
			this.SetWidgetActive(buyUpgradeObject, active);
		}
		GameObject[] magnetButtonBuy = this._magnetButtonBuy;
		for (int magnetButtonBuyIndex = 0; magnetButtonBuyIndex < magnetButtonBuy.Length; magnetButtonBuyIndex++)
		{
			GameObject magnetBuyObject = magnetButtonBuy[magnetButtonBuyIndex];
			this.SetWidgetActive(magnetBuyObject, active);
		}
		GameObject[] shieldBuyButton = this._shieldBuyButton;
		for (int shieldBuyButtonIndex = 0; shieldBuyButtonIndex < shieldBuyButton.Length; shieldBuyButtonIndex++)
		{
			GameObject shieldBuyObject = shieldBuyButton[shieldBuyButtonIndex];
			this.SetWidgetActive(shieldBuyObject, active);
		}
		GameObject[] doubleCoinBuyButton = this._doubleCoinBuyButton;
		for (int doubleCoinBuyButtonIndex = 0; doubleCoinBuyButtonIndex < doubleCoinBuyButton.Length; doubleCoinBuyButtonIndex++)
		{
			GameObject doubleCoinBuyObject = doubleCoinBuyButton[doubleCoinBuyButtonIndex];
			this.SetWidgetActive(doubleCoinBuyObject, active);
		}
	}
	private void SetWidgetActive(GameObject obj, bool active)
	{
		// Objects without a BoxCollider are left untouched. Iterating a Transform visits only
		// direct children, so deeper widgets keep their alpha.
		BoxCollider collider = obj.GetComponent<BoxCollider>();
		if (collider != null)
		{
			collider.enabled = active;
			foreach (Transform child in obj.transform)
			{
				UIWidget widget = child.gameObject.GetComponent<UIWidget>();
				if (widget != null)
				{
					// Inactive widgets drop to half alpha and active ones return to full; the rgb
					// channels are kept.
					float alpha = (!active) ? 0.5f : 1f;
					widget.color = new Color(widget.color.r, widget.color.g, widget.color.b, alpha);
				}
			}
		}
	}
	public void SwichSavedHero()
	{
		// Needs both containers set. The marker moves from the old saved container to the browsed
		// one, and the browsed container becomes the saved one.
		this._lastSelectedContainer.TurnOffSelected();
		this._currentSelectedContainer.TurnOnSelected();
		this._lastSelectedContainer = this._currentSelectedContainer;
		// Updates the selection in PlayerSaveUtil without calling Save; callers that need it
		// persisted call Save afterwards.
		PlayerSaveUtil.Instance.SelectedHero = (int)this._selectedHero;
		this.UpdateUnlockHeroButton();
	}
	public void HeroSelected(HeroContainerController info)
	{
		// On the first selection there is no previous container to unselect.
		if (this._currentSelectedContainer != null)
		{
			this._currentSelectedContainer.UnselectHero();
		}
		this._selectedHero = info.HeroPanelInfo.HeroType;
		this._currentSelectedContainer = info;
		this._currentSelectedContainer.SelectHero();
		// A None entry is a coming-soon slot. It hides the main panel and all vehicles instead of
		// loading stats.
		if (info.HeroPanelInfo.HeroType != HeroWalletInfo.HeroType.None)
		{
			this._mainPanelGroup.SetActive(true);
			this._commingSoonGroup.SetActive(false);
			this.ReloadHeroStats();
			Character heroToSelectCharacter = this.GetHero(info.HeroPanelInfo.HeroType);
			// Stops other sound effects first, so quick browsing does not stack selection sounds.
			// The sound plays only when a Character is found and its sound name is not empty.
			if (heroToSelectCharacter != null && heroToSelectCharacter.selectSound != string.Empty)
			{
				SoundController.Instance.StopAllSFX();
				SoundController.Instance.PlaySFX(heroToSelectCharacter.selectSound);
			}
		}
		else
		{
			this._mainPanelGroup.SetActive(false);
			this._commingSoonGroup.SetActive(true);
			this.ToggleHero(HeroWalletInfo.HeroType.None);
		}
	}
	private void UpdateShieldButton()
	{
		// The shield is a single purchase: level 0 means not bought, and any other level means
		// owned.
		if (PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.Shield) == 0)
		{
			this.SetShieldButtonToBuy();
		}
		else
		{
			this.SetShieldButtonToOwned();
		}
		this.UpdateShieldIcon();
	}
	private void SetShieldButtonToBuy()
	{
		GameObject[] shieldBuyButton = this._shieldBuyButton;
		for (int shieldBuyButtonIndex = 0; shieldBuyButtonIndex < shieldBuyButton.Length; shieldBuyButtonIndex++)
		{
			GameObject shieldBuyObject = shieldBuyButton[shieldBuyButtonIndex];
			shieldBuyObject.SetActive(true);
		}
		GameObject[] shieldOwnedButton = this._shieldOwnedButton;
		for (int shieldOwnedButtonIndex = 0; shieldOwnedButtonIndex < shieldOwnedButton.Length; shieldOwnedButtonIndex++)
		{
			GameObject shieldOwnedObject = shieldOwnedButton[shieldOwnedButtonIndex];
			shieldOwnedObject.SetActive(false);
		}
	}
	private void SetShieldButtonToOwned()
	{
		GameObject[] shieldBuyButton = this._shieldBuyButton;
		for (int shieldBuyButtonIndex = 0; shieldBuyButtonIndex < shieldBuyButton.Length; shieldBuyButtonIndex++)
		{
			GameObject shieldBuyObject = shieldBuyButton[shieldBuyButtonIndex];
			shieldBuyObject.SetActive(false);
		}
		GameObject[] shieldOwnedButton = this._shieldOwnedButton;
		for (int shieldOwnedButtonIndex = 0; shieldOwnedButtonIndex < shieldOwnedButton.Length; shieldOwnedButtonIndex++)
		{
			GameObject shieldOwnedObject = shieldOwnedButton[shieldOwnedButtonIndex];
			shieldOwnedObject.SetActive(true);
		}
	}
	public void ShieldButtonClicked()
	{
		IAPManager instance = IAPManager.Instance;
		// Subscribes before PerformPurchase, whereas the hero path subscribes after it. No failure
		// handler is added, so a failed purchase leaves this handler in place until a later
		// success or OnDestroy.
		instance.PurchaseCompleteAndroid = (Action)Delegate.Combine(instance.PurchaseCompleteAndroid, new Action(this.ShieldIAPSuccessAndroid));
		IAPManager.Instance.PerformPurchase(IAPType.Shield, this._selectedHero);
	}
	public void ShieldIAPSuccessAndroid()
	{
		IAPManager instance = IAPManager.Instance;
		// Removes itself first, so one completed purchase causes one refresh.
		instance.PurchaseCompleteAndroid = (Action)Delegate.Remove(instance.PurchaseCompleteAndroid, new Action(this.ShieldIAPSuccessAndroid));
		this.ReloadHeroStats();
		this.UpdateShieldButton();
	}
	private void UpdateDoubleCoinIcon()
	{
		// Destroy removes the old icon at the end of the frame, so old and new icons coexist until
		// then.
		foreach (Transform child in this._doubleCoinIconNode.transform)
		{
			UnityEngine.Object.Destroy(child.gameObject);
		}
		GameObject icon = UnityEngine.Object.Instantiate(PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).DoubleCoinIcon) as GameObject;
		// Setting transform.parent keeps the world transform, so position and local scale are
		// reset afterwards; the scale is copied from the prefab.
		icon.transform.parent = this._doubleCoinIconNode.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).DoubleCoinIcon.transform.localScale;
	}
	private void UpdateDoubleCoinButton()
	{
		// Like the shield, double coin is a single purchase: level 0 shows buy, and anything
		// higher shows owned.
		if (PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).GetUpgradeLevel(HeroUpgrade.AttributeType.DoubleCoin) == 0)
		{
			this.SetDoubleCoinButtonToBuy();
		}
		else
		{
			this.SetDoubleCoinButtonToOwned();
		}
		this.UpdateDoubleCoinIcon();
	}
	private void SetDoubleCoinButtonToBuy()
	{
		GameObject[] doubleCoinBuyButton = this._doubleCoinBuyButton;
		for (int doubleCoinBuyButtonIndex = 0; doubleCoinBuyButtonIndex < doubleCoinBuyButton.Length; doubleCoinBuyButtonIndex++)
		{
			GameObject doubleCoinBuyObject = doubleCoinBuyButton[doubleCoinBuyButtonIndex];
			doubleCoinBuyObject.SetActive(true);
		}
		GameObject[] doubleCoinOwnedButton = this._doubleCoinOwnedButton;
		for (int doubleCoinOwnedButtonIndex = 0; doubleCoinOwnedButtonIndex < doubleCoinOwnedButton.Length; doubleCoinOwnedButtonIndex++)
		{
			GameObject doubleCoinOwnedObject = doubleCoinOwnedButton[doubleCoinOwnedButtonIndex];
			doubleCoinOwnedObject.SetActive(false);
		}
	}
	private void SetDoubleCoinButtonToOwned()
	{
		GameObject[] doubleCoinBuyButton = this._doubleCoinBuyButton;
		for (int doubleCoinBuyButtonIndex = 0; doubleCoinBuyButtonIndex < doubleCoinBuyButton.Length; doubleCoinBuyButtonIndex++)
		{
			GameObject doubleCoinBuyObject = doubleCoinBuyButton[doubleCoinBuyButtonIndex];
			doubleCoinBuyObject.SetActive(false);
		}
		GameObject[] doubleCoinOwnedButton = this._doubleCoinOwnedButton;
		for (int doubleCoinOwnedButtonIndex = 0; doubleCoinOwnedButtonIndex < doubleCoinOwnedButton.Length; doubleCoinOwnedButtonIndex++)
		{
			GameObject doubleCoinOwnedObject = doubleCoinOwnedButton[doubleCoinOwnedButtonIndex];
			doubleCoinOwnedObject.SetActive(true);
		}
	}
	public void DoubleCoinIAPSuccessAndroid()
	{
		IAPManager instance = IAPManager.Instance;
		// Removes itself before refreshing, so each completed purchase triggers one refresh, as
		// with the shield.
		instance.PurchaseCompleteAndroid = (Action)Delegate.Remove(instance.PurchaseCompleteAndroid, new Action(this.DoubleCoinIAPSuccessAndroid));
		this.ReloadHeroStats();
		this.UpdateDoubleCoinButton();
	}
	public void DoubleCoinButtonClicked()
	{
		IAPManager instance = IAPManager.Instance;
		// Like the shield, this subscribes before purchasing and adds no failure handler.
		instance.PurchaseCompleteAndroid = (Action)Delegate.Combine(instance.PurchaseCompleteAndroid, new Action(this.DoubleCoinIAPSuccessAndroid));
		IAPManager.Instance.PerformPurchase(IAPType.DoubleCoin, this._selectedHero);
	}
	public void InfoButtonClicked()
	{
		// Uses the localized ArmorInfoTitle and ShieldInfo texts, with this screen's GameObject as
		// the popup target and an empty callback name.
		PopupController.Instance().CreateSingleButtonPopUp(LocaleManager.GetString("ArmorInfoTitle"), LocaleManager.GetString("ShieldInfo"), LocaleManager.GetString("ok"), base.gameObject, string.Empty);
	}
	public void SendToBank()
	{
	}
	public bool HasEnoughCurrency(int cost)
	{
		// An equal amount is enough, so a cost of 500 with 500 coins returns true. When the player
		// is short, the upsell opens with the full cost and false is returned, so callers just
		// skip the purchase.
		if (cost <= PlayerSaveUtil.Instance.Wallet.PlayerCurrency)
		{
			return true;
		}
		IAPManager.Instance.AskForUpsell(cost);
		return false;
	}
	private void SetBuyButtonOff()
	{
		GameObject[] buyUpgradeObjects = this._buyUpgradeObjects;
		for (int buyUpgradeObjectsIndex = 0; buyUpgradeObjectsIndex < buyUpgradeObjects.Length; buyUpgradeObjectsIndex++)
		{
			GameObject buyUpgradeObject = buyUpgradeObjects[buyUpgradeObjectsIndex];
			buyUpgradeObject.SetActive(false);
		}
		GameObject[] buyButtonMaxObjects = this._buyButtonMaxObjects;
		for (int buyButtonMaxObjectsIndex = 0; buyButtonMaxObjectsIndex < buyButtonMaxObjects.Length; buyButtonMaxObjectsIndex++)
		{
			GameObject maxObject = buyButtonMaxObjects[buyButtonMaxObjectsIndex];
			maxObject.SetActive(false);
		}
		GameObject[] confirmBuyUpgradeObjects = this._confirmBuyUpgradeObjects;
		for (int confirmBuyUpgradeObjectsIndex = 0; confirmBuyUpgradeObjectsIndex < confirmBuyUpgradeObjects.Length; confirmBuyUpgradeObjectsIndex++)
		{
			GameObject confirmObject = confirmBuyUpgradeObjects[confirmBuyUpgradeObjectsIndex];
			confirmObject.SetActive(false);
		}
	}
	private void SetBuyButtonToBuy()
	{
		GameObject[] buyUpgradeObjects = this._buyUpgradeObjects;
		for (int buyUpgradeObjectsIndex = 0; buyUpgradeObjectsIndex < buyUpgradeObjects.Length; buyUpgradeObjectsIndex++)
		{
			GameObject buyUpgradeObject = buyUpgradeObjects[buyUpgradeObjectsIndex];
			buyUpgradeObject.SetActive(true);
		}
		GameObject[] buyButtonMaxObjects = this._buyButtonMaxObjects;
		for (int buyButtonMaxObjectsIndex = 0; buyButtonMaxObjectsIndex < buyButtonMaxObjects.Length; buyButtonMaxObjectsIndex++)
		{
			GameObject maxObject = buyButtonMaxObjects[buyButtonMaxObjectsIndex];
			maxObject.SetActive(false);
		}
		GameObject[] confirmBuyUpgradeObjects = this._confirmBuyUpgradeObjects;
		for (int confirmBuyUpgradeObjectsIndex = 0; confirmBuyUpgradeObjectsIndex < confirmBuyUpgradeObjects.Length; confirmBuyUpgradeObjectsIndex++)
		{
			GameObject confirmObject = confirmBuyUpgradeObjects[confirmBuyUpgradeObjectsIndex];
			confirmObject.SetActive(false);
		}
	}
	private void SetBuyButtonToConfirm()
	{
		GameObject[] buyUpgradeObjects = this._buyUpgradeObjects;
		for (int buyUpgradeObjectsIndex = 0; buyUpgradeObjectsIndex < buyUpgradeObjects.Length; buyUpgradeObjectsIndex++)
		{
			GameObject buyUpgradeObject = buyUpgradeObjects[buyUpgradeObjectsIndex];
			buyUpgradeObject.SetActive(false);
		}
		GameObject[] buyButtonMaxObjects = this._buyButtonMaxObjects;
		for (int buyButtonMaxObjectsIndex = 0; buyButtonMaxObjectsIndex < buyButtonMaxObjects.Length; buyButtonMaxObjectsIndex++)
		{
			GameObject maxObject = buyButtonMaxObjects[buyButtonMaxObjectsIndex];
			maxObject.SetActive(false);
		}
		GameObject[] confirmBuyUpgradeObjects = this._confirmBuyUpgradeObjects;
		for (int confirmBuyUpgradeObjectsIndex = 0; confirmBuyUpgradeObjectsIndex < confirmBuyUpgradeObjects.Length; confirmBuyUpgradeObjectsIndex++)
		{
			GameObject confirmObject = confirmBuyUpgradeObjects[confirmBuyUpgradeObjectsIndex];
			confirmObject.SetActive(true);
		}
	}
	private void SetBuyButtonMaxed()
	{
		GameObject[] buyUpgradeObjects = this._buyUpgradeObjects;
		for (int buyUpgradeObjectsIndex = 0; buyUpgradeObjectsIndex < buyUpgradeObjects.Length; buyUpgradeObjectsIndex++)
		{
			GameObject buyUpgradeObject = buyUpgradeObjects[buyUpgradeObjectsIndex];
			buyUpgradeObject.SetActive(false);
		}
		GameObject[] confirmBuyUpgradeObjects = this._confirmBuyUpgradeObjects;
		for (int confirmBuyUpgradeObjectsIndex = 0; confirmBuyUpgradeObjectsIndex < confirmBuyUpgradeObjects.Length; confirmBuyUpgradeObjectsIndex++)
		{
			GameObject confirmObject = confirmBuyUpgradeObjects[confirmBuyUpgradeObjectsIndex];
			confirmObject.SetActive(false);
		}
		GameObject[] buyButtonMaxObjects = this._buyButtonMaxObjects;
		for (int buyButtonMaxObjectsIndex = 0; buyButtonMaxObjectsIndex < buyButtonMaxObjects.Length; buyButtonMaxObjectsIndex++)
		{
			GameObject maxObject = buyButtonMaxObjects[buyButtonMaxObjectsIndex];
			maxObject.SetActive(true);
		}
	}
	private void StartBlinkingBars(bool setThemUp)
	{
		// Starts the blend at the empty color going upward, and paints the bars empty at once so
		// the first frame does not show a stale color.
		this._blinkingBars = true;
		this._blinkingYellow = true;
		this._percentageYellow = 0f;
		this.SetUpgradeBarColors(this._upgradeEmptyColor);
	}
	private void SetUpgradeBarColors(Color colorToFill)
	{
		HeroWalletInfo heroInfo = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero);
		HeroUpgradeGroup heroUpgradeGroup = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero);
		// For each stat, colors the bars from the current upgrade level up to the value granted at
		// the next hero level. Bars below the current level keep the filled color set by
		// LoadHeroStats.
		int heroLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).HeroLevel;
		int fireRateAmount = heroInfo.GetUpgradeLevel(HeroUpgrade.AttributeType.FireRate);
		int rangeAmount = heroInfo.GetUpgradeLevel(HeroUpgrade.AttributeType.Range);
		int powerAmount = heroInfo.GetUpgradeLevel(HeroUpgrade.AttributeType.Power);
		this.FillBars(this._fireRateUpgrades, colorToFill, fireRateAmount, heroUpgradeGroup.GetUpgradeAtribute(heroLevel + 1, HeroUpgrade.AttributeType.FireRate));
		this.FillBars(this._powerUpgrades, colorToFill, powerAmount, heroUpgradeGroup.GetUpgradeAtribute(heroLevel + 1, HeroUpgrade.AttributeType.Power));
		this.FillBars(this._rangeUpgrades, colorToFill, rangeAmount, heroUpgradeGroup.GetUpgradeAtribute(heroLevel + 1, HeroUpgrade.AttributeType.Range));
	}
	private void FillBars(UISprite[] bars, Color colorToFill, int fromBar, int toBar)
	{
		// The range is half-open and indexes past the array are skipped. With fire rate 2 and a
		// next-level value of 4, bars 2 and 3 are recolored; when fromBar is at least toBar,
		// nothing changes.
		for (int i = fromBar; i < toBar; i++)
		{
			if (i < bars.Length)
			{
				bars[i].color = colorToFill;
			}
		}
	}
	private void ReloadHeroStats()
	{
		// Leaves confirm mode first, so the buy buttons and bar colors start from a known state.
		this.CancelUpgradeHeroClicked();
		HeroWalletInfo heroInfo = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero);
		this._heroNameLabel.text = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroInfo.Type).Name;
		// Formats with group separators, so 1234567 shows as 1,234,567.
		this._playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
		// With five stars, level 4 shows the cost of entry 5. Level 5 shows MAX and switches to
		// the max buttons, overriding the buy state that CancelUpgradeHeroClicked set above.
		if (heroInfo.HeroLevel < this._playerLevelStars.Length)
		{
			this._levelCost.text = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroInfo.Type).HeroUpgradeLevels[heroInfo.HeroLevel + 1].Cost.ToString();
		}
		else
		{
			this._levelCost.text = LocaleManager.GetString("MAX");
			this.SetBuyButtonMaxed();
		}
		this.ToggleHero(heroInfo.Type);
		// Must run before LoadHeroStats, which only turns sprites on and paints filled bars.
		// Without the reset, a lower-level hero would keep the previous hero's stars.
		this.ResetStats();
		this.LoadHeroStats(heroInfo);
		// Runs after the stats, so the play or unlock state and the button dimming match the
		// browsed hero's ownership.
		this.UpdateUnlockHeroButton();
		this.UpdateMagnetButton();
		this.UpdateShieldButton();
		this.UpdateDoubleCoinButton();
	}
	private void UpdateShieldIcon()
	{
		GameObject icon = null;
		if (this._shieldIconNode.transform.childCount > 0)
		{
			foreach (Transform child in this._shieldIconNode.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		// Rebuilt each time from the browsed hero's prefab; the prefab's local scale is reapplied
		// after reparenting, as in UpdateDoubleCoinIcon.
		icon = (UnityEngine.Object.Instantiate(PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).ShieldIcon) as GameObject);
		icon.transform.parent = this._shieldIconNode.transform;
		icon.transform.localPosition = Vector3.zero;
		icon.transform.localScale = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(this._selectedHero).ShieldIcon.transform.localScale;
	}
	private void ResetStats()
	{
		UISprite[] playerLevelStars = this._playerLevelStars;
		for (int playerStarIndex = 0; playerStarIndex < playerLevelStars.Length; playerStarIndex++)
		{
			UISprite star = playerLevelStars[playerStarIndex];
			star.enabled = false;
		}
		UISprite[] magnetLevels = this._magnetLevels;
		for (int magnetIndex = 0; magnetIndex < magnetLevels.Length; magnetIndex++)
		{
			UISprite magnet = magnetLevels[magnetIndex];
			magnet.enabled = false;
		}
		UISprite[] fireRateUpgrades = this._fireRateUpgrades;
		for (int fireIndex = 0; fireIndex < fireRateUpgrades.Length; fireIndex++)
		{
			UISprite bar = fireRateUpgrades[fireIndex];
			bar.color = this._upgradeEmptyColor;
		}
		UISprite[] rangeUpgrades = this._rangeUpgrades;
		for (int rangeIndex = 0; rangeIndex < rangeUpgrades.Length; rangeIndex++)
		{
			UISprite bar = rangeUpgrades[rangeIndex];
			bar.color = this._upgradeEmptyColor;
		}
		UISprite[] powerUpgrades = this._powerUpgrades;
		for (int powerIndex = 0; powerIndex < powerUpgrades.Length; powerIndex++)
		{
			UISprite bar = powerUpgrades[powerIndex];
			bar.color = this._upgradeEmptyColor;
		}
	}
	private void LoadHeroStats(HeroWalletInfo info)
	{
		// Stars and magnet pips are indexed without a bound check, so HeroLevel and the magnet
		// level must not exceed those arrays. The stat bars below skip indexes past their end
		// instead.
		for (int i = 0; i < info.HeroLevel; i++)
		{
			this._playerLevelStars[i].enabled = true;
		}
		for (int i = 0; i < info.GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet); i++)
		{
			this._magnetLevels[i].enabled = true;
		}
		for (int i = 0; i < info.GetUpgradeLevel(HeroUpgrade.AttributeType.FireRate); i++)
		{
			if (i < this._fireRateUpgrades.Length)
			{
				this._fireRateUpgrades[i].color = this._upgradeFilledColor;
			}
		}
		for (int i = 0; i < info.GetUpgradeLevel(HeroUpgrade.AttributeType.Power); i++)
		{
			if (i < this._powerUpgrades.Length)
			{
				this._powerUpgrades[i].color = this._upgradeFilledColor;
			}
		}
		for (int i = 0; i < info.GetUpgradeLevel(HeroUpgrade.AttributeType.Range); i++)
		{
			if (i < this._rangeUpgrades.Length)
			{
				this._rangeUpgrades[i].color = this._upgradeFilledColor;
			}
		}
	}
	private GameObject AddHeroToPanel(HeroPanelInfo hero, GameObject lastHero)
	{
		// Each entry gets its own container clone and icon clone. The container is added to
		// _allHeroContainers before anything else.
		GameObject heroContainerClone = UnityEngine.Object.Instantiate(this._heroContainer) as GameObject;
		this._allHeroContainers.Add(heroContainerClone);
		GameObject heroClone = UnityEngine.Object.Instantiate(hero.HeroIcon) as GameObject;
		HeroContainerController containerController = heroContainerClone.GetComponent<HeroContainerController>();
		// The saved hero's container gets the marker and becomes _lastSelectedContainer, which
		// SwichSavedHero later needs.
		if (PlayerSaveUtil.Instance.SelectedHero == (int)hero.HeroType)
		{
			this._lastSelectedContainer = containerController;
			containerController.TurnOnSelected();
		}
		containerController.HeroPanelInfo = hero;
		heroContainerClone.transform.parent = this._heroPanel.transform;
		heroContainerClone.transform.localScale = Vector3.one;
		// UIButtonMessage sends Clicked to the container's own controller. That controller raises
		// HeroSelected and HeroClicked, which are handled by this class.
		UIButtonMessage buttonMessage = heroContainerClone.GetComponent<UIButtonMessage>();
		buttonMessage.target = containerController.gameObject;
		containerController.HeroSelected += new Action<HeroContainerController>(this.HeroSelected);
		containerController.HeroClicked += new Action<Vector3>(this.DragHeroPanelTo);
		buttonMessage.functionName = "Clicked";
		heroClone.transform.parent = heroContainerClone.transform;
		// Places the icon 0.6 of its own height below the container's center.
		heroClone.transform.localPosition = new Vector3(0f, -(hero.HeroIcon.transform.localScale.y * 0.6f), 0f);
		heroClone.transform.localScale = hero.HeroIcon.transform.localScale;
		// A tween that grows the icon to 1.3 times its size over 0.2 seconds. It is left disabled,
		// so it plays only once something enables it.
		TweenScale ts = heroClone.AddComponent<TweenScale>();
		ts.from = heroClone.transform.localScale;
		ts.to = heroClone.transform.localScale * 1.3f;
		ts.duration = 0.2f;
		ts.enabled = false;
		float separation = 1f;
		HeroWalletInfo.HeroType heroType = hero.HeroType;
		// The separation belongs to the hero being placed: a Santa entry is placed 1.2
		// previous-icon widths after the previous container instead of 1.
		if (heroType == HeroWalletInfo.HeroType.Santa)
		{
			separation = 1.2f;
		}
		if (lastHero != null)
		{
			// lastHero is the previous icon, so its parent is the previous container. With that
			// container at x 100 and an icon 150 wide, the next one goes to 250, or 280 for Santa.
			// The y is the clip's center, and z is copied from the previous icon.
			heroContainerClone.transform.localPosition = new Vector3(lastHero.transform.parent.transform.localPosition.x + lastHero.transform.transform.localScale.x * separation, this._heroPanel.clipRange.y, lastHero.transform.transform.localPosition.z);
		}
		else
		{
			// The first container starts at the clip's left edge plus half an icon; with clip x 0,
			// width 880 and an icon 150 wide, that is -440 + 75 = -365.
			heroContainerClone.transform.localPosition = new Vector3(this._heroPanel.clipRange.x - this._heroPanel.clipRange.z / 2f + heroClone.transform.localScale.x / 2f, this._heroPanel.clipRange.y, 0f);
		}
		// Returns the icon rather than the container, which is why the next call reads
		// lastHero.transform.parent.
		return heroClone;
	}
	private Character GetHero(HeroWalletInfo.HeroType hero)
	{
		// Maps four hero types to child paths under the game camera. Any other type, a missing
		// node or a node without a Character gives null, which HeroSelected checks for.
		Transform heroNode = null;
		Character character = null;
		switch (hero)
		{
		case HeroWalletInfo.HeroType.Girl:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponLambretta");
			break;
		case HeroWalletInfo.HeroType.Dash:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponMotorcycle");
			break;
		case HeroWalletInfo.HeroType.Ninja:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponBike");
			break;
		case HeroWalletInfo.HeroType.Santa:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponTricicle");
			break;
		}
		if (heroNode != null)
		{
			character = heroNode.GetComponentInChildren<Character>();
		}
		return character;
	}
	private void ToggleHero(HeroWalletInfo.HeroType hero)
	{
		Transform heroNode = null;
		// Hides every 3D vehicle first, so at most the one activated below stays visible.
		foreach (Transform child in this._3dVehiclesNode)
		{
			child.gameObject.SetActive(false);
		}
		// None is the only case that skips activation; it hides all four weapon nodes instead.
		bool heroIsAHero = true;
		switch (hero)
		{
		case HeroWalletInfo.HeroType.Girl:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponLambretta");
			break;
		case HeroWalletInfo.HeroType.Dash:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponMotorcycle");
			break;
		case HeroWalletInfo.HeroType.Ninja:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponBike");
			break;
		case HeroWalletInfo.HeroType.Santa:
			heroNode = CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponTricicle");
			break;
		case HeroWalletInfo.HeroType.None:
			heroIsAHero = false;
			break;
		}
		if (heroIsAHero)
		{
			// Activates the game camera and the hero's node, then reloads its Character with true.
			CameraManager.Instance.GameCamera.gameObject.SetActive(true);
			heroNode.gameObject.SetActive(true);
			Character heroToSelectCharacter = heroNode.GetComponentInChildren<Character>();
			heroToSelectCharacter.Reload(true);
		}
		else
		{
			CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponBike").gameObject.SetActive(false);
			CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponMotorcycle").gameObject.SetActive(false);
			CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponLambretta").gameObject.SetActive(false);
			CameraManager.Instance.GameCamera.transform.Find("HeroUI/WeaponTricicle").gameObject.SetActive(false);
		}
	}
	private void SelectDash()
	{
		this.ToggleHero(HeroWalletInfo.HeroType.Dash);
		// Each of these selectors sets the visible vehicle and the saved selection, and writes the
		// save immediately.
		PlayerSaveUtil.Instance.SelectedHero = (int)HeroWalletInfo.HeroType.Dash;
		PlayerSaveUtil.Instance.Save();
	}
	private void SelectGirl()
	{
		this.ToggleHero(HeroWalletInfo.HeroType.Girl);
		PlayerSaveUtil.Instance.SelectedHero = (int)HeroWalletInfo.HeroType.Girl;
		PlayerSaveUtil.Instance.Save();
	}
	private void SelectNinja()
	{
		this.ToggleHero(HeroWalletInfo.HeroType.Ninja);
		PlayerSaveUtil.Instance.SelectedHero = (int)HeroWalletInfo.HeroType.Ninja;
		PlayerSaveUtil.Instance.Save();
	}
	private void SelectSanta()
	{
		this.ToggleHero(HeroWalletInfo.HeroType.Santa);
		PlayerSaveUtil.Instance.SelectedHero = (int)HeroWalletInfo.HeroType.Santa;
		PlayerSaveUtil.Instance.Save();
	}
	private void Update()
	{
		// Keeps the currency label in step with the wallet, so coins spent or gained by purchases
		// show up without a reload.
		if (!PlayerSaveUtil.Instance.Wallet.PlayerCurrency.Equals(this._playerCurrency.text))
		{
			this._playerCurrency.text = PlayerSaveUtil.Instance.Wallet.PlayerCurrency.ToString("#,##0");
		}
		if (this._blinkingBars)
		{
			this.BlinkBars();
		}
		// Unity reports the Android back key as Escape, so the back key also closes the screen.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.Close();
		}
	}
	private void OnDestroy()
	{
		IAPManager instance = IAPManager.Instance;
		// Handlers of purchases that never completed here must not reach this screen once it is gone.
		instance.PurchaseCompleteAndroid = (Action)Delegate.RemoveAll(instance.PurchaseCompleteAndroid, new Action(this.HeroIAPSucessAndroid));
		// RemoveAll, unlike Remove, drops every copy. A buy button clicked several times without a
		// completed purchase adds one copy per click.
		instance.PurchaseCompleteAndroid = (Action)Delegate.RemoveAll(instance.PurchaseCompleteAndroid, new Action(this.ShieldIAPSuccessAndroid));
		instance.PurchaseCompleteAndroid = (Action)Delegate.RemoveAll(instance.PurchaseCompleteAndroid, new Action(this.DoubleCoinIAPSuccessAndroid));
		instance.PurchaseFailed = (Action<string>)Delegate.RemoveAll(instance.PurchaseFailed, new Action<string>(this.HeroIAPFailed));
	}
	private void BlinkBars()
	{
		if (this._blinkingYellow)
		{
			// Each frame moves the blend by deltaTime times the velocity; at velocity 2 and a 0.05
			// second frame, that is 0.1 per frame.
			this._percentageYellow += Time.deltaTime * this._blinkVelocity;
		}
		else
		{
			this._percentageYellow -= Time.deltaTime * this._blinkVelocity;
		}
		// On overshoot, clamps to 0 or 1 and reverses the direction, so the value bounces between
		// the two colors.
		if (this._percentageYellow > 1f || this._percentageYellow < 0f)
		{
			if (this._percentageYellow > 1f)
			{
				this._percentageYellow = 1f;
			}
			else
			{
				this._percentageYellow = 0f;
			}
			this._blinkingYellow = !this._blinkingYellow;
		}
		// Linear blend of all four channels; at 0.25 the color is a quarter future color and three
		// quarters empty color.
		Color colorToFill = this._upgradeFutureColor * this._percentageYellow + this._upgradeEmptyColor * (1f - this._percentageYellow);
		this.SetUpgradeBarColors(colorToFill);
	}
	private IEnumerator ProcessLevelUp(int levelCost, HeroUpgradeLevels nextUpgradeInfo)
	{
		float whiteAnim = 1f;
		this.SetBuyButtonOff();
		// whiteAnim falls from 1 to 0 by deltaTime, so the bars fade from white to the filled
		// color in about one second.
		while (whiteAnim > 0f)
		{
			Color blinkColor = Color.white * whiteAnim + this._upgradeFilledColor * (1f - whiteAnim);
			whiteAnim -= Time.deltaTime;
			this.SetUpgradeBarColors(blinkColor);
			yield return null;
		}
		// Deducts only after the fade, then reads the level before the increment.
		PlayerSaveUtil.Instance.Wallet.SetCurrency(PlayerSaveUtil.Instance.Wallet.PlayerCurrency - levelCost);
		int heroCurrentLevel = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).HeroLevel;
		// Fires the achievement when this level-up reaches the star count; with five stars, a hero
		// at level 4 triggers it.
		if (heroCurrentLevel == this._playerLevelStars.Length - 1)
		{
			AchievementManager.Instance.NotifyTrigger("upgradeHero");
		}
		PlayerSaveUtil.Instance.Wallet.AddHeroLvl(this._selectedHero, 1, nextUpgradeInfo);
		// The new star has index new level - 1, so level 3 animates the third star. Its effect
		// ends with FxFinished, which calls ReloadHeroStats to light the star and restore the
		// buttons.
		StarLvlUpEffectController starFx = this._playerLevelStars[PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero).HeroLevel - 1].GetComponent<StarLvlUpEffectController>();
		SoundController.Instance.PlaySFX("HeroUpgrade");
		base.StartCoroutine(starFx.ShowLevelUpEffect());
		yield break;
	}
	public void FlashScreen()
	{
		base.StartCoroutine(this.Flash());
	}
	private IEnumerator Flash()
	{
		this._whiteFlash.enabled = true;
		this._whiteFlash.color = Color.white;
		float alpha = 1f;
		while (alpha > 0f)
		{
			Color lessAlpha = new Color(this._whiteFlash.color.r, this._whiteFlash.color.g, this._whiteFlash.color.b, alpha);
			this._whiteFlash.color = lessAlpha;
			// Alpha drops by 5 per second, so the flash lasts about 0.2 seconds.
			alpha -= Time.deltaTime * 5f;
			yield return null;
		}
		this._whiteFlash.enabled = false;
		yield break;
	}
	public bool CanAffordUpgrade()
	{
		bool canAfford = false;
		int playerCurrency = PlayerSaveUtil.Instance.Wallet.PlayerCurrency;
		HeroWalletInfo.HeroType actualHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		HeroWalletInfo heroOfInterest = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(this._selectedHero);
		// Uses the browsed hero when it is owned, and otherwise falls back to the saved hero.
		if (!heroOfInterest.Owned)
		{
			heroOfInterest = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(actualHero);
		}
		int magnetUpgradeLevel = heroOfInterest.GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
		if (heroOfInterest.Type != HeroWalletInfo.HeroType.None && magnetUpgradeLevel < this._magnetLevels.Length)
		{
			int cost = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).MagnetCosts[magnetUpgradeLevel];
			// Uses a strict comparison, so an exact balance does not count here, whereas
			// HasEnoughCurrency accepts it.
			canAfford |= (playerCurrency > cost);
		}
		// A next level exists only while HeroLevel is below the last index; with five entries,
		// level 3 checks entry 4 and level 4 is skipped.
		if (heroOfInterest.Type != HeroWalletInfo.HeroType.None && heroOfInterest.HeroLevel < PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).HeroUpgradeLevels.Length - 1)
		{
			HeroUpgradeLevels levelInfo = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).HeroUpgradeLevels[heroOfInterest.HeroLevel + 1];
			canAfford |= (playerCurrency > levelInfo.Cost);
		}
		return canAfford;
	}
	public static int CanAffordAnyUpgrade()
	{
		// A static version for code that has no screen instance. It reads only the saved hero and
		// returns a count from 0 to 2.
		int itemsUpgradesCanBeBought = 0;
		int playerCurrency = PlayerSaveUtil.Instance.Wallet.PlayerCurrency;
		HeroWalletInfo.HeroType actualHero = (HeroWalletInfo.HeroType)PlayerSaveUtil.Instance.SelectedHero;
		HeroWalletInfo heroOfInterest = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(actualHero);
		int magnetUpgradeLevel = heroOfInterest.GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
		// Being static, it cannot read _magnetLevels, so it compares with a fixed 3 instead.
		if (heroOfInterest.Type != HeroWalletInfo.HeroType.None && magnetUpgradeLevel < 3)
		{
			int cost = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).MagnetCosts[magnetUpgradeLevel];
			itemsUpgradesCanBeBought += ((playerCurrency <= cost) ? 0 : 1);
		}
		if (heroOfInterest.Type != HeroWalletInfo.HeroType.None && heroOfInterest.HeroLevel < PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).HeroUpgradeLevels.Length - 1)
		{
			HeroUpgradeLevels levelInfo = PlayerSaveUtil.Instance.Wallet.GetHeroUpgradeInfo(heroOfInterest.Type).HeroUpgradeLevels[heroOfInterest.HeroLevel + 1];
			itemsUpgradesCanBeBought += ((playerCurrency <= levelInfo.Cost) ? 0 : 1);
		}
		return itemsUpgradesCanBeBought;
	}
	private void Close()
	{
		// Notifies the suggestion manager when either upgrade is still affordable.
		if (this.CanAffordUpgrade())
		{
			SuggestedItemManager.Instance.NotifyTrigger("stillHasMoneyForUpgrade");
		}
		// Goes back only when the suggestion manager reports no popup showing, which the trigger
		// just sent may have opened.
		if (!SuggestedItemManager.Instance.IsShowingPopup())
		{
			ScreenFlowRecorder.Instance.GoBackALevel();
		}
	}
}
