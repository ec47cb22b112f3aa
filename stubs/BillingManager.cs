// Stand-in for the app store's billing: every purchase answers unpaid and unlocks nothing.
using UnityEngine;

public class BillingManager : MonoBehaviour
{
	public static BillingManager Instance;

	public enum Products { unlock_frames_don_not_use_these_frames_are_dumb, buy_frames_to_support_developer }

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Purchase(Products product)
	{
		Debug.Log("Purchase of " + product + " did not go through");
	}
}
