// Stand-in for UnityEngine.Object: names, the "destroyed reads as null" rule, Instantiate,
// Destroy and DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Names objects, makes destroyed objects compare equal to null, copies GameObject hierarchies
	/// through Instantiate, queues destruction, and flags the root for keeping across loads.
	/// </summary>
	public class Object
	{
		string objectName;
		internal bool destroyed;

		/// <summary>
		/// A component's name is its GameObject's.
		/// </summary>
		public string name
		{
			get { return this is Component c && c.go is not null ? c.go.name : objectName; }
			// On a component attached to a GameObject this stored name is never read back. Setting
			// it therefore does not rename the GameObject, as it would in Unity.
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return o is not null && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			return aLive || bLive ? ReferenceEquals(a, b) : true;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		/// <summary>The copy stands where the original stands.</summary>
		public static Object Instantiate(Object original)
		{
			Transform source = (original is Component c ? c.gameObject : (GameObject)original).transform;
			return Instantiate(original, source.position, source.rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original is Component c ? c.gameObject : (GameObject)original;
			GameObject copy = Clone(source);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Refresh(copy);
			return original is Component ? copy.GetComponent(original.GetType()) : copy;
		}

		/// <summary>
		/// Copies the hierarchy with the serialized fields (public or [SerializeField]) of every
		/// component, and points references inside it at the copies, as Unity does.
		/// </summary>
		static GameObject Clone(GameObject source)
		{
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<(Component from, Component to)>();
			GameObject root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs)
			{
				foreach (FieldInfo field in SerializedFields(from.GetType()))
				{
					field.SetValue(to, Remap(field.GetValue(from), map));
				}
			}
			return root;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.active;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copy.transform.rotation = source.transform.rotation;
			if (parent != null)
			{
				copy.transform.SetParentKeepLocal(parent);
			}
			foreach (Component component in source.components)
			{
				if (component is Transform)
				{
					continue;
				}
				Component clone = (Component)Activator.CreateInstance(component.GetType());
				copy.Attach(clone);
				map[component] = clone;
				pairs.Add((component, clone));
			}
			foreach (Transform child in source.transform.children.ToArray())
			{
				CloneTree(child.gameObject, copy.transform, map, pairs);
			}
			return copy;
		}

		static readonly Dictionary<Type, List<FieldInfo>> serializedFields = new Dictionary<Type, List<FieldInfo>>();

		internal static List<FieldInfo> SerializedFields(Type type)
		{
			if (!serializedFields.TryGetValue(type, out List<FieldInfo> fields))
			{
				fields = new List<FieldInfo>();
				for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField));
						if (serialized && !typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsDefined(typeof(NonSerializedAttribute)))
						{
							fields.Add(field);
						}
					}
				}
				serializedFields[type] = fields;
			}
			return fields;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object copy) ? copy : o;
			}
			if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
			{
				Array copyArray = (Array)array.Clone();
				for (int i = 0; i < copyArray.Length; i++)
				{
					copyArray.SetValue(Remap(copyArray.GetValue(i), map), i);
				}
				return copyArray;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copyList = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copyList.Add(Remap(item, map));
				}
				return copyList;
			}
			// Arrays whose elements are not Objects, and plain serializable class instances, are
			// shared with the original here, whereas Unity's serialization gives the copy its own.
			return value;
		}

		/// <summary>
		/// A GameObject goes at the end of the frame with its children; a component is removed.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (obj)
			{
				Engine.destroyQueue.Add(obj);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.transform.root.gameObject.keepOnLoad = true;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
