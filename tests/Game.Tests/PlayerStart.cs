using System;
using System.IO;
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
		protected readonly string data = Path.Combine(Path.GetTempPath(), "game-tests", "job-" + Guid.NewGuid().ToString("N"));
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
		}

		/// <summary>Starts (or starts again on the same data folder) as the player does.</summary>
		protected void Boot()
		{
			EngineLoop.Reset();
			firstLine = Debug.lines.Count;
			Scene.SetPaths(data);
			if (servers == null)
				servers = Scene.StartServers();
			game = Scene.Build().GetComponent<GameManager>();
			Assert.True(EngineLoop.RunUntil(() => game.bInitGame, 3000));
		}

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

		protected string Log { get { lock (Debug.lines) return string.Join("\n", Debug.lines.Skip(firstLine)); } }
	}
}
