/*
 * Component whose constructor, lifecycle methods, ShowMe and NotNow all have empty bodies.
 */
using UnityEngine;

public class SuggestedPopupHandler : MonoBehaviour
{

    public SuggestedPopupHandler()
    {
    }

    void Start()
    {

    }

    void Update()
    {

    }

    public void ShowMe()
    {
       
    }

    public void NotNow()
    {
    }

}
