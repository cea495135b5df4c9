/*
 * Keeps one scene-wide camera reference that code can swap for a while: the camera tagged
 * MainCamera is the default, and a camera passed to SetEventCamera takes its place in GameCamera
 * until ClearEventCamera is called.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {

    /// <summary>
    /// Returns the event camera while one is set. The setter only replaces the default camera, so
    /// it has no visible effect while an event camera is active.
    /// </summary>
    public Camera GameCamera
    {
        get
        {
            if(_eventCamera)
            {
                return _eventCamera;
            }
            return _gameCamera;
        }
        set
        {
            _gameCamera = value;
        }
    }

    private Camera _gameCamera                          =   null;
    private Camera _eventCamera                         =   null;
    
    private static CameraManager _instance              =   null;

    public static CameraManager Instance
    {
        get
        {
            if(!_instance)
            {
                _instance = FindObjectOfType(typeof(CameraManager)) as CameraManager;
                
                if (!_instance)
                {
                    _instance = new GameObject("CameraManager").AddComponent(typeof(CameraManager)) as CameraManager;
                }
            }

            return _instance;
        }
    }

	// Use this for initialization
	void Awake () {
        // Throws a null reference if no object carries the MainCamera tag, because
        // FindGameObjectWithTag then returns null.
        _gameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void SetEventCamera(Camera camera)
    {
        _eventCamera = camera;
    }

    public void ClearEventCamera()
    {
        _eventCamera = null;
    }

}
