// Stand-in for the Unity engine (UnityEngine): objects, components and the scene tree, as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public class Object
	{
		string mName;
		internal bool mDestroyed;

		public string name
		{
			get { return this is Component ? ((Component)this).gameObject.name : mName; }
			set { mName = value; }
		}

		// as in Unity, a destroyed object equals null
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.mDestroyed, bNull = b is null || b.mDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		// copies the whole tree; references inside it are pointed at the copies
		public static T Instantiate<T>(T original) where T : Object
		{
			// only public fields reach the copy, and values such as dictionaries are shared with
			// the original; Unity also copies serialised private fields and gives unserialised
			// ones, like dictionaries, their new-instance values.
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			Copy(source, null, copies).name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
				{
					foreach (FieldInfo field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
					{
						field.SetValue(pair.Value, CopyOf(field.GetValue(pair.Key), copies));
					}
				}
			}
			foreach (MonoBehaviour behaviour in copies.Values.OfType<MonoBehaviour>())
			{
				PlayerLoop.Wake(behaviour);
			}
			return (T)copies[original];
		}

		static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(source.name);
			copy.mActive = source.mActive;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			copies[source] = copy;
			copies[source.transform] = copy.transform;
			foreach (Component component in source.mComponents.Where(c => !(c is Transform)))
			{
				Component created = (Component)Activator.CreateInstance(component.GetType());
				copy.Attach(created);
				copies[component] = created;
			}
			foreach (Transform child in source.transform)
			{
				Copy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		static object CopyOf(object value, Dictionary<Object, Object> copies)
		{
			Object copy;
			if (value is Object && copies.TryGetValue((Object)value, out copy))
			{
				return copy;
			}
			if (value is IList && value.GetType().IsGenericType)
			{
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value)
				{
					list.Add(CopyOf(item, copies));
				}
				return list;
			}
			return value;
		}

		// as in Unity, the object goes at the end of the frame
		public static void Destroy(Object o)
		{
			PlayerLoop.sDoomed.Add(o);
		}

		/// <summary>
		/// no OnDestroy is sent here, unlike Unity.
		/// </summary>
		public static void DestroyImmediate(Object o)
		{
			if (o is GameObject)
			{
				((GameObject)o).transform.parent = null;
				Kill((GameObject)o);
			}
			else if (o is Component)
			{
				((Component)o).gameObject.mComponents.Remove((Component)o);
				o.mDestroyed = true;
			}
		}

		static void Kill(GameObject o)
		{
			o.mDestroyed = true;
			o.mComponents.ForEach(c => c.mDestroyed = true);
			foreach (Transform child in o.transform)
			{
				Kill(child.gameObject);
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal bool mActive = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
		}

		public Transform transform { get; private set; }

		public bool activeSelf
		{
			get { return mActive; }
		}

		public bool activeInHierarchy
		{
			get { return mActive && !mDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// only sets the flag, so a script that has not woken gets Awake in the next frame, whereas
		/// Unity runs Awake and OnEnable during SetActive.
		/// </summary>
		public void SetActive(bool value)
		{
			mActive = value;
		}

		internal void Attach(Component component)
		{
			component.mGameObject = this;
			mComponents.Add(component);
			if (component is MonoBehaviour)
			{
				PlayerLoop.sBehaviours.Add((MonoBehaviour)component);
			}
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			Attach(component);
			if (component is MonoBehaviour)
			{
				PlayerLoop.Wake(component as MonoBehaviour);
			}
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return GetComponents<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return mComponents.OfType<T>().ToArray();
		}

		// every component's method of that name, with the value when it takes one
		public void SendMessage(string method, object value = null)
		{
			// a method that no component has is ignored, where Unity by default logs an error.
			foreach (MonoBehaviour behaviour in GetComponents<MonoBehaviour>())
			{
				PlayerLoop.Call(behaviour, method, value);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return mGameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public sealed class Transform : Component, IEnumerable
	{
		Transform mParent;
		List<Transform> mChildren = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			// local position and scale stay as they are, whereas Unity's parent setter keeps the
			// world position.
			set
			{
				if (!(mParent is null))
				{
					mParent.mChildren.Remove(this);
				}
				mParent = value;
				if (!(value is null))
				{
					value.mChildren.Add(this);
				}
			}
		}

		// over a copy: callers destroy children while enumerating
		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}
	}
}
