/*
 * Tracks one achievement's progress through its triggers, each keyed by a situation string.
 * NotifyTrigger finds the matching trigger, raises its Count by one up to its Number, and compares
 * status before and after. When status first reaches 1, it unlocks the achievement through Amazon
 * or Google Play services and posts the brag image to Facebook when that is available. Triggers
 * flagged as counters are left out of status and progression and are checked only by
 * VerifyCounter.
 */
using System;
using UnityEngine;

public class Achievement : ScriptableObject 
{
	public AchievementTrigger[] _triggers;
	public string               _titleText;
	public string               _descriptionText;
	public GameObject 				    _cardIcon;
	public string               _identifier;
	public string               _googleIdentifier;
	public Texture2D            _bragImage;
	public int                  _gamerScore = 10;

  public Texture2D BragImage
  {
    get { return _bragImage; }
  }

	public GameObject CardIcon
	{
		get
		{
			return _cardIcon;
		}
	}

	public string DescriptionText
	{
		get
		{
			return _descriptionText;
		}
	}

	public string TitleText
	{
		get
		{
			return _titleText;
		}
	}

	public string Identifier
	{
		get
		{
			return _identifier;
		}
	}

	public string GoogleIdentifier
	{
		get
		{
			return _googleIdentifier;
		}
	}

	public AchievementTrigger[] Triggers 
	{
		get
		{
			return _triggers;
		}
	}

	public void Reset () 
	{
		foreach (AchievementTrigger achievementTrigger in this.Triggers) 
		{
			achievementTrigger.Count = 0;
		}
	}
	
	public void NotifyTrigger (string situation) 
	{
		AchievementTrigger achievementTrigger = this.GetTrigger (situation);
		// Status is read before the increment so that unlocking and posting happen only on the
		// step that completes the achievement, not on every later notification.
		float oldStatus = this.VerifyStatus();
		// An unknown situation makes GetTrigger return null and changes nothing. A trigger already
		// at its Number also stays unchanged, so Count never rises above Number here.
		if (achievementTrigger != null && achievementTrigger.Count < achievementTrigger.Number) 
		{
			achievementTrigger.Count ++;
		} 
		float newStatus = this.VerifyStatus();

		if (newStatus == 1 && oldStatus < newStatus)
		{
			if (SocialManager.Instance.IsAmazonPlatform)
			{
				AGSAchievementsClient.UpdateAchievementProgress(GoogleIdentifier, 100);
			}
			else
			{
				PlayGameServices.unlockAchievement (GoogleIdentifier, true);
			}

			if (SocialManager.Instance.FacebookConnectionManager.IsFacebookAvaliable())
			{
				SocialManager.Instance.FacebookConnectionManager.ProcessPostImage(this);
			}
		}
	}

	public void FlushProgress () 
	{
		foreach (AchievementTrigger trigger in _triggers) 
		{
			trigger.Count = 0;		
		}
	}

	public bool VerifyActivation () 
	{
		bool isActivated = false;
		foreach (AchievementTrigger trigger in _triggers) 
		{
			if (trigger.Count >= trigger.Number &&
			    !trigger.Counter) 
			{
				isActivated = true;
				break;
			}
		}

		return isActivated;
	}

	public bool VerifyCounter () 
	{
		bool isActivated = false;
		foreach (AchievementTrigger trigger in _triggers) 
		{
			if (trigger.Count >= trigger.Number &&
			    trigger.Counter) 
			{
				isActivated = true;
				break;
			}
		}
		
		return isActivated;
	}

	public float VerifyStatus () 
	{
		float percent = 0;

		// A single full non-counter trigger completes the whole achievement. For triggers with
		// Numbers 2 and 3 and Counts 2 and 0, the result is 1, not 2/5.
		if (VerifyActivation())
		{
			return 1;
		}

		float targetCount = 0;
		float currentCount = 0;

		foreach (AchievementTrigger trigger in _triggers) 
		{
			if (!trigger.Counter) 
			{
				currentCount += trigger.Count;
				targetCount += trigger.Number;
			}
		}

		// With no non-counter triggers the percentage stays 0, which avoids dividing by zero.
		if (targetCount > 0)
		{
			percent = currentCount / targetCount;
		}

		return percent;
	}

	/// <summary>
	/// Only non-counter triggers are filled, which is enough for VerifyStatus to return 1.
	/// </summary>
	public void ForceComplete () 
	{
		foreach (AchievementTrigger trigger in _triggers) 
		{
			if (!trigger.Counter) 
			{
				trigger.Count = trigger.Number;
			}
		}
	}

	public string GetProgression () 
	{
		float currentCount = 0;
		float targetCount = 0;

		foreach (AchievementTrigger trigger in _triggers) 
		{
			if (!trigger.Counter) 
			{
				currentCount += trigger.Count;
				targetCount += trigger.Number;
			}
		}

		if (targetCount > 0)
		{
			// For Counts 1 and 1 of Numbers 2 and 3, this gives "2/5".
			return currentCount.ToString () + "/" + targetCount.ToString ();
		}

		return string.Empty;
	}

	public AchievementTrigger GetTrigger (string situation) 
	{
		// Returns the first trigger whose Situation matches, or null if none does.
		return Array.Find (_triggers, element => element.Situation == situation);
	}

	public string ConvertToString ()
	{
		string value = string.Empty;

		// Produces the asset name followed by each Count in array order, for example "Name;2;0;".
		// Any reader of this string depends on that trigger order.
		value += this.name + ";";

		for (int i = 0; i < _triggers.Length; i++)
		{
			value += _triggers[i].Count+";";
		}

		return value;
	}
}
