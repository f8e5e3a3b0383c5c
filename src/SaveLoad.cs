/*
 * Stores the game's editor data as JSON text files under the project's Resources/Data folder and
 * reads it back through Unity's Resources loader; it also keeps BinaryFormatter files at
 * caller-given paths. Each Save method turns its list into a JSONArray with the item's ToJsonNode
 * and writes it through SaveJSONString. Each Load method reads the same file back through
 * LoadJSON, or parses caller-supplied text, and returns a dictionary keyed by a name or id field.
 * The binary loaders bind types through nested SerializationBinder classes, so a file can only
 * produce the types those binders accept.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using SimpleJSON;

public class SaveLoad
{
    #region SaveLoadCustomLine
    /// <summary>
    /// List order is kept in the array, so the file holds items in the same order the caller passed
    /// them.
    /// </summary>
    public static void SaveCustomLine(List<LineUp> lines)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < lines.Count; i++)
        {
            array.Add(lines[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "customline.txt", array.ToString());
    }

    /// <summary>
    /// Missing or unreadable files give an empty dictionary; a second item with the same lineName
    /// makes Dictionary.Add throw ArgumentException.
    /// </summary>
    public static Dictionary<string, LineUp> LoadCustomLine()
    {
        string json = LoadJSON("/Data/", "customline.txt");
        Dictionary<string, LineUp> dictionary = new Dictionary<string, LineUp>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                LineUp line = new LineUp(jsonArray[i]);
                dictionary.Add(line.lineName, line);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadFormation
    public static void SaveFormation(List<Formation> formations)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < formations.Count; i++)
        {
            array.Add(formations[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "formations.txt", array.ToString());
    }
    /// <summary>
    /// An empty json argument, the default, means read formations.txt; any other text is parsed in
    /// its place so callers can load data from another source.
    /// </summary>
    public static Dictionary<string, Formation> LoadFormation(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "formations.txt");
        }
        Dictionary<string, Formation> dictionary = new Dictionary<string, Formation>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Formation f = new Formation(jsonArray[i]);
                dictionary.Add(f.formationName, f);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadEnemy
    public static void SaveEnemy(List<Enemy> enemies)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < enemies.Count; i++)
        {
            array.Add(enemies[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "enemies.txt", array.ToString());
    }
    /// <summary>
    /// Unlike the other loaders, a repeated enemyName is not an error: the first entry in the array
    /// wins and later ones are dropped.
    /// </summary>
    public static Dictionary<string, Enemy> LoadEnemy(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "enemies.txt");
        }
        Dictionary<string, Enemy> dictionary = new Dictionary<string, Enemy>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Enemy e = new Enemy(jsonArray[i]);
                if (!dictionary.ContainsKey(e.enemyName))
                {
                    dictionary.Add(e.enemyName, e);
                }
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadWave
    public static void SaveWave(List<Wave> waves)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < waves.Count; i++)
        {
            array.Add(waves[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "waves.txt", array.ToString());
    }
    /// <summary>
    /// Duplicate waveName values throw from Dictionary.Add, so saved wave names must be unique.
    /// </summary>
    public static Dictionary<string, Wave> LoadWave(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "waves.txt");
        }
        Dictionary<string, Wave> dictionary = new Dictionary<string, Wave>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Wave w = new Wave(jsonArray[i]);
                dictionary.Add(w.waveName, w);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadLevel
    public static void SaveLevel(List<Level> levels)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < levels.Count; i++)
        {
            array.Add(levels[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "levels.txt", array.ToString());
    }
    /// <summary>
    /// Levels are keyed by levelNumber, so two levels with the same number cannot load together.
    /// </summary>
    public static Dictionary<string, Level> LoadLevel(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "levels.txt");
        }
        Dictionary<string, Level> dictionary = new Dictionary<string, Level>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Level l = new Level(jsonArray[i]);
                dictionary.Add(l.levelNumber, l);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadPath
    public static void SavePath(List<Path> paths)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < paths.Count; i++)
        {
            array.Add(paths[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "paths.txt", array.ToString());
    }
    /// <summary>
    /// Keyed by the path's name field; a repeated name throws.
    /// </summary>
    public static Dictionary<string, Path> LoadPath(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "paths.txt");
        }
        Dictionary<string, Path> dictionary = new Dictionary<string, Path>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                Path p = new Path(jsonArray[i]);
                dictionary.Add(p.name, p);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadDropItem
    public static void SaveDropItem(List<DropItem> dropItems)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < dropItems.Count; i++)
        {
            array.Add(dropItems[i].ToJsonNode());
        }
        SaveJSONString("/Data/", "dropitems.txt", array.ToString());
    }
    /// <summary>
    /// Keyed by itemId, so ids must be unique across the saved list.
    /// </summary>
    public static Dictionary<string, DropItem> LoadDropItem(string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "dropitems.txt");
        }
        Dictionary<string, DropItem> dictionary = new Dictionary<string, DropItem>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                DropItem d = new DropItem(jsonArray[i]);
                dictionary.Add(d.itemId, d);
            }
        }
        return dictionary;
    }
    #endregion

    #region SaveLoadShip
    /// <summary>
    /// editorSave is passed to each ShipData.ToJsonNode, letting the ship choose what to write for
    /// editor versus game use.
    /// </summary>
    public static void SaveShip(List<ShipData> ships, bool editorSave)
    {
        JSONArray array = new JSONArray();
        for (int i = 0; i < ships.Count; i++)
        {
            array.Add(ships[i].ToJsonNode(editorSave));
        }
        SaveJSONString("/Data/", "ships.txt", array.ToString());
    }
    /// <summary>
    /// The key depends on editorLoad: the editor keys by shipName and keeps only the first ship
    /// with a given name, while the game keys by shipId and throws on a repeated id.
    /// </summary>
    public static Dictionary<string, ShipData> LoadShip(bool editorLoad = false, string json = "")
    {
        if (json == string.Empty)
        {
            json = LoadJSON("/Data/", "ships.txt");
        }
        Dictionary<string, ShipData> dictionary = new Dictionary<string, ShipData>();
        if (json != string.Empty)
        {
            JSONArray jsonArray = JSONNode.Parse(json).AsArray;
            for (int i = 0; i < jsonArray.Count; i++)
            {
                ShipData s = new ShipData(jsonArray[i]);
                if (editorLoad)
                {
                    if (!dictionary.ContainsKey(s.shipName))
                    {
                        dictionary.Add(s.shipName, s);
                    }
                }
                else
                {
                    dictionary.Add(s.shipId, s);
                }
            }
        }
        return dictionary;
    }
    #endregion

    #region Boss
    /// <summary>
    /// Returns the top-level array of bossscaling.txt as parsed nodes for the caller to read.
    /// </summary>
    public static JSONArray GetBossScaling()
    {
        string json = LoadJSON("/Data/", "bossscaling.txt");

        return JSONNode.Parse(json).AsArray;
    }
    #endregion

    #region Check directory
    /// <summary>
    /// Prepares the folder under Application.dataPath/Resources that SaveJSONString writes into;
    /// path is expected to start and end with a slash, as "/Data/" does.
    /// </summary>
    public static void CheckPath(string path)
    {
        if (!File.Exists(Application.dataPath + "/Resources" + path))
        {
            Directory.CreateDirectory(Application.dataPath + "/Resources" + path);
        }
    }
    #endregion

    #region IO
    /// <summary>
    /// Overwrites the whole file (append is false); WriteLine adds a trailing newline after the
    /// JSON. Example: path "/Data/" and "waves.txt" give &lt;dataPath&gt;/Resources/Data/waves.txt.
    /// </summary>
    public static void SaveJSONString(string path, string fileName, string json)
    {
        CheckPath(path);
        string filePath = Application.dataPath + "/Resources" + path + fileName;

        using (StreamWriter writer = new StreamWriter(filePath, false))
        {
            writer.WriteLine(json);

            writer.Close(); // Close the wrtier so the file can be manipulated by other prorgrams.
        }
    }

    /// <summary>
    /// Reads through Resources.Load rather than the file system, so the text comes from the
    /// Resources asset. Example: path "/Data/" and "customline.txt" become the resource name
    /// "Data/customline", with the leading slash and the extension removed. A missing asset returns
    /// string.Empty, which the loaders treat as no data.
    /// </summary>
    public static string LoadJSON(string path, string fileName)
    {
        string filePath = Application.dataPath + "/Resources" + path + fileName;
        // Remove(0, 1) drops only the first character, so path must begin with the separator.
        string resourcesPath = path.Remove(0, 1) + fileName.Replace(".txt", string.Empty);
        TextAsset reader = Resources.Load<TextAsset>(resourcesPath); //Client
        return reader != null ? reader.text : string.Empty;
    }

    /// <summary>
    /// FileMode.Create truncates any existing file, so each call replaces the whole contents with
    /// the one serialized string.
    /// </summary>
    public static void SaveText(string path, string fileName, string text)
    {
        if (!File.Exists(path + fileName))
        {
            Directory.CreateDirectory(path);
        }
        BinaryFormatter bf = new BinaryFormatter();
        using (Stream stream = File.Open(path + fileName, FileMode.Create))
        {
            bf.Serialize(stream, text);
        }
    }

    /// <summary>
    /// A missing file creates its directory and returns string.Empty, so the first run reads as
    /// empty text.
    /// </summary>
    public static string LoadText(string path, string fileName)
    {
        if (File.Exists(path + fileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder rejects every type name it is asked to resolve, so the file can only
            // yield a value the formatter reads without binding a type; the cast then requires
            // that value to be a string.
            bf.Binder = new StringOnlyBinder();
            using (Stream stream = File.Open(path + fileName, FileMode.Open))
            {
                string text = (string)bf.Deserialize(stream);
                return text;
            }
        }
        else
        {
            Directory.CreateDirectory(path);
        }
        return string.Empty;
    }

    /// <summary>
    /// Unlike SaveText, this does not create the directory first, so path must already exist.
    /// </summary>
    public static void SaveObj(string path, string fileName, object obj)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using (Stream stream = File.Open(path + fileName, FileMode.Create))
        {
            bf.Serialize(stream, obj);
        }
    }

    /// <summary>
    /// Returns null when the file is absent, after creating its directory; callers must check for
    /// null and cast the result themselves.
    /// </summary>
    public static object LoadObj(string path, string fileName)
    {
        if (File.Exists(path + fileName))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // Restricts what the stream may create to the types IsGameData accepts.
            bf.Binder = new GameTypesBinder();
            using (Stream stream = File.Open(path + fileName, FileMode.Open))
            {
                return bf.Deserialize(stream);
            }
        }
        else
        {
            Directory.CreateDirectory(path);
        }
        return null;
    }

    private sealed class StringOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Throwing on every lookup is the point: no type name in a text file is ever resolved.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in text file: " + typeName);
        }
    }

    /// <summary>
    /// Lets through the game's own types and the plain values, arrays and generic collections
    /// that they hold, so a replaced save file cannot have the formatter build any other type.
    /// </summary>
    private sealed class GameTypesBinder : SerializationBinder
    {
        /// <summary>
        /// Joins the two names into an assembly-qualified name so Type.GetType can find types
        /// outside the calling assembly; an unresolvable name is rejected just like a disallowed
        /// one.
        /// </summary>
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            System.Type type = System.Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsGameData(type))
            {
                throw new SerializationException("Unexpected type in save file: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Works recursively: arrays are judged by their element type and generics by every type
        /// argument plus the generic definition itself. Example: Dictionary&lt;string, int[]&gt;
        /// passes, since string is allowed, int[] reduces to the primitive int, and the type is in
        /// System.Collections.Generic; a DateTime field fails, as it is neither primitive, string,
        /// nor from this assembly.
        /// </summary>
        private static bool IsGameData(System.Type type)
        {
            if (type.IsArray)
            {
                return IsGameData(type.GetElementType());
            }
            if (type.IsGenericType)
            {
                foreach (System.Type argument in type.GetGenericArguments())
                {
                    if (!IsGameData(argument))
                    {
                        return false;
                    }
                }
                // A generic type from elsewhere is refused even when all its arguments pass,
                // unless it lives in System.Collections.Generic.
                return type.Assembly == typeof(SaveLoad).Assembly || type.Namespace == "System.Collections.Generic";
            }
            return type.Assembly == typeof(SaveLoad).Assembly || type.IsPrimitive || type == typeof(string);
        }
    }
    #endregion
}
