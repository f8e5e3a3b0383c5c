// The engine stand-in's part of scene and prefab loading. Unity fills a script's serialized fields
// from the scene or prefab; there is none here, so a serialized field of an engine or script type
// that is still null gets the object below named like the field, or else a blank new instance (a
// component type on a new GameObject of its own, under a blank parent, or the one on the same object),
// and one of a [Serializable] class a new instance, as Unity's serializer gives. Lists and arrays
// stay as the code leaves them. Instantiate copies serialized fields, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneData
    {
        static readonly Assembly engine = typeof(Engine).Assembly;

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> Fields(Type type, bool all)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject))
                {
                    yield break;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all ? !f.IsStatic && !f.IsLiteral : IsSerialized(f))
                    {
                        yield return f;
                    }
                }
            }
        }

        static readonly List<Type> filling = new List<Type>();

        /// <summary>
        /// Gives each null serialized field of an engine type a blank instance. A field of a script
        /// type gets the script of that type on the same object, as a prefab links it, or else a
        /// blank one on a new object (not while one of that type is being filled).
        /// </summary>
        internal static void Fill(MonoBehaviour mb)
        {
            filling.Add(mb.GetType());
            try
            {
                foreach (FieldInfo f in Fields(mb.GetType(), false))
                {
                    Type type = f.FieldType;
                    if (type.IsAbstract || !ReferenceEquals(f.GetValue(mb), null))
                    {
                        continue;
                    }
                    if (!typeof(Object).IsAssignableFrom(type))
                    {
                        // Unity's serializer never leaves a field of a [Serializable] class null.
                        if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type)
                            && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                        {
                            f.SetValue(mb, Activator.CreateInstance(type, true));
                        }
                        continue;
                    }
                    GameObject named = Named(mb.transform, f.Name);
                    if (named != null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                    {
                        f.SetValue(mb, type == typeof(GameObject) ? (Object)named : named.GetComponent(type));
                    }
                    else if (type.Assembly == engine)
                    {
                        f.SetValue(mb, Blank(type, f.Name, mb.gameObject));
                    }
                    else if (typeof(Component).IsAssignableFrom(type))
                    {
                        Component sibling = mb.gameObject.Find(type);
                        if (sibling == null && filling.Contains(type))
                        {
                            continue;
                        }
                        f.SetValue(mb, sibling ?? Blank(type, f.Name, mb.gameObject));
                    }
                }
            }
            finally
            {
                filling.RemoveAt(filling.Count - 1);
            }
        }

        /// <summary>The object below, named like the field, that a prefab or scene links to it.</summary>
        static GameObject Named(Transform root, string name)
        {
            foreach (Transform child in root.children)
            {
                GameObject found = child.name == name ? child.gameObject : Named(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>A blank object of its own, under a blank parent, as scene objects sit in a hierarchy.</summary>
        static Object Blank(Type type, string name, GameObject owner)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject holder = Engine.SceneObject(name + " parent");
                holder.owner = owner;
                GameObject go = Engine.SceneObject(name);
                go.transform.SetParent(holder.transform, false);
                return type == typeof(GameObject) ? (Object)go : go.AddComponent(type);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>Copies the fields that Unity would serialize, mapping references into the copy.</summary>
        internal static void CopyFields(object from, object to, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in Fields(from.GetType(), all))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return value;
            }
            object mapped;
            if (map.TryGetValue(value, out mapped))
            {
                return mapped;
            }
            if (value is Object || value is Delegate || depth > 8)
            {
                return value;
            }
            Type type = value.GetType();
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map, depth + 1));
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in Fields(type, false))
                {
                    f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                }
                return copy;
            }
            return value;
        }
    }
}
