/*
 * Exposes this object's Purchaser through a static field and keeps the object across scene loads.
 */
using UnityEngine;

public class GlobalServices : MonoBehaviour
{
	public static Purchaser purchaser;

	void Awake()
	{
		purchaser = GetComponent<Purchaser>();
		DontDestroyOnLoad(this);
	}
}
