// Stand-in for the game's servers, written from the client code (NetworkManager, UpdateManager, SocketTest,
// ImageManger, LogManager): on 127.0.0.1 only, a game server (TCP, echoes frames), a gateway (TCP, the 6-byte-header
// JSON file protocol of getGaywayFile) and one HTTP server (CDN, developer Lua fetch, web pictures, gateway HTTP
// requests, log POST). Content comes from files:
//   contentRoot/gateway/<name>  gateway files, over TCP ({"cmd":"file","name":<name>}) and HTTP (GET /gateway/<name>)
//   contentRoot/<path>          any other GET /<path>: CDN (cdn/android/AB/<folder>/<file>), web pictures
//                               (web/android/<folder>/<name>.png) …
//   luaRoot/<file>              GET /lua/<file> (else contentRoot/lua/<file>); GET /FileList.txt is
//                               contentRoot/FileList.txt, else "lua/a.lua,lua/b.lua,…" listing luaRoot.
// Frames: [0..1] big-endian length of the rest (body + 4), [2..3] type, [4..5] big-endian body length, then the body.
// The gateway answers a request frame (body {"cmd":..,"name":..}) with a frame of type 0 carrying the file; an unknown
// cmd or file (or one over 65535 bytes) gets the 4 bytes 00 04 00 01, which the client reads as "len_error".
// The game server echoes each frame it reads, unchanged; a heartbeat is a frame like any other and its echo is the
// answer Lua's gs_recv turns into NetworkManager.ReciveHeartMsg.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public sealed class StandInServers : IDisposable
{
	public const int DefaultGamePort = 2016, DefaultGatewayPort = 7890, DefaultHttpPort = 9999;

	public string ContentRoot { get; private set; }
	public string LuaRoot { get; private set; }
	public int GamePort { get; private set; }
	public int GatewayPort { get; private set; }
	public int HttpPort { get; private set; }
	/// <summary>"http://127.0.0.1:port/", the address the game builds its HTTP URLs on.</summary>
	public string HttpUrl { get { return "http://127.0.0.1:" + HttpPort + "/"; } }

	readonly List<byte[]> gameFrames = new List<byte[]>();
	readonly List<string> gatewayRequests = new List<string>(), httpRequests = new List<string>(), logRecords = new List<string>();
	readonly List<Socket> gameClients = new List<Socket>(), gatewayClients = new List<Socket>();
	int gameAccepted;
	TcpListener game, gateway;
	HttpListener http;
	volatile bool stopped;

	/// <summary>Each whole frame the game server read (header included), in arrival order.</summary>
	public byte[][] GameFrames { get { return Snap(gameFrames); } }
	/// <summary>Game-server connections accepted so far, and those open now.</summary>
	public int GameConnectionsAccepted { get { return Volatile.Read(ref gameAccepted); } }
	public int GameConnections { get { lock (gameClients) return gameClients.Count; } }
	/// <summary>Each gateway request as "cmd name".</summary>
	public string[] GatewayRequests { get { return Snap(gatewayRequests); } }
	/// <summary>Each HTTP request as "GET /path" or "POST /path", with the status answered: "GET /a.txt 200".</summary>
	public string[] HttpRequests { get { return Snap(httpRequests); } }
	/// <summary>Each log record posted (form field "txt", Base64), decoded to its JSON text.</summary>
	public string[] LogRecords { get { return Snap(logRecords); } }

	StandInServers() { }

	/// <summary>Starts the three servers on 127.0.0.1 (port 0: any free port); throws InvalidOperationException when a port is taken.</summary>
	public static StandInServers Start(string contentRoot, string luaRoot = null, int gamePort = DefaultGamePort,
		int gatewayPort = DefaultGatewayPort, int httpPort = DefaultHttpPort)
	{
		if (contentRoot == null) throw new ArgumentNullException("contentRoot");
		StandInServers s = new StandInServers();
		s.ContentRoot = Path.GetFullPath(contentRoot);
		s.LuaRoot = luaRoot == null ? null : Path.GetFullPath(luaRoot);
		try
		{
			s.game = Listen("game server", gamePort);
			s.GamePort = ((IPEndPoint)s.game.LocalEndpoint).Port;
			s.gateway = Listen("gateway", gatewayPort);
			s.GatewayPort = ((IPEndPoint)s.gateway.LocalEndpoint).Port;
			s.StartHttp(httpPort);
		}
		catch
		{
			s.Dispose();
			throw;
		}
		Run(() => s.AcceptLoop(s.game, s.gameClients, s.ServeGame, true));
		Run(() => s.AcceptLoop(s.gateway, s.gatewayClients, s.ServeGateway, false));
		Run(s.HttpLoop);
		return s;
	}

	/// <summary>Closes every open game-server connection (the client sees the server go away); the server keeps listening.</summary>
	public void DropGameConnections()
	{
		Socket[] all;
		lock (gameClients) { all = gameClients.ToArray(); gameClients.Clear(); }
		foreach (Socket c in all) Close(c);
	}

	/// <summary>Sends bytes (a frame the server pushes) to every open game-server connection.</summary>
	public void SendToGameClients(byte[] data)
	{
		Socket[] all;
		lock (gameClients) all = gameClients.ToArray();
		foreach (Socket c in all) try { c.Send(data); } catch (Exception) { }
	}

	public void Dispose()
	{
		stopped = true;
		if (game != null) game.Stop();
		if (gateway != null) gateway.Stop();
		if (http != null) try { http.Close(); } catch (Exception) { }
		DropGameConnections();
		lock (gatewayClients) { foreach (Socket c in gatewayClients) Close(c); gatewayClients.Clear(); }
	}

	// ---- TCP ----

	static TcpListener Listen(string what, int port)
	{
		TcpListener l = new TcpListener(IPAddress.Loopback, port);
		try { l.Start(); }
		catch (SocketException e)
		{
			throw new InvalidOperationException("stand-in " + what + " cannot listen on 127.0.0.1:" + port + ": " + e.Message, e);
		}
		return l;
	}

	void AcceptLoop(TcpListener l, List<Socket> clients, Action<Socket> serve, bool isGame)
	{
		while (!stopped)
		{
			Socket c;
			try { c = l.AcceptSocket(); }
			catch (Exception) { return; }
			c.NoDelay = true;
			lock (clients) clients.Add(c);
			if (isGame) Interlocked.Increment(ref gameAccepted);
			Run(() =>
			{
				try { serve(c); }
				catch (Exception) { }
				finally { lock (clients) clients.Remove(c); Close(c); }
			});
		}
	}

	// One frame: 6-byte header then the body whose length is in bytes 4..5; null when the peer closed.
	static byte[] ReadFrame(Socket c)
	{
		byte[] head = ReadExactly(c, 6);
		if (head == null) return null;
		byte[] body = ReadExactly(c, head[4] * 256 + head[5]);
		if (body == null) return null;
		byte[] frame = new byte[6 + body.Length];
		head.CopyTo(frame, 0);
		body.CopyTo(frame, 6);
		return frame;
	}

	static byte[] ReadExactly(Socket c, int n)
	{
		byte[] b = new byte[n];
		for (int got = 0; got < n;)
		{
			int r = c.Receive(b, got, n - got, SocketFlags.None);
			if (r <= 0) return null;
			got += r;
		}
		return b;
	}

	void ServeGame(Socket c)
	{
		for (byte[] frame; (frame = ReadFrame(c)) != null;)
		{
			lock (gameFrames) gameFrames.Add(frame);
			c.Send(frame);
		}
	}

	void ServeGateway(Socket c)
	{
		for (byte[] frame; (frame = ReadFrame(c)) != null;)
		{
			string cmd = null, name = null;
			try
			{
				using (JsonDocument d = JsonDocument.Parse(Encoding.UTF8.GetString(frame, 6, frame.Length - 6)))
				{
					JsonElement e;
					if (d.RootElement.TryGetProperty("cmd", out e)) cmd = e.GetString();
					if (d.RootElement.TryGetProperty("name", out e)) name = e.GetString();
				}
			}
			catch (Exception) { }
			lock (gatewayRequests) gatewayRequests.Add(cmd + " " + name);
			string path = cmd == "file" ? FileUnder(Path.Combine(ContentRoot, "gateway"), name) : null;
			byte[] body = path != null ? File.ReadAllBytes(path) : null;
			if (body == null || body.Length > 0xFFFF)
			{
				c.Send(new byte[] { 0, 4, 0, 1 });
				continue;
			}
			byte[] reply = new byte[6 + body.Length];
			int total = (body.Length + 4) & 0xFFFF;
			reply[0] = (byte)(total >> 8); reply[1] = (byte)total;
			reply[4] = (byte)(body.Length >> 8); reply[5] = (byte)body.Length;
			body.CopyTo(reply, 6);
			c.Send(reply);
		}
	}

	// ---- HTTP ----

	void StartHttp(int port)
	{
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		try { http.Start(); }
		catch (Exception e)
		{
			throw new InvalidOperationException("stand-in HTTP server cannot listen on 127.0.0.1:" + port + ": " + e.Message, e);
		}
		HttpPort = port;
	}

	void HttpLoop()
	{
		while (!stopped)
		{
			HttpListenerContext ctx;
			try { ctx = http.GetContext(); }
			catch (Exception) { return; }
			ThreadPool.QueueUserWorkItem(_ => Answer(ctx));
		}
	}

	void Answer(HttpListenerContext ctx)
	{
		HttpListenerRequest rq = ctx.Request;
		string path = Uri.UnescapeDataString(rq.Url.AbsolutePath).TrimStart('/');
		int status = 404;
		byte[] body = Encoding.UTF8.GetBytes("not found");
		try
		{
			if (rq.HttpMethod == "POST")
			{
				string form;
				using (StreamReader r = new StreamReader(rq.InputStream, Encoding.UTF8)) form = r.ReadToEnd();
				string txt = Field(form, "txt") ?? Field(rq.Url.Query.TrimStart('?'), "txt");
				string record = null;
				try { if (txt != null) record = Encoding.UTF8.GetString(Convert.FromBase64String(txt.Replace(' ', '+'))); }
				catch (FormatException) { }
				status = record != null ? 200 : 400;
				body = Encoding.UTF8.GetBytes(record != null ? "ok" : "no Base64 field txt");
				if (record != null) lock (logRecords) logRecords.Add(record);
			}
			else
			{
				byte[] data = Get(path);
				if (data != null) { status = 200; body = data; }
			}
		}
		catch (Exception e)
		{
			status = 500;
			body = Encoding.UTF8.GetBytes(e.Message);
		}
		lock (httpRequests) httpRequests.Add(rq.HttpMethod + " /" + path + " " + status);
		try
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.Close();
		}
		catch (Exception) { }
	}

	byte[] Get(string path)
	{
		if (path == "FileList.txt" && !File.Exists(Path.Combine(ContentRoot, path)) && LuaRoot != null && Directory.Exists(LuaRoot))
			return Encoding.UTF8.GetBytes(string.Join(",", Directory.GetFiles(LuaRoot, "*.lua").Select(f => "lua/" + Path.GetFileName(f)).OrderBy(f => f, StringComparer.Ordinal)));
		string file = null;
		if (path.StartsWith("lua/", StringComparison.Ordinal) && LuaRoot != null) file = FileUnder(LuaRoot, path.Substring(4));
		if (file == null) file = FileUnder(ContentRoot, path);
		return file != null ? File.ReadAllBytes(file) : null;
	}

	static string Field(string form, string key)
	{
		foreach (string kv in form.Split('&'))
		{
			int i = kv.IndexOf('=');
			if (i > 0 && Uri.UnescapeDataString(kv.Substring(0, i).Replace('+', ' ')) == key)
				return Uri.UnescapeDataString(kv.Substring(i + 1).Replace('+', ' '));
		}
		return null;
	}

	// ---- helpers ----

	// An existing file at root/rel that stays inside root; else null.
	static string FileUnder(string root, string rel)
	{
		if (string.IsNullOrEmpty(rel)) return null;
		string full = Path.GetFullPath(Path.Combine(root, rel));
		string r = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
		return full.StartsWith(r, StringComparison.Ordinal) && File.Exists(full) ? full : null;
	}

	static T[] Snap<T>(List<T> list) { lock (list) return list.ToArray(); }

	static void Close(Socket c)
	{
		try { c.Shutdown(SocketShutdown.Both); } catch (Exception) { }
		c.Close();
	}

	static void Run(Action a) { new Thread(() => a()) { IsBackground = true }.Start(); }
}
