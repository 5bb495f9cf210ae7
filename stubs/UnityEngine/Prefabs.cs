// Stand-in for Unity's prefabs: a prefab is a small text layout under Resources/Prefabs that
// lists only the objects the game looks up or places. Each line is one object, indented two
// spaces under its parent:
//   Name [Component ...] [#Tag] [@x,y] [~ inactive] [!field,field left empty]
// Every other serialized field (public, or marked [SerializeField]) of a component type that is
// still empty is bound to the child named after the field, or to a new child of that name that
// holds the field's type. Not a Unity API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Prefabs
	{
		private class Node
		{
			public string Name;
			public List<string> Types = new List<string>();
			public string Tag;
			public Vector3 Position;
			public bool Active = true;
			public HashSet<string> Empty = new HashSet<string>();
			public List<Node> Children = new List<Node>();
		}

		private static GameObject s_Assets;

		public static string ResourcesPath
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static bool Exists(string name)
		{
			return File.Exists(LayoutPath(name));
		}

		private static string LayoutPath(string name)
		{
			return Path.Combine(ResourcesPath, "Prefabs", name + ".txt");
		}

		/// <summary>
		/// The prefab as an asset: built, kept out of play, and copied by Instantiate.
		/// </summary>
		public static GameObject Load(string name)
		{
			if (!s_Assets)
			{
				s_Assets = new GameObject("[Assets]");
				s_Assets.SetActive(false);
			}
			GameObject prefab = Build(name);
			prefab.transform.SetParent(s_Assets.transform, false);
			return prefab;
		}

		/// <summary>
		/// A new object from the layout, awake and enabled when its root is active.
		/// </summary>
		public static GameObject Build(string name)
		{
			return Build(Parse(File.ReadAllLines(LayoutPath(name))));
		}

		private static GameObject Build(Node root)
		{
			var go = Create(root, null);
			Bind(go, root);
			go.SetActive(root.Active);
			return go;
		}

		private static GameObject Create(Node node, Transform parent)
		{
			var go = new GameObject(node.Name, true);
			go.m_Factory = () => Build(node);
			if (parent == null)
			{
				go.SetActive(false);
			}
			else
			{
				go.transform.SetParent(parent, false);
				go.SetActive(node.Active);
			}
			if (node.Tag != null)
			{
				go.tag = node.Tag;
			}
			go.transform.localPosition = node.Position;
			foreach (var typeName in node.Types)
			{
				go.AddComponent(FindType(typeName));
			}
			foreach (var child in node.Children)
			{
				Create(child, go.transform);
			}
			return go;
		}

		private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

		private static Type FindType(string typeName)
		{
			if (!s_Types.TryGetValue(typeName, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
					.FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
				if (type == null)
				{
					throw new ArgumentException("No component type " + typeName);
				}
				s_Types[typeName] = type;
			}
			return type;
		}

		private static Node Parse(string[] lines)
		{
			var stack = new List<Node>();
			Node root = null;
			foreach (var raw in lines)
			{
				string line = raw.Replace("\t", "  ");
				string trimmed = line.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("//"))
				{
					continue;
				}
				int depth = (line.Length - line.TrimStart().Length) / 2;
				string[] tokens = trimmed.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				var node = new Node { Name = tokens[0] };
				foreach (var token in tokens.Skip(1))
				{
					switch (token[0])
					{
						case '#': node.Tag = token.Substring(1); break;
						case '~': node.Active = false; break;
						case '!': node.Empty.UnionWith(token.Substring(1).Split(',')); break;
						case '@':
							float[] xyz = token.Substring(1).Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
							node.Position = new Vector3(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0);
							break;
						default: node.Types.Add(token); break;
					}
				}
				if (depth == 0)
				{
					root = node;
				}
				else
				{
					stack[depth - 1].Children.Add(node);
				}
				stack.RemoveRange(depth, stack.Count - depth);
				stack.Add(node);
			}
			return root;
		}

		/// <summary>
		/// Binds the empty serialized fields of every component from the root down.
		/// </summary>
		private static void Bind(GameObject go, Node node)
		{
			foreach (var com in go.Components.ToArray())
			{
				foreach (var field in SerializedFields(com.GetType()))
				{
					if (field.GetValue(com) == null && (node == null || !node.Empty.Contains(field.Name)))
					{
						field.SetValue(com, Resolve(go, field.Name, field.FieldType));
					}
				}
			}
			for (int i = 0; i < go.transform.childCount; i++)
			{
				var child = go.transform.GetChild(i).gameObject;
				Bind(child, node == null ? null : node.Children.FirstOrDefault(c => c.Name == child.name));
			}
		}

		private static bool IsObjectType(Type type)
		{
			return typeof(Component).IsAssignableFrom(type) || type == typeof(GameObject);
		}

		private static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
					Type element = field.FieldType.IsArray ? field.FieldType.GetElementType()
						: field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>) ? field.FieldType.GetGenericArguments()[0]
						: field.FieldType;
					if (serialized && IsObjectType(element) && !element.IsAbstract)
					{
						yield return field;
					}
				}
			}
		}

		private static object Resolve(GameObject owner, string fieldName, Type type)
		{
			GameObject found = owner.SelfAndDescendants(false).Skip(1)
				.OrderBy(go => Depth(go, owner)).FirstOrDefault(go => go.name == fieldName);
			if (type.IsArray || type.IsGenericType)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
				for (int i = 0; found != null && i < found.transform.childCount; i++)
				{
					items.Add(ObjectOf(found.transform.GetChild(i).gameObject, element));
				}
				if (!type.IsArray)
				{
					return items;
				}
				var array = Array.CreateInstance(element, items.Count);
				items.CopyTo(array, 0);
				return array;
			}
			if (found == null)
			{
				found = new GameObject(fieldName, true);
				found.transform.SetParent(owner.transform, false);
				found.m_Factory = () =>
				{
					var copy = new GameObject(fieldName, true);
					copy.SetActive(false);
					ObjectOf(copy, type);
					Bind(copy, null);
					return copy;
				};
			}
			return ObjectOf(found, type);
		}

		private static int Depth(GameObject go, GameObject root)
		{
			int depth = 0;
			for (var t = go.transform; t != root.transform; t = t.parent)
			{
				depth++;
			}
			return depth;
		}

		private static object ObjectOf(GameObject go, Type type)
		{
			if (type == typeof(GameObject))
			{
				return go;
			}
			return go.GetComponent(type) ?? go.AddComponent(type);
		}
	}
}
