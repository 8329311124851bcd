using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// What a scene file holds, made in code: root objects with the game's components, and for every
	/// serialized field of an engine-object type still unset, a blank object of the field's type
	/// named after the field. Blank objects stand apart on a grid in front of the camera, each with a
	/// collider, so that a click hits one.
	/// </summary>
	public static class SceneBuilder
	{
		const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		const int MaxDepth = 3;
		const int GridColumns = 40;
		const float GridSpacing = 0.5f;
		static int blanks;

		// Builds outside a scene load (tests): the objects wake once all fields are set.
		public static void Build(Action build)
		{
			Engine.Suspend();
			try
			{
				build();
			}
			finally
			{
				Engine.Resume();
			}
		}

		public static void ResetGrid()
		{
			blanks = 0;
		}

		public static GameObject Root(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = Root(name, components);
			go.transform.parent = parent.transform;
			return go;
		}

		// The next free spot: a grid at z = 0 seen by a camera at z = -10.
		public static Vector3 NextSpot()
		{
			int i = blanks++;
			return new Vector3((i % GridColumns - GridColumns / 2) * GridSpacing, (6 - i / GridColumns) * GridSpacing, 0f);
		}

		/// <summary>
		/// Fills the unset fields of every script in the hierarchy. arraySizes gives, by field name,
		/// how many elements an unset array gets (the elements the code indexes); others are empty.
		/// </summary>
		public static void Fill(GameObject root, IDictionary<string, int> arraySizes = null)
		{
			Queue<KeyValuePair<MonoBehaviour, int>> queue = new Queue<KeyValuePair<MonoBehaviour, int>>();
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
				queue.Enqueue(new KeyValuePair<MonoBehaviour, int>(mb, 0));
			while (queue.Count > 0)
			{
				KeyValuePair<MonoBehaviour, int> item = queue.Dequeue();
				foreach (MonoBehaviour made in FillFields(item.Key, arraySizes))
					if (item.Value < MaxDepth)
						queue.Enqueue(new KeyValuePair<MonoBehaviour, int>(made, item.Value + 1));
			}
		}

		static List<MonoBehaviour> FillFields(MonoBehaviour owner, IDictionary<string, int> arraySizes)
		{
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
						continue;
					if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0)
						continue;
					Type ft = f.FieldType;
					object value = f.GetValue(owner);
					if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
					{
						if ((UnityEngine.Object)value == null)
							f.SetValue(owner, Blank(ft, f.Name, owner.transform, made));
					}
					else if (ft.IsArray && ft.GetArrayRank() == 1)
					{
						Type et = ft.GetElementType();
						Array array = (Array)value;
						if (array == null)
						{
							int size;
							array = Array.CreateInstance(et, arraySizes != null && arraySizes.TryGetValue(f.Name, out size) ? size : 0);
							f.SetValue(owner, array);
						}
						if (typeof(UnityEngine.Object).IsAssignableFrom(et))
							for (int i = 0; i < array.Length; i++)
								if ((UnityEngine.Object)array.GetValue(i) == null)
									array.SetValue(Blank(et, f.Name + i, owner.transform, made), i);
					}
					else if (value == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(owner, Activator.CreateInstance(ft));
					else if (value == null && ft.IsClass && ft.IsSerializable && ft != typeof(string) && ft.GetConstructor(Type.EmptyTypes) != null)
						f.SetValue(owner, Activator.CreateInstance(ft));
				}
			return made;
		}

		/// <summary>A blank object of that type, named after the field, under its owner.</summary>
		public static UnityEngine.Object Blank(Type type, string name, Transform parent, List<MonoBehaviour> made)
		{
			if (type.IsAbstract)
				return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = new GameObject(name);
				go.transform.parent = parent;
				go.transform.position = NextSpot();
				Component c = null;
				if (type != typeof(GameObject) && type != typeof(Transform))
				{
					c = go.AddComponent(type);
					if (type == typeof(TextMesh))
						go.AddComponent<MeshRenderer>();
					if (c is MonoBehaviour && made != null)
						made.Add((MonoBehaviour)c);
				}
				if (go.GetComponent<Collider>() == null)
					go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.1f);
				if (type == typeof(GameObject))
					return go;
				return type == typeof(Transform) ? go.transform : c;
			}
			return Engine.BlankAsset(type, name);
		}
	}
}
