using UnityEngine;

/// <summary>
/// Forwards tab button events to the store manager.
/// </summary>
public class StoreSceneManager : MonoBehaviour {

	public StoreManager _storeManager;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void CloseButtonPressed()
	{
	}
	
	void BoostButtonPressed()
	{
		_storeManager.SwitchToBoostList();
	}
	
	void VehicleButtonPressed()
	{
		_storeManager.SwitchToVehicleList();
	}
	
	void BankButtonPressed()
	{
		_storeManager.SwitchToBankList();
	}
	
	void GetCoinsButtonPressed()
	{
		_storeManager.SwitchToGetCoinList();
	}
}
