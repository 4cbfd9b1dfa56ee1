/*
 * Small helpers: Vector3 copies with one component replaced, layer setting through a whole
 * hierarchy, a search for a component up through ancestors, and a null-or-empty string check.
 */
using UnityEngine;
using Random = System.Random;

public static class Extensions
{
	/// <summary>
	/// Vector3 is a struct, so v is a copy and the caller's vector is left unchanged.
	/// </summary>
	public static Vector3 WithX(this Vector3 v,float xVal)
	{
		v.x = xVal;
		return v;
	}

	public static Vector3 WithY(this Vector3 v,float yVal)
	{
		v.y = yVal;
		return v;
	}

	public static Vector3 WithZ(this Vector3 v,float zVal)
	{
		v.z = zVal;
		return v;
	}

	/// <summary>
	/// Recurses depth-first, setting this object first and then every descendant.
	/// </summary>
	public static void SetLayerRecursively(this GameObject go,int layer)
	{
		go.layer = layer;
		foreach(Transform child in go.transform)
		{
			child.gameObject.SetLayerRecursively(layer);
		}
	}

    public static void SetLayerRecursively(this Transform tr, int layer)
    {
        tr.gameObject.layer = layer;
        foreach (Transform child in tr)
        {
            child.SetLayerRecursively(layer);
        }
    }

	/// <summary>
	/// Starts at the parent, never at inst itself; returns the nearest match, or null at the root.
	/// </summary>
	public static T GetComponentInParents<T>(this Transform inst) where T : Component
	{
		// Expensive, slow? who cares!
		if(inst.parent == null) { return (T)null; }
		T a = inst.parent.GetComponent<T>();
		if(a != null) { return a; }
		return inst.parent.GetComponentInParents<T>();

	}


    public static bool isNullOrEmpty(this string str)
    {
        if (str == null)
            return true;

        if (str.Length == 0)
            return true;

        return false;
    }
    
}
