using UnityEngine;

/// <summary>
/// Object lookups and instantiation shared by the popups.
/// </summary>
public static class GameUtility
{
	public static GameObject FindGameObject(string name)
	{
		return GameObject.Find(name);
	}

	public static GameObject GameInstantiate(GameObject prefab)
	{
		return Object.Instantiate(prefab);
	}

	/// <summary>The component T of the child at path under parent; null when there is no such child.</summary>
	public static T FindChildComponent<T>(this GameObject parent, string path) where T : Component
	{
		Transform child = parent.transform.Find(path);
		return child != null ? child.GetComponent<T>() : null;
	}
}
