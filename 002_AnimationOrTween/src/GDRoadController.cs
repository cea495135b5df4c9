/*
 * Holds the object at a stored position. Start records where it begins, and every Update, in edit
 * mode as well as play mode, writes FixedPosition back, so moves made elsewhere are undone each
 * frame.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GDRoadController : MonoBehaviour
{
    private Vector3 _fixedPosition;

    #region Properties

    public Vector3 FixedPosition
    {
        get
        {
            return _fixedPosition;
        }
        set
        {
            _fixedPosition = value;
        }
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        _fixedPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        transform.position = _fixedPosition;
    }
}
