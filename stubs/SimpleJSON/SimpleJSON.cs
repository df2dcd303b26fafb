// Stand-in for the SimpleJSON plug-in: a small working JSON reader and writer with the members the
// game calls (JSONNode, JSONClass, JSONArray with [-1] appending, JSON.Parse, AsBool, ToString).
// A missing key reads as a node that equals null and can be indexed further.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		/// <summary>
		/// A missing key gives a JSONMissing, and writes to it are dropped, so node["a"]["b"] = x
		/// stores nothing when a is absent; SimpleJSON's lazy node instead adds the missing key to
		/// its parent on assignment.
		/// </summary>
		public virtual JSONNode this[string key] { get { return new JSONMissing(); } set { } }
		public virtual JSONNode this[int index] { get { return new JSONMissing(); } set { } }
		public virtual string Value { get { return ""; } set { } }
		public virtual int Count { get { return 0; } }
		public virtual bool AsBool
		{
			// Text that is not true or false reads as true unless it is empty or "0", so "0" gives
			// false here, while SimpleJSON gives true for any non-empty text.
			get { bool b; return bool.TryParse(Value, out b) ? b : !string.IsNullOrEmpty(Value) && Value != "0"; }
		}
		public virtual int AsInt { get { int i; return int.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out i) ? i : 0; } }
		public virtual float AsFloat { get { float f; return float.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out f) ? f : 0; } }
		public virtual double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Any, CultureInfo.InvariantCulture, out d) ? d : 0; } }
		internal virtual void Write(StringBuilder sb) { sb.Append("null"); }
		public override string ToString() { StringBuilder sb = new StringBuilder(); Write(sb); return sb.ToString(); }

		public static implicit operator JSONNode(string s) { return new JSONData(s); }
		public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null && (ReferenceEquals(a, null) || a is JSONMissing)) return true;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		internal static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4")); else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}

	// A key that is not there: equals null, reads as empty.
	public class JSONMissing : JSONNode { }

	public class JSONData : JSONNode
	{
		string value;
		internal bool quoted = true;
		public JSONData(string value) { this.value = value; }
		public JSONData(bool value) { this.value = value ? "true" : "false"; quoted = false; }
		public JSONData(int value) { this.value = value.ToString(CultureInfo.InvariantCulture); quoted = false; }
		public JSONData(float value) { this.value = value.ToString(CultureInfo.InvariantCulture); quoted = false; }
		public override string Value { get { return value; } set { this.value = value; } }
		/// <summary>
		/// Values built from a bool, int or float, and unquoted words read by Parse, are written
		/// bare (true, 5); SimpleJSON's JSONData writes every value in quotes.
		/// </summary>
		internal override void Write(StringBuilder sb) { if (quoted) Quote(sb, value ?? ""); else sb.Append(value); }
	}

	public class JSONArray : JSONNode
	{
		readonly List<JSONNode> items = new List<JSONNode>();
		public override int Count { get { return items.Count; } }
		public override JSONNode this[int index]
		{
			get { return index >= 0 && index < items.Count ? items[index] : new JSONMissing(); }
			set { if (index < 0 || index >= items.Count) items.Add(value); else items[index] = value; }
		}
		public override JSONNode this[string key] { get { return new JSONMissing(); } set { items.Add(value); } }
		public void Add(JSONNode node) { items.Add(node); }
		public IEnumerable<JSONNode> Childs { get { return items; } }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('[');
			for (int i = 0; i < items.Count; i++) { if (i > 0) sb.Append(','); items[i].Write(sb); }
			sb.Append(']');
		}
	}

	public class JSONClass : JSONNode
	{
		readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
		public override int Count { get { return members.Count; } }
		public override JSONNode this[string key]
		{
			get
			{
				foreach (var m in members) if (m.Key == key) return m.Value;
				return new JSONMissing();
			}
			set
			{
				int i = members.FindIndex(m => m.Key == key);
				var pair = new KeyValuePair<string, JSONNode>(key, value);
				if (i < 0) members.Add(pair); else members[i] = pair;
			}
		}
		/// <summary>
		/// Setting a member by position is ignored in this stub; SimpleJSON's JSONClass replaces
		/// the value at that position.
		/// </summary>
		public override JSONNode this[int index] { get { return index >= 0 && index < members.Count ? members[index].Value : new JSONMissing(); } set { } }
		public void Add(string key, JSONNode node) { this[key] = node; }
		public IEnumerable<string> Keys { get { return members.Select(m => m.Key); } }
		internal override void Write(StringBuilder sb)
		{
			sb.Append('{');
			for (int i = 0; i < members.Count; i++)
			{
				if (i > 0) sb.Append(',');
				Quote(sb, members[i].Key);
				sb.Append(':');
				members[i].Value.Write(sb);
			}
			sb.Append('}');
		}
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			int pos = 0;
			JSONNode node = ReadValue(text, ref pos);
			SkipSpace(text, ref pos);
			if (pos < text.Length) throw new FormatException("JSON: unexpected text at " + pos);
			return node;
		}

		static void SkipSpace(string s, ref int p) { while (p < s.Length && char.IsWhiteSpace(s[p])) p++; }

		static JSONNode ReadValue(string s, ref int p)
		{
			SkipSpace(s, ref p);
			if (p >= s.Length) throw new FormatException("JSON: unexpected end");
			char c = s[p];
			if (c == '{')
			{
				JSONClass obj = new JSONClass();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == '}') { p++; return obj; }
				while (true)
				{
					SkipSpace(s, ref p);
					string key = ReadString(s, ref p);
					SkipSpace(s, ref p);
					Expect(s, ref p, ':');
					obj[key] = ReadValue(s, ref p);
					SkipSpace(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, '}');
					return obj;
				}
			}
			if (c == '[')
			{
				JSONArray arr = new JSONArray();
				p++;
				SkipSpace(s, ref p);
				if (p < s.Length && s[p] == ']') { p++; return arr; }
				while (true)
				{
					arr.Add(ReadValue(s, ref p));
					SkipSpace(s, ref p);
					if (p < s.Length && s[p] == ',') { p++; continue; }
					Expect(s, ref p, ']');
					return arr;
				}
			}
			if (c == '"') return new JSONData(ReadString(s, ref p));
			int start = p;
			while (p < s.Length && ",}] \t\r\n".IndexOf(s[p]) < 0) p++;
			string word = s.Substring(start, p - start);
			if (word == "null") return new JSONMissing();
			if (word.Length == 0) throw new FormatException("JSON: unexpected '" + c + "' at " + start);
			return new JSONData(word) { quoted = false };
		}

		static void Expect(string s, ref int p, char c)
		{
			if (p >= s.Length || s[p] != c) throw new FormatException("JSON: expected '" + c + "' at " + p);
			p++;
		}

		static string ReadString(string s, ref int p)
		{
			Expect(s, ref p, '"');
			StringBuilder sb = new StringBuilder();
			while (p < s.Length && s[p] != '"')
			{
				char c = s[p++];
				if (c != '\\') { sb.Append(c); continue; }
				char e = s[p++];
				switch (e)
				{
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'u': sb.Append((char)int.Parse(s.Substring(p, 4), NumberStyles.HexNumber)); p += 4; break;
					default: sb.Append(e); break;
				}
			}
			Expect(s, ref p, '"');
			return sb.ToString();
		}
	}
}
