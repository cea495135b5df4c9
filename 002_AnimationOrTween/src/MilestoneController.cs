/*
 * Displays one distance milestone and its coin reward. It fires ReachedArrow once, when the
 * milestone's local y falls to or below the arrow's. Setup must supply the arrow before Update
 * runs, and Setup can be called again to reuse the object.
 */
using UnityEngine;

public class MilestoneController : MonoBehaviour 
{
	public UILabel _distanceLabel;
	public UILabel _coinAmountLabel;

	public UISprite _coin;

	private int _distance;
	private int _reward;

	private bool _rewarded = false;

	Transform _arrowPos;

	System.Action<MilestoneController> _reachedArrow;

	public UISprite Coin { get { return _coin; } }
	public int Distance { get { return _distance; } }
	public int Reward { get { return _reward; } }

	public Transform ArrowPos
	{
		get { return _arrowPos; }
		set { _arrowPos = value; }
	}

	public System.Action<MilestoneController> ReachedArrow
	{
		get { return _reachedArrow; }
		set { _reachedArrow = value; }
	}

	public void Setup(int distance, int reward, Transform arrowPos)
	{
		_arrowPos = arrowPos;

		// Clearing the flag lets a reused milestone fire again after a new Setup.
		_rewarded = false;

		_distance = distance;
		_reward = reward;

		_distanceLabel.text = distance.ToString() + " " + LocaleManager.GetString("distanceUnit");
		_coinAmountLabel.text = reward.ToString();

	}

	void Start () 
	{

	}
	
	void Update () 
	{
		if (!_rewarded)
		{
			// Compares local y values only, so the milestone and the arrow must share a coordinate
			// space for this to mean they meet.
			if (gameObject.transform.localPosition.y <= _arrowPos.localPosition.y)
			{
				// The flag is set before the callback, so re-entering Update from the handler
				// cannot fire it a second time.
				_rewarded = true;
				if (_reachedArrow != null)
				{
					_reachedArrow(this);
				}
			}
		}
	}
}
