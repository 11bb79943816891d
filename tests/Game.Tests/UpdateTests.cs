/*
 * Checks the player's start-up update against local servers that serve a content folder each test
 * fills. Each test writes what it needs under its own temp directory: the gateway's version.txt,
 * zipped CDN bundles and plain Lua files. It then boots the player and reads back Lua globals, the
 * servers' request log and database rows. Lua chunks built on Um call UpdateManager's methods
 * directly between boots. Version must be written before Boot, since the start-up check reads
 * version.txt. Dispose clears the two static AppConst flags that some tests set.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LuaFramework;
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The update at the player's start against stand-in servers serving a content folder each test writes; Lua drives
	// UpdateManager through reflection, as the stand-in update_check does.
	public class UpdateTests : PlayerStart
	{
		/// <summary>
		/// Declares um as a local of the chunk it begins, so every chunk that calls um must start
		/// with this prefix.
		/// </summary>
		const string Um = "local um = LuaFramework.LuaHelper.GetGameManager().gameObject:GetComponent(typeof(LuaFramework.UpdateManager))\n";
		/// <summary>
		/// Gateway files carry this tail to pass the size check; short.txt has none and
		/// ConnectGateWayByIp returns false for it.
		/// </summary>
		const string Pad = " -- padding past the hundred bytes a gateway chunk must exceed ..........................................";
		/// <summary>
		/// The "N" Guid format gives 32 hex digits with no hyphens, so each test instance gets a
		/// folder of its own and tests never see each other's content or stored data.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), "game-tests", "update-" + Guid.NewGuid().ToString("N"));

		public UpdateTests()
		{
			// Stored state lives in the test's own folder, so a second Boot in the same test reads
			// what the first one saved; that is how the stored version is seen on restart.
			data = Path.Combine(dir, "data");
		}

		public override void Dispose()
		{
			// Both flags are static. Left set, they would change the next test's bundle mode and
			// the port StartServers picks.
			AppConst.LuaBundleMode = AppConst.LuaServerMode = false;
			base.Dispose();
		}

		void Write(string path, string text) { Write(path, Encoding.UTF8.GetBytes(text)); }
		void Write(string path, byte[] bytes)
		{
			// Everything goes under content, the root StartServers serves, so
			// "cdn/android/AB/2/lua" is fetched as GET /cdn/android/AB/2/lua.
			string file = Path.Combine(dir, "content", path);
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, bytes);
		}

		// The gateway's version.txt, read by update_check.connectserver.
		void Version(string abversion) { Write("gateway/version.txt", "{\"gameversion\":\"1.0.0\",\"fileversion\":2,\"abversion\":{" + abversion + "}}"); }

		/// <summary>
		/// Builds an in-memory zip holding one text entry, the form the CDN bundles are served in.
		/// </summary>
		static byte[] Zip(string entry, string text)
		{
			MemoryStream ms = new MemoryStream();
			// leaveOpen is true because the archive writes its central directory when it is
			// disposed; the stream must outlive it, and ToArray must run after the using block.
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
				w.Write(text);
			return ms.ToArray();
		}

		// Any free ports, but the developer Lua fetch, whose address UpdateManager builds on :9999; the servers stay up for the next start.
		protected override StandInServers StartServers()
		{
			// With LuaServerMode set, the HTTP server must sit on the default port that
			// UpdateManager's developer fetch expects; otherwise port 0 lets the system choose a
			// free one.
			return Serve(Path.Combine(dir, "content"), AppConst.LuaServerMode ? StandInServers.DefaultHttpPort : 0);
		}

		// Runs a chunk; its results with Lua numbers as long.
		new object[] Lua(string chunk)
		{
			// A null result becomes an empty array. Numbers come back as long whether Lua gave
			// double or long, so 2.0 reads as 2L and compares equal to the asserts' long literals.
			return (base.Lua(chunk) ?? new object[0]).Select(o => o is double || o is long ? Convert.ToInt64(o) : o).ToArray();
		}

		object Get(string expr) { return Lua("return " + expr)[0]; }
		/// <summary>
		/// Counts exact log entries of the form "METHOD path status", for example "GET
		/// /cdn/android/AB/2/gone 404".
		/// </summary>
		int Requests(string request) { return servers.HttpRequests.Count(r => r == request); }

		bool HasRow(string key)
		{
			bool? found = null;
			// The 60 frames let pending database writes land before the lookup is queued.
			EngineLoop.Run(60);
			// The callback fills found, so null means the request has not answered yet; bSucces
			// tells whether the key had a row.
			Get<DBManager>().SetDBCtr(DBCtrlType.Type_Get, key, null, d => found = d.bSucces);
			// Fails the test if no answer comes within 300 frames, so a false result always means
			// a missing row, never a timeout.
			Assert.True(EngineLoop.RunUntil(() => found != null, 300));
			return found.Value;
		}

		[Fact]
		public void UpdateStoresBundlesReloadsLuaAndUi3AndTheStoredVersionSkipsIt()
		{
			// Bundle mode makes probe.lua load from the downloaded lua bundle instead of loose
			// files.
			AppConst.LuaBundleMode = true;
			Version("\"lua\":2,\"ui3\":2");
			Write("cdn/android/AB/2/lua", Zip("probe.lua", "PROBE = 'from the lua bundle'"));
			Write("cdn/android/AB/2/ui3", Zip("icon.png", "not really a png"));
			Boot();
			Assert.Equal("done", Get("update_check.state"));
			Assert.Equal(1, Requests("GET /cdn/android/AB/2/lua 200"));
			// One row per downloaded bundle, plus uy_local_version for the version just applied.
			Assert.True(HasRow("lua") && HasRow("ui3") && HasRow("uy_local_version"));
			Get<LuaManager>().DoFile("probe");
			Assert.Equal("from the lua bundle", Get("PROBE"));
			Image image = new GameObject("pic").AddComponent<Image>();
			// LoadImage finds the sprite by its entry name inside the ui3 bundle.
			Get<ImageManger>().LoadImage("icon", image);
			Assert.Equal("icon", image.sprite.name);

			// The second start reads the stored abversion, so ui3 stays at 2 and the lua bundle
			// request count stays at one.
			Boot();
			Assert.Equal(2L, Get("update_check.localversion.abversion.ui3"));
			Assert.Equal(1, Requests("GET /cdn/android/AB/2/lua 200"));
		}

		[Fact]
		public void FailedDownloadIsRetriedThenListedAndNeverStoredAsDone()
		{
			Version("\"lua\":2,\"gone\":2");
			Write("cdn/android/AB/2/lua", Zip("probe.lua", "PROBE = 1"));
			Boot();
			// Two 404s for gone mean one retry after the first failure.
			Assert.Equal(2, Requests("GET /cdn/android/AB/2/gone 404"));
			// gone's version 2 goes into errortable, while donelist keeps only the file that
			// arrived.
			Assert.Equal(new object[] { 2L, null, 2L }, Lua("return update_check.errortable.gone, update_check.donelist.gone, update_check.donelist.lua"));
			Assert.False(HasRow("gone"));

			// one file at a time: a failure is listed, not stored, and does not move on
			Lua(Um + "nexts = 0; update_check.tonext = function() nexts = nexts + 1 end; update_check.errortable = {}\n" +
				"um:DownLoadDataByName('gone', '2'); um:DownLoadDataByName('lua', '2')");
			// Waits for both the failed file's error entry and the successful file's call to
			// tonext.
			Assert.True(EngineLoop.RunUntil(() => Get("update_check.errortable.gone") != null && !0L.Equals(Get("nexts")), 300));
			Assert.False(HasRow("gone"));
			// Only the successful download called tonext; the failure did not move on.
			Assert.Equal(1L, Get("nexts"));
		}

		[Fact]
		public void AMandatoryUpdateWithAFileStillMissingAfterTheRetryIsNotSavedAsDone()
		{
			// late_pack fails at the start and is on the CDN by the next round; gone never is
			Version("\"late_pack\":2");
			// This start finds late_pack missing; it is written to the CDN only afterwards.
			Boot();
			Write("cdn/android/AB/2/late_pack", Zip("late.lua", "LATE = 1"));
			Lua(Um + "update_check.updatetable, update_check.errortable = { late_pack = 2, gone = 2 }, {}\n" +
				"um:StartUpdateData('" + servers.HttpUrl + "cdn/', 2, true); GetTable('update_check.updatetable')");
			// Four 404s on gone mean it was requested four times during this update; the loop also
			// stops early if the state ever reaches done.
			Assert.True(EngineLoop.RunUntil(() => "done".Equals(Get("update_check.state")) ||
				Requests("GET /cdn/android/AB/2/gone 404") == 4 && Get("update_check.errortable.gone") != null, 900));
			// Because gone never arrived, the mandatory update stays in the update state.
			Assert.Equal("update", Get("update_check.state"));
			Assert.Equal(new object[] { 2L, 2L }, Lua("return update_check.errortable.gone, update_check.donelist.late_pack"));
			// late_pack was fetched exactly once, on the round after it appeared.
			Assert.Equal(1, Requests("GET /cdn/android/AB/2/late_pack 200"));
		}

		[Fact]
		public void GatewayFilesAndRequestsRunAsLuaAndProtoAllIsStored()
		{
			// An empty abversion leaves nothing to download, so the start goes straight to the
			// gateway work.
			Version("");
			Write("gateway/cfg.txt", "GATE_CFG = (GATE_CFG or 0) + 1" + Pad);
			Write("gateway/short.txt", "SHORT = true");
			Write("gateway/proto.lua", "PROTO_RUNS = (PROTO_RUNS or 0) + 1" + Pad);
			Boot();
			object[] r = Lua(Um + "local ip, port = '127.0.0.1', " + servers.GatewayPort + "\n" +
				"return um:ConnectGateWayByIp(ip, port, ip, port, 'cfg', function() called = true end),\n" +
				"  um:ConnectGateWayByIp(ip, port, ip, port, 'short', nil),\n" +
				"  um:GetDataFromGate('file', ip, port, ip, port, 'nofile', function(t) got = t end), called, SHORT, got, GATE_CFG");
			// the unknown file's 4-byte reply is read as the wrong length
			Assert.Equal(new object[] { true, false, false, true, null, null, 1L }, r);
			Assert.Contains("file nofile", servers.GatewayRequests);

			Lua(Um + "update_check.onGatewayReqFinish = function() finished = true end\n" +
				"for _, f in ipairs({ 'proto.lua', 'cfg.txt', 'none' }) do um:AddGatewayReq('" + servers.HttpUrl + "gateway/' .. f) end\n" +
				"um:StartGatewayReq()");
			Assert.True(EngineLoop.RunUntil(() => true.Equals(Get("finished")), 300));
			// Read as zero-based, index 2 is the missing file, which gives an empty string, and
			// index 3 is past the end, which gives index_error. DoGatewayFile runs cfg a second
			// time, so GATE_CFG becomes 2.
			r = Lua(Um + "return um:GetGatewayReq(2), um:GetGatewayReq(3), um:DoGatewayFile('cfg', 1), GATE_CFG, um:ParseProtoCol(2), um:ParseProtoCol(0)");
			Assert.Equal(new object[] { "", "index_error", "ok", 2L, false, true }, r);
			Assert.True(HasRow("proto_all"));

			// a gateway that reads each request and closes without a reply is tried once more, then given up on
			TcpListener closing = new TcpListener(IPAddress.Loopback, 0);
			closing.Start();
			// Each connection is read once and then disposed without a reply. Stop makes
			// AcceptSocket throw, and the catch ends the loop.
			Task.Run(() => { try { while (true) using (Socket s = closing.AcceptSocket()) s.Receive(new byte[256]); } catch (Exception) { } });
			// Closing the current gateway socket first makes GetDataFromGate connect to the new
			// port.
			r = Lua(Um + "um:CloseGateWaySocket() local port = " + ((IPEndPoint)closing.LocalEndpoint).Port + "\n" +
				"return um:GetDataFromGate('file', '127.0.0.1', port, '127.0.0.1', port, 'version.txt', nil)");
			closing.Stop();
			Assert.Equal(new object[] { false }, r);
			Assert.Contains("download read_error", Log);

			Boot();
			// After the restart, PROTO_RUNS reads 1, so the proto code ran only once in that
			// start.
			Assert.Equal(1L, Get("PROTO_RUNS"));
		}

		[Fact]
		public void LoadingBarMovesUpHidesShowsAndCountsTime()
		{
			Version("");
			Boot();
			// The loading UI sits under the Cover object of the first canvas.
			GameObject ui = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading");
			Image bar = Util.Get<Image>(ui, "Image/Image/Image");
			Text text = Util.Get<Text>(ui, "Image/Text");
			Lua(Um + "um:RefreshProcess(95)");
			EngineLoop.RunFor(1);
			// One second after RefreshProcess(95), the fill has risen to 0.95, with a little
			// tolerance above.
			Assert.InRange(bar.fillAmount, 0.95f, 0.961f);
			Assert.Equal("95 / 100", text.text);

			Lua(Um + "um:SetTimeProcess('wait', 2, function() timed = true end)");
			float start = Time.time;
			Assert.True(EngineLoop.RunUntil(() => Get("timed") != null, 200));
			// The callback fires only after more than the requested 2 seconds.
			Assert.True(Time.time - start > 2);
			Lua(Um + "um:HideUpDateUI()");
			Assert.False(ui.activeSelf);
			// Hiding leaves the bar full and the text at "2/2".
			Assert.Equal(1f, bar.fillAmount);
			Assert.Equal("2/2", text.text);

			// EndTimeProcess cancels the timed process just started, so its callback never runs.
			Lua(Um + "um:ShowUpDateUI(); um:SetProcessText('checking'); um:SetTimeProcess('again', 1, function() again = true end); um:EndTimeProcess()");
			Assert.True(ui.activeSelf);
			Assert.Equal("checking", text.text);
			EngineLoop.RunFor(3);
			Assert.Null(Get("again"));
		}

		[Fact]
		public void DeveloperLuaFetchLoadsEachListedFileAndSkipsAMissingOne()
		{
			// Turns on the developer fetch, which also makes StartServers take the default port.
			AppConst.LuaServerMode = true;
			Version("");
			// FileList.txt names the files to fetch, separated by commas; absent.lua is listed but
			// never written.
			Write("FileList.txt", "lua/main.lua,lua/absent.lua");
			Write("lua/main.lua", "FETCHED = 'main from the server'");
			Boot();
			Assert.Equal("main from the server", Get("FETCHED"));
			// GAME_STARTED stays nil; the served main.lua sets only FETCHED.
			Assert.Null(Get("GAME_STARTED"));
			// The missing file is requested once and skipped, and the start still completes.
			Assert.Equal(1, Requests("GET /lua/absent.lua 404"));
		}
	}
}
