// Stand-in for the game's web services, on 127.0.0.1 only:
// - the mobile service: in-memory tables (tables/<Name>[/<id>], $filter on reads), login/<provider>,
//   and the custom calls api/getdukedata, api/getdukeplayerdata, api/getcurrentplayer;
// - the level server: queryLevel.php (the stored level by id) and submitLevel.php (stores one);
// - the ad hosts: any other path is a file under files/ (xml/..., images/...).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

namespace StandInServer
{
	public class WebServer : IDisposable
	{
		static readonly JsonNodeOptions CaseInsensitive = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

		readonly HttpListener listener = new HttpListener();
		readonly object gate = new object();
		readonly Dictionary<string, List<JsonObject>> tables = new Dictionary<string, List<JsonObject>>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, string> levels = new Dictionary<string, string>();
		int nextId = 1, nextLevelId = 1;

		/// <summary>The folder the ad files are served from.</summary>
		public string FilesRoot = Path.Combine(AppContext.BaseDirectory, "files");

		public string Url { get; private set; }

		/// <summary>Starts listening on 127.0.0.1:port (0: a free port); returns the base URL.</summary>
		public string Start(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(Url);
			listener.Start();
			Task.Run(Loop);
			return Url;
		}

		public void Dispose() { if (listener.IsListening) listener.Stop(); listener.Close(); }

