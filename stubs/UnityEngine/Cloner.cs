// Stand-in for the game engine's Instantiate: clones a whole hierarchy with its components and
// their serialised field values; references that point inside the cloned hierarchy point at the
// clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		internal static Object Clone(Object original)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			Component asComponent = original as Component;
			GameObject source = asComponent != null ? asComponent.gameObject : original as GameObject;
			// Any other Object, such as a ScriptableObject, comes back as the very same instance,
			// while Unity's Instantiate returns a new copy of it.
			if (source == null) return original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			Engine.BeginBuild();
			GameObject copy = CopyObject(source.transform, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map.ToArray())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Engine.EndBuild();
			return asComponent != null ? map[asComponent] : copy;
		}

		static GameObject CopyObject(Transform source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			map[source.gameObject] = go;
			map[source] = go.transform;
			go.layer = source.gameObject.layer;
			go.tag = source.gameObject.tag;
			if (!source.gameObject.activeSelf) go.SetActive(false);
			go.transform.localPosition = source.localPosition;
			go.transform.localRotation = source.localRotation;
			go.transform.localScale = source.localScale;
			go.keepOnLoad = false;
			foreach (Component c in source.gameObject.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType());
				copy.owner = go;
				go.components.Add(copy);
				map[c] = copy;
				if (c is Behaviour && !((Behaviour)c).enabled) ((Behaviour)copy).enabled = false;
				Engine.Created(copy);
			}
			foreach (Transform child in source.children.ToArray())
			{
				if (child.destroyed) continue;
				GameObject childCopy = CopyObject(child, map);
				Vector3 local = childCopy.transform.localPosition;
				Quaternion rot = childCopy.transform.localRotation;
				Vector3 scale = childCopy.transform.localScale;
				childCopy.transform.SetParent(go.transform, false);
				childCopy.transform.localPosition = local;
				childCopy.transform.localRotation = rot;
				childCopy.transform.localScale = scale;
			}
			return go;
		}

		/// <summary>The fields the engine serialises: public ones and [SerializeField] private ones of the
		/// game's scripts; every field of the engine's and plug-ins' own components.</summary>
		static IEnumerable<FieldInfo> Serialised(Type type)
		{
			bool own = type.Assembly == typeof(Cloner).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized) continue;
					if (own || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
				}
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Serialised(from.GetType()))
			{
				object value;
				if (TryCopy(f.GetValue(from), f.FieldType, map, out value)) f.SetValue(to, value);
			}
		}

		static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
			Object asObject = value as Object;
			if (asObject != null)
			{
				Object mapped;
				if (map.TryGetValue(asObject, out mapped)) copy = mapped;
				return true;
			}
			if (value is Array)
			{
				Array source = (Array)value;
				Type element = type.GetElementType() ?? typeof(object);
				Array result = Array.CreateInstance(element, source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					object item;
					if (TryCopy(source.GetValue(i), element, map, out item)) result.SetValue(item, i);
				}
				copy = result;
				return true;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				Type element = value.GetType().GetGenericArguments()[0];
				IList result = (IList)Activator.CreateInstance(value.GetType());
				foreach (object o in (IList)value)
				{
					object item;
					TryCopy(o, element, map, out item);
					result.Add(item);
				}
				copy = result;
				return true;
			}
			if (value.GetType().IsValueType && !value.GetType().IsSerializable) return true;
			if (value.GetType().IsSerializable && !(value is Delegate) && !(value is IDictionary))
			{
				object result = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
				CopyFields(value, result, map);
				copy = result;
				return true;
			}
			return false;
		}
	}
}
