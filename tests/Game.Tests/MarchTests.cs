using System.IO;
using System.IO.Compression;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// Marches drawn from Lua's march list on the world map, wars at the end of a return march.
	public class MarchTests : PlayerStart
	{
		// Me (1001, alliance 7) with my city at (4,16) and nobody's wild land at (8,20); the server clock at 1000000;
		// march(id, bindid, type, src, dst, start and end from now, owner, alliance[, occupy]).
		const string World = @"
			_GameData = { user_info = { id = 1001, name = 'me', alliance = { id = 7 } }, grid_info = {
				{ x = 4, y = 16, type = 0, name = 'me', owner = 1001, level = 5, flag = 1, city_status = 0, fighting = false, captives = {} },
				{ x = 8, y = 20, type = 2, name = 'land', base_type = 1, invade = 0 } } }
			GetTable('_GameData.user_info')
			GetTable('_GameData.grid_info')
			gm:SetSystemTime(1000000, 0)
			function march(id, bind, mtype, sx, sy, dx, dy, from, to, owner, ally, occupy)
				return { march_id = id, march_bindid = bind, march_type = mtype, src_x = sx, src_y = sy, dst_x = dx, dst_y = dy,
					prog_start = 1000000 + from, prog_end = 1000000 + to, occupy_type = occupy or 0, owner = owner, alliance = { id = ally } }
			end
			_GameData.march_list_info = { ";

		Transform Marches { get { return game.LineRoot.parent.Find("MarchParent"); } }
		WarManager Wars { get { return Manager<WarManager>("WarManager"); } }

		/// <summary>Boots, stores the line pictures, enters the world map and gives Lua's march list.</summary>
		void Start(string marches)
		{
			Boot();
			MemoryStream ms = new MemoryStream();
			using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (string e in new[] { "line_white.png", "line_green.png", "line_red.png" })
					using (Stream s = zip.CreateEntry(e).Open())
						s.WriteByte(1);
			bool stored = false;
			Manager<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Updata, "warline", ms.ToArray(), d => stored = true);
			Lua(@"gm = LuaFramework.LuaHelper.GetGameManager()
				marchmgr = UnityEngine.GameObject.Find('GameManager'):GetComponent(typeof(LuaFramework.MarchManager))
				seen = {}
				audio = { playsound = function(s) seen[#seen + 1] = s end, clearsound = function(s) seen[#seen + 1] = 'clear ' .. s end }
				gm:CreateMap('world')");
			Assert.True(RunUntil(() => stored && game.LineRoot.gameObject.activeInHierarchy));
			Lua(World + marches + " }\n GetTable('_GameData.march_list_info')");
		}

		public override void Dispose()
		{
			string log = game != null ? Log : "";
			base.Dispose();
			Assert.DoesNotContain("Exception", log);
		}

		static Vector3 At(int x, int y, float z = -32) { Vector3 v = MathScr.CacluateVectorByBuild(x, y); v.z = z; return v; }

		static void Near(Vector3 expected, Vector3 actual, float d = 1f)
		{
			Assert.True(Vector3.Distance(expected, actual) < d, expected + " expected, got " + actual);
		}

		Transform Line(int x, int y) { return game.LineRoot.Cast<Transform>().Single(l => Vector2.Distance(l.localPosition, At(x, y)) < 1); }

		string Controllers(string march)
		{
			return string.Join(",", Marches.Find(march).GetComponentsInChildren<Animator>().Where(a => a.runtimeAnimatorController != null)
				.GroupBy(a => a.runtimeAnimatorController.name).Select(g => g.Key + " " + g.Count()));
		}

		[Fact]
		public void MarchesAreDrawnAlongTheirRoutesAndMoveByServerTime()
		{
			Start("march(1, 11, 1, 2, 4, 12, 4, -5000, 15000, 1001, 7), march(2, 12, 12, 2, 8, 6, 12, 0, 20000, 2002, 7), march(3, 13, 5, 12, 2, 2, 6, 0, 4000, 3003, 9)");
			// placed by the server clock: march 1 is a quarter along (5 s of 20), the others at their start
			Near(new Vector3(640, -320, -32), Marches.Find("1").localPosition);
			Near(At(2, 8), Marches.Find("2").localPosition);
			EngineLoop.RunFor(2f);
			Near(new Vector3(640 + 2 * 64, -320, -32), Marches.Find("1").localPosition, 4f);
			// one line per route, from its source, along it, as long as it, coloured by owner: me, my alliance, others
			string[] pics = { "line_white", "line_green", "line_red" };
			int[][] routes = { new[] { 2, 4, 12, 4 }, new[] { 2, 8, 6, 12 }, new[] { 12, 2, 2, 6 } };
			Assert.Equal(3, game.LineRoot.childCount);
			for (int i = 0; i < 3; i++)
			{
				int[] r = routes[i];
				Transform line = Line(r[0], r[1]);
				Vector3 route = At(r[2], r[3]) - At(r[0], r[1]);
				Assert.True(Vector3.Angle(line.right, route) < 2f, "line " + i + " turned " + line.localEulerAngles);
				Assert.InRange(((RectTransform)line).sizeDelta.x, route.magnitude, route.magnitude + 1);
				Assert.Equal(pics[i], line.GetComponent<Image>().sprite.name);
			}
			// formations by march type, each soldier with its AnimaType's controller
			Assert.Equal("CavalryMarch 4", Controllers("1"));
			Assert.Equal("CavalryMarch 6,BowMarch 10,MangoneMarch 2", Controllers("2"));
			Assert.Equal("ScoutMarch 1", Controllers("3"));
			// a march is dropped with its line when it ends
			EngineLoop.RunFor(2.5f);
			Assert.Null(Marches.Find("3"));
			Assert.Equal(2, game.LineRoot.childCount);
		}

		[Fact]
		public void HiddenMarchesComeBackPlacedByTimeWhenTheMapMovesAndResetClearsThem()
		{
			Start("march(1, 11, 1, 2, 4, 12, 4, -5000, 15000, 1001, 7), march(2, 12, 12, 2, 8, 6, 12, 0, 20000, 2002, 7)");
			Lua("marchmgr:SetLineRootAct(false)");
			Assert.False(game.LineRoot.gameObject.activeSelf);
			Assert.False(Marches.Find("1").gameObject.activeSelf);
			EngineLoop.RunFor(3f);
			Lua("marchmgr:SetLineRootAct(true)");
			Assert.False(Marches.Find("1").gameObject.activeSelf);
			((RectTransform)game.LineRoot.parent.parent).anchoredPosition -= new Vector2(400, 0);
			EngineLoop.Step();
			Assert.True(Marches.Find("1").gameObject.activeSelf);
			Near(new Vector3(320 + (game.GetCurServerTime() - 995000) * 0.064f, -320, -32), Marches.Find("1").localPosition, 2f);
			Lua("marchmgr:ResetMarch()");
			EngineLoop.Step();
			Assert.Equal(0, game.LineRoot.childCount);
			Assert.Equal(0, Marches.childCount);
		}

		[Fact]
		public void MyMarchReturningHomePlaysAWarThatEndsWithinItsCap()
		{
			Start("march(1, 11, 2, 12, 16, 4, 16, -5000, 5000, 1001, 7)");
			Assert.True(RunUntil(() => Wars.GetWarData(11) != null));
			float began = Time.time;
			Transform war = Marches.Find("1");
			Assert.Equal(0, game.LineRoot.childCount);
			Near(At(4, 16), war.localPosition);
			EngineLoop.RunFor(12f);
			// all three groups fight: arrows from the bows, stones from the catapults, each with its hit; smoke as the
			// horsemen charge and knives as they strike (MarchObjCtr), fire on the city after 6 s
			Transform[] all = war.GetComponentsInChildren<Transform>(true);
			Assert.Contains(all, t => t.name == "Arow(Clone)" && t.Find("Hit") != null);
			Assert.Contains(all, t => t.name == "Stone(Clone)" && t.Find("Hit") != null);
			Assert.Contains(all, t => t.name == "Smoke(Clone)" && t.parent.name.StartsWith("Somke"));
			Assert.Contains(all, t => t.name == "Knife(Clone)" && System.Enum.IsDefined(typeof(AnimaDir), t.parent.name));
			Assert.True(war.GetComponentsInChildren<Animator>().Length > 8);
			Assert.NotNull(Marches.Find("fire(Clone)"));
			Assert.True(RunUntil(() => Wars.GetWarData(11) == null, 1000));
			Assert.InRange(Time.time - began, 21f, 25f);
			Assert.True(war == null);
			Assert.Equal("gun_new,xinshou_fire,clear gun_new,clear xinshou_fire", string.Join(",", (Lua("return table.concat(seen, ',')")[0] as string).Split(',').Distinct()));
		}

		[Fact]
		public void OtherReturnEndingsStartNoWar()
		{
			// someone else's return; mine from void land (occupy 5); my resources back to nobody's wild land
			Start("march(1, 11, 2, 2, 10, 8, 10, -5000, 3000, 3003, 9), march(2, 12, 2, 2, 12, 8, 12, -5000, 3000, 1001, 7, 5), march(3, 13, 9, 2, 20, 8, 20, -5000, 3000, 1001, 7)");
			EngineLoop.RunFor(3f);
			Assert.Equal(0, game.LineRoot.childCount);
			Assert.Equal(new[] { "AtkEffect(Clone)" }, Marches.Cast<Transform>().Select(t => t.name));
			Near(At(8, 12, 0), Marches.GetChild(0).localPosition);
			Assert.True(Wars.GetWarData(11) == null && Wars.GetWarData(12) == null && Wars.GetWarData(13) == null);
			EngineLoop.RunFor(5f);
			Assert.Equal(0, Marches.childCount);
		}

		[Fact]
		public void MarchesAddedOnOneRouteShareOneLine()
		{
			Start("march(1, 11, 1, 2, 4, 12, 4, -5000, 15000, 1001, 7), march(2, 12, 1, 2, 4, 12, 4, 0, 20000, 1001, 7)");
			LineAnima line = Line(2, 4).GetComponent<LineAnima>();
			// as a war's end sends a march home: turned round, then added
			foreach (int bind in new[] { 11, 12 })
			{
				WarMarchData data = line.GetMarchDataByBindid(bind);
				data.SetBackPos();
				Assert.Equal(new[] { 12, 4, 2, 4 }, new[] { data.nSrcX, data.nSrcY, data.nDestX, data.nDestY });
				Manager<MarchManager>("MarchManager").AddMarch(data);
			}
			Assert.Equal(2, game.LineRoot.childCount);
			LineAnima back = Line(12, 4).GetComponent<LineAnima>();
			Assert.NotNull(back.GetMarchDataByBindid(11));
			Assert.NotNull(back.GetMarchDataByBindid(12));
		}
	}
}
