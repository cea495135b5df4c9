/*
 * Walks the nested dictionaries and lists of a parsed Facebook response in two passes. The profile
 * pass fills a FriendInfo from the "id", "first_name" and "url" keys and recurses into container
 * keys. When it meets "friends", it creates one FriendInfo per list entry and appends each to the
 * connection manager's AllFriends. The score pass records the last "id" and "score" it sees in two
 * static fields. Once both are set after a list entry, it copies that score onto the player or
 * onto any friend with the same ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookResultIterator {	
	
	/// <summary>
	/// _lastVisitedID and _lastVisitedScore carry state between recursive calls of the score pass;
	/// because they are static, every walk shares them.
	/// </summary>
	private static string _lastVisitedID = string.Empty;
	private static int _lastVisitedScore = 0;
	
	
	/// <summary>
	/// Does nothing unless the item is a Dictionary&lt;string, object&gt;, and ignores keys not
	/// listed in the switch. infoToFill is passed by ref so that friend mode lower down can swap in
	/// new entries.
	/// </summary>
	public static void TryToIterateDictionary(object itemToCheck, ref FriendInfo infoToFill, bool friendLoop = false){
		
		var serialized = itemToCheck as Dictionary<string, object>;
		if(serialized != null)
		{						
			foreach (KeyValuePair<string, object> kvp in serialized)
			{
				switch(kvp.Key.ToString()){											
					case "id":
						if(infoToFill != null)
							infoToFill.FacebookID = kvp.Value.ToString();
						break;
					case "first_name":
						infoToFill.Name = kvp.Value.ToString();
						break;
					// These values may be either a list or a dictionary, so both walkers are
					// tried; each returns at once if its cast fails.
					case "application":
					case "scores":
					case "data":
					case "picture":
						if(kvp.Value != null){
							TryToIterateList(kvp.Value, ref infoToFill, friendLoop);
							TryToIterateDictionary(kvp.Value, ref infoToFill, friendLoop);
						}						
						break;
					case "friends":
						// Entering "friends" switches list walking into friend mode, so each entry
						// gets its own FriendInfo. The walk replaces its own reference, so keys after
						// "friends" still fill the caller's entry.
						FriendInfo friend = infoToFill;
						TryToIterateList(kvp.Value, ref friend, true);
						TryToIterateDictionary(kvp.Value, ref friend, true);
						break;									
					case "url":
						infoToFill.PhotoURL = kvp.Value.ToString();
						break;
					default:
						break;
				}

			}					
		}
	}
	
	/// <summary>
	/// In friend mode, each entry gets a fresh FriendInfo in the ref target, which is filled by
	/// walking the entry and then added to AllFriends. Nested walks pass false, so inner lists keep
	/// filling that same entry. Example: a "data" list of three friends yields three new AllFriends
	/// items.
	/// </summary>
	public static void TryToIterateList(object itemToCheck, ref FriendInfo infoToFill, bool friendLoop = false){				
		var serialized = itemToCheck as List<object>;
		if(serialized != null)
		{			
			foreach (object anObject in serialized)
			{	
				if(friendLoop){					
					infoToFill = new FriendInfo();
				}
				
				TryToIterateDictionary(anObject, ref infoToFill, false);
				
				TryToIterateList(anObject, ref infoToFill, false);
				
				if(friendLoop){
					SocialManager.Instance.FacebookConnectionManager.AllFriends.Add(infoToFill);
				}
			}		
			
			
		}
	}
	
	/// <summary>
	/// Score-pass counterpart that stores "id" and "score" values and recurses into "data" and
	/// "user". The score is read with int.Parse, so a non-integer value throws FormatException.
	/// </summary>
	public static void TryToIterateDictionaryForScore(object itemToCheck){				
		var serialized = itemToCheck as Dictionary<string, object>;
		if(serialized != null)
		{						
			foreach (KeyValuePair<string, object> kvp in serialized)
			{
				switch(kvp.Key.ToString()){					
					case "id":
						_lastVisitedID = kvp.Value.ToString();
						break;
					case "score":
						_lastVisitedScore = int.Parse(kvp.Value.ToString());
						break;
					case "data":
					case "user":
						if(kvp.Value != null){
							TryToIterateListForScore(kvp.Value);
							TryToIterateDictionaryForScore(kvp.Value);
						}						
						break;
					default:
						break;
				}

				
			}					
		}
	}
	
	/// <summary>
	/// -1 is the "no score yet" sentinel tested in TryToIterateListForScore.
	/// </summary>
	public static void ResetIterator(){		
		_lastVisitedID = string.Empty;
		_lastVisitedScore = -1;
	}
	
	public static void TryToIterateListForScore(object itemToCheck){				
		var serialized = itemToCheck as List<object>;
		if(serialized != null)
		{			
			foreach (object anObject in serialized)
			{
				
				TryToIterateDictionaryForScore(anObject);
				
				TryToIterateListForScore(anObject);
				
				// An entry completes a record only when both an ID and a score were seen. Example:
				// the entry {user:{id:"42"}, score:150} sets both, so the player and each friend
				// are checked for ID "42". Both fields are then cleared so the next entry starts
				// fresh.
				if(_lastVisitedID != string.Empty && _lastVisitedScore != -1){
					TryToAddScore(SocialManager.Instance.FacebookConnectionManager.PlayerInfo);
					
					foreach(FriendInfo friend in SocialManager.Instance.FacebookConnectionManager.AllFriends){
						TryToAddScore(friend);
					}
					_lastVisitedID = string.Empty;
					_lastVisitedScore = -1;
				}
			}
		}
	}

	/// <summary>
	/// Applies the pending score only when the ID matches; a non-player friend also needs a score
	/// above zero to count as playing.
	/// </summary>
	public static void TryToAddScore(FriendInfo info){
		if(info.FacebookID.Equals(_lastVisitedID)){
			
			if(info.IsPlayer || _lastVisitedScore > 0){
				info.Score = _lastVisitedScore;
				info.PlayThisGame = true;
				
				// For the player, the higher of the remote score and the local best wins. Remote
				// 120 with local best 200 keeps 200 and submits it; remote 300 with local best 200
				// stores 300 as the new local best.
				if(info.IsPlayer){
					if(_lastVisitedScore < PlayerSaveUtil.Instance.PlayerBestRecord){
						info.Score = PlayerSaveUtil.Instance.PlayerBestRecord;
						SocialManager.Instance.FacebookConnectionManager.SubmitScore(PlayerSaveUtil.Instance.PlayerBestRecord);
					}else{
						PlayerSaveUtil.Instance.PlayerBestRecord = _lastVisitedScore;
						info.Score = _lastVisitedScore;
					}
				}				
			}
		}
	}
}
