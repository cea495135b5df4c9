/*
 * Holds the gold digger match's coin count, prize and countdown, published as a singleton.
 * SetupTracker starts the clock. Update then advances it each frame until the match length is
 * reached and reports the end to the game manager once.
 */
using UnityEngine;

public class GameGoldDiggerSessionTracker : MonoBehaviour {
    
    private int _coinQuantity;
    
    private int _coinTotalPrize;
    
    private float _matchTotalTime;
    
    private float _timer;
    
    private bool _running;
    
    public int CoinQuantity {
        get {return _coinQuantity;}
        set {_coinQuantity = value;}
    }
    
    public  int CoinTotalPrize {
        get {return _coinTotalPrize;}
        set {_coinTotalPrize = value;}
    }
    
    public  float MatchTotalTime {
        get {return _matchTotalTime;}
        set {_matchTotalTime = value;}
    }
    
    public  float Timer {
        get {return _timer;}
        set {_timer = value;}
    }
    
    public  bool Running {
        get {return _running;}
        set {_running = value;}
    }
    
    public static GameGoldDiggerSessionTracker Instance { get; private set; }
    
    public  void SetupTracker(float totalTime) {
        _matchTotalTime = totalTime;
        _timer = 0;
        _running = true;
    }
    
    void Awake() {
        // Only the first instance becomes the singleton and resets the coin count; later ones do
        // not replace it.
        if (GameGoldDiggerSessionTracker.Instance == null) {
            GameGoldDiggerSessionTracker.Instance = this;
            _coinQuantity = 0;
        }
    }
    
    // Use this for initialization
    void Start() {
    }
    
    // Update is called once per frame
    void Update() {
        if (!_running) {
            return;
        }
        // The timer can overshoot by one frame and is then clamped back. Example: length 60, timer
        // 59.99 plus 0.02 gives 60.01; the next frame clamps it to 60 and stops.
        if (_timer < _matchTotalTime) {
            _timer += Time.deltaTime;
        } else {
            _timer = _matchTotalTime;
            // Stopping before calling TimeIsUp keeps that call from repeating on later frames.
            _running = false;
            GameGoldDiggerManager.Instance.TimeIsUp();
        }
    }
    
    public void AddCoins(int value) {
        _coinQuantity += value;
    }
    
    public void RegisterStartTime() {
    }
    
    public void RegisterEndTime() {
    }
    
    public void UpdateDistance(float distance) {
    }
}
