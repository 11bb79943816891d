using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using LuaFramework;
using Player;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The job tests' start: the player's full boot (servers, scene, frame loop) up to the entry script; Lua input runs through its LuaManager.</summary>
	public abstract class PlayerStart : IDisposable
	{
		protected string data = Path.Combine(Path.GetTempPath(), "game-tests", "job-" + Guid.NewGuid().ToString("N"));
		protected StandInServers servers;
		protected GameManager game;
		int firstLine;

		protected PlayerStart()
		{
			Debug.echo = false;
		}

		public virtual void Dispose()
		{
			EngineLoop.Reset();
			if (servers != null)
				servers.Dispose();
			if (Directory.Exists(data))
				Directory.Delete(data, true);
		}

		/// <summary>Starts (or starts again on the same data folder) as the player does.</summary>
		protected void Boot()
		{
			Launch();
			Assert.True(EngineLoop.RunUntil(() => game.bInitGame, 3000));
		}

		/// <summary>The player's start without waiting: paths (then <paramref name="paths"/>), servers once, the scene.</summary>
		protected void Launch(Action paths = null)
		{
			EngineLoop.Reset();
			firstLine = Debug.lines.Count;
			Scene.SetPaths(data);
			if (paths != null)
				paths();
			if (servers == null)
				servers = StartServers();
			game = Scene.Build().GetComponent<GameManager>();
		}

		protected virtual StandInServers StartServers() { return Scene.StartServers(); }

		/// <summary>Server stand-ins serving a content folder on free ports (HTTP on httpPort if not 0), the settings pointed at them.</summary>
		protected static StandInServers Serve(string content, int httpPort = 0)
		{
			StandInServers s = StandInServers.Start(content, null, 0, 0, httpPort);
			PlayerPrefs.SetString(SettingType.set_gateip.ToString(), "127.0.0.1:" + s.GatewayPort);
			PlayerPrefs.SetString(SettingType.set_cdn.ToString(), s.HttpUrl + "cdn/");
			return s;
		}

		protected T Get<T>() where T : Component { return game.GetComponent<T>(); }

		protected T Manager<T>(string name) where T : class { return AppFacade.Instance.GetManager<T>(name); }

		protected object[] Lua(string chunk)
		{
			return Manager<LuaManager>("LuaManager").DoFileByByte("test", Encoding.UTF8.GetBytes(chunk));
		}

		/// <summary>A Lua global read back after the chunks ran.</summary>
		protected object Global(string name)
		{
			object[] r = Lua("return " + name);
			return r == null || r.Length == 0 ? null : r[0];
		}

		protected bool RunUntil(Func<bool> condition, int frames = 600)
		{
			return EngineLoop.RunUntil(condition, frames);
		}

		protected string[] Lines { get { lock (Debug.lines) return Debug.lines.Skip(firstLine).ToArray(); } }
		protected string Log { get { return string.Join("\n", Lines); } }

		protected object Call(string func, params object[] args) { object[] r = Util.CallGlobalMethod(func, args); return r != null && r.Length > 0 ? r[0] : null; }

		/// <summary>Stores a DB row as the CDN update does, and waits for it.</summary>
		protected void Put(string key, byte[] data)
		{
			bool done = false;
			Get<DBManager>().SetDBCtr(DBCtrlType.Type_Updata, key, data, d => done = d.bSucces);
			Assert.True(RunUntil(() => done, 300));
		}

		/// <summary>An asset bundle: a zip of named entries.</summary>
		protected static byte[] Bundle(params string[] names)
		{
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string name in names)
					using (Stream s = zip.CreateEntry(name).Open())
					{
						byte[] b = name.EndsWith(".png") ? Png : new byte[0];
						s.Write(b, 0, b.Length);
					}
			return ms.ToArray();
		}

		/// <summary>The web picture the HTTP stand-in serves, 8×6.</summary>
		protected static byte[] Png { get { return File.ReadAllBytes(Path.Combine(Scene.RepoRoot, "stubs", "Servers", "content", "web", "android", "head", "hero1.png")); } }
	}
}
