/*
 * Depth-first searches of a transform hierarchy that check the root first and return the first
 * match by name or by component type, or null if nothing matches.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static Transform FindChildAll(this Transform source, string name)
    {
        if (source.name == name){
            return source;
        }
		// Children are visited in index order, so a match in an earlier sibling's subtree wins
		// over one in a later sibling's.
		for (int i=0;i<source.childCount;i++) {
			Transform found = source.GetChild(i).FindChildAll(name);
			if (found!=null) return found;
		}
        return null;
    }


    public static T GetChildComponentAll<T>(this GameObject source) where T : Component
    {
        T result = source.GetComponent<T>();
        if (result != null) return result;
        for(int i=0;i<source.transform.childCount;i++ ){

            result = source.transform.GetChild(i).gameObject.GetChildComponentAll<T>();
            if (result != null) return result;
        }
        return result;
    }


}
