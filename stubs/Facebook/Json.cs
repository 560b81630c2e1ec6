// Stand-in for the Facebook SDK's Facebook.MiniJSON.Json, a plain stand-in written for this project:
// a small hand-written parser that turns JSON text into Dictionary<string, object>, List<object>,
// string, long, double, bool and null, and answers null for text that is not JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Facebook.MiniJSON
{
	/// <summary>
	/// A single Reader walks the text with one index: Value skips white space and picks a parser
	/// from the next character, and Object and Array call Value again for each member. Any
	/// malformed spot throws a FormatException, which Deserialize turns into null; it also gives
	/// null when anything but white space follows the value.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			Reader r = new Reader(json);
			try
			{
				object value = r.Value();
				r.SkipSpace();
				return r.AtEnd ? value : null;
			}
			catch (FormatException) { return null; }
		}

		sealed class Reader
		{
			readonly string s;
			int i;
			public Reader(string text) { s = text; }

			public bool AtEnd { get { return i >= s.Length; } }
			static FormatException Bad() { return new FormatException("not JSON"); }

			public void SkipSpace() { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

			char Next()
			{
				SkipSpace();
				if (AtEnd) throw Bad();
				return s[i];
			}

			void Expect(string word)
			{
				if (string.CompareOrdinal(s, i, word, 0, word.Length) != 0) throw Bad();
				i += word.Length;
			}

			public object Value()
			{
				char c = Next();
				switch (c)
				{
					case '{': return Object();
					case '[': return Array();
					case '"': return String();
					case 't': Expect("true"); return true;
					case 'f': Expect("false"); return false;
					case 'n': Expect("null"); return null;
					default:
						if (c == '-' || (c >= '0' && c <= '9')) return Number();
						throw Bad();
				}
			}

			Dictionary<string, object> Object()
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				i++;
				if (Next() == '}') { i++; return d; }
				while (true)
				{
					if (Next() != '"') throw Bad();
					string key = String();
					if (Next() != ':') throw Bad();
					i++;
					d[key] = Value();
					char c = Next(); i++;
					if (c == '}') return d;
					if (c != ',') throw Bad();
				}
			}

			List<object> Array()
			{
				List<object> list = new List<object>();
				i++;
				if (Next() == ']') { i++; return list; }
				while (true)
				{
					list.Add(Value());
					char c = Next(); i++;
					if (c == ']') return list;
					if (c != ',') throw Bad();
				}
			}

			string String()
			{
				StringBuilder sb = new StringBuilder();
				i++;
				while (true)
				{
					if (AtEnd) throw Bad();
					char c = s[i++];
					if (c == '"') return sb.ToString();
					if (c != '\\') { sb.Append(c); continue; }
					if (AtEnd) throw Bad();
					c = s[i++];
					switch (c)
					{
						case '"': case '\\': case '/': sb.Append(c); break;
						case 'b': sb.Append('\b'); break;
						case 'f': sb.Append('\f'); break;
						case 'n': sb.Append('\n'); break;
						case 'r': sb.Append('\r'); break;
						case 't': sb.Append('\t'); break;
						case 'u':
							int code;
							if (i + 4 > s.Length || !int.TryParse(s.Substring(i, 4), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out code)) throw Bad();
							sb.Append((char)code); i += 4; break;
						default: throw Bad();
					}
				}
			}

			// Whole numbers come back as long, the rest as double.
			object Number()
			{
				int start = i;
				bool whole = true;
				while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0)
				{
					if (s[i] == '.' || s[i] == 'e' || s[i] == 'E') whole = false;
					i++;
				}
				string text = s.Substring(start, i - start);
				long l;
				if (whole && long.TryParse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out l)) return l;
				double d;
				if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
				throw Bad();
			}
		}
	}
}
