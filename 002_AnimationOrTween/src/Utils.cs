/*
 * Static helpers for searching a hierarchy, building easing curves and changing layers.
 */
using UnityEngine;

public class Utils {
	
	public static GameObject GetNode(string nodeName, GameObject rootNode)
	{
        if (rootNode == null)
        {
            return null;
        }

		// Searches all descendants, inactive ones included, and returns the first name match in
		// the order GetComponentsInChildren gives. The root is skipped even if its name matches,
		// and a null root or no match returns null.
		foreach(Transform t in rootNode.GetComponentsInChildren<Transform>(true))
		{
			if(t.gameObject != rootNode)
			{
				if(t.gameObject.name == nodeName)
				{
					return t.gameObject;
				}
			}
		}
		
		return null;
	}
	
	public static AnimationCurve CreateTimeCurve( float time )
	{
		float timeCursor = 0;
		
		// The curve eases from 0 at time 0 to 1 at the given time; for a time of 2, the value at 1
		// is 0.5.
		return AnimationCurve.EaseInOut(timeCursor, 0, timeCursor + time, 1f);
	}
	
	public static void ChangeObjectLayer(GameObject obj, int layer){
		obj.layer = layer;
		
		int childCount = obj.transform.childCount;
		// Recurses into every child, inactive ones included, so the whole subtree takes the new
		// layer.
		for(int i = 0; i < childCount; i++){
			ChangeObjectLayer(obj.transform.GetChild(i).gameObject, layer);
		}
	}
}
