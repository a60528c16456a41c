// Stand-in for the game's web services: evaluates a table read's OData $filter against a stored row
// (eq ne gt ge lt le, and or not, parentheses, string/number/true/false/null literals, field names,
// and the string functions startswith, endswith, substringof, indexof, tolower, toupper, trim,
// length, replace, substring).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer
{
	public class ODataFilter
	{
		readonly List<string> tokens;
		readonly JsonObject row;
		int pos;

		ODataFilter(string filter, JsonObject row)
		{
			tokens = Tokenize(filter);
			this.row = row;
		}

		public static bool Matches(string filter, JsonObject row)
		{
			ODataFilter parser = new ODataFilter(filter, row);
			bool result = Truth(parser.Or());
			if (parser.pos != parser.tokens.Count)
				throw new FormatException("unexpected '" + parser.tokens[parser.pos] + "' in $filter");
			return result;
		}

		static List<string> Tokenize(string s)
		{
			List<string> list = new List<string>();
			int i = 0;
			while (i < s.Length)
			{
				int start = i;
				if (char.IsWhiteSpace(s[i])) { i++; continue; }
				if ("(),".IndexOf(s[i]) >= 0)
					i++;
				else
				{
					// A word, a number, a 'string' or a typed literal such as time'PT1H'.
					while (i < s.Length && !char.IsWhiteSpace(s[i]) && "(),'".IndexOf(s[i]) < 0)
						i++;
					if (i < s.Length && s[i] == '\'')
					{
						for (i++; i < s.Length && !(s[i] == '\'' && (i + 1 == s.Length || s[i + 1] != '\'')); i++)
							if (s[i] == '\'') i++;
						if (i++ >= s.Length)
							throw new FormatException("unclosed string in $filter");
					}
				}
				list.Add(s.Substring(start, i - start));
			}
			return list;
		}

		bool Take(string token)
		{
			if (pos < tokens.Count && tokens[pos] == token) { pos++; return true; }
			return false;
		}

		object Or()
		{
			object left = And();
			while (Take("or")) { bool right = Truth(And()); left = Truth(left) || right; }
			return left;
		}

		object And()
		{
			object left = Not();
			while (Take("and")) { bool right = Truth(Not()); left = Truth(left) && right; }
			return left;
		}

		object Not()
		{
			return Take("not") ? !Truth(Not()) : Compare();
		}

		object Compare()
		{
			object left = Primary();
			string op = pos < tokens.Count ? tokens[pos] : null;
			if (op != "eq" && op != "ne" && op != "gt" && op != "ge" && op != "lt" && op != "le")
				return left;
			pos++;
			object right = Primary();
			if (op == "eq") return Equal(left, right);
			if (op == "ne") return !Equal(left, right);
			int? c = left is double && right is double ? ((double)left).CompareTo((double)right)
				: left is string && right is string ? string.CompareOrdinal((string)left, (string)right) : (int?)null;
			return c != null && (op == "gt" ? c > 0 : op == "ge" ? c >= 0 : op == "lt" ? c < 0 : c <= 0);
		}

		static bool Equal(object a, object b)
		{
			return a == null || b == null ? a == b : a.Equals(b);
		}

		static bool Truth(object value)
		{
			return value is bool && (bool)value;
		}

		object Primary()
		{
			if (pos >= tokens.Count)
				throw new FormatException("$filter ends too soon");
			string token = tokens[pos++];
			if (token == "(")
			{
				object inner = Or();
				if (!Take(")")) throw new FormatException("missing ) in $filter");
				return inner;
			}
			if (token.EndsWith("'"))
			{
				int quote = token.IndexOf('\'');
				return token.Substring(quote + 1, token.Length - quote - 2).Replace("''", "'");
			}
			if (token == "true") return true;
			if (token == "false") return false;
			if (token == "null") return null;
			double number;
			if (double.TryParse(token, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
				return number;
			if (Take("("))
			{
				List<object> args = new List<object>();
				if (!Take(")"))
				{
					do args.Add(Or()); while (Take(","));
					if (!Take(")")) throw new FormatException("missing ) after " + token + " arguments");
				}
				return Call(token, args);
			}
			return Field(row[token]);
		}

		static object Field(JsonNode node)
		{
			if (node == null) return null;
			switch (node.GetValueKind())
			{
				case JsonValueKind.Number: return double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);
				case JsonValueKind.String: return node.GetValue<string>();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Null: return null;
			}
			return node.ToJsonString();
		}

		static string S(object value)
		{
			return value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		static object Call(string name, List<object> a)
		{
			switch (name)
			{
				case "startswith": return S(a[0]).StartsWith(S(a[1]), StringComparison.Ordinal);
				case "endswith": return S(a[0]).EndsWith(S(a[1]), StringComparison.Ordinal);
				case "substringof": return S(a[1]).Contains(S(a[0]));
				case "indexof": return (double)S(a[0]).IndexOf(S(a[1]), StringComparison.Ordinal);
				case "tolower": return S(a[0]).ToLowerInvariant();
				case "toupper": return S(a[0]).ToUpperInvariant();
				case "trim": return S(a[0]).Trim();
				case "length": return (double)S(a[0]).Length;
				case "replace": return S(a[0]).Replace(S(a[1]), S(a[2]));
				case "substring":
					int start = (int)(double)a[1];
					return a.Count > 2 ? S(a[0]).Substring(start, (int)(double)a[2]) : S(a[0]).Substring(start);
			}
			// Standard OData $filter also defines functions that this evaluator lacks, such as
			// concat, year, month and round. A filter that uses one of them ends here with a
			// FormatException instead of being evaluated.
			throw new FormatException("unknown function " + name + " in $filter");
		}
	}
}
