/*
 * Builds one GameObject carrying LuaManager, GameManager and MusicManager, registers each with
 * AppFacade by name and starts Lua, so every test runs against a live Lua state. Each test runs a
 * Lua chunk that defines a global `probe` table, then calls its functions from C# through
 * Util.CallMethod, passing C# objects in and reading the returned values back. The checks cover
 * wrapped methods, GetTable copying a Lua table into GameManager's globalConstHash, Lua and C#
 * failures caught by pcall, and members reached through a base class or on a GameObject created
 * from Lua.
 */
using System.Collections;
using System.Text;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Lua reaches the wraps, DataConver's globals and unwrapped types; C# calls back into Lua.
	public class LuaBindingTests : EngineTest
	{
		readonly LuaManager lua;
		readonly GameManager game;

		public LuaBindingTests()
		{
			GameObject go = new GameObject("GameManager");
			lua = go.AddComponent<LuaManager>();
			game = go.AddComponent<GameManager>();
			// The managers are registered under these names before InitStart, while the chunks
			// reach GameManager through LuaHelper.GetGameManager.
			AppFacade.Instance.AddManager("LuaManager", lua);
			AppFacade.Instance.AddManager("GameManager", game);
			AppFacade.Instance.AddManager("MusicManager", go.AddComponent<MusicManager>());
			lua.InitStart();
		}

		object[] Run(string chunk)
		{
			// "test" is the chunk name, and the returned array holds the chunk's return values.
			return lua.DoFileByByte("test", Encoding.UTF8.GetBytes(chunk));
		}

		[Fact]
		public void LuaCallsWrapsAndGlobalsAndIsCalledBack()
		{
			Run(@"
				local gm = LuaFramework.LuaHelper.GetGameManager()
				gm:SetMusicOn(false)
				GLobalConst = { speed = 3, name = 'x', sub = { 1, 2 } }
				GetTable('GLobalConst')
				probe = { twice = function(x) return x * 2, impl_IntToStream(258) end }");
			Assert.False(game.bMusicON);
			// Convert.ToInt32 is used because the CLR type of a number coming back from Lua is not
			// fixed by this test.
			Assert.Equal(3, System.Convert.ToInt32(game.globalConstHash["speed"]));
			Assert.Equal("x", game.globalConstHash["name"]);
			// The nested Lua table `sub` arrives as a Hashtable, not as an array.
			Assert.IsType<Hashtable>(game.globalConstHash["sub"]);
			object[] r = Util.CallMethod("probe", "twice", 21);
			Assert.Equal(42, System.Convert.ToInt32(r[0]));
			// 258 is 1*256+2, so the result is four big-endian bytes 0,0,1,2; Latin1 maps each
			// character 0–255 back to exactly one byte.
			Assert.Equal(new byte[] { 0, 0, 1, 2 }, Encoding.Latin1.GetBytes((string)r[1]));
			// Calling a function the table does not have returns null rather than throwing.
			Assert.Null(Util.CallMethod("probe", "missing"));
		}

		[Fact]
		public void BadArgumentsAndCSharpExceptionsBecomeLuaErrors()
		{
			Run(@"
				probe = { errors = function(mgr)
					local gm = LuaFramework.LuaHelper.GetGameManager()
					local ok1, e1 = pcall(function() gm:SetMusicOn('yes') end)
					local ok2 = pcall(function() impl_IntToStream() end)
					local ok3, e3 = pcall(function() mgr:DoFile('no_such_script') end)
					return ok1, tostring(e1), ok2, ok3, tostring(e3)
				end }");
			// The LuaManager is passed in so that the Lua side can call DoFile on it.
			object[] r = Util.CallMethod("probe", "errors", lua);
			Assert.Equal(false, r[0]);
			Assert.Contains("boolean", (string)r[1]);
			Assert.Equal(false, r[2]);
			Assert.Equal(false, r[3]);
			Assert.Contains("no_such_script", (string)r[4]);
			// The rejected call with 'yes' left music on.
			Assert.True(game.bMusicON);
		}

		[Fact]
		public void WrappedClassReachesItsBaseAndUnwrappedTypes()
		{
			GameObject go = new GameObject("field");
			InputField input = go.AddComponent<InputField>();
			Run(@"
				probe = { set = function(f)
					f.text = 'hello'
					f.interactable = false
					local g = UnityEngine.GameObject('made')
					g:SetActive(false)
					return f.gameObject.name, g.name
				end }");
			object[] r = Util.CallMethod("probe", "set", input);
			Assert.Equal("hello", input.text);
			Assert.False(input.interactable);
			Assert.Equal("field", r[0]);
			Assert.Equal("made", r[1]);
			// The object made in Lua was deactivated, and GameObject.Find only finds active
			// objects.
			Assert.False(GameObject.Find("made") != null);
		}
	}
}
