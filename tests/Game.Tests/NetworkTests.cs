/*
 * Boots, then runs a Lua client that finds NetworkManager, builds frames with impl_ShortToStream,
 * reads six-byte headers and then bodies in gs_recv, and records replies in `got` and callbacks in
 * `calls`; it then connects to port 2016. The tests check the bytes in both directions and the
 * heartbeat, reconnecting behind the wait panel, a close that is handled once, the message box and
 * give-up when connecting fails, switching to a newly selected server, and host name lookup.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	// The game-server connection, driven by Lua (SocketWork's globals, the NetworkManager wrap) against the stand-in on :2016.
	public class NetworkTests : PlayerStart
	{
		// The Lua side: frames are [len of rest][type][body len][body]; type 1 is the heartbeat.
		const string Client = @"
			net = UnityEngine.GameObject.Find('GameManager'):GetComponent(typeof(LuaFramework.NetworkManager))
			got, calls = {}, {}
			function frame(kind, body) return impl_ShortToStream(#body + 4) .. impl_ShortToStream(kind) .. impl_ShortToStream(#body) .. body end
			function gs_recv()
				while true do
					local head = impl_receive(6)
					if head == nil then return end
					local len = head:byte(5) * 256 + head:byte(6)
					local body = len == 0 and '' or impl_receive(len)
					if body == nil then net:InsertMsg(head, 0) return end
					if head:byte(4) == 1 then net:ReciveHeartMsg() else got[#got + 1] = body end
				end
			end
			function SendHeart() impl_send(frame(1, '')) end
			function call_message_box(key, code) calls[#calls + 1] = key .. ' ' .. code end
			function ReSetGame() calls[#calls + 1] = 'ReSetGame' end";

		/// <summary>
		/// "#got" is evaluated by Lua's length operator, so this returns the number of entries in
		/// the table.
		/// </summary>
		int Count(string table) { return Convert.ToInt32(Global("#" + table)); }

		void Connect(string ip)
		{
			Boot();
			// The address comes from the test and the port is always 2016.
			Lua(Client + "\nimpl_connect('" + ip + "', 2016)");
		}

		[Fact]
		public void BytesReachTheServerAndRepliesReachLuaWithHeartbeat()
		{
			Connect("127.0.0.1");
			Lua("impl_send(frame(2, 'hello')) net:StartHeartMsg()");
			// Waits for both the echoed reply and the heartbeat log line.
			Assert.True(RunUntil(() => Count("got") >= 1 && Log.Contains("Recive Heart Msg! 0")));
			Assert.Equal("hello", Global("got[1]"));
			// frame(2,'hello') gives length 9 (5 body bytes plus 4 for the two shorts), then type
			// 0,2, then body length 0,5, then the text.
			Assert.Equal(new byte[] { 0, 9, 0, 2, 0, 5, (byte)'h', (byte)'e', (byte)'l', (byte)'l', (byte)'o' }, servers.GameFrames.First(f => f[3] == 2));
			// f[3] is the low byte of the type, so type 1 marks a heartbeat frame.
			Assert.Contains(servers.GameFrames, f => f[3] == 1);
			Assert.True(Convert.ToDouble(Global("net.PingValue")) >= 0);
			Assert.Equal("127.0.0.1", Global("net:GetCurServerIP()"));
		}

		[Fact]
		public void ADroppedConnectionReconnectsBehindTheWaitPanel()
		{
			Connect("127.0.0.1");
			Assert.True(RunUntil(() => servers.GameConnections == 1));
			servers.DropGameConnections();
			Lua("net:TestReconnect()");
			// After the drop, TestReconnect first shows the wait panel and then hides it once the
			// second connection has been accepted.
			Assert.True(RunUntil(() => game.IsShowWaitObj(), 5));
			Assert.True(RunUntil(() => !game.IsShowWaitObj()));
			Assert.Equal(2, servers.GameConnectionsAccepted);
			Lua("impl_send(frame(2, 'again'))");
			Assert.True(RunUntil(() => Count("got") >= 1));
			Assert.Equal("again", Global("got[1]"));
		}

		[Fact]
		public void AConnectionTheServerClosesIsClosedOnce()
		{
			Connect("127.0.0.1");
			Assert.True(RunUntil(() => servers.GameConnections == 1));
			servers.DropGameConnections();
			Assert.True(RunUntil(() => Log.Contains("ReciveData is null")));
			EngineLoop.Run(5);
			// Five more frames still produce only one such log line.
			Assert.Single(Lines, l => l.Contains("ReciveData is null"));
		}

		[Fact]
		public void AServerThatDoesNotAnswerShowsLocalMsgBoxAndReconnectGivesUp()
		{
			Connect("127.0.0.1");
			// The servers are disposed so the test's own socket can bind port 2016.
			servers.Dispose();
			LocalMsgBox box = game.LocalBox;
			using (Socket mute = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			using (Socket queued = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
			{
				// Never accepts, and its queue is full: the next connect gets no answer.
				mute.Bind(new IPEndPoint(IPAddress.Loopback, 2016));
				mute.Listen(0);
				queued.Connect(mute.LocalEndPoint);
				// Reconnect returns false and shows the LocalMsgBox with "Connect Server Fail".
				Assert.Equal(false, Global("net:Reconnect(200, true)"));
				Assert.True(box.gameObject.activeSelf);
				Assert.Equal("Connect Server Fail", box.MsgText.text);
				// Closed runs while the blocking sockets still exist, before the using block
				// disposes them.
				Lua("net:Closed()");
			}

			// Nothing listens now: every attempt is refused.
			Assert.Equal(false, Global("net:Reconnect(2000, true)"));
			Lua("net:TestReconnect()");
			// Up to 2000 frames; call_message_box receives the key and the code, which here is
			// 10053.
			Assert.True(RunUntil(() => Count("calls") >= 1, 2000));
			Assert.Equal("net_work_error 10053", Global("calls[1]"));
			Assert.False(game.IsShowWaitObj());
			Assert.Equal(false, Global("net.bReconnecting"));
			EventSystem.Click(box.SureBtn.gameObject);
			// The message box's sure button requests that the application quit.
			Assert.True(Application.IsQuitRequested());
		}

		[Fact]
		public void ASelectedServerReplacesTheCurrentOneWhenTheStateComparesThem()
		{
			Connect("127.0.0.2");
			Lua(@"
				gm = LuaFramework.LuaHelper.GetGameManager()
				gm:SetCurGameState(2)
				net:SetNewSelIP('127.0.0.1')");
			// While the game state is 2, the new selection does not replace the current IP at
			// once; CompareIP is false, ReSetGame is called and the state becomes 8.
			Assert.Equal("127.0.0.2", Global("net:GetCurServerIP()"));
			Assert.Equal(false, Global("net:CompareIP()"));
			Assert.Equal("ReSetGame", Global("calls[1]"));
			Assert.Equal(8, game.GetGameState());
			Lua("gm:GetServerIp(function(ip, port) calls[#calls + 1] = ip .. ' ' .. port end)");
			Assert.True(RunUntil(() => servers.GameConnections == 1 && Count("calls") == 2));
			// The GetServerIp callback gets the selected IP with port "none", and the connection
			// moves to that IP.
			Assert.Equal("127.0.0.1 none", Global("calls[2]"));
			Assert.Equal("127.0.0.1", Global("net:GetCurServerIP()"));
			Assert.Equal(true, Global("gm:SetCurGameState(4)"));
		}

		[Fact]
		public void HostNamesResolveAndUnknownOnesGiveNil()
		{
			Boot();
			Assert.True(IPAddress.IsLoopback(IPAddress.Parse((string)Global("LuaFramework.LuaHelper.GetGameManager().GameTrans:GetComponent(typeof(LuaFramework.NetworkManager)):ParseUrlToIp('localhost')"))));
			// ".invalid" is a reserved top-level domain that never resolves, so ParseUrlToIp
			// returns nil.
			Assert.Null(Global("UnityEngine.GameObject.Find('GameManager'):GetComponent(typeof(LuaFramework.NetworkManager)):ParseUrlToIp('no-such-host.invalid')"));
		}
	}
}
