/*
 * Switches a hero's model between a high and a low detail version and shows or hides its helmet
 * and armor based on the player's saved upgrades. Awake finds the two model roots and their head,
 * helmet, body and armor children by name. Start calls Reload, which reads the hero's wallet entry
 * and passes the result to SetupModel, then collects the skinned mesh renderers that
 * SetEnableRenderer toggles. The sound name strings are not read here.
 */
using UnityEngine;

public class Character : MonoBehaviour
{

    [SerializeField]
    public HeroWalletInfo.HeroType _heroType;
    public HeroWalletInfo.HeroType HeroType
    {
        get { return _heroType; }
    }

    // Body parts
    private Transform _characterModelLow;
    private Transform _characterModelHigh;
    private Transform _characterHelmetLow;
    private Transform _characterHelmetHigh;
    private Transform _characterBagLow;
    private Transform _characterBagHigh;
    private Transform _characterBodyLow;
    private Transform _characterBodyHigh;
    private Transform _characterHeadLow;
    private Transform _characterHeadHigh;

    public string selectSound;
    public string startSound;
    public string deathSound;
    public string deathCrashSound;
    public string cheerSound;
    public string transformationSound;
    public string beatOwnSound;
    public string beatFriendSound;
    public string loseHelmetSound;

    private SkinnedMeshRenderer[] _renderer;

    /// <summary>
    /// Children are found by exact name, so renaming them in the prefab leaves the fields null.
    /// Parts are looked up only under a model root that was found.
    /// </summary>
    void Awake()
    {
        // Characters
        _characterModelLow = transform.Find("LowModel");
        _characterModelHigh = transform.Find("HighModel");

        // LOW
        if (_characterModelLow)
        {
            _characterHelmetLow = _characterModelLow.Find("LowHeadHelmet");
            _characterHeadLow = _characterModelLow.Find("LowHead");
            _characterBodyLow = _characterModelLow.Find("LowBody");
            _characterBagLow = _characterModelLow.Find("LowBodyArmor");
        }
        //HIGH
        if (_characterModelHigh)
        {
            _characterHelmetHigh = _characterModelHigh.Find("HeadHelmet");
            _characterHeadHigh = _characterModelHigh.Find("Head");
            _characterBodyHigh = _characterModelHigh.Find("Body");
            _characterBagHigh = _characterModelHigh.Find("BodyArmor");
        }
    }

    // Use this for initialization

    public void Start()
    {
        Reload(true);
        // Runs after Reload and includes inactive children, because Reload has just deactivated
        // one of the two models and its renderers still need toggling later.
        _renderer = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
    }

    public void Reload(bool high)
    {
        // A Shield level above zero shows the helmet and a DoubleCoin level above zero shows the
        // armor. For example, Shield 1 and DoubleCoin 0 give a helmet over the plain body.
        HeroWalletInfo info = PlayerSaveUtil.Instance.Wallet.GetHeroOfType(_heroType);

        bool helmet = info.GetUpgradeLevel(HeroUpgrade.AttributeType.Shield) > 0;
        bool bag = info.GetUpgradeLevel(HeroUpgrade.AttributeType.DoubleCoin) > 0;

        SetupModel(high, helmet, bag);
    }

    /// <summary>
    /// Expects both model roots and all eight parts to have been found in Awake, since every branch
    /// calls SetActive on them without a null check. Each flag swaps a pair on both detail levels
    /// at once, so the hidden model is already dressed correctly when it is switched in.
    /// </summary>
    public void SetupModel(bool high, bool helmet, bool bag)
    {
        if (helmet)
        {
            _characterHelmetLow.gameObject.SetActive(true);
            _characterHelmetHigh.gameObject.SetActive(true);
            _characterHeadLow.gameObject.SetActive(false);
            _characterHeadHigh.gameObject.SetActive(false);
        }
        else
        {
            _characterHelmetLow.gameObject.SetActive(false);
            _characterHelmetHigh.gameObject.SetActive(false);
            _characterHeadLow.gameObject.SetActive(true);
            _characterHeadHigh.gameObject.SetActive(true);
        }

        if (bag)
        {
            _characterBodyLow.gameObject.SetActive(false);
            _characterBodyHigh.gameObject.SetActive(false);
            _characterBagLow.gameObject.SetActive(true);
            _characterBagHigh.gameObject.SetActive(true);
        }
        else
        {
            _characterBodyLow.gameObject.SetActive(true);
            _characterBodyHigh.gameObject.SetActive(true);
            _characterBagLow.gameObject.SetActive(false);
            _characterBagHigh.gameObject.SetActive(false);
        }

        if (high)
        {
           _characterModelHigh.gameObject.SetActive(true);
            _characterModelLow.gameObject.SetActive(false);
        }
        else
        {
            _characterModelHigh.gameObject.SetActive(false);
            _characterModelLow.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches only the detail level and leaves the helmet and armor as last set.
    /// </summary>
    public  void SetupModel(bool high)
    {
        if (high)
        {
            _characterModelHigh.gameObject.SetActive(true);
            _characterModelLow.gameObject.SetActive(false);
        }
        else
        {
            _characterModelHigh.gameObject.SetActive(false);
            _characterModelLow.gameObject.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetEnableRenderer(bool enable)
    {
        // The renderers are gathered in Start, so a call made before Start does nothing.
        if (_renderer != null)
        {
            foreach (SkinnedMeshRenderer renderer in _renderer)
                renderer.enabled = enable;
        }
    }
}
