/*
 * Waits a set number of frames after Start, then destroys every UIAnchor on this object and its
 * active children.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnchorRemover : MonoBehaviour
{
    public int _amountOfFramesBeforeRemoving = 5;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(RemoveAnchors());
    }

    IEnumerator RemoveAnchors()
    {
        int currentFrame = 0;

        // Each pass yields one frame, so the default 5 waits five frames, and 0 or less removes
        // the anchors during Start.
        while (currentFrame < _amountOfFramesBeforeRemoving)
        {
            yield return null;
            currentFrame ++;
        }

        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();

        foreach (UIAnchor anchor in anchors)
        {
            Destroy(anchor);
        }

    }

    // Update is called once per frame
    void Update()
    {

    }
}
