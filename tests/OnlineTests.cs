/*
 * Drives the AzureMobileServices client against an in-process WebServer on loopback. Each call
 * reports through a callback, and Wait turns that into a blocking wait of up to 20 seconds.
 * FilterExpressionWriter's filter text is checked, and the server's rows for each filter are
 * compared with the same predicate compiled and run on the inserted items. A round trip of insert,
 * update, lookup, delete and read follows, then the mapping of HTTP results to
 * AzureResponseStatus, then a login. The class uses no engine state, so it is not in the "Engine"
 * collection.
 */
using System.Linq.Expressions;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Linq2Rest.Provider.Writers;
using Renverel.Azure;
using StandInServer;

/// <summary>The mobile-service client and its filter writer, against the stand-in server (in-process, loopback).</summary>
public class OnlineTests : IDisposable
{
	readonly WebServer server = new WebServer();
	readonly string url;
	readonly AzureMobileServices azure;

	public OnlineTests()
	{
		url = server.Start(0);
		azure = new AzureMobileServices(url, "test-key");
	}

	public void Dispose() { server.Dispose(); }

	/// <summary>
	/// TrySetResult lets a repeated callback pass without throwing. After 20 seconds with no
	/// callback the test fails with "no callback".
	/// </summary>
	static AzureResponse<T> Wait<T>(Action<Action<AzureResponse<T>>> call)
	{
		var done = new TaskCompletionSource<AzureResponse<T>>();
		call(r => done.TrySetResult(r));
		Assert.True(done.Task.Wait(TimeSpan.FromSeconds(20)), "no callback");
		return done.Task.Result;
	}

	/// <summary>
	/// Returns the response data, which the round-trip test shows is the same object with its Id
	/// filled in.
	/// </summary>
	T Insert<T>(T item) where T : class { return Wait<T>(cb => azure.Insert(item, cb)).ResponseData; }

	List<T> Where<T>(Expression<Func<T, bool>> predicate) where T : class
	{
		var r = Wait<List<T>>(cb => azure.Where(predicate, cb));
		Assert.Equal(AzureResponseStatus.Success, r.Status);
		return r.ResponseData;
	}

	/// <summary>
	/// Only writes the filter text; nothing is sent to the server.
	/// </summary>
	static string F<T>(Expression<Func<T, bool>> predicate) { return FilterExpressionWriter.Write(predicate); }

	[Fact]
	public void WhereSendsTheFilterAndGetsTheMatchingRows()
	{
		// Four profiles with 3, 1, 5 and 4 stars. Two have more than 2 stars and a name starting
		// with "A", and they come back in insertion order.
		foreach (var (name, stars) in new[] { ("Anna", 3), ("Aki", 1), ("Bert", 5), ("Alex", 4) })
			Insert(new DukePlayerProfile { clientId = "Facebook_" + name, playerName = name, stars = stars, currentLevel = "1" });
		Expression<Func<DukePlayerProfile, bool>> predicate = p => p.stars > 2 && p.playerName.StartsWith("A");
		Assert.Equal("(stars gt 2) and startswith(playername, 'A')", F(predicate));
		Assert.Equal(new[] { "Anna", "Alex" }, Where(predicate).Select(p => p.playerName));
	}

