// Replaces the JSONObject library: a JSON tree that parses through LitJson and writes itself back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using LitJson;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    Type type = Type.NULL;
    List<JSONObject> list;
    List<string> keys;
    public string str;
    double n;
    public bool b;

    public JSONObject() { }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT) list = new List<JSONObject>();
        if (t == Type.OBJECT) keys = new List<string>();
    }

    /// <summary>
    /// maxDepth, storeExcessLevels and strict are ignored here, so a tree of any depth is built in
    /// full; the library uses maxDepth to stop parsing beyond a given depth.
    /// </summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
    {
        if (string.IsNullOrWhiteSpace(json)) return;
        From(JsonMapper.ToObject(json));
    }

    JSONObject(JsonData data) { From(data); }

    void From(JsonData data)
    {
        if (data == null) return;
        if (data.IsObject)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
            foreach (string key in data.Keys)
            {
                keys.Add(key);
                list.Add(new JSONObject(data[key]));
            }
        }
        else if (data.IsArray)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            for (int i = 0; i < data.Count; i++) list.Add(new JSONObject(data[i]));
        }
        else if (data.IsString) { type = Type.STRING; str = (string)data; }
        else if (data.IsBoolean) { type = Type.BOOL; b = (bool)data; }
        else if (data.IsInt) { type = Type.NUMBER; n = (int)data; }
        else if (data.IsLong) { type = Type.NUMBER; n = (long)data; }
        else if (data.IsDouble) { type = Type.NUMBER; n = (double)data; }
    }

    public bool IsArray { get { return type == Type.ARRAY; } }
    public long i { get { return (long)n; } }
    public float f { get { return (float)n; } }
    public int Count { get { return list == null ? -1 : list.Count; } }

    /// <summary>Null when the field is absent.</summary>
    public JSONObject this[string key]
    {
        get
        {
            if (keys == null) return null;
            int index = keys.IndexOf(key);
            return index < 0 ? null : list[index];
        }
    }

    /// <summary>Null when the index is out of range.</summary>
    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
    }

    public bool HasField(string key) { return keys != null && keys.Contains(key); }

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY && type != Type.OBJECT) { type = Type.ARRAY; list = new List<JSONObject>(); }
        list.Add(obj ?? new JSONObject());
        if (type == Type.OBJECT) keys.Add(list.Count.ToString(CultureInfo.InvariantCulture));
    }

    public void Add(int value) { Add(new JSONObject { type = Type.NUMBER, n = value }); }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, string value) { AddField(name, new JSONObject { type = value == null ? Type.NULL : Type.STRING, str = value }); }
    public void AddField(string name, int value) { AddField(name, new JSONObject { type = Type.NUMBER, n = value }); }
    public void AddField(string name, float value) { AddField(name, new JSONObject { type = Type.NUMBER, n = value }); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject { type = Type.BOOL, b = value }); }

    public override string ToString()
    {
        var sb = new StringBuilder();
        Write(sb);
        return sb.ToString();
    }

    static void Quote(StringBuilder sb, string text)
    {
        sb.Append('"');
        foreach (char c in text)
        {
            if (c == '"' || c == '\\') sb.Append('\\').Append(c);
            else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
            else sb.Append(c);
        }
        sb.Append('"');
    }

    void Write(StringBuilder sb)
    {
        switch (type)
        {
            case Type.STRING: Quote(sb, str); break;
            case Type.NUMBER: sb.Append(n.ToString("R", CultureInfo.InvariantCulture)); break;
            case Type.BOOL: sb.Append(b ? "true" : "false"); break;
            case Type.ARRAY:
                sb.Append('[');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    list[k].Write(sb);
                }
                sb.Append(']');
                break;
            case Type.OBJECT:
                sb.Append('{');
                for (int k = 0; k < list.Count; k++)
                {
                    if (k > 0) sb.Append(',');
                    Quote(sb, keys[k]);
                    sb.Append(':');
                    list[k].Write(sb);
                }
                sb.Append('}');
                break;
            default: sb.Append("null"); break;
        }
    }
}
