/*
 * Runs Lua tasks added through TimerManager on the game clock and checks their firing order,
 * stopping, and argument errors. Timers binds tm, clears fired and defines task, which appends its
 * argument; After advances the loop in 0.1 s frames.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// Lua's timers through the TimerManager wrap, on the game clock of the player's frame loop.
	public class TimerTests : PlayerStart
	{
		const string Timers = @"
			tm = UnityEngine.GameObject.Find('GameManager'):GetComponent(typeof(LuaFramework.TimerManager))
			fired = ''
			function task(p) fired = fired .. p end";

		string Fired { get { return (string)Global("fired"); } }

		// Tenths of a game second.
		void After(int tenths) { EngineLoop.Run(tenths, 0.1f); }

		[Fact]
		public void ATaskRunsOnceAfterItsDelayInDueOrder()
		{
			Boot();
			// After 0.4 s nothing has fired. At 0.6 s b and c fire in the order they were added, a
			// fires by 1.1 s, and none fires again.
			Lua(Timers + " tm:Add(1, task, 'a') tm:Add(0.5, task, 'b') tm:Add(0.5, task, 'c')");
			After(4);
			Assert.Equal("", Fired);
			After(2);
			Assert.Equal("bc", Fired);
			After(5);
			Assert.Equal("bca", Fired);
			After(30);
			Assert.Equal("bca", Fired);
		}

		[Fact]
		public void StopDropsPendingTasksAndANewTaskRunsAgain()
		{
			Boot();
			// StartAllTimer does not revive a task dropped by StopAllTimer, but a task added after
			// a stop runs.
			Lua(Timers + " tm:Add(0.5, task, 'a') tm:StopAllTimer()");
			After(10);
			Lua("tm:StartAllTimer()");
			After(10);
			Assert.Equal("", Fired);
			Lua("tm:StopAllTimer() tm:Add(0.5, task, 'b')");
			After(10);
			Assert.Equal("b", Fired);
		}

		[Fact]
		public void BadArgumentsAreLuaErrors()
		{
			Boot();
			// A missing argument, a non-number delay and a string in place of a function each
			// raise a Lua error, and no task fires.
			Lua(Timers + @"
				ok1, e1 = pcall(tm.Add, tm, 1, task)
				ok2, e2 = pcall(tm.Add, tm, 'soon', task, 'x')
				ok3 = pcall(tm.Add, tm, 1, 'task', 'x')");
			Assert.Equal(false, Global("ok1"));
			Assert.Equal(false, Global("ok2"));
			Assert.Equal(false, Global("ok3"));
			Assert.Contains("number", (string)Global("e2"));
			After(20);
			Assert.Equal("", Fired);
		}
	}
}
