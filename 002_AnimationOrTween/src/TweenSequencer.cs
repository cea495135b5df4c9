/*
 * Plays an array of position tweens one after another, chaining each through its onFinished
 * callback, and hands the end of the last tween to an optional receiver called by method name.
 */
using UnityEngine;

public class TweenSequencer : MonoBehaviour
{   
    public string Name;

    public TweenPosition[] _tweenSequence;
    int _indiceToPlay;

    void Awake()
    {
        enabled = false;
    }

    public void PlaySequence(GameObject ObjectToCallAtEnd = null, string FunctionToCallAtEnd = "")
    {
        enabled = true;
        _indiceToPlay = 0;

        // Needs at least one tween. With three, tweens 0 and 1 advance the sequence and tween 2
        // reports to the receiver.
        for (int i = 0; i < _tweenSequence.Length - 1; i++)
        {
            _tweenSequence[i].onFinished = OnFinished;
            _tweenSequence[i].enabled = false;
        }

        _tweenSequence[_tweenSequence.Length - 1].eventReceiver = ObjectToCallAtEnd;
        _tweenSequence[_tweenSequence.Length - 1].callWhenFinished = FunctionToCallAtEnd;
      
        _tweenSequence[0].Reset();
        _tweenSequence[0].Play(true);
    }

	public void OnFinished(UITweener tween)
    {
        if (_indiceToPlay >= _tweenSequence.Length - 1)
        {
            enabled = false;
        }
        else
        {
            _indiceToPlay++;
            _tweenSequence[_indiceToPlay].Reset();
            _tweenSequence[_indiceToPlay].Play(true);
        }
    }
}
