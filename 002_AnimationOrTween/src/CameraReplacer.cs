/*
 * At start, even in edit mode, points every UIAnchor in this object's children at a camera whose
 * tag contains "UICamera", falling back to the main camera.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CameraReplacer : MonoBehaviour
{

    public Camera _cameraToPlace;

    private void SetUICam()
    {
        Camera uICam = Camera.mainCamera;
        // With several matches, the last one in Camera.allCameras wins, and allCameras lists only
        // enabled cameras.
        foreach (Camera cam in Camera.allCameras)
        {
            if (cam.tag.Contains("UICamera"))
            {
                uICam = cam;
            }
        }

        //set ui cams UIAnchors
        UIAnchor[] allAnchors = gameObject.GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor anchor in allAnchors)
        {
            anchor.uiCamera = uICam;
        }
    }

    // Use this for initialization
    void Start()
    {
        SetUICam();
    }
}