	[Fact]
	public void FilterWriterOperatorsAndTheServerAgreeWithLinq()
	{
		// The captured local min is written as its value 3, not as a name.
		int min = 3;
		var cases = new List<(string, Expression<Func<ToDoItem, bool>>)>
		{
			("Id eq 3", t => t.Id == 3),
			("(Id ne 1) and (Id ge 3)", t => t.Id != 1 && t.Id >= min),
			("(Id lt 2) or (Id le 4)", t => t.Id < 2 || t.Id <= 4),
			("not complete", t => !t.Complete),
			("not ((complete eq true) and (Id gt 2))", t => !(t.Complete == true && t.Id > 2)),
			("text eq 'it''s'", t => t.Text == "it's"),
			("text ne null", t => t.Text != null),
			("endswith(text, 'k') or substringof('ILK', toupper(text))", t => t.Text.EndsWith("k") || t.Text.ToUpper().Contains("ILK")),
		};
		// The server numbers the five items 1 to 5 in insert order. The filters use lower-case
		// column names like complete and text, while Id keeps its case.
		var items = new[] { ("milk", true), ("it's", false), ("bread", false), ("silk", true), ("cheese", true) }
			.Select(x => Insert(new ToDoItem { Text = x.Item1, Complete = x.Item2 })).ToList();
		Assert.Equal(new int?[] { 1, 2, 3, 4, 5 }, items.Select(i => i.Id));
		foreach (var (filter, predicate) in cases)
		{
			Assert.Equal(filter, F(predicate));
			Assert.Equal(items.Where(predicate.Compile()).Select(i => i.Id), Where(predicate).Select(i => i.Id));
		}
		// Text only: an equality test against null is written as "eq null".
		Assert.Equal("(level lt 5) and (userid eq null)", F<DukeLevelData>(d => d.level < 5 && d.userId == null));
	}

	[Fact]
	public void InsertUpdateLookupDeleteRoundTrip()
	{
		// Insert fills in Id on the passed object itself, so the later update and delete can use
		// it.
		var level = new DukeLevelData { level = 4, toolCount = 2, time = 30, videoId = 7 };
		var inserted = Wait<DukeLevelData>(cb => azure.Insert(level, cb));
		Assert.Equal(AzureResponseStatus.Success, inserted.Status);
		Assert.Same(level, inserted.ResponseData);
		Assert.NotNull(level.Id);
		int id = level.Id.Value;

		level.toolCount = 1;
		Assert.Equal(AzureResponseStatus.Success, Wait<DukeLevelData>(cb => azure.Update(level, cb)).Status);
		var found = Wait<DukeLevelData>(cb => azure.Lookup(id, cb)).ResponseData;
		// The lookup returns the updated tool count 1, with the other fields as inserted.
		Assert.Equal((id, 4, 1, 30, 7), (found.Id.Value, found.level, found.toolCount, found.time, found.videoId));

		Assert.Equal(AzureResponseStatus.Success, Wait<object>(cb => azure.Delete(level, cb)).Status);
		Assert.Empty(Wait<List<DukeLevelData>>(cb => azure.Read(cb)).ResponseData);
	}

	[Fact]
	public void ResponseStatusMapping()
	{
		var ok = Wait<List<ToDoItem>>(cb => azure.Read(cb));
		Assert.Equal((AzureResponseStatus.Success, HttpStatusCode.OK), (ok.Status, ok.StatusCode));

		var missing = Wait<ToDoItem>(cb => azure.Lookup(99, cb));
		Assert.Equal((AzureResponseStatus.Failure, HttpStatusCode.NotFound, null), (missing.Status, missing.StatusCode, missing.ResponseData));

		var noKey = Wait<List<ToDoItem>>(cb => new AzureMobileServices(url, "").Read(cb));
		Assert.Equal((AzureResponseStatus.Failure, HttpStatusCode.Unauthorized), (noKey.Status, noKey.StatusCode));

		// Binding to port 0 and stopping at once yields a port that nothing listens on, so the
		// read fails with a non-empty Error.
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int closed = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var down = Wait<List<ToDoItem>>(cb => new AzureMobileServices("http://127.0.0.1:" + closed + "/", "k").Read(cb));
		Assert.Equal(AzureResponseStatus.Failure, down.Status);
		Assert.False(string.IsNullOrEmpty(down.Error));

		// A successful login sets azure.User to the returned user, with a token filled in.
		var login = Wait<MobileServiceUser>(cb => azure.LoginAsync(AuthenticationProvider.Facebook, "local-token-42", cb));
		Assert.Equal(AzureResponseStatus.Success, login.Status);
		Assert.Equal("Facebook:42", login.ResponseData.UserId);
		Assert.Same(login.ResponseData, azure.User);
		Assert.False(string.IsNullOrEmpty(azure.User.AuthenticationToken));
	}
}
