/*
 * Plays a TweenPosition back and forth with a pause at each end. Each TweenFinished call stops the
 * tween, waits _timeToDelay seconds, then replays it in the opposite direction. Because _forward
 * starts as true, the first replay runs in reverse.
 */
using UnityEngine;
using System.Collections;

public class TweenRepeatDelayer : MonoBehaviour {
	
	public TweenPosition _tweenToDelay;
	
	private bool _forward = true;
	
	public float _timeToDelay;
	
	// Use this for initialization
	void Start () {
	
	}
	
	public void TweenFinished()
	{
		_tweenToDelay.enabled = false;
		StartCoroutine(StartDelay());		
	}
	
	IEnumerator StartDelay()
	{
		yield return new WaitForSeconds(_timeToDelay);
		_tweenToDelay.enabled = true;
		_forward = !_forward;
		_tweenToDelay.Play(_forward);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
