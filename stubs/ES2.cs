// Stand-in for Easy Save 2 (ES2): values and components saved as JSON, one file per save path under
// Application.persistentDataPath ("file?tag=name" keeps several tagged values in one file). A component
// saves its public and [SerializeField] fields of simple types; loading it fills the scene's object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;

public static class ES2
{
    public static void Save<T>(T data, string path)
    {
        Split(path, out string file, out string tag);
        JsonObject root = ReadFile(file) ?? new JsonObject();
        root[tag] = ToJson(data, typeof(T));
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    public static T Load<T>(string path)
    {
        Split(path, out string file, out string tag);
        JsonObject root = ReadFile(file);
        if (root == null || !root.ContainsKey(tag))
            throw new IOException("ES2: no data saved at " + path);
        JsonNode node = root[tag];
        if (typeof(Component).IsAssignableFrom(typeof(T)))
        {
            Component c = UnityEngine.Object.FindObjectOfType(typeof(T)) as Component;
            if (c == null)
                c = new GameObject(typeof(T).Name).AddComponent(typeof(T));
            Fill(c, node as JsonObject);
            return (T)(object)c;
        }
        return (T)FromJson(node, typeof(T));
    }

    public static bool Exists(string path)
    {
        Split(path, out string file, out string tag);
        if (path.Contains("?tag="))
        {
            JsonObject root = ReadFile(file);
            return root != null && root.ContainsKey(tag);
        }
        return File.Exists(file);
    }

    static void Split(string path, out string file, out string tag)
    {
        int q = path.IndexOf("?tag=", StringComparison.Ordinal);
        string name = q < 0 ? path : path.Substring(0, q);
        tag = q < 0 ? "data" : path.Substring(q + 5);
        file = Path.IsPathRooted(name) ? name : Path.Combine(Application.persistentDataPath, name);
    }

    static JsonObject ReadFile(string file)
    {
        if (!File.Exists(file))
            return null;
        try
        {
            return JsonNode.Parse(File.ReadAllText(file)) as JsonObject;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    // Instance fields a component saves: public ones, or private ones marked [SerializeField],
    // not [NonSerialized], of a simple type; declared by the component's own classes.
    static IEnumerable<FieldInfo> SavedFields(Type t)
    {
        for (; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && IsSimple(f.FieldType))
                    yield return f;
    }

    static bool IsSimple(Type t)
    {
        if (t.IsArray)
            return t.GetArrayRank() == 1 && IsSimple(t.GetElementType());
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            return IsSimple(t.GetGenericArguments()[0]);
        return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)
            || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Quaternion) || t == typeof(Color) || t == typeof(Color32);
    }

    static JsonNode ToJson(object v, Type t)
    {
        if (v == null)
            return null;
        if (v is Component c && typeof(Component).IsAssignableFrom(t))
        {
            var o = new JsonObject();
            foreach (FieldInfo f in SavedFields(c.GetType()))
                o[f.Name] = ToJson(f.GetValue(c), f.FieldType);
            return o;
        }
        if (t.IsEnum)
            return JsonValue.Create(v.ToString());
        if (v is string || t.IsPrimitive || t == typeof(decimal))
            return JsonSerializer.SerializeToNode(v, t);
        if (v is IList list)
        {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            var a = new JsonArray();
            foreach (object e in list)
                a.Add(ToJson(e, et));
            return a;
        }
        if (t.IsValueType)
        {
            var o = new JsonObject();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                o[f.Name] = ToJson(f.GetValue(v), f.FieldType);
            return o;
        }
        // Any type outside IsSimple, such as a dictionary, a Transform or a texture, ends here
        // with NotSupportedException. Easy Save 2 itself has built-in support for many such types.
        throw new NotSupportedException("ES2: cannot save a " + t.Name);
    }

    static object FromJson(JsonNode n, Type t)
    {
        if (n == null)
            return t.IsValueType ? Activator.CreateInstance(t) : null;
        if (t.IsEnum)
            return Enum.Parse(t, n.GetValue<string>());
        if (t == typeof(string) || t.IsPrimitive || t == typeof(decimal))
            return n.Deserialize(t);
        if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
        {
            Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
            JsonArray a = n.AsArray();
            IList list = t.IsArray ? Array.CreateInstance(et, a.Count) : (IList)Activator.CreateInstance(t);
            for (int i = 0; i < a.Count; i++)
                if (t.IsArray)
                    list[i] = FromJson(a[i], et);
                else
                    list.Add(FromJson(a[i], et));
            return list;
        }
        if (t.IsValueType)
        {
            object v = Activator.CreateInstance(t);
            JsonObject o = n.AsObject();
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (o.ContainsKey(f.Name))
                    f.SetValue(v, FromJson(o[f.Name], f.FieldType));
            return v;
        }
        throw new NotSupportedException("ES2: cannot load a " + t.Name);
    }

    static void Fill(Component c, JsonObject o)
    {
        if (o == null)
            return;
        foreach (FieldInfo f in SavedFields(c.GetType()))
            if (o.ContainsKey(f.Name))
                f.SetValue(c, FromJson(o[f.Name], f.FieldType));
    }
}
