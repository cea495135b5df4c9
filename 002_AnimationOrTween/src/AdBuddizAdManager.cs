/*
 * Thin component that passes ad display requests to the AdBuddiz binding.
 */
using UnityEngine;

public class AdBuddizAdManager : MonoBehaviour
{

    public void Init()
    {
    }

    public void ShowAd()
    {
        Debug.Log("will show buddiz");
        AdBuddizBinding.showAd();
    }
}
