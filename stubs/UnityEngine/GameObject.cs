// Stand-in for Unity's GameObject, Component, Transform, Behaviour and MonoBehaviour: a hierarchy
// whose scripts get their messages from Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool keepOnLoad;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform
		{
			get { return (Transform)components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// A destroyed object silently ignores this call in this stub, while Unity throws a
			// MissingReferenceException for it.
			if (active != value && !destroyed)
			{
				active = value;
				Engine.Refresh(this);
			}
		}

		internal void Attach(Component component)
		{
			component.go = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour && !isAsset)
			{
				Engine.behaviours.Add(behaviour);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			Attach(component);
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().Where(c => (Object)(object)c).ToArray();
		}

		public Component GetComponent(Type type)
		{
			return components.Find(c => c && type.IsInstanceOfType(c));
		}

		/// <summary>
		/// Calls the named method on every script of this object.
		/// </summary>
		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component component in components.ToArray())
			{
				if (component is MonoBehaviour behaviour && behaviour)
				{
					received |= Engine.Send(behaviour, methodName);
				}
			}
			if (!received)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go.transform; }
		}

		public string tag
		{
			get { return go.tag; }
		}

		public T GetComponent<T>()
		{
			return go.GetComponent<T>();
		}
	}

	/// <summary>
	/// position is parent.position + localPosition: rotation and scale don't move children here.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Quaternion rotation { get; set; } = Quaternion.identity;

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			// The angles are kept exactly as given, while Unity stores a rotation and reads its
			// angles back in the 0 to 360 range, so setting x to -90 reads back as -90 here but
			// 270 in Unity.
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Setting the parent keeps the world position, as Unity does.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			// An index past childCount throws the list's ArgumentOutOfRangeException in this stub,
			// where Unity throws a UnityException saying the child is out of bounds.
			return children[index];
		}

		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			SetParentKeepLocal(newParent);
			position = world;
		}

		internal void SetParentKeepLocal(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
			Engine.Refresh(go);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField]
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled != value)
				{
					m_Enabled = value;
					Engine.Refresh(go);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool isOn;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		/// <summary>
		/// Stops the coroutine started with this very enumerator; a new enumerator stops nothing.
		/// </summary>
		public void StopCoroutine(IEnumerator routine)
		{
			Engine.coroutines.ForEach(c => c.done |= c.owner == (object)this && c.root == routine);
		}
	}

	public class YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object waitingFor;
		internal int yieldFrame;
		internal double resumeAt;
		internal bool done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction
	{
	}
}
