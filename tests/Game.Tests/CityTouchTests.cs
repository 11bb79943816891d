/*
 * Drives the city scene with simulated mouse presses, two-finger touches and pointer drag events,
 * then checks two things: the entries the Lua stubs record through note, and how the map content
 * moves or scales. Each test first calls EnterCity. Seen returns only the entries recorded since
 * its previous call, so each assertion covers just the inputs sent after the last one. Mouse and
 * Pinch feed each input in its own engine step, so FingerTouch and ScrollViewCityMap see presses,
 * moves and releases in separate frames.
 */
using LuaFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	// FingerTouch turning presses into the city's taps and map drags; ScrollViewCityMap drag, pinch and spring-back.
	public class CityTouchTests : CityStart
	{
		/// <summary>
		/// Stubs for each Lua handler a tap or drag can reach, each recording its arguments through
		/// note; the last statement resets seen to an empty table.
		/// </summary>
		const string TapHandlers = @"
			buildview = { ClickBuild = function(obj) note('click', obj.name) end }
			function build_click_effects(name) note('fx', name) end
			function showbarrackinfo() note('barrack') end
			panel_buildinfo = { Disable = function() note('disable') end }
			function click_build_ef(id, now) note('repair', id, now > 0) end
			function click_build_box() note('box') end
			function harvest_res(pos) note('harvest', pos) end
			panel_serverlist = { movemap = function(v) note('move', v.x) end }
			seen = {}";

		/// <summary>
		/// Each event kind gets its own engine step at the same position, and Event.current is
		/// cleared after the step so the next frame never sees a stale event.
		/// </summary>
		static void Mouse(Vector3 at, params EventType[] kinds)
		{
			foreach (EventType k in kinds)
			{
				Input.mousePosition = at;
				Event.current = new Event { type = k };
				EngineLoop.Step();
				Event.current = null;
			}
		}

		/// <summary>
		/// Finds or creates each part of a slash-separated path under Map, so "harvest/3" makes or
		/// reuses harvest and then 3 beneath it. The last part gets the tag, the BuildUI layer and
		/// a 60 by 60 collider, so a press at its screen position hits it.
		/// </summary>
		GameObject Icon(string path, string tag, Vector3 at)
		{
			Transform t = Map;
			foreach (string part in path.Split('/'))
			{
				Transform next = t.Find(part) ?? new GameObject(part).transform;
				next.SetParent(t, false);
				t = next;
			}
			t.localPosition = at;
			t.gameObject.tag = tag;
			t.gameObject.layer = LayerMask.NameToLayer("BuildUI");
			t.gameObject.AddComponent<BoxCollider>().size = new Vector3(60, 60, 1);
			return t.gameObject;
		}

		[Fact]
		public void TapsReachTheirLuaHandlers()
		{
			EnterCity();
			Lua(TapHandlers);
			Transform b1 = Map.Find("Build/1");
			// A press and release in place is a tap, and building 1 gets both its click handler
			// and its click effect.
			Mouse(Screen(b1), EventType.MouseDown, EventType.MouseUp);
			Assert.Equal("click 1,fx 1", Seen());
			// The click effect scales the building up for a few frames and is back to exactly one
			// after a second.
			EngineLoop.Step();
			Assert.True(b1.localScale.x > 1f);
			EngineLoop.RunFor(1f);
			Assert.Equal(Vector3.one, b1.localScale);

			Mouse(Screen(Map.Find("Anima/soldiers")), EventType.MouseDown, EventType.MouseUp);
			// A tap 300 pixels below the map's screen position hits no building, and it produces
			// the disable entry in the list below.
			Mouse(Screen(Map) + new Vector3(0, -300, 0), EventType.MouseDown, EventType.MouseUp);
			Icon("panel_cityeffect/open/repair/7", "repair", new Vector3(0, 150, 0));
			// The icon's name, 7, reaches click_build_ef as its id, and its second argument is
			// positive.
			Mouse(Screen(Map.Find("panel_cityeffect/open/repair/7")), EventType.MouseDown, EventType.MouseUp);
			Mouse(Screen(Icon("box", "box", new Vector3(-100, 150, 0)).transform), EventType.MouseDown, EventType.MouseUp);
			Mouse(Screen(Icon("harvest/3", "HarvestIcon", new Vector3(-250, -100, 0)).transform), EventType.MouseDown, EventType.MouseUp);
			Assert.Equal("barrack,disable,repair 7 true,box,harvest 3", Seen());

			// the siege cutscene holds building taps
			Map.root.Find("Canvas1/GuiCamera1/PopupsWindow").GetComponent<FingerTouch>().bCityAnima = true;
			// With bCityAnima set on the FingerTouch under PopupsWindow, the same tap on building
			// 1 records nothing.
			Mouse(Screen(b1), EventType.MouseDown, EventType.MouseUp);
			Assert.Equal("", Seen());
		}

		[Fact]
		public void ADragIsNoTapAndDragsTheServerMap()
		{
			EnterCity();
			Lua(TapHandlers);
			Vector3 b1 = Screen(Map.Find("Build/1"));
			Mouse(b1, EventType.MouseDown);
			// A 100-pixel move between press and release still counts as a tap on building 1,
			// while the 200-pixel move below records nothing.
			Mouse(b1 + new Vector3(100, 0, 0), EventType.MouseDrag, EventType.MouseUp);
			Assert.Equal("click 1,fx 1", Seen());
			// Lets the first tap's click effect finish before the next press.
			EngineLoop.RunFor(1f);
			Mouse(b1, EventType.MouseDown);
			Mouse(b1 + new Vector3(200, 0, 0), EventType.MouseDrag, EventType.MouseUp);
			Assert.Equal("", Seen());

			// A 2000-wide collider tagged and layered servermap, placed in front of the GUI
			// camera, catches the next drag.
			GameObject list = new GameObject("servermap");
			list.transform.SetParent(Map.root.Find("Canvas1/GuiCamera1"), false);
			list.transform.localPosition = new Vector3(0, 0, 100);
			list.tag = "servermap";
			list.layer = LayerMask.NameToLayer("servermap");
			list.AddComponent<BoxCollider>().size = new Vector3(2000, 2000, 1);
			Vector3 at = new Vector3(600, 300, 0);
			Mouse(at, EventType.MouseDown);
			Mouse(at + new Vector3(150, 0, 0), EventType.MouseDrag);
			Mouse(at + new Vector3(190, 0, 0), EventType.MouseDrag, EventType.MouseUp);
			// movemap gets each drag step's own horizontal delta: 150, then 190 - 150 = 40, not
			// the distance from the press.
			Assert.Equal("move 150,move 40", Seen());
		}

		[Fact]
		public void DraggedMapSpringsBackInsideTheView()
		{
			EnterCity();
			// The map's parent is the scrolled content, and the content's grandparent is the
			// object that receives the drag events.
			RectTransform content = (RectTransform)Map.parent;
			GameObject view = content.parent.parent.gameObject;
			PointerEventData data = new PointerEventData(null) { position = Vector2.zero };
			EventSystem.Send<IBeginDragHandler>(view, data);
			data.position = new Vector2(300, -100);
			EventSystem.Send<IDragHandler>(view, data);
			// After the 300-right, 100-down drag, y stays at 924 while x follows the pointer.
			Assert.Equal(new Vector2(-1748, 924), content.anchoredPosition);
			data.position = new Vector2(3000, -100);
			EventSystem.Send<IDragHandler>(view, data);
			// Overshooting far to the right and ending the drag pulls x back to -360 within one
			// step, with y unchanged.
			EventSystem.Send<IEndDragHandler>(view, data);
			EngineLoop.Step();
			Assert.Equal(new Vector2(-360, 924), content.anchoredPosition);
		}

		/// <summary>
		/// Puts two fingers level at y 360, centred on x 640, first at the start gap, then the
		/// midway gap, then the end gap, one step each; only the first step uses Began. For
		/// example, Pinch(200, 300) uses gaps 200, 250 and 300. The final clear lets later steps
		/// see no fingers.
		/// </summary>
		static void Pinch(float from, float to)
		{
			float[] gaps = { from, (from + to) / 2, to };
			for (int i = 0; i < 3; i++)
			{
				Input.touches.Clear();
				TouchPhase phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
				Input.touches.Add(new Touch { fingerId = 0, position = new Vector2(640 - gaps[i] / 2, 360), phase = phase });
				Input.touches.Add(new Touch { fingerId = 1, position = new Vector2(640 + gaps[i] / 2, 360), phase = phase });
				EngineLoop.Step();
			}
			Input.touches.Clear();
		}

		[Fact]
		public void PinchZoomsWithinLimitsAndSpringsBack()
		{
			EnterCity();
			Lua("panel_bottom_group = { OnClickWildButtonCallBack = function() note('wild') end } seen = {}");
			Transform content = Map.parent;
			Pinch(200, 300);
			// Spreading from 200 to 300 sets the scale to 300 / 200 = 1.5, above the 1.3 the
			// content eases back to once the fingers lift.
			Assert.Equal(1.5f, content.localScale.x);
			EngineLoop.Step();
			Assert.True(content.localScale.x < 1.5f && content.localScale.x > 1.3f);
			EngineLoop.RunFor(1f);
			Assert.Equal(1.3f, content.localScale.x, 3);

			// A squeeze from 400 to 100 from 1.3 stops at 0.7 and springs back to 0.9, and it
			// calls no handler.
			Pinch(400, 100);
			Assert.Equal(0.7f, content.localScale.x, 3);
			EngineLoop.RunFor(1f);
			Assert.Equal(0.9f, content.localScale.x, 3);
			Assert.Equal("", Seen());
			// Squeezing again from the resting 0.9 calls the wild-button callback.
			Pinch(300, 100);
			Assert.Equal("wild", Seen());
		}
	}
}
