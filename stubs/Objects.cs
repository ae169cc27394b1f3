// Stand-in for the Unity engine's objects: Object, GameObject, Component, MonoBehaviour and Transform,
// the scene now loaded and the coroutines. It runs no engine: the host builds the scene and calls the scripts.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsGone { get { return destroyed; } }

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aGone = ReferenceEquals(a, null) || a.IsGone;
			bool bGone = ReferenceEquals(b, null) || b.IsGone;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			obj.destroyed = true;
			GameObject gameObject = obj as GameObject;
			if (!ReferenceEquals(gameObject, null))
				foreach (GameObject o in GameObject.Scene.FindAll(o => o.IsUnder(gameObject)))
				{
					o.destroyed = true;
					GameObject.Scene.Remove(o);
				}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).keptOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		// The objects of the scene now loaded and those kept by DontDestroyOnLoad.
		public static List<GameObject> Scene = new List<GameObject>();

		public List<Component> Components = new List<Component>();
		public Transform transform;
		public string tag = "Untagged";
		public bool activeSelf = true;
		public bool keptOnLoad;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Scene.Add(this);
		}

		public GameObject gameObject { get { return this; } }

		public Rigidbody rigidbody { get { return GetComponent(typeof(Rigidbody)) as Rigidbody; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy); }
		}

		public bool IsUnder(GameObject ancestor)
		{
			return ReferenceEquals(this, ancestor) || (!ReferenceEquals(transform.parent, null) && transform.parent.gameObject.IsUnder(ancestor));
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			Components.Add(component);
			return component;
		}

		public Component GetComponent(Type type)
		{
			return Components.Find(type.IsInstanceOfType);
		}

		public Component GetComponent(string type)
		{
			return Components.Find(c => c.GetType().Name == type);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		// By name, or by a path "A/B/C" through the parents.
		public static GameObject Find(string name)
		{
			string[] path = name.Split('/');
			return Scene.Find(o => Matches(o.transform, path, path.Length - 1));
		}

		private static bool Matches(Transform transform, string[] path, int i)
		{
			if (ReferenceEquals(transform, null) || transform.gameObject.name != path[i])
				return false;
			return i == 0 || Matches(transform.parent, path, i - 1);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		internal override bool IsGone { get { return destroyed || gameObject.IsGone; } }

		public Transform transform { get { return gameObject.transform; } }

		public string tag { get { return gameObject.tag; } }

		public Rigidbody rigidbody { get { return gameObject.GetComponent(typeof(Rigidbody)) as Rigidbody; } }

		public GUITexture guiTexture { get { return gameObject.GetComponent(typeof(GUITexture)) as GUITexture; } }

		public ParticleEmitter particleEmitter { get { return gameObject.GetComponent(typeof(ParticleEmitter)) as ParticleEmitter; } }
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 position;
	}

	public class MonoBehaviour : Component
	{
		private class Routine
		{
			public MonoBehaviour Owner;
			public IEnumerator Body;
			public int Frame;
			public float ResumeAt;
		}

		private static List<Routine> Routines = new List<Routine>();

		// Runs the routine at once up to its first yield; the frames resume the rest.
		public void StartCoroutine(IEnumerator routine)
		{
			Routine started = new Routine { Owner = this, Body = routine };
			Routines.Add(started);
			Step(started);
		}

		// The host calls this once a frame: each routine whose wait is over goes on to its next yield.
		public static void RunCoroutines()
		{
			Routines.RemoveAll(r => r.Owner == null);
			foreach (Routine routine in Routines.ToArray())
				if (routine.Owner != null && Time.frameCount > routine.Frame && Time.time >= routine.ResumeAt)
					Step(routine);
		}

		private static void Step(Routine routine)
		{
			if (!routine.Body.MoveNext())
			{
				Routines.Remove(routine);
				return;
			}
			WaitForSeconds wait = routine.Body.Current as WaitForSeconds;
			routine.Frame = Time.frameCount;
			routine.ResumeAt = Time.time + (wait == null ? 0 : wait.seconds);
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}
}
