// Stand-in for the engine's asset loading: TextAsset, Resources (files under Application.dataPath/Resources)
// and AssetBundle (a zip file), with its async load. Formats, by file extension:
//   .txt .json .bytes .xml .csv .html .htm .yaml .fnt -> TextAsset
//   .png .jpg .jpeg .tga .bmp .gif .psd -> Texture2D (a Sprite over the whole texture, pivot at the centre,
//                                           100 pixels per unit, when a Sprite is asked for)
//   .asset -> ScriptableObject from JSON {"type":"<C# full class name>", <serialized fields>} (see AssetReader.Fill)
//   a folder -> UnityEngine.U2D.SpriteAtlas of the images in it, by file name without extension
//   anything else (prefabs, scenes) -> null; a GameObject/Component request -> null.
// Async requests complete on a later Host.Step (AssetLoop below), never inside the call that starts them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;
using UnityEngine.U2D;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        /// <summary>UTF-8, a leading byte-order mark dropped.</summary>
        public string text => AssetReader.Utf8(m_Bytes);
    }

    /// <summary>Runs polls from the frame loop (at the end of every Host.Step) until each says it is done.</summary>
    internal static class AssetLoop
    {
        static readonly List<Func<bool>> s_Pending = new List<Func<bool>>();
        static AssetLoop() { Host.s_EndOfFrame += Run; }
        internal static void Add(Func<bool> poll) => s_Pending.Add(poll);
        static void Run()
        {
            foreach (var p in s_Pending.ToArray())
            {
                bool done;
                try { done = p(); } catch (Exception e) { Debug.LogException(e); done = true; }
                if (done) s_Pending.Remove(p);
            }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, WeakReference<Object>> s_Weak = new Dictionary<string, WeakReference<Object>>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance ?? typeof(Object);
            // A GameObject or Component request gives null here even when a prefab of that name
            // exists, unlike Unity, which returns the prefab's root GameObject or, for a component
            // type, the component on it.
            if (string.IsNullOrEmpty(path) || AssetReader.IsSceneObject(type)) return null;
            var full = Application.dataPath + "/Resources/" + path.Replace('\\', '/').Trim('/');
            string dir = Path.GetDirectoryName(full), baseName = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
            {
                var kind = AssetReader.KindOf(f);
                if (Path.GetFileNameWithoutExtension(f) != baseName || !AssetReader.Fits(kind, type)) continue;
                var key = f + (type == typeof(Sprite) ? "|sprite" : "");
                var o = Cached(key) ?? AssetReader.Make(baseName, kind, File.ReadAllBytes(f), type);
                if (o != null && type.IsInstanceOfType(o)) return s_Cache[key] = o;
            }
            var folder = Path.Combine(dir, baseName);
            if (!Directory.Exists(folder) || !type.IsAssignableFrom(typeof(SpriteAtlas))) return null;
            var names = Directory.GetFiles(folder).Where(f => AssetReader.KindOf(f) == AssetReader.Kind.Image).Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal).ToArray();
            return s_Cache[folder + "|atlas"] = Cached(folder + "|atlas") ?? new SpriteAtlas(baseName, names, n => (Sprite)Load(path.TrimEnd('/') + "/" + n, typeof(Sprite)));
        }

        static Object Cached(string key)
        {
            if (s_Cache.TryGetValue(key, out var o) && o != null) return o;
            if (s_Weak.TryGetValue(key, out var w) && w.TryGetTarget(out o) && o != null) { s_Weak.Remove(key); return o; }
            return null;
        }

        /// <summary>Loaded assets still referenced from anywhere stay the same objects; the rest are left to the GC.</summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            foreach (var kv in s_Cache) s_Weak[kv.Key] = new WeakReference<Object>(kv.Value);
            s_Cache.Clear();
            var op = new AsyncOperation();
            AssetLoop.Add(() => { op.Complete(); return true; });
            return op;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        Func<AssetBundle> m_Load;
        AssetBundle m_Bundle;
        internal AssetBundleCreateRequest(Func<AssetBundle> load)
        {
            m_Load = load;
            AssetLoop.Add(() => { try { _ = assetBundle; } finally { Complete(); } return true; });
        }
        public AssetBundle assetBundle { get { var l = m_Load; m_Load = null; if (l != null) m_Bundle = l(); return m_Bundle; } }
    }

    /// <summary>A zip file; an asset is the entry whose path (case-insensitive) is the name asked for, with or
    /// without its extension, or whose file name is. A bundle's files can be loaded by one bundle at a time.</summary>
    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> s_Loaded = new List<AssetBundle>();
        ZipArchive m_Zip;
        string m_Path;
        readonly Dictionary<string, Object> m_Assets = new Dictionary<string, Object>();
        AssetBundle() { }

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            var full = Path.GetFullPath(path);
            if (s_Loaded.Any(b => b.m_Path == full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var name = Path.GetFileName(path);
            try
            {
                // The bundle is read as a zip archive, while Unity's real bundle files use the
                // engine's own format and cannot be opened here; a file that is not a valid zip
                // logs the error below and gives null.
                var ab = new AssetBundle { m_Zip = new ZipArchive(new MemoryStream(File.ReadAllBytes(path)), ZipArchiveMode.Read), m_Path = full, name = name };
                s_Loaded.Add(ab);
                return ab;
            }
            catch (InvalidDataException) { Debug.LogError("Failed to read data for the AssetBundle '" + name + "'."); return null; }
        }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(() => LoadFromFile(path));

        IEnumerable<ZipArchiveEntry> Files => m_Zip.Entries.Where(e => !e.FullName.EndsWith("/"));

        IEnumerable<ZipArchiveEntry> Candidates(string name)
        {
            name = (name ?? "").Replace('\\', '/').Trim('/');
            Func<ZipArchiveEntry, string>[] keys = { e => e.FullName, e => Strip(e.FullName), e => e.Name, e => Strip(e.Name) };
            foreach (var k in keys)
            {
                var found = Files.Where(e => string.Equals(k(e), name, StringComparison.OrdinalIgnoreCase)).ToArray();
                if (found.Length > 0) return found;
            }
            return Enumerable.Empty<ZipArchiveEntry>();
        }
        static string Strip(string n) { int dot = n.LastIndexOf('.'), slash = n.LastIndexOf('/'); return dot > slash + 1 ? n.Substring(0, dot) : n; }
        static byte[] Read(ZipArchiveEntry e) { using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); return ms.ToArray(); } }

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));
        public Object LoadAsset(string name, Type type)
        {
            type = type ?? typeof(Object);
            if (m_Zip == null) { Debug.LogError("The AssetBundle '" + this.name + "' has been unloaded"); return null; }
            // Prefabs are never returned from a bundle here, whereas Unity's AssetBundle.LoadAsset
            // returns them as GameObjects or, for a component type, as the component on the
            // prefab.
            if (AssetReader.IsSceneObject(type)) return null;
            foreach (var e in Candidates(name))
            {
                var kind = AssetReader.KindOf(e.Name);
                if (!AssetReader.Fits(kind, type)) continue;
                var key = e.FullName + (type == typeof(Sprite) ? "|sprite" : "");
                if (m_Assets.TryGetValue(key, out var c) && c != null) return c;
                var o = AssetReader.Make(Strip(e.Name), kind, Read(e), type);
                if (o != null && type.IsInstanceOfType(o)) return m_Assets[key] = o;
            }
            var prefix = (name ?? "").Replace('\\', '/').Trim('/') + "/";
            var images = Files.Where(e => e.FullName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && e.FullName.IndexOf('/', prefix.Length) < 0
                                          && AssetReader.KindOf(e.Name) == AssetReader.Kind.Image).ToArray();
            if (images.Length == 0 || !type.IsAssignableFrom(typeof(SpriteAtlas))) return null;
            var folder = prefix.TrimEnd('/');
            if (m_Assets.TryGetValue(folder + "|atlas", out var atlas) && atlas != null) return atlas;
            return m_Assets[folder + "|atlas"] = new SpriteAtlas(folder.Substring(folder.LastIndexOf('/') + 1), images.Select(e => Strip(e.Name)).Distinct().ToArray(),
                n => m_Zip == null ? null : (Sprite)LoadAsset(images.First(e => Strip(e.Name) == n).FullName, typeof(Sprite)));
        }

        /// <summary>Closes the zip and destroys the bundle; with true, also every asset loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (var o in m_Assets.Values) DestroyImmediate(o);
            m_Assets.Clear();
            m_Zip?.Dispose();
            m_Zip = null;
            s_Loaded.Remove(this);
            m_Destroyed = true;
        }
    }

    /// <summary>Turns a file's bytes into an asset by its extension (see the top of this file).</summary>
    internal static class AssetReader
    {
        internal enum Kind { None, Text, Image, Asset }
        static readonly string[] s_Text = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        static readonly string[] s_Image = { ".png", ".jpg", ".jpeg", ".tga", ".bmp", ".gif", ".psd" };

        internal static Kind KindOf(string file)
        {
            var ext = Path.GetExtension(file).ToLowerInvariant();
            return s_Text.Contains(ext) ? Kind.Text : s_Image.Contains(ext) ? Kind.Image : ext == ".asset" ? Kind.Asset : Kind.None;
        }
        internal static bool IsSceneObject(Type t) => typeof(GameObject).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t);
        internal static bool Fits(Kind kind, Type type)
        {
            switch (kind)
            {
                case Kind.Text: return type.IsAssignableFrom(typeof(TextAsset));
                case Kind.Image: return type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite);
                case Kind.Asset: return typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAssignableFrom(typeof(ScriptableObject));
                default: return false;
            }
        }
        internal static string Utf8(byte[] b) =>
            b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? Encoding.UTF8.GetString(b, 3, b.Length - 3) : Encoding.UTF8.GetString(b);

        internal static Object Make(string name, Kind kind, byte[] data, Type type)
        {
            switch (kind)
            {
                case Kind.Text: return new TextAsset(data) { name = name };
                case Kind.Image:
                    var tex = new Texture2D(2, 2) { name = name };
                    if (!tex.LoadImage(data)) { Debug.LogError("Could not decode image '" + name + "'"); return null; }
                    if (type != typeof(Sprite)) return tex;
                    var sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    sprite.name = name;
                    return sprite;
                case Kind.Asset: return ReadScriptable(name, data);
                default: return null;
            }
        }

        static ScriptableObject ReadScriptable(string name, byte[] data)
        {
            JsonDocument doc;
            // The .asset file must hold JSON in this stub; Unity's editor writes .asset files as
            // YAML, which this parser refuses, logging the error below and giving null.
            try { doc = JsonDocument.Parse(Utf8(data)); }
            catch (JsonException e) { Debug.LogError("Asset '" + name + "' is not valid JSON: " + e.Message); return null; }
            using (doc)
            {
                var root = doc.RootElement;
                var typeName = root.ValueKind == JsonValueKind.Object && root.TryGetProperty("type", out var tn) ? tn.GetString() : null;
                var type = typeName == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null);
                if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
                { Debug.LogError("Asset '" + name + "': \"type\" " + (typeName ?? "(missing)") + " is not a ScriptableObject class"); return null; }
                var so = (ScriptableObject)New(type);
                so.name = name;
                Fill(so, root);
                if (so is ISerializationCallbackReceiver r) r.OnAfterDeserialize();
                return so;
            }
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

        // The engine's serialized fields: public or [SerializeField]. Read are strings, arrays and nested classes
        // (what the config tables hold); a field of another type keeps its value.
        static void Fill(object target, JsonElement obj)
        {
            for (var t = target.GetType(); t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && obj.TryGetProperty(f.Name, out var el)) f.SetValue(target, Read(f.FieldType, el, f.GetValue(target)));
        }

        static object Read(Type t, JsonElement el, object existing)
        {
            if (el.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(string)) return el.ValueKind == JsonValueKind.String ? el.GetString() : el.GetRawText();
            if (t.IsArray)
            {
                var items = el.ValueKind == JsonValueKind.Array ? el.EnumerateArray().ToArray() : new JsonElement[0];
                var arr = Array.CreateInstance(t.GetElementType(), items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(Read(t.GetElementType(), items[i], null), i);
                return arr;
            }
            // Numbers, booleans, enums and structs such as Vector3 fall through here and keep the
            // value the constructor gave, so an int or float in the JSON is never applied, unlike
            // Unity's serializer, which reads those fields too.
            if (el.ValueKind != JsonValueKind.Object || !t.IsClass || t.IsAbstract) return existing;
            var o = existing ?? New(t);
            Fill(o, el);
            return o;
        }
    }
}
