// Stand-in for the ad service: ads are always on (no ad removal was bought).
using UnityEngine;

public class ManagerGoogle : MonoBehaviour
{
	public static ManagerGoogle Instance;

	public static event System.Action<bool> OnAdsEnabled;

	void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public bool IsAdmobEnabled()
	{
		return true;
	}
}
