/*
 * Looks up Unity objects by name by scanning every loaded object of a type, returning either the
 * first exact match or all substring matches.
 */
using UnityEngine;

public class Helpers {
    /// <summary>
    /// Returns the first object whose name equals name exactly, or null when none matches.
    /// </summary>
    public static Object Find(string name, System.Type type) {
        var allObjects = Resources.FindObjectsOfTypeAll(type);
        foreach (Object o in allObjects) {
            if (o.name == name) return o;
        }
        return null;

    }
    public static GameObject Find(string name) {
        var allObjects = Resources.FindObjectsOfTypeAll(typeof (GameObject));
        foreach (Object o in allObjects) {
            if (o.name == name) return o as GameObject;
        }
        return null;
    }
    /// <summary>
    /// Counts substring matches first to size the array, then fills it in a second pass; for
    /// example, "Enemy" also matches "Enemy(Clone)".
    /// </summary>
    public static GameObject[] FindAll(string name) {
        var allObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject));
        int counter = 0;
        foreach (Object o in allObjects) {
            if (o.name.Contains( name )) counter++;
        }
        GameObject[] result = new GameObject[counter];
        counter = 0;
        for (int i = 0; i < allObjects.Length; i++) {
            if (allObjects[i].name.Contains( name)) {
                result[counter] = allObjects[i] as GameObject;
                counter++;
            }
        }
        return result;
    }
}
