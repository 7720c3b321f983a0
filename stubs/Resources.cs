// Stand-in for the Unity engine's Resources, TextAsset and ScriptableObject (not Unity's code): host-registered assets, else data files under Resources/.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs here: unlike Unity, no Awake or OnEnable is called on the
            // new ScriptableObject.
            return (ScriptableObject)Activator.CreateInstance(type);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Not Unity's: the host registers prefabs and placeholder assets. A registered GameObject leaves the scene:
        // it never wakes or updates and FindObjectOfType does not see it; Instantiate makes scene copies of it.
        public static void Register(string path, Object asset)
        {
            assets[path] = asset;
            (asset as GameObject)?.SetScene(false);
        }

        public static Object Load(string path)
        {
            if (!assets.TryGetValue(path, out Object asset))
            {
                asset = LoadFile(path);
                if (!(asset is null))
                {
                    assets[path] = asset;
                }
            }
            return asset;
        }

        static Object Resolve(Object asset, Type type)
        {
            return asset is GameObject g && typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : asset;
        }

        static Object LoadFile(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only .json and .txt files become TextAssets here, while Unity also loads text assets
            // from other extensions such as .bytes and .csv.
            foreach (string ext in new[] { ".json", ".txt" })
            {
                if (File.Exists(file + ext))
                {
                    return new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) };
                }
            }
            if (!File.Exists(file + ".asset"))
            {
                return null;
            }
            JObject json = JObject.Parse(File.ReadAllText(file + ".asset"));
            ScriptableObject asset = ScriptableObject.CreateInstance(typeof(Object).Assembly.GetType((string)json["script"]));
            json.Remove("script");
            asset.name = Path.GetFileName(path);
            var serializer = new JsonSerializer();
            serializer.Converters.Add(new AssetConverter());
            serializer.Populate(json.CreateReader(), asset);
            return asset;
        }

        // Asset fields: objects as Resources paths, vectors as [x,y(,z)] or {"x":..}, colours as [r,g,b,a] or {"r":..}.
        class AssetConverter : JsonConverter
        {
            public override bool CanWrite { get { return false; } }

            public override bool CanConvert(Type t)
            {
                return typeof(Object).IsAssignableFrom(t) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color);
            }

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (typeof(Object).IsAssignableFrom(t))
                {
                    return token.Type == JTokenType.Null ? null : Resolve(Load((string)token), t);
                }
                bool color = t == typeof(Color);
                Func<int, float> f = i => token is JArray a
                    ? (i < a.Count ? (float)a[i] : i == 3 ? 1f : 0f)
                    : ((float?)token[(color ? "rgba" : "xyz_")[i].ToString()] ?? (i == 3 ? 1f : 0f));
                if (color)
                {
                    return new Color(f(0), f(1), f(2), f(3));
                }
                return t == typeof(Vector2) ? (object)new Vector2(f(0), f(1)) : new Vector3(f(0), f(1), f(2));
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
