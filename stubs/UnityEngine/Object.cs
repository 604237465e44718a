// Stand-in for the Unity engine (not Unity itself): the scene objects, components and messages that
// the project's scripts use, run by EngineHost in place of the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates the Unity scene model. Each GameObject registers itself with EngineHost when
	/// constructed and holds its Transform as its first component. Adding components, changing
	/// activity and toggling enabled call a script's Awake, OnEnable and OnDisable by reflection,
	/// and SendMessage uses the same lookup, cached per type and method name. StartCoroutine hands
	/// unfinished routines to EngineHost, which advances them each frame.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static void Destroy(Object obj)
		{
			// Destruction takes effect at once here, so the object compares equal to null right
			// after the call; Unity instead waits until the end of the current frame.
			var gameObject = obj as GameObject;
			if (gameObject != null)
			{
				gameObject.Destroy();
			}
			var component = obj as Component;
			// Destroying a Transform is silently skipped here, whereas Unity refuses it and logs
			// an error.
			if (component != null && !(component is Transform))
			{
				component.gameObject.RemoveComponent(component);
			}
		}

		/// <summary>
		/// The first enabled component of the type, or of a type derived from it, on an active object.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			foreach (var gameObject in EngineHost.objects)
			{
				if (!gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (var component in gameObject.components)
				{
					if (type.IsInstanceOfType(component))
					{
						return component;
					}
				}
			}
			return null;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed;
			bool bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull)
			{
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object obj)
		{
			return obj != null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool _activeSelf = true;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform();
			transform.owner = this;
			components.Add(transform);
			EngineHost.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			var component = (T)Activator.CreateInstance(typeof(T), true);
			component.owner = this;
			components.Add(component);
			var behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy)
			{
				behaviour.Wake();
			}
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (var component in components)
			{
				var found = component as T;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : class
		{
			var found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.children.Count; i++)
			{
				found = transform.children[i].gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (!wasActive && activeInHierarchy)
			{
				ForEachBehaviour(behaviour => behaviour.Wake());
			}
			else if (wasActive && !activeInHierarchy)
			{
				ForEachBehaviour(behaviour => behaviour.Sleep());
			}
		}

		/// <summary>
		/// Calls the named method, with or without the value, on every script of this object that has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (var component in components.ToArray())
			{
				var behaviour = component as MonoBehaviour;
				if (behaviour != null && behaviour.Call(methodName, value))
				{
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		internal void ForEachBehaviour(Action<MonoBehaviour> action)
		{
			foreach (var component in components.ToArray())
			{
				var behaviour = component as MonoBehaviour;
				if (behaviour != null)
				{
					action(behaviour);
				}
			}
			foreach (var child in transform.children.ToArray())
			{
				if (child.gameObject.activeSelf)
				{
					child.gameObject.ForEachBehaviour(action);
				}
			}
		}

		internal void RemoveComponent(Component component)
		{
			var behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy)
			{
				behaviour.Sleep();
			}
			components.Remove(component);
			component.destroyed = true;
		}

		internal void Destroy()
		{
			SetActive(false);
			foreach (var child in transform.children.ToArray())
			{
				child.gameObject.Destroy();
			}
			foreach (var component in components)
			{
				component.destroyed = true;
			}
			if (transform.parent != null)
			{
				transform.parent.children.Remove(transform);
			}
			destroyed = true;
			EngineHost.objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }

		public Transform transform { get { return owner.transform; } }

		public override string name
		{
			get { return owner.name; }
			set { owner.name = value; }
		}

		public T GetComponent<T>() where T : class
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : class
		{
			return owner.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			owner.SendMessage(methodName, value, options);
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (_parent != null)
				{
					_parent.children.Remove(this);
				}
				_parent = value;
				if (_parent != null)
				{
					_parent.children.Add(this);
				}
			}
		}

		/// <summary>
		/// Local to world space through the parents' positions and scales (nothing here rotates).
		/// </summary>
		public Vector3 TransformPoint(Vector3 position)
		{
			var result = new Vector3(localPosition.x + localScale.x * position.x, localPosition.y + localScale.y * position.y, localPosition.z + localScale.z * position.z);
			return _parent != null ? _parent.TransformPoint(result) : result;
		}
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value)
				{
					return;
				}
				_enabled = value;
				var behaviour = this as MonoBehaviour;
				if (behaviour != null && behaviour.awoken && gameObject.activeInHierarchy)
				{
					behaviour.Call(value ? "OnEnable" : "OnDisable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine(routine, this);
			EngineHost.Run(coroutine);
			if (!coroutine.done)
			{
				EngineHost.coroutines.Add(coroutine);
			}
			return coroutine;
		}

		internal void Wake()
		{
			if (!awoken)
			{
				awoken = true;
				Call("Awake", null);
			}
			if (enabled)
			{
				Call("OnEnable", null);
			}
		}

		internal void Sleep()
		{
			if (awoken && enabled)
			{
				Call("OnDisable", null);
			}
		}

		/// <summary>
		/// Calls a message method of this script by name, as Unity does; an exception that it throws is
		/// logged, not passed on. False when the script has no such method.
		/// </summary>
		internal bool Call(string methodName, object value)
		{
			var method = FindMethod(GetType(), methodName);
			if (method == null)
			{
				return false;
			}
			try
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
			return true;
		}

		static MethodInfo FindMethod(Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			MethodInfo method;
			if (_methods.TryGetValue(key, out method))
			{
				return method;
			}
			for (var t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (var candidate in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (candidate.Name == methodName && candidate.GetParameters().Length <= 1)
					{
						method = candidate;
						break;
					}
				}
			}
			_methods[key] = method;
			return method;
		}
	}

	public sealed class Coroutine
	{
		internal readonly IEnumerator routine;
		internal readonly MonoBehaviour owner;
		internal object waitFor;
		internal bool done;

		internal Coroutine(IEnumerator routine, MonoBehaviour owner)
		{
			this.routine = routine;
			this.owner = owner;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly double until;

		public WaitForSeconds(float seconds)
		{
			// The deadline is measured on the wall clock from creation, so Time.timeScale has no
			// effect, unlike Unity, where WaitForSeconds counts scaled game time.
			until = EngineHost.Now + seconds;
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver,
	}

	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName) { }
	}

	public sealed class SerializeField : Attribute
	{
	}
}
