/*
 * Turns the first touch into down, hold and up events for subscribers, handling one touch at a
 * time. Instance finds an existing InputManager or creates one on a new GameObject. Update polls
 * the touch each frame unless paused, and _inputDown tracks whether a down event is outstanding,
 * so a drag that arrives without a Began phase still starts with a down.
 */
using UnityEngine;
using System;

public class InputManager : MonoBehaviour {

    /// <summary>
    /// NonSerialized keeps Unity from serializing these delegate fields; subscribers receive the
    /// touch position in screen pixels.
    /// </summary>
    [NonSerialized]
    public Action<Vector3> EventInputDown;
    [NonSerialized]
    public Action<Vector3> EventInputUp;
    [NonSerialized]
    public Action<Vector3> EventInputHold;

    private static InputManager _instance;
    public static InputManager Instance 
    {
        get 
        {
            if(!_instance){
                _instance = (InputManager)FindObjectOfType(typeof(InputManager));
                if (!_instance)
                {
                    var obj = new GameObject("InputManager");
                    _instance = (InputManager)obj.AddComponent(typeof(InputManager));
                }
            }

            return _instance;
        }
    }

    private bool _inputDown;
    private bool _isPause;

    // Use this for initialization
    void Start () {
        Input.multiTouchEnabled = false;
    }

    public void SetPause(bool pause)
    {
        // Input is flushed only when the pause state changes; since _inputDown is then false, a
        // finger still moving after unpause first gets a fresh down event.
        if(pause != _isPause)
        {
            FlushInput();
        }
        _isPause = pause;
    }

    // Update is called once per frame
    void Update () {
        if(!_isPause)
            UpdateSingletouch();
    }

    public void FlushInput()
    {
        _inputDown = false;
    }

    private void UpdateSingletouch()
    {
        if (Input.touchCount > 0)
        {
            Touch finger = Input.GetTouch(0);
            // Stationary touches fire nothing, and Ended and Canceled both count as a release.
            if(finger.phase == TouchPhase.Began)
            {
                _inputDown = true;
                if(EventInputDown != null)
                    EventInputDown(finger.position);
            }
            else if (finger.phase == TouchPhase.Ended || finger.phase == TouchPhase.Canceled)
            {
                _inputDown = false;
                if(EventInputUp != null)
                EventInputUp(finger.position);
            }
            else if(finger.phase == TouchPhase.Moved)
            {
                if (!_inputDown)
                {
                    _inputDown = true;
                    if(EventInputDown != null)
                        EventInputDown(finger.position);
                }

                if(EventInputHold != null)
                    EventInputHold(finger.position);
            }
        }
    }
}
