// Stand-in for UnityEngine.Resources: loads from the Resources folder beside the program (the game's
// src/Resources, copied by the build). <path>.txt or .json is a TextAsset; a ScriptableObject type is
// read from <path>.json (its serialized fields; an untyped load takes the type named like the file);
// a GameObject prefab is <path>.prefab, one component type name a line, with its serialized values and its
// animation events (see LoadPrefab). Art and sound asked for by
// type are blank placeholders. The same path gives the same object each time, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>The folder that holds the resources.</summary>
        public static string Root { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static void ClearCache()
        {
            cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, null);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type type)
        {
            string key = path + "|" + (type == null ? "" : type.FullName);
            Object found;
            if (cache.TryGetValue(key, out found) && found)
            {
                return found;
            }
            found = Read(path, type);
            if (found != null)
            {
                cache[key] = found;
            }
            return found;
        }

        static Object Read(string path, Type type)
        {
            string file = System.IO.Path.Combine(Root, path);
            bool wantsAny = type == null || type == typeof(Object);
            if ((wantsAny || type == typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                return LoadPrefab(path, file + ".prefab");
            }
            string textFile = File.Exists(file + ".json") ? file + ".json" : File.Exists(file + ".txt") ? file + ".txt" : null;
            if (textFile != null)
            {
                Type assetType = type;
                if (wantsAny)
                {
                    assetType = FindType(System.IO.Path.GetFileName(path));
                    if (assetType == null || !typeof(ScriptableObject).IsAssignableFrom(assetType))
                    {
                        assetType = typeof(TextAsset);
                    }
                }
                if (assetType == typeof(TextAsset))
                {
                    return new TextAsset(File.ReadAllText(textFile)) { name = System.IO.Path.GetFileName(path) };
                }
                if (typeof(ScriptableObject).IsAssignableFrom(assetType))
                {
                    ScriptableObject asset = ScriptableObject.CreateInstance(assetType);
                    JsonUtility.FromJsonOverwrite(File.ReadAllText(textFile), asset);
                    asset.name = System.IO.Path.GetFileName(path);
                    return asset;
                }
            }
            if (!wantsAny && type != typeof(GameObject) && type != typeof(TextAsset) && !typeof(ScriptableObject).IsAssignableFrom(type)
                && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                Object blank = (Object)Activator.CreateInstance(type, true);
                blank.name = System.IO.Path.GetFileName(path);
                return blank;
            }
            return null;
        }

        /// <summary>
        /// A prefab file: one component type name a line, "tag NAME", "layer NAME|NUMBER", "position X Y"
        /// (local), "rotation Z", "child NAME" whose own lines follow indented by two more spaces, and
        /// "set Type.field VALUE" for a serialized value (or an engine component's property, such as a
        /// collider's size): a number, word, enum name or vector ("X,Y" or "X,Y,Z"); for a list, its
        /// items, or a count of blank art items; for an object reference, the names of objects in the
        /// prefab, below first (or a prefab's path); for a [Serializable] class item, or an engine asset
        /// such as an AnimationClip, field=value pairs joined by commas (a list there: its items joined
        /// by '|').
        /// "event STATE TIME METHOD [ARGUMENT]" is an animation event of the object's Animator: the clip
        /// entered by the trigger STATE (with the parameter values it needs: "Attack[AttackIndex=1]") or
        /// by enabling the object ("enable"),
        /// calls METHOD on the object's scripts TIME seconds after it starts (see ClipEvents).
        /// </summary>
        static GameObject LoadPrefab(string path, string file)
        {
            string[] lines = File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.Trim().StartsWith("#")).ToArray();
            int index = 0;
            List<KeyValuePair<GameObject, string>> sets = new List<KeyValuePair<GameObject, string>>();
            Engine.creatingAsset = true;
            try
            {
                GameObject root = Build(System.IO.Path.GetFileName(path), lines, ref index, 0, sets);
                foreach (KeyValuePair<GameObject, string> set in sets)
                {
                    string[] words = set.Value.Split(new[] { ' ' }, 2);
                    if (words[0] == "event")
                    {
                        set.Key.GetComponent<Animator>().clipEvents.Add(ClipEvent.Parse(words[1]));
                    }
                    else
                    {
                        Set(set.Key, words[1]);
                    }
                }
                return root;
            }
            finally
            {
                Engine.creatingAsset = false;
            }
        }

        static GameObject Build(string name, string[] lines, ref int index, int indent, List<KeyValuePair<GameObject, string>> sets)
        {
            GameObject go = new GameObject(name);
            while (index < lines.Length)
            {
                string line = lines[index];
                int depth = line.Length - line.TrimStart().Length;
                if (depth < indent)
                {
                    break;
                }
                index++;
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                if (words[0] == "tag")
                {
                    go.tag = words[1];
                }
                else if (words[0] == "layer")
                {
                    int layer;
                    go.layer = int.TryParse(words[1], out layer) ? layer : LayerMask.NameToLayer(words[1]);
                }
                else if (words[0] == "position")
                {
                    float[] xy = words[1].Split(' ').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    go.transform.localPosition = new Vector3(xy[0], xy[1], 0);
                }
                else if (words[0] == "rotation")
                {
                    go.transform.localEulerAngles = new Vector3(0, 0, float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                else if (words[0] == "child")
                {
                    Build(words[1], lines, ref index, indent + 2, sets).transform.SetParent(go.transform, false);
                }
                else if (words[0] == "set" || words[0] == "event")
                {
                    sets.Add(new KeyValuePair<GameObject, string>(go, line.Trim()));
                }
                else
                {
                    go.AddComponent(FindType(words[0]) ?? throw new TypeLoadException("Prefab " + name + " names an unknown component " + words[0]));
                }
            }
            return go;
        }

        static void Set(GameObject go, string text)
        {
            string[] words = text.Split(new[] { ' ' }, 2);
            int dot = words[0].IndexOf('.');
            Component target = go.Find(FindType(words[0].Substring(0, dot)));
            string field = words[0].Substring(dot + 1);
            Type type = target.GetType();
            System.Reflection.FieldInfo f = null;
            for (Type t = type; f == null && t != null; t = t.BaseType)
            {
                f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                    | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            }
            if (f == null)
            {
                // An engine component's property.
                System.Reflection.PropertyInfo p = type.GetProperty(field);
                p.SetValue(target, Value(go, p.PropertyType, words[1]));
                return;
            }
            string[] items = words.Length > 1 ? words[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
            Type fieldType = f.FieldType;
            Type element = fieldType.IsArray ? fieldType.GetElementType() : fieldType.IsGenericType ? fieldType.GetGenericArguments()[0] : null;
            if (element == null || fieldType == typeof(string))
            {
                f.SetValue(target, Value(go, fieldType, words.Length > 1 ? words[1] : ""));
                return;
            }
            int count;
            List<object> values = new List<object>();
            if (items.Length == 1 && int.TryParse(items[0], out count) && typeof(Object).IsAssignableFrom(element))
            {
                for (int i = 0; i < count; i++)
                {
                    Object blank = (Object)Activator.CreateInstance(element, true);
                    blank.name = field + i;
                    values.Add(blank);
                }
            }
            else
            {
                values.AddRange(items.Select(item => Value(go, element, item)));
            }
            System.Collections.IList list = fieldType.IsArray ? Array.CreateInstance(element, values.Count) : (System.Collections.IList)Activator.CreateInstance(fieldType);
            for (int i = 0; i < values.Count; i++)
            {
                if (fieldType.IsArray)
                {
                    list[i] = values[i];
                }
                else
                {
                    list.Add(values[i]);
                }
            }
            f.SetValue(target, list);
        }

        static object Value(GameObject go, Type type, string text)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                // An object below, else one elsewhere in the same prefab (a child's link to its root).
                Transform named = go.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == text)
                    ?? go.transform.root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == text);
                if (named == null && text.Contains("/"))
                {
                    // Another prefab, by its path under Resources.
                    GameObject asset = Load<GameObject>(text);
                    return asset == null || type == typeof(GameObject) ? asset : (object)asset.Find(type);
                }
                return named == null ? null : type == typeof(GameObject) ? (object)named.gameObject : named.gameObject.Find(type);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                float[] n = text.Split(',').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                return type == typeof(Vector2) ? (object)new Vector2(n[0], n[1]) : new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            }
            if (type == typeof(LayerMask))
            {
                return (LayerMask)LayerMask.GetMask(text.Split(' ', '|'));
            }
            if (typeof(System.Collections.IList).IsAssignableFrom(type))
            {
                // A list in an item: its items joined by '|'.
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                object[] values = text.Split('|').Select(v => Value(go, element, v)).ToArray();
                System.Collections.IList list = type.IsArray ? Array.CreateInstance(element, values.Length) : (System.Collections.IList)Activator.CreateInstance(type);
                for (int i = 0; i < values.Length; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = values[i];
                    }
                    else
                    {
                        list.Add(values[i]);
                    }
                }
                return list;
            }
            if (type.IsClass && type != typeof(string) && text.Contains("="))
            {
                // An item of a [Serializable] class: field=value pairs joined by commas.
                object item = Activator.CreateInstance(type, true);
                foreach (string[] pair in text.Split(',').Select(p => p.Split('=')))
                {
                    System.Reflection.FieldInfo f = type.GetField(pair[0]);
                    if (f != null)
                    {
                        f.SetValue(item, Value(go, f.FieldType, pair[1]));
                    }
                    else
                    {
                        // An engine asset's property, such as an AnimationClip's name and length.
                        System.Reflection.PropertyInfo p = type.GetProperty(pair[0]);
                        p.SetValue(item, Value(go, p.PropertyType, pair[1]));
                    }
                }
                return item;
            }
            return Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static Type FindType(string name)
        {
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(name, false);
                if (t != null)
                {
                    return t;
                }
            }
            foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType("UnityEngine." + name, false) ?? a.GetType("UnityEngine.UI." + name, false);
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = System.IO.Path.Combine(Root, path);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir).Select(f => System.IO.Path.GetFileNameWithoutExtension(f)).Distinct()
                .Select(n => Load<T>(path + "/" + n)).Where(o => o != null).ToArray();
        }

        public static void UnloadUnusedAssets()
        {
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        public TextAsset() : this("")
        {
        }

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }
    }
}
