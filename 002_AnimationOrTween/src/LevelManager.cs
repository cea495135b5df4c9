/*
 * Builds the endless road for the current vehicle. The block manager's request event calls
 * CreateBlock, which walks the road elements of a level design word, spawns each stretch's
 * zombies, props and collectibles, and picks a new word when one runs out. Words come from a
 * context and a difficulty looked up by how many words were already placed, and a context switches
 * once its duration in words is used up. Each frame the manager also accrues distance, sets world
 * speed from the difficulty, schedules power-up words and runs the timed head start. Load must run
 * before Reset, which Start calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
    /// <summary>
    /// Level database per vehicle type. Every lookup indexes it with the current vehicle, so a
    /// vehicle without a database throws KeyNotFoundException.
    /// </summary>
    Dictionary<ContentEnums.HeroTransformationType, LevelDatabase> _levelDatabases;

    LevelDesignWord _currentWord;

    string _currentContext;
    /// <summary>
    /// Context duration in words, next to the count of words already placed in it; reaching the
    /// duration makes the next word a context switch.
    /// </summary>
    int _currentContextLength;
    int _currentContextCount;
    /// <summary>
    /// Counts words placed so far. It selects difficulty for the basic vehicle and keeps counting
    /// during a transformation.
    /// </summary>
    int _wordCounter;
    /// <summary>
    /// Counts words placed since the current transformation began; it selects difficulty for
    /// non-basic databases.
    /// </summary>
    int _transformationWordCounter;

    int _mainVehicleDifficulty;
    int _mainVehicleDifficultyLength;

    int _transformationDifficulty;
    int _transformationLength;
    int _transformationCount;

    int _currentWordIndex;
    float _currentWordDistance;
    float _mainVehicleDistance;
    float _transformationDistance;

    float _mainVehicleSpeed;
    float _transformationSpeed;
    float _mainVehicleBackupSpeed;

    int _currentBlockIndex;

    ContentEnums.HeroTransformationType _currentVehicle;

    bool _pause;
    /// <summary>
    /// Set by Reset and by the block manager's halt event; while it or pause is set, Update returns
    /// at once.
    /// </summary>
    bool _halt;

    bool _headStart;
    float _headStartTimer;

    /// <summary>
    /// Seconds until the next power-up word, with 0 meaning none is scheduled; the timer below
    /// counts toward it.
    /// </summary>
    float _nextPowerupTimeTrigger;
    float _nextPowerupTimer;

    bool _spawnPowerUp;
    LevelDesignWord _spawnPowerupWord;

    static LevelManager _instance;
    /// <summary>
    /// Uses an existing LevelManager in the scene, or creates one on a new game object.
    /// </summary>
    public static LevelManager Instance {
        get {
            if (!_instance) {
                _instance = FindObjectOfType(typeof(LevelManager)) as LevelManager;
                if (!_instance) {
                    _instance = new GameObject("LevelManager").AddComponent(typeof(LevelManager)) as LevelManager;
                }
            }
            return _instance;
        }
    }

    public void Load ( LevelSettings settings ) {
        // The table is rebuilt when missing or already filled. Add throws ArgumentException if two
        // databases name the same vehicle.
        if ( _levelDatabases == null || _levelDatabases.Count > 0 ) {
            _levelDatabases = new Dictionary<ContentEnums.HeroTransformationType, LevelDatabase> ();

            foreach ( LevelDatabase db in settings.Databases ) {
                _levelDatabases.Add ( db.DatabaseForVehicle, db );
            }
        }

        ZombieManager.Instance.Load ();
        ScenePropManager.Instance.Load ();
        SceneBlockManager.Instance.Load ();
        CollectibleManager.Instance.Load ();

        // The block manager reports halt changes to SetHalt and asks CreateBlock for each new road
        // block.
        SceneBlockManager.Instance.AddEventNotifyHalt ( SetHalt );
        SceneBlockManager.Instance.AddEventRequestBlock ( CreateBlock );
    }

    public void Unload () {
        ZombieManager.Instance.Unload ();
        ScenePropManager.Instance.Unload ();
        SceneBlockManager.Instance.Unload ();
        CollectibleManager.Instance.Unload ();
    }

    void Start () {
        Reset ();
    }

    /// <summary>
    /// Returns to the basic vehicle in the first context, at the database's initial speed and
    /// difficulty. It also sets the halt, which SetHalt clears.
    /// </summary>
    public void Reset () {
        _headStart = false;

        _currentWordIndex = -1;
        _currentBlockIndex = 0;
        _currentWord = null;

        _currentVehicle = ContentEnums.HeroTransformationType.HeroTransformationBasic;

        _mainVehicleSpeed = _levelDatabases[_currentVehicle].InitialSpeed;

        _mainVehicleDifficulty = _levelDatabases[_currentVehicle].InitialDificulty;
        _currentContext = _levelDatabases[_currentVehicle].Contexts[0].ContextName;

        _mainVehicleDistance = 0;

        _transformationSpeed = 0;

        _transformationDifficulty = 0;
        _transformationDistance = 0;

        _nextPowerupTimer = 0;
        _nextPowerupTimeTrigger = 0;

        SceneBlockManager.Instance.SetWorldSpeed ( _mainVehicleSpeed );

        _halt = true;

        InitFirstWord ();
    }

    /// <summary>
    /// Seeds the word counter with the database's count for the start difficulty, then picks the
    /// opening context and its duration.
    /// </summary>
    public void InitFirstWord () {
        LevelDatabase database = _levelDatabases[_currentVehicle];
        _wordCounter = database.GetInitialWordCount ( _mainVehicleDifficulty );

        LevelDatabaseDifficultyConfig difficultyConfig = GetCurrentDifficulty2 ( database );
        _mainVehicleDifficultyLength = difficultyConfig.Duration;
        _currentContext = difficultyConfig.GetNextContext ( string.Empty );

        LevelDatabaseContextConfig context = database.GetContext ( _currentContext );
        _currentContextCount = 0;
        _currentContextLength = context.GetDuration ();
    }

    // Update is called once per frame
    void Update () {
        if ( _halt || _pause ) {
            return;
        }

        // During a head start only its timer runs, so the speed it set is not replaced by
        // UpdateSpeed.
        if ( !_headStart ) {
            UpdatePowerupTrigger ();
            UpdateSpeed ();
        } else {
            UpdateHeadStart ();
        }

        // Distance accrues even during a head start, from the tracker's per-frame delta.
        if(RewardTracker.Instance) {
            IncreaseCurrentDistance(RewardTracker.Instance.DeltaDistance);
        }
    }

    public void CreateBlock () {
        LevelDatabase database = _levelDatabases[_currentVehicle];

        // A new word is chosen at the start, or once every road element of the current word has
        // been placed.
        if ( _currentWord == null ) {
            _currentWord = SelectNewWord2 ();
        } else if ( _currentBlockIndex >= _currentWord.RoadElements.Count ) {
            _currentWord = SelectNewWord2 ();
        }

        // if we didn't find anything at all, then something is broken
        if ( _currentWord == null || _currentBlockIndex >= _currentWord.RoadElements.Count ) {
            Debug.LogError ( "[ERROR]:LevelManager::CreateBlock: Current word " + _currentWord + " has no road elements" );
        }

        LDRoad element = _currentWord.RoadElements[_currentBlockIndex];
        float elementStart = element.Position.z;
        float elementEnd = element.EndPosition;

        // An element with no end is given 17 units per block index: the block at index 2 ends at
        // 51.
        if ( elementEnd == 0 ) {
            elementEnd = ( _currentBlockIndex + 1 ) * 17;
        }

        // The elements in this block's span of the word are spawned relative to its start, after
        // the block itself is queued.
        List<LDElement> elements = ScanWord ( _currentWord, elementStart, elementEnd - elementStart );

        SceneBlockManager.Instance.SetNextBlock ( element, elementStart );
        SpawnElementsAt ( elements, elementStart );

        _currentBlockIndex++;
    }

    LevelDesignWord SelectNewWord () {
        LevelDatabase database = _levelDatabases[_currentVehicle];

        LevelDesignWord word = null;
        _currentWordDistance = 0;

        _currentBlockIndex = 0;

        if ( _spawnPowerUp && _spawnPowerupWord != null ) {
            word = _spawnPowerupWord;
            _spawnPowerUp = false;
        } else {
            word = _levelDatabases[_currentVehicle].Words[_currentWordIndex];
        }

        return word;
    }

    /// <summary>
    /// Chooses the next word: a pending power-up word comes first. Otherwise it is a word from the
    /// current context at the current difficulty, or a word that leaves the context once the
    /// context has placed its duration in words.
    /// </summary>
    LevelDesignWord SelectNewWord2 () {
        _currentWordDistance = 0;
        _currentBlockIndex = 0;

        LevelDesignWord word = null;
        LevelDatabase ld = _levelDatabases[_currentVehicle];

        if ( _spawnPowerUp && _spawnPowerupWord != null ) {
            word = _spawnPowerupWord;
            _spawnPowerUp = false;
            return word;
        }

        if ( _currentContextCount >= _currentContextLength ) {
            // End of Context
            // Select SwitchWords
            int wordCount = _wordCounter + 1;
            // The difficulty for the switch looks one word ahead, and uses the transformation
            // counter outside the basic database.
            if ( ld.DatabaseForVehicle != ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
                wordCount = _transformationWordCounter + 1;
            }

            LevelDatabaseDifficultyConfig difficultyConfig = ld.GetDifficulty ( wordCount );

            _currentContextCount = 0;

            // Another context may be entered only from the first one; every other context returns
            // to the first.
            if(_currentContext == ld.Contexts[0].ContextName) {
                // Streets select next context
                _currentContext = difficultyConfig.GetNextContext ( _currentContext );

                // Select Continue Word
                LevelDatabaseContextConfig newContext = ld.GetContext ( _currentContext );

                if ( newContext.EnterWord != null ) {
                    word = newContext.EnterWord;

                    if ( _currentContext == "avenue" ) {
                        AchievementManager.Instance.NotifyTrigger ( "rideAvenue" );
                    } else if ( _currentContext == "bronx" ) {
                        AchievementManager.Instance.NotifyTrigger ( "rideBronx" );
                    }

                } else {
                    // With no enter word, the recursive call runs with the count at 0, so it picks
                    // an ordinary word from the new context and loads that context's duration.
                    word = SelectNewWord2();
                }
            }
            else {
                // Avenue/Bronx go back to streets
                LevelDatabaseContextConfig newContext = ld.GetContext ( _currentContext );
                _currentContext = ld.Contexts[0].ContextName;

                word = newContext.ExitWord;

                if ( newContext.ExitWord != null ) {
                    word = newContext.ExitWord;
                } else {
                    // With no exit word, the recursive call picks an ordinary word from the first
                    // context.
                    word = SelectNewWord2();
                }
            }
        } else {
            // The context duration is read again each time a context starts placing words.
            if ( _currentContextCount == 0 ) {
                LevelDatabaseContextConfig context = ld.GetContext ( _currentContext );
                _currentContextLength = context.GetDuration ();
            }

            LevelDatabaseDifficultyConfig difficultyConfig = GetCurrentDifficulty2 ( ld );
            word = ld.GetLevelDesignWord ( _currentContext, difficultyConfig.Difficulty );

            if ( ld.DatabaseForVehicle != ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
                _transformationWordCounter++;
            }

            _wordCounter++;

            // With a duration of 3, three calls place words here and the fourth takes the switch
            // branch.
            _currentContextCount++;
        }

        return word;
    }

    List<LDElement> ScanWord ( LevelDesignWord word, float start, float length ) {
        return word.GetLDElements ( start, length );
    }

    /// <summary>
    /// Places elements relative to the current word's distance, road blocks included.
    /// </summary>
    void SpawnElements ( List<LDElement> elements ) {
        foreach ( LDElement element in elements ) {
            float position = _currentWordDistance - element.Position.z;

            if ( element is LDZombieElement ) {
                ZombieManager.Instance.SpawnZombie ( element as LDZombieElement, position, !_headStart );
            } else if ( element is LDPropElement ) {
                ScenePropManager.Instance.SpawnProp ( element as LDPropElement, position, !_headStart );
            } else if ( element is LDRoad ) {
                SceneBlockManager.Instance.SetNextBlock ( element as LDRoad, position );
            }
        }
    }

    /// <summary>
    /// Places each element at position minus its own z, passing whether no head start is running.
    /// Road elements are not handled here, since CreateBlock queues the block itself.
    /// </summary>
    void SpawnElementsAt ( List<LDElement> elements, float position ) {
        foreach ( LDElement element in elements ) {
            float relativePosition = position - element.Position.z;

            if ( element is LDZombieElement ) {
                ZombieManager.Instance.SpawnZombie ( element as LDZombieElement, relativePosition, !_headStart );
            } else if ( element is LDPropElement ) {
                ScenePropManager.Instance.SpawnProp ( element as LDPropElement, relativePosition, !_headStart );
            } else if ( element is LDCollectableElement ) {
                CollectibleManager.Instance.SpawnCollectible ( element as LDCollectableElement, relativePosition );
            }
        }
    }

    /// <summary>
    /// Draws a delay between the database's minimum and maximum when none is scheduled and no
    /// power-up is pending.
    /// </summary>
    void UpdatePowerupTrigger () {
        LevelDatabase database = _levelDatabases[_currentVehicle];

        if ( !_spawnPowerUp && _nextPowerupTimeTrigger == 0 ) {
            _nextPowerupTimeTrigger = Random.Range ( database.PowerupTriggerConfig.MinTimeSpawn, database.PowerupTriggerConfig.MaxTimeSpawn );
            _nextPowerupTimer = 0;
        } else if ( _nextPowerupTimer >= _nextPowerupTimeTrigger ) {
            _spawnPowerUp = true;

            LevelDatabaseContextConfig context = database.GetContext ( _currentContext );
            _spawnPowerupWord = context.PowerUpWord;

            _nextPowerupTimer = 0;
            _nextPowerupTimeTrigger = 0;
        }

        _nextPowerupTimer += Time.deltaTime;
    }

    /// <summary>
    /// Runs every frame outside a head start, setting speed again from the current difficulty's
    /// multiplier.
    /// </summary>
    void UpdateSpeed () {
        LevelDatabase database = _levelDatabases[_currentVehicle];
        LevelDatabaseDifficultyConfig diff = GetCurrentDifficulty2 ( database );

        IncreaseCurrentSpeed ( diff.SpeedMultiplier );
    }

    void SetCurrentDifficulty ( int value ) {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            _mainVehicleDifficulty = value;
        } else {
            _transformationDifficulty = value;
        }
    }

    int GetCurrentDifficulty () {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            return _mainVehicleDifficulty;
        } else {
            return _transformationDifficulty;
        }
    }

    /// <summary>
    /// The counter is chosen by the database's vehicle, not by _currentVehicle.
    /// </summary>
    LevelDatabaseDifficultyConfig GetCurrentDifficulty2 ( LevelDatabase database ) {
        LevelDatabaseDifficultyConfig diff = null;

        if ( database.DatabaseForVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            diff = database.GetDifficulty ( _wordCounter );
        } else {
            diff = database.GetDifficulty ( _transformationWordCounter );
        }

        return diff;
    }

    /// <summary>
    /// During a transformation both distances grow, so the main distance covers the whole run while
    /// the transformation distance restarts with each transformation.
    /// </summary>
    void IncreaseCurrentDistance ( float delta ) {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            _mainVehicleDistance += delta;
        } else {
            _transformationDistance += delta;
            _mainVehicleDistance += delta;
        }
    }

    float GetCurrentDistance () {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            return _mainVehicleDistance;
        } else {
            return _transformationDistance;
        }
    }

    /// <summary>
    /// Speed is the database's initial speed times the multiplier, so 10 times 1.5 gives 15. In the
    /// main game the HUD plays its speed-up effect whenever the basic vehicle's speed changes.
    /// </summary>
    void IncreaseCurrentSpeed ( float multiplier ) {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            float newMainVehicleSpeed = _levelDatabases[_currentVehicle].InitialSpeed * multiplier;

            if ( GameManagerWrapper.Instance.CurrentGame == GameManagerWrapper.GameManagerType.MainGame && newMainVehicleSpeed != _mainVehicleSpeed ) {
                GameUIManager.Instance.HUDPanel.PlaySpeedUp ();
            }

            _mainVehicleSpeed = newMainVehicleSpeed;
            SceneBlockManager.Instance.SetWorldSpeed ( _mainVehicleSpeed );
        } else {
            _transformationSpeed = _levelDatabases[_currentVehicle].InitialSpeed * multiplier;
            SceneBlockManager.Instance.SetWorldSpeed ( _transformationSpeed );
        }
    }

    float GetCurrentSpeed () {
        if ( _currentVehicle == ContentEnums.HeroTransformationType.HeroTransformationBasic ) {
            return _mainVehicleSpeed;
        } else {
            return _transformationSpeed;
        }
    }

    /// <summary>
    /// Pause stops Update here and is passed on to the block, zombie and prop managers.
    /// </summary>
    public void SetPause ( bool pause ) {
        _pause = pause;

        SceneBlockManager.Instance.SetPause ( pause );
        ZombieManager.Instance.SetPause ( pause );
        ScenePropManager.Instance.SetPause ( pause );
    }

    public void SetHalt ( bool halt ) {
        _halt = halt;
    }

    /// <summary>
    /// Clearing _currentWord makes the next CreateBlock choose a word from the new vehicle's
    /// database, with that vehicle's distance and word counter starting at 0.
    /// </summary>
    public void StartTransformation ( ContentEnums.HeroTransformationType type ) {
        _currentVehicle = type;

        _transformationDistance = 0;
        _transformationWordCounter = 0;

        _currentWord = null;
    }

    /// <summary>
    /// Setting the context count to its length makes the next word a context switch. Any pending
    /// power-up is dropped, and a new delay will be drawn.
    /// </summary>
    public void FinishTransformation () {
        _currentVehicle = ContentEnums.HeroTransformationType.HeroTransformationBasic;

        _currentWord = null;
        _nextPowerupTimeTrigger = 0;
        _spawnPowerUp = false;

        _currentContextCount = _currentContextLength;
    }

    /// <summary>
    /// Counts the head start down. When it ends, the hero gets half a second of invulnerability and
    /// the block manager's objects are wiped, and the next Update's UpdateSpeed sets the normal
    /// speed again.
    /// </summary>
    public void UpdateHeadStart () {
        if ( _headStartTimer > 0 ) {
            _headStartTimer -= Time.deltaTime;
        } else {
            _headStartTimer = 0;
            _headStart = false;

            LevelDatabase database = _levelDatabases[_currentVehicle];
            LevelDatabaseDifficultyConfig diff = GetCurrentDifficulty2 ( _levelDatabases[_currentVehicle] );

            // Do not restore speed here
            float speed = database.InitialSpeed * diff.SpeedMultiplier;
            GameManager.Instance.Hero.SetInvulnerable ( 0.5f );

            SceneBlockManager.Instance.WipeObjects ();
        }
    }

    /// <summary>
    /// Moves the world fast enough to cover distance in time seconds, so 500 in 5 gives 100, and
    /// keeps the hero invulnerable for that time. Update skips speed and power-up updates until the
    /// timer runs out.
    /// </summary>
    public void HeadStart ( float distance, float time ) {
        _headStart = true;
        _headStartTimer = time;

        _mainVehicleBackupSpeed = _mainVehicleSpeed;
        _mainVehicleSpeed = distance / time;

        SceneBlockManager.Instance.SetWorldSpeed ( _mainVehicleSpeed );
        GameManager.Instance.Hero.SetInvulnerable ( time );
    }
}
