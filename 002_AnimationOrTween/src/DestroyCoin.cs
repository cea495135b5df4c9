/*
 * Removes the whole GameObject this component sits on when DestroyThisCoin is called.
 */
using UnityEngine;

public class DestroyCoin : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	public void DestroyThisCoin()
	{
		Destroy(gameObject);
	}

	void Update () 
	{
	
	}
}