		async Task Loop()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); }
				catch (Exception) { return; }
				_ = Task.Run(() => Handle(context));
			}
		}

		struct Reply
		{
			public int Status;
			public string Type;
			public byte[] Body;
		}

		static Reply Json(int status, JsonNode node) { return new Reply { Status = status, Type = "application/json", Body = Encoding.UTF8.GetBytes(node == null ? "" : node.ToJsonString()) }; }
		static Reply Text(int status, string text) { return new Reply { Status = status, Type = "text/plain; charset=utf-8", Body = Encoding.UTF8.GetBytes(text) }; }
		static Reply Error(int status, string message) { return Json(status, new JsonObject { ["error"] = message }); }

		void Handle(HttpListenerContext context)
		{
			HttpListenerRequest request = context.Request;
			Reply reply;
			try
			{
				string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
				reply = Route(request, Uri.UnescapeDataString(request.Url.AbsolutePath).Trim('/'), body);
			}
			catch (Exception e)
			{
				reply = Error(400, e.Message);
			}
			try
			{
				context.Response.StatusCode = reply.Status;
				context.Response.ContentType = reply.Type;
				context.Response.ContentLength64 = reply.Body.Length;
				context.Response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
				context.Response.Close();
			}
			catch (Exception) { }
		}

		Reply Route(HttpListenerRequest request, string path, string body)
		{
			string[] parts = path.Split('/');
			string method = request.HttpMethod;
			if (path == "")
				return Text(200, "stand-in web services");
			if (parts[0] == "tables" || parts[0] == "login")
			{
				if (string.IsNullOrEmpty(request.Headers["X-ZUMO-APPLICATION"]))
					return Error(401, "no application key");
				if (parts[0] == "tables" && parts.Length <= 3)
					return Table(method, parts[1], parts.Length == 3 ? parts[2] : null, request.QueryString["$filter"], body);
				if (parts.Length == 2 && method == "POST")
					return Login(body);
			}
			if (parts[0] == "api" && parts.Length == 2)
				return Api(parts[1], request.QueryString);
			NameValueCollection fields = new NameValueCollection(request.QueryString);
			bool form = (request.ContentType ?? "").Contains("form-urlencoded");
			if (form)
				fields.Add(HttpUtility.ParseQueryString(body));
			if (parts[parts.Length - 1] == "queryLevel.php")
				return QueryLevel(fields["id"] ?? "");
			if (parts[parts.Length - 1] == "submitLevel.php")
				return SubmitLevel(fields["id"], form ? fields["levelData"] : body);
			return File(path);
		}

		// ---- the mobile service ----

		Reply Table(string method, string name, string id, string filter, string body)
		{
			lock (gate)
			{
				List<JsonObject> rows;
				if (!tables.TryGetValue(name, out rows))
					tables[name] = rows = new List<JsonObject>();
				if (id == null && method == "GET")
					return Json(200, new JsonArray(rows.Where(r => string.IsNullOrEmpty(filter) || ODataFilter.Matches(filter, r)).Select(r => r.DeepClone()).ToArray()));
				if (id == null && method == "POST")
				{
					JsonObject row = JsonNode.Parse(body, CaseInsensitive).AsObject();
					row.Remove("id");
					row["id"] = nextId++;
					rows.Add(row);
					return Json(201, row);
				}
				JsonObject found = rows.FirstOrDefault(r => r["id"] != null && r["id"].ToString() == id);
				if (id == null || (found == null && (method == "GET" || method == "PATCH" || method == "DELETE")))
					return Error(404, "no row " + id + " in " + name);
				switch (method)
				{
					case "GET":
						return Json(200, found);
					case "PATCH":
						foreach (KeyValuePair<string, JsonNode> field in JsonNode.Parse(body).AsObject())
							if (!string.Equals(field.Key, "id", StringComparison.OrdinalIgnoreCase))
								found[field.Key] = field.Value == null ? null : field.Value.DeepClone();
						return Json(200, found);
					case "DELETE":
						rows.Remove(found);
						return Json(204, null);
				}
				return Error(405, method + " not allowed");
			}
		}

		/// <summary>
		/// No provider is asked: the token names the user (the sign-in stand-in's tokens are
		/// "local-token-&lt;user id&gt;"; any other token is taken as the id itself).
		/// </summary>
		static Reply Login(string body)
		{
			string token = (string)JsonNode.Parse(body)["access_token"];
			if (string.IsNullOrEmpty(token))
				return Error(401, "no access token");
			// The provider named in the path is ignored and every user id gets the Facebook:
			// prefix, whereas the real mobile service checks the token with the provider that was
			// called and puts that provider's name in front of the id.
			string user = token.StartsWith("local-token-") ? token.Substring("local-token-".Length) : token;
			return Json(200, new JsonObject
			{
				["user"] = new JsonObject { ["userId"] = "Facebook:" + user },
				["authenticationToken"] = "token-" + Guid.NewGuid().ToString("N")
			});
		}

		List<JsonObject> Rows(string name)
		{
			List<JsonObject> rows;
			return tables.TryGetValue(name, out rows) ? rows : new List<JsonObject>();
		}

		/// <summary>The fields joined by commas; a comma or bar inside a value would split it, so it becomes a space.</summary>
		static string Line(JsonObject row, params string[] names)
		{
			return string.Join(",", names.Select(n => (row[n] == null ? "" : row[n].ToString()).Replace(',', ' ').Replace('|', ' ')));
		}

		const string PlayerFields = "id currentlevel devicetokenios clientid stars playername";

		Reply Api(string name, NameValueCollection query)
		{
			lock (gate)
			{
				switch (name)
				{
					case "getdukedata":
						return Json(200, new JsonObject { ["levelData"] = string.Join("|", Rows("DukeLevelData").Select(r => Line(r, "id", "level", "videoid"))) });
					case "getdukeplayerdata":
						IEnumerable<JsonObject> players = Rows("DukePlayerProfile").OrderByDescending(r => r["stars"] == null ? 0 : (double)r["stars"]);
						return Json(200, new JsonObject { ["playerData"] = string.Join("|", players.Select(r => Line(r, PlayerFields.Split(' ')))) });
					case "getcurrentplayer":
						string client = query["client_id"] ?? "";
						JsonObject player = Rows("DukePlayerProfile").FirstOrDefault(r => client != "" && r["clientid"] != null && r["clientid"].ToString() == client);
						if (player == null)
							return Error(404, "no player " + client);
						return Json(200, new JsonObject { ["currentPlayer"] = Line(player, PlayerFields.Split(' ')) });
				}
				return Error(404, "no api " + name);
			}
		}

		// ---- the level server ----

		/// <summary>The stored level, else files/levels/&lt;id&gt;.xml, else an error text.</summary>
		Reply QueryLevel(string id)
		{
			string xml;
			lock (gate)
				levels.TryGetValue(id, out xml);
			string file = Path.Combine(FilesRoot, "levels", id + ".xml");
			if (xml == null && id.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-') && id != "" && System.IO.File.Exists(file))
				xml = System.IO.File.ReadAllText(file);
			return xml == null ? Text(404, "Error: no level with id " + id) : new Reply { Status = 200, Type = "text/xml; charset=utf-8", Body = Encoding.UTF8.GetBytes(xml) };
		}

		/// <summary>Stores the level under the given id or a new one; answers the id.</summary>
		Reply SubmitLevel(string id, string xml)
		{
			if (string.IsNullOrEmpty(xml))
				return Text(400, "Error: no levelData");
			lock (gate)
			{
				if (string.IsNullOrEmpty(id))
					id = (nextLevelId++).ToString();
				levels[id] = xml;
			}
			return Text(200, id);
		}

		// ---- the ad hosts ----

		Reply File(string path)
		{
			string root = Path.GetFullPath(FilesRoot) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(Path.Combine(root, path));
			if (!full.StartsWith(root) || !System.IO.File.Exists(full))
				return Text(404, "Error: not found: " + path);
			string ext = Path.GetExtension(full).ToLowerInvariant();
			string type = ext == ".xml" ? "text/xml" : ext == ".png" ? "image/png" : "application/octet-stream";
			return new Reply { Status = 200, Type = type, Body = System.IO.File.ReadAllBytes(full) };
		}
	}
}
