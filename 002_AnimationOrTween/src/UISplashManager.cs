/*
 * Component whose constructor and Unity lifecycle methods all have empty bodies.
 */
using UnityEngine;


public class UISplashManager : MonoBehaviour
{
    public UISplashManager()
    {
    }

    void Awake()
    {
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
