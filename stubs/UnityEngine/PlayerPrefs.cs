// Stand-ins for Unity's PlayerPrefs and JsonUtility (UnityEngine): prefs live in one JSON file (env PLAYERPREFS_PATH,
// default playerprefs.json in the working folder), written on every change; JsonUtility hands on to Newtonsoft.Json
// with Unity's rule (public and [SerializeField] fields, no properties).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine;

public static class PlayerPrefs
{
    internal static Dictionary<string, object> cache;
    static string File => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
    static Dictionary<string, object> Prefs => cache ??= System.IO.File.Exists(File)
        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(System.IO.File.ReadAllText(File)) ?? new Dictionary<string, object>()
        : new Dictionary<string, object>();

    static void Set(string key, object value) { Prefs[key] = value; Save(); }
    public static void SetString(string key, string value) => Set(key, value);
    public static void SetInt(string key, int value) => Set(key, value);
    public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
    public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }
    public static void Save()
    {
        var dir = Path.GetDirectoryName(Path.GetFullPath(File));
        Directory.CreateDirectory(dir);
        System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
    }
}

public static class JsonUtility
{
    class UnityFields : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type t) => Engine.Fields(t).ConvertAll(f => (MemberInfo)f);
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
        {
            var p = base.CreateProperty(member, ms);
            p.Readable = p.Writable = true;
            return p;
        }
    }
    static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ContractResolver = new UnityFields(),
        ObjectCreationHandling = ObjectCreationHandling.Replace,
    };

    public static string ToJson(object obj, bool prettyPrint = false) =>
        JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
    public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);
}
