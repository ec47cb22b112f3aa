using UnityEngine;

public static class GameSettings
{
	// Sounds are on unless the "Sounds" setting was saved as 0
	public static bool IsSoundsEnabled()
	{
		return PlayerPrefs.GetInt("Sounds", 1) != 0;
	}
}
