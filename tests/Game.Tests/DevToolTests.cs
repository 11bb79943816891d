/*
 * Each test builds only the objects a developer tool looks up by path, name or tag, attaches the
 * tool, and reads what it produces: UI text, log lines, mesh data, material offsets or pooled
 * blocks. Components start and update only when EngineLoop steps, so each assertion follows the
 * steps it depends on.
 */
using System.IO;
using System.Linq;
using Assets.LuaFramework.Scripts.Game.Manager;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The developer tools on objects a test builds (MathScr is in MathScrTests).
	public class DevToolTests : EngineTest
	{
		[Fact]
		public void TestInfoOutListsLinesAndClears()
		{
			GameObject panel = new GameObject("TestInfo");
			// The Info/TestInfo/Text, Info/Button and Info/Scrollbar hierarchy is built before
			// TestInfoOut is added.
			Text text = Child(Child(Child(panel, "Info"), "TestInfo"), "Text").AddComponent<Text>();
			GameObject clear = Child(panel.transform.Find("Info").gameObject, "Button");
			clear.AddComponent<Image>();
			clear.AddComponent<Button>();
			Scrollbar bar = Child(panel.transform.Find("Info").gameObject, "Scrollbar").AddComponent<Scrollbar>();
			TestInfoOut info = panel.AddComponent<TestInfoOut>();
			bar.value = 1f;
			TestInfoOut.SetOutInfo("a");
			// A true second argument wraps the line in a red colour tag. Each line ends with a
			// newline, and writing moves the scrollbar from 1 to 0.
			TestInfoOut.SetOutInfo("b", true);
			Assert.Equal("a\n<color=#ff0000>b</color>\n", text.text);
			Assert.Equal(0f, bar.value);
			// After 101 lines in total the text holds a single "x\n", so the text is emptied at
			// some point during the run instead of growing.
			for (int i = 0; i < 99; i++)
				TestInfoOut.SetOutInfo("x");
			Assert.Equal("x\n", text.text);
			EventSystem.Click(clear);
			Assert.Equal("", text.text);
			// With bShow off, a second of frames deactivates the Info object.
			info.bShow = false;
			EngineLoop.RunFor(1f);
			Assert.False(panel.transform.Find("Info").gameObject.activeSelf);
		}

		[Fact]
		public void SocketTestReadsAFileFromTheGateway()
		{
			using (StandInServers servers = StandInServers.Start(Path.Combine(Scene.RepoRoot, "stubs", "Servers", "content")))
			{
				// The expected log text is read from the same version.txt file the stub gateway
				// serves.
				string version = File.ReadAllText(Path.Combine(servers.ContentRoot, "gateway", "version.txt"));
				SocketTest socket = new GameObject("socket").AddComponent<SocketTest>();
				socket.strGateIP = "127.0.0.1";
				socket.nGatePort = servers.GatewayPort;
				// One step is enough for the component to fetch version.txt and log its text,
				// followed by "ok".
				EngineLoop.Step();
				Assert.Equal(new[] { "Log: " + version, "Log: ok" }, Debug.lines.Skip(Debug.lines.Count - 2));
				string ret = null;
				// An unknown file gives len_error and leaves ret null.
				Assert.Equal("len_error", socket.getGaywayFile("127.0.0.1", servers.GatewayPort, "nosuch.txt", ref ret));
				Assert.Null(ret);
			}
			string none = null;
			// With the stub servers disposed and nothing listening on the default gateway port,
			// the call returns connect_error.
			Assert.Equal("connect_error", new GameObject("s").AddComponent<SocketTest>().getGaywayFile("127.0.0.1", StandInServers.DefaultGatewayPort, "version.txt", ref none));
		}

		[Fact]
		public void PlaneRenderBuildsItsGridAndRebuildsOnRequest()
		{
			GameObject markers = new GameObject("markers");
			// PlaneRender puts one marker child per vertex under the object tagged Player; the
			// first marker, named 1, sits on vertex 0.
			markers.tag = "Player";
			GameObject plane = new GameObject("plane");
			// Inactive while vUV is set, so the mesh is built with these six UVs when the object
			// is activated.
			plane.SetActive(false);
			PlaneRender render = plane.AddComponent<PlaneRender>();
			render.vUV = Enumerable.Range(0, 6).Select(i => new Vector2(i, 0)).ToArray();
			plane.SetActive(true);
			Mesh mesh = plane.GetComponent<MeshFilter>().mesh;
			// 36 * 6 * 6 = 1296 vertices, and the triangle list is just 0 to 1295 in order, so no
			// vertex is shared between triangles.
			Assert.Equal(36 * 6 * 6, mesh.vertices.Length);
			Assert.Equal(Enumerable.Range(0, mesh.vertices.Length), mesh.triangles);
			Assert.Equal(new Vector3(-216, 0, 640), mesh.vertices[0]);
			// Vertex 4 is one step of 72 across and 35.56 down from the first vertex at (-216, 0,
			// 640).
			Assert.Equal(new Vector3(-216 + 72, 0, 640 - 35.555555556f), mesh.vertices[4]);
			Assert.Equal(new Vector3(-216 - 72 + 144, 0, 640 - 35.555555556f), mesh.vertices[36 + 6]);
			Assert.Equal(new Vector2(5, 0), mesh.uv[11]);
			Assert.Equal(mesh.vertices[0], markers.transform.Find("1").position);
			Assert.Equal(mesh.vertices.Length, markers.transform.childCount);

			// Halving fScale with ResetPic set rebuilds the mesh within two steps, moving vertex 0
			// to x -288 while the marker count still matches the vertex count.
			render.fScale = 0.5f;
			render.ResetPic = true;
			EngineLoop.Step();
			EngineLoop.Step();
			Assert.Equal(new Vector3(-288, 0, 640), mesh.vertices[0]);
			Assert.Equal(mesh.vertices.Length, markers.transform.childCount);
		}

		[Fact]
		public void TestAndTestmaskMoveTheirMaterialOffsets()
		{
			Image still = new GameObject("still").AddComponent<Image>();
			still.gameObject.AddComponent<test>();
			Image mask = new GameObject("mask").AddComponent<Image>();
			mask.gameObject.AddComponent<testmask>();
			EngineLoop.Step();
			// After one step, test has set the Culling offset to (0, 0.5).
			Assert.Equal(new Vector2(0, 0.5f), still.material.GetTextureOffset("Culling"));
			// testmask's _MaskLayer y starts just above 0, climbs to exactly 1, then drops and
			// comes back to exactly 0.
			float y = mask.material.GetTextureOffset("_MaskLayer").y;
			Assert.True(y > 0f && y < 0.1f);
			Assert.True(EngineLoop.RunUntil(() => mask.material.GetTextureOffset("_MaskLayer").y == 1f, 200));
			EngineLoop.Step();
			Assert.True(mask.material.GetTextureOffset("_MaskLayer").y < 1f);
			Assert.True(EngineLoop.RunUntil(() => mask.material.GetTextureOffset("_MaskLayer").y == 0f, 200));
		}

		[Fact]
		public void MemPoolHandsOutAndReusesBlocks()
		{
			// A pool of two eight-byte blocks; a third request still returns a distinct eight-byte
			// block.
			MemPool pool = new MemPool(2, 8);
			MemBlock a = pool.getMemBlock(), b = pool.getMemBlock(), c = pool.getMemBlock();
			Assert.True(a != b && b != c && c.m_data.Length == 8 && a.getLength() == 8);
			pool.recycleMemBlock(b);
			// A recycled block is the next one handed out.
			Assert.Same(b, pool.getMemBlock());
			// setLength clamps to the range 0 to the buffer length: 20 becomes 8 and -1 becomes 0.
			c.setLength(20);
			Assert.Equal(8, c.getLength());
			c.setLength(-1);
			Assert.Equal(0, c.getLength());
		}

		[Fact]
		public void DebugerLogsOnlyWhenLoggingIsOn()
		{
			int before = Debug.lines.Count;
			Debuger.Log("one");
			Debuger.LogWarning("two");
			Debuger.LogError("three");
			// AppConst.bLog is static, so the finally block turns it back on to keep later tests
			// logging.
			AppConst.bLog = false;
			try
			{
				Debuger.Log("dropped");
				Debuger.LogError("dropped");
			}
			finally
			{
				AppConst.bLog = true;
			}
			Assert.Equal(new[] { "Log: one", "Warning: two", "Error: three" }, Debug.lines.Skip(before));
		}
	}
}
