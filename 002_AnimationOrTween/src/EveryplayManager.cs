using UnityEngine;
using Prime31;

#if UNITY_IOS || UNITY_ANDROID || UNITY_EDITOR
#endif

public class EveryplayManager : MonoBehaviour 
{
	public EveryplayManager (){}

}
