/*
 * Scrolls road sprites and any registered GameObjects downward to replay a run's distance along a
 * time curve. SetUpRoad stores the total distance and curve, waits one frame, then pins the first
 * block to the left edge and records its position. While AnimateRoad is set, Update moves
 * everything by the distance gained since the previous frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoadAnimation : MonoBehaviour 
{

	public float _velocity = 3f;
	/// <summary>
	/// Local units per game distance unit; markers and milestone rewards are placed with the same
	/// factor the road scrolls by, so they stay aligned.
	/// </summary>
	private float _rollVelocity = 2f;

	public UITiledSprite[] _roadBlocks;

	private float _distanceRanSimulated = 0f;

	private bool _animateRoad = false;

	System.Collections.ArrayList _aditionalElementsToMove;

	float _totalInGameDistanceRan = 0f;

	float _lastDistance = 0f;
	float _currentDistance = 0f;
	float _roadSpriteLenght = 0f;

	float _animationTimePassed = 0f;

	AnimationCurve _animationCurve;

	Vector3 _originalPos;

	public float Velocity
	{
		get { return _velocity; }
		set { _velocity = value; }
	}

	public float DistanceRanSimulated
	{
		get { return _distanceRanSimulated; }
		set {  _distanceRanSimulated = value; }
	}

	public bool AnimateRoad
	{
		get { return _animateRoad; }
		set { _animateRoad = value; }
	}

	public IEnumerator SetUpRoad(float totalDistance, float totalTime, Transform widthResolution)
	{
		_totalInGameDistanceRan = totalDistance;
		_animationCurve = Utils.CreateTimeCurve(totalTime);

		yield return null;

		// Half of the width scale, negated, is the left edge, e.g. a scale of 800 gives x = -400.
		float borderOfScreen = -(widthResolution.localScale.x/2);



		_roadBlocks[0].transform.localPosition = new Vector3(borderOfScreen, _roadBlocks[0].transform.localPosition.y, _roadBlocks[0].transform.localPosition.z);

		_originalPos = _roadBlocks[0].transform.position;
	}

	public float RoadPositionX()
	{
		return _roadBlocks[0].transform.localPosition.x;
	}

	public float RoadSize()
	{
		return _roadBlocks[0].transform.localScale.x;
	}

	public float RoadLenght()
	{
		return _roadBlocks[0].transform.localScale.y;
	}

	void Start ()
	{
		// The list is created here, so AddElementToMove works only after Start has run.
		_aditionalElementsToMove = new System.Collections.ArrayList();
	}

	public void AddElementToMove(GameObject element)
	{
		_aditionalElementsToMove.Add(element);
	}

	public void RemoveElementToMove(GameObject element)
	{
		_aditionalElementsToMove.Remove(element);
	}

	public void PlaceMarker(GameObject marker, int offsetFromPlayerInMilestones)
	{
		// Example: offset 2 raises the marker by 250 * 2 * 2 = 1000 local units.
		marker.transform.localPosition += new Vector3(0, 250 * offsetFromPlayerInMilestones * _rollVelocity, 0);
	}

	public void PlaceMilestoneReward(GameObject marker, int distance)
	{
		// A reward at distance 500 is raised 1000 units, which is how far the road scrolls by the
		// time the replay covers 500.
		marker.transform.localPosition += new Vector3(0, distance * _rollVelocity, 0);
	}

	void Update ()
	{
		if (_animateRoad)
		{
			float distance = 0f;

			_animationTimePassed += Time.deltaTime;

			// The curve maps elapsed time to a fraction of the total: with 1000 total and 0.4 you
			// get 400, and a previous 350 makes this frame move 50 * 2 = 100 units.
			_currentDistance = _totalInGameDistanceRan * _animationCurve.Evaluate(_animationTimePassed);
			distance = (_currentDistance - _lastDistance) * _rollVelocity;

			if (_roadSpriteLenght <= 0)
			{
				// On the first animated frame the block's length is read and its y and z are reset
				// to the recorded position; afterwards the length shrinks by each frame's move.
				_roadSpriteLenght = _roadBlocks[0].transform.localScale.y;
				_roadBlocks[0].transform.position = new Vector3(_roadBlocks[0].transform.position.x, _originalPos.y, _originalPos.z);
			}

			foreach (var roadBlock in _roadBlocks)
			{
				roadBlock.transform.localPosition = new Vector3(roadBlock.transform.localPosition.x, roadBlock.transform.localPosition.y - distance, roadBlock.transform.localPosition.z);
			}

			foreach (var el in _aditionalElementsToMove)
			{
				var gobj = el as GameObject;
				gobj.transform.localPosition = new Vector3(gobj.transform.localPosition.x, gobj.transform.localPosition.y - distance, gobj.transform.localPosition.z);
			}

			_roadSpriteLenght -= distance;
			// Simulated distance accumulates in game units, without the roll factor.
			_distanceRanSimulated += _currentDistance - _lastDistance;
			_lastDistance = _currentDistance;

		}
	}
}
