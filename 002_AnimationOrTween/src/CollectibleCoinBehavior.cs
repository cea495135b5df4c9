/*
 * Coin pickup. On Start it reads the selected hero's upgrades to set a value of one or two and
 * show the matching model. Each frame while the hero is playing, it pulls the coin toward the
 * hero's vehicle once it is within magnet range. Activation from the pool rebuilds the pull curve
 * and resets its timer. On contact it credits the value to the mission and reward trackers or to
 * the gold-digger session, depending on the current game, then plays its sound and destroys itself
 * through the controller.
 */
using UnityEngine;

public class CollectibleCoinBehavior : CollectibleBehaviorBase
{
    public int _value                                               =   1;
    public float _timeForStartAnimation                             =   0.3f;
    public float _timeForFullSpeed                                  =   1f;

    public GameObject _simpleCoinModel                              =   null;
    public GameObject _doubleCoinModel                              =   null;

    public AudioSource _pickupSound                                 =   null;

    private float _timer                                            =   0f;
    private AnimationCurve _animationCurve                          =   null;
    
    private bool _doubleCoin                                        =   false;
    /// <summary>
    /// Index into the vehicle's MagnetRanges, so it must stay within that array.
    /// </summary>
    private int _magnetLvl                                          =   0;


    // Use this for initialization
    void Start()
    {
        int selectedHero = PlayerSaveUtil.Instance.SelectedHero;
        HeroWalletInfo info = PlayerSaveUtil.Instance.Wallet.GetHeroOfType((HeroWalletInfo.HeroType)selectedHero);

        _doubleCoin = info.GetUpgradeLevel(HeroUpgrade.AttributeType.DoubleCoin) > 0;
        _magnetLvl = GameManagerWrapper.Instance.GetHero().HeroUpgrades.GetUpgradeLevel(HeroUpgrade.AttributeType.Magnet);
       
        if ( _doubleCoin  )
        {
            _value =   2;
            _doubleCoinModel.SetActive(true);
            _simpleCoinModel.SetActive(false);
        }
        else
        {
            _value = 1;
            _doubleCoinModel.SetActive(false);
            _simpleCoinModel.SetActive(true);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        // Only a hero on the run pulls coins, not the idle one on the menu.
        if (!GameManagerWrapper.Instance.GetHero().Playing)
        {
            return;
        }

        Vector3 distanceVector = GameManagerWrapper.Instance.GetHero().CurrentVehicle.transform.position - gameObject.transform.position;
        // Scaled distance: for example, 20 units apart with MagnetVelocity 1 gives 2, which is
        // then compared with the range for the current magnet level.
        float distance = distanceVector.magnitude * 0.1f * GameManagerWrapper.Instance.GetHero().CurrentVehicle.MagnetVelocity;
       
        if (distance < GameManagerWrapper.Instance.GetHero().CurrentVehicle.MagnetRanges[_magnetLvl])
        {

            // The timer only advances while the coin is in range, so leaving range pauses the pull
            // without resetting it.
            _timer += Time.deltaTime;


            if (_timer > _timeForStartAnimation)
            {
                // The curve is sampled from the moment the start delay ends. With a 0.3 s delay
                // and 0.5 s in range, it reads the curve at 0.2.
                float animationEvaluate = _animationCurve.Evaluate((_timer - _timeForStartAnimation));
                // Each frame lerps from the current position, so it moves a share of the remaining
                // gap and the coin keeps closing in on the moving vehicle.
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, GameManagerWrapper.Instance.GetHero().CurrentVehicle.transform.position, animationEvaluate);
            }
        }
    }

    public override void OnActivate()
    {
        _animationCurve = Utils.CreateTimeCurve(_timeForFullSpeed);
        _timer = 0f;
    }

    public override void OnHeroCollision(HeroController hero)
    {
        if (GameManagerWrapper.Instance.CurrentGame == GameManagerWrapper.GameManagerType.MainGame)
        {
            if (MissionTracker.Instance && MissionTracker.Instance.RegisterCollection(_value))
            {
                MissionTracker.Instance.TriggerHint(gameObject);
            }
            RewardTracker.Instance.AddReward(CollectibleSpawner.CollectibleType.Coin, _value,RewardTracker.Instance.DistanceRan, transform.localPosition.x, 0);
        }
        else if (GameManagerWrapper.Instance.CurrentGame == GameManagerWrapper.GameManagerType.GoldDiggerGame)
        {
            GameGoldDiggerSessionTracker.Instance.AddCoins(_value);
        }

        if (_pickupSound != null)
        {
            SoundController.Instance.PlaySFX(_pickupSound.name);
        }
        else
        {
            Debug.LogWarning("Weapon " + gameObject.name + " is missing shot sound");
        }
        CollectibleController.Destroy();
    }
}
