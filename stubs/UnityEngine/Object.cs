// Part of the Unity stand-in (Unity itself is not rebuilt): Object, with Unity's "fake null",
// Instantiate, Destroy and the scene queries.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Clone(original, null, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Clone(original, position, rotation);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (obj) Host.destroys.Add(new KeyValuePair<double, Object>(Host.time + t, obj));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go) Host.Root(go).keptOnLoad = true;
		}

		/// <summary>
		/// Components on active GameObjects of the loaded scene, in creation order.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			// Only components are gathered, so FindObjectsOfType<GameObject>() gives an empty
			// array here, unlike Unity, which returns the active GameObjects.
			List<T> found = new List<T>();
			foreach (GameObject go in Host.objects)
				if (!go.asset && go.activeInHierarchy)
					foreach (Component c in go.components) if (c is T t) found.Add(t);
			return found.ToArray();
		}

		// Clones the whole hierarchy, copies the serialized fields of each component and points
		// references inside the clone at their clones; then runs Awake/OnEnable of the clone.
		static Object Clone(Object original, Vector3? position, Quaternion rotation)
		{
			// Only a GameObject or a Component can be cloned here. Any other Object, such as a
			// Material or a Texture2D, fails this cast with an InvalidCastException, while Unity's
			// Instantiate copies such objects too.
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map);
			copy.name = source.name + "(Clone)";
			if (position != null)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			Host.RefreshTree(copy);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			Transform from = source.transform;
			GameObject go = new GameObject(source.name, from is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.activeSelfValue = source.activeSelf;
			Transform to = go.transform;
			to.localPosition = from.localPosition;
			to.localScale = from.localScale;
			to.rotation = from.rotation;
			if (from is RectTransform rect) ((RectTransform)to).sizeDelta = rect.sizeDelta;
			if (parent != null) to.Attach(parent);
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.components)
				if (!(c is Transform)) map[c] = Host.NewComponent(c.GetType(), go);
			foreach (Transform child in from.children) CopyTree(child.gameObject, to, map);
			return go;
		}

		// Unity's serializer: the stand-in's own components keep all their state; a script keeps
		// its public and [SerializeField] fields.
		static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).enabledValue = b.enabledValue;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool builtIn = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(builtIn || f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
					object value;
					if (TryCopy(f.GetValue(from), map, out value)) f.SetValue(to, value);
				}
			}
		}

		static bool TryCopy(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || value.GetType().IsValueType) return true;
			if (value is Object o)
			{
				object mapped;
				if (map.TryGetValue(o, out mapped)) copy = mapped;
				return true;
			}
			Type t = value.GetType();
			if (value is UnityEvent)
			{
				// Listeners added at run time are not serialized.
				copy = Activator.CreateInstance(t);
				return true;
			}
			if (t.IsArray)
			{
				Array a = (Array)value, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e;
					if (TryCopy(a.GetValue(i), map, out e)) n.SetValue(e, i);
				}
				copy = n;
				return true;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					object e;
					TryCopy(item, map, out e);
					list.Add(e);
				}
				copy = list;
				return true;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")))
			{
				copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, t, map);
				return true;
			}
			return false;
		}
	}
}
