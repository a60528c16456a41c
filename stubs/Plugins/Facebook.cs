// Stand-in for the Facebook SDK (FB) and its Facebook.MiniJSON.Json: a local sign-in where Login signs in one local user when asked, and a real JSON reader and writer built on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public enum HttpMethod
{
	GET,
	POST,
	DELETE,
}

/// <summary>
/// The answer to an FB call: Text (JSON) on success, Error otherwise.
/// </summary>
public class FBResult
{
	public string Text;
	public string Error;
	/// <summary>The picture a picture query answers.</summary>
	public Texture2D Texture;

	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}
}

/// <summary>
/// No Facebook service is reached. Login signs in the local user (LocalUserId, LocalFirstName,
/// LocalLastName) and Logout signs out; API answers "/me" with that user's profile.
/// </summary>
public static class FB
{
	public static string LocalUserId = "local-user";
	public static string LocalFirstName = "Local";
	public static string LocalLastName = "User";

	static string userId = "";
	static string accessToken = "";

	public static bool IsLoggedIn
	{
		get { return !string.IsNullOrEmpty(userId); }
	}

	/// <summary>
	/// The signed-in user's id, "" when signed out.
	/// </summary>
	public static string UserId
	{
		get { return userId; }
	}

	public static string AccessToken
	{
		get { return accessToken; }
	}

	public static void Init(InitDelegate onInitComplete)
	{
		Init(onInitComplete, null, null);
	}

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		Debug.Log("FB: initialized (local sign-in)");
		if (onInitComplete != null)
		{
			onInitComplete();
		}
	}

	public static void Login(string scope)
	{
		Login(scope, null);
	}

	/// <summary>
	/// Signs in the local user and answers with {"is_logged_in": true, "user_id": ...,
	/// "access_token": ...}.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		userId = LocalUserId;
		accessToken = "local-token-" + LocalUserId;
		Debug.Log("FB: logged in as " + userId + (string.IsNullOrEmpty(scope) ? "" : " (scope " + scope + ")"));
		if (callback != null)
		{
			Dictionary<string, object> answer = new Dictionary<string, object>();
			answer["is_logged_in"] = true;
			answer["user_id"] = userId;
			answer["access_token"] = accessToken;
			callback(new FBResult(Facebook.MiniJSON.Json.Serialize(answer), null));
		}
	}

	public static void Logout()
	{
		if (IsLoggedIn)
		{
			Debug.Log("FB: logged out " + userId);
		}
		userId = "";
		accessToken = "";
	}

	/// <summary>
	/// Graph queries: "/me" (or "me", with or without "?fields=...") answers the signed-in user's
	/// id, first_name, last_name and name; "/ID/picture" a blank Texture; anything else, or any
	/// query while signed out, answers an Error.
	/// </summary>
	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		FBResult result;
		string path = (query ?? "").Split('?')[0].Trim('/');
		if (!IsLoggedIn)
		{
			result = new FBResult(null, "not logged in");
		}
		else if (path == "me" && method == HttpMethod.GET)
		{
			Dictionary<string, object> me = new Dictionary<string, object>();
			me["id"] = userId;
			me["first_name"] = LocalFirstName;
			me["last_name"] = LocalLastName;
			me["name"] = LocalFirstName + " " + LocalLastName;
			result = new FBResult(Facebook.MiniJSON.Json.Serialize(me), null);
		}
		else if (path.EndsWith("/picture") && method == HttpMethod.GET)
		{
			// A blank picture of the size asked for (width, height; 50 when not given).
			System.Collections.Specialized.NameValueCollection q = System.Web.HttpUtility.ParseQueryString(query.Substring(query.IndexOf('?') + 1));
			result = new FBResult("", null) { Texture = new Texture2D(int.Parse(q["width"] ?? "50"), int.Parse(q["height"] ?? "50")) };
		}
		else
		{
			result = new FBResult(null, "no Facebook service here for " + method + " " + query);
		}
		if (callback != null)
		{
			callback(result);
		}
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>
	/// JSON to plain objects and back: objects become Dictionary&lt;string, object&gt;, arrays
	/// List&lt;object&gt;, whole numbers long, other numbers double, and strings, true/false and null as
	/// themselves. Text that is not JSON gives null.
	/// </summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return Convert(doc.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object Convert(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
				{
					Dictionary<string, object> obj = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
					{
						obj[p.Name] = Convert(p.Value);
					}
					return obj;
				}
				case JsonValueKind.Array:
				{
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
					{
						list.Add(Convert(item));
					}
					return list;
				}
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
				{
					long l;
					if (e.TryGetInt64(out l))
					{
						return l;
					}
					return e.GetDouble();
				}
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		/// <summary>
		/// Writes dictionaries as objects (keys by ToString), other collections as arrays,
		/// numbers, bools, strings and null as JSON values, and anything else as its string.
		/// </summary>
		public static string Serialize(object obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(stream))
				{
					Write(w, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object value)
		{
			if (value == null)
			{
				w.WriteNullValue();
			}
			else if (value is string)
			{
				w.WriteStringValue((string)value);
			}
			else if (value is bool)
			{
				w.WriteBooleanValue((bool)value);
			}
			else if (value is char)
			{
				w.WriteStringValue(value.ToString());
			}
			else if (value is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)value)
				{
					w.WritePropertyName(entry.Key.ToString());
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (value is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)value)
				{
					Write(w, item);
				}
				w.WriteEndArray();
			}
			else if (value is float || value is double || value is decimal)
			{
				double d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (double.IsNaN(d) || double.IsInfinity(d))
				{
					w.WriteNullValue();
				}
				else
				{
					w.WriteNumberValue(d);
				}
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
			{
				w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else if (value is ulong)
			{
				w.WriteNumberValue((ulong)value);
			}
			else if (value is Enum)
			{
				w.WriteNumberValue(System.Convert.ToInt64(value, CultureInfo.InvariantCulture));
			}
			else
			{
				w.WriteStringValue(value.ToString());
			}
		}
	}
}
