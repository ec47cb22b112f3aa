using System.Collections.Generic;
using UnityEngine;

public static class ListExtension
{
	// Returns the items in random order as a new list; the source list is left as it is
	public static List<T> Shuffle<T>(this List<T> list)
	{
		List<T> result = new List<T>(list);
		for (int i = result.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			T temp = result[i];
			result[i] = result[j];
			result[j] = temp;
		}
		return result;
	}
}
