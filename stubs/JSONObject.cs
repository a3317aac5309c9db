// Stand-in for the JSONObject asset: a JSON tree that parses and prints real JSON.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public bool b;
	public float f { get { return (float)n; } }
	public int i { get { return (int)n; } }

	public JSONObject(Type t = Type.NULL) { type = t; }
	public JSONObject(string value) { type = Type.STRING; str = value; }
	public JSONObject(double value) { type = Type.NUMBER; n = value; }
	public JSONObject(bool value) { type = Type.BOOL; b = value; }

	public int Count { get { return list.Count; } }

	public JSONObject this[int index] { get { return list[index]; } }
	public JSONObject this[string key] { get { return GetField(key); } }

	public JSONObject GetField(string key)
	{
		int index = keys.IndexOf(key);
		return index < 0 ? null : list[index];
	}
	public bool HasField(string key) { return keys.Contains(key); }

	public void AddField(string key, JSONObject value)
	{
		type = Type.OBJECT;
		keys.Add(key);
		list.Add(value ?? new JSONObject());
	}
	public void AddField(string key, string value) { AddField(key, value == null ? null : new JSONObject(value)); }
	public void AddField(string key, int value) { AddField(key, new JSONObject(value)); }
	public void AddField(string key, bool value) { AddField(key, new JSONObject(value)); }

	/// <summary>Appends an item; an empty object becomes an array, as the asset does.</summary>
	public void Add(JSONObject value)
	{
		if (type != Type.ARRAY && list.Count == 0) type = Type.ARRAY;
		list.Add(value);
	}
	public void Add(int value) { Add(new JSONObject(value)); }
	public void Add(string value) { Add(new JSONObject(value)); }

	/// <summary>Copies the fields of another object into this one, replacing same-named fields.</summary>
	public void Merge(JSONObject other)
	{
		for (int n = 0; other != null && n < other.keys.Count; n++)
		{
			int index = keys.IndexOf(other.keys[n]);
			if (index < 0) AddField(other.keys[n], other.list[n]);
			else list[index] = other.list[n];
		}
	}

	public static JSONObject Create(string text)
	{
		int pos = 0;
		try { return text == null ? new JSONObject() : parse(text, ref pos); }
		catch (System.Exception) { return new JSONObject(); }
	}

	static void skip(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

	static JSONObject parse(string s, ref int p)
	{
		skip(s, ref p);
		char c = s[p];
		if (c == '{' || c == '[')
		{
			var node = new JSONObject(c == '{' ? Type.OBJECT : Type.ARRAY);
			p++;
			skip(s, ref p);
			if (s[p] == (c == '{' ? '}' : ']')) { p++; return node; }
			while (true)
			{
				skip(s, ref p);
				if (c == '{')
				{
					string key = parse(s, ref p).str;
					skip(s, ref p);
					p++; // ':'
					node.keys.Add(key);
				}
				node.list.Add(parse(s, ref p));
				skip(s, ref p);
				if (s[p++] != ',') return node;
			}
		}
		if (c == '"')
		{
			var sb = new StringBuilder();
			for (p++; s[p] != '"'; p++)
			{
				if (s[p] != '\\') { sb.Append(s[p]); continue; }
				char e = s[++p];
				if (e == 'u') { sb.Append((char)int.Parse(s.Substring(p + 1, 4), NumberStyles.HexNumber)); p += 4; }
				else sb.Append(e == 'n' ? '\n' : e == 't' ? '\t' : e == 'r' ? '\r' : e == 'b' ? '\b' : e == 'f' ? '\f' : e);
			}
			p++;
			return new JSONObject(sb.ToString());
		}
		int start = p;
		while (p < s.Length && ",]} \t\r\n".IndexOf(s[p]) < 0) p++;
		string word = s.Substring(start, p - start);
		if (word == "true" || word == "false") return new JSONObject(word == "true");
		if (word == "null") return new JSONObject();
		return new JSONObject(double.Parse(word, CultureInfo.InvariantCulture));
	}

	static string quote(string s)
	{
		var sb = new StringBuilder("\"");
		foreach (char c in s)
		{
			if (c == '"' || c == '\\') sb.Append('\\').Append(c);
			else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
			else sb.Append(c);
		}
		return sb.Append('"').ToString();
	}

	public override string ToString()
	{
		switch (type)
		{
			case Type.STRING: return quote(str);
			case Type.NUMBER: return n.ToString(CultureInfo.InvariantCulture);
			case Type.BOOL: return b ? "true" : "false";
			case Type.ARRAY: return "[" + string.Join(",", list) + "]";
			case Type.OBJECT:
				var parts = new List<string>();
				for (int n = 0; n < list.Count; n++) parts.Add(quote(keys[n]) + ":" + list[n]);
				return "{" + string.Join(",", parts) + "}";
			default: return "null";
		}
	}
}
