/*
 * Attaches each city effect or animation component to bare objects and steps the engine loop with
 * fixed frame times. It checks only what the component does to active flags, positions, colours,
 * animator states and material offsets. Timing comes from each component's delay or time field and
 * from Step's delta, so the step counts here are in simulated seconds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The city's ambient effects and scene animations running in the frame loop.
	public class EffectsTests : EngineTest
	{
		[Fact]
		public void BuildeffectLightsEachChildAloneInTurn()
		{
			GameObject root = new GameObject("build");
			GameObject[] kids = Enumerable.Range(0, 4).Select(i => Child(root, "e" + i)).ToArray();
			// Over 280 simulated seconds, at most one child is active at a time. A child lights
			// only after the one before it has been lit, so the lights start at e0 and run in
			// order.
			root.AddComponent<Buildeffect>().delay = 150f;
			int[] seen = new int[4];
			for (int f = 0; f < 2800; f++)
			{
				EngineLoop.Step(0.1f);
				int[] on = Enumerable.Range(0, 4).Where(i => kids[i].activeSelf).ToArray();
				Assert.True(on.Length <= 1);
				if (on.Length == 1) { Assert.True(on[0] == 0 || seen[on[0] - 1] > 0); seen[on[0]]++; }
			}
			Assert.All(seen, n => Assert.True(n > 0));
		}

		[Fact]
		public void EffectsWithoutDelayStayAsTheyAre()
		{
			GameObject beam = new GameObject("beam");
			beam.SetActive(false);
			GameObject gov = new GameObject("gov");
			GoverShow show = gov.AddComponent<GoverShow>();
			show.govershowe = beam;
			// With delay left at zero, the beam stays hidden through 30 seconds.
			EngineLoop.RunFor(30f, 0.1f);
			Assert.False(beam.activeSelf);
			show.delay = 1f;
			Assert.True(EngineLoop.RunUntil(() => beam.activeSelf, 200, 0.1f));
			// one cycle runs at a time, so with no new cycle the flash ends hidden after its 2 seconds
			show.delay = 0f;
			Assert.True(EngineLoop.RunUntil(() => !beam.activeSelf, 30, 0.1f));
		}

		[Fact]
		public void OldGScriptBlinksItsEffect()
		{
			GameObject effect = new GameObject("fx");
			GameObject g = new GameObject("old");
			oldGScript s = g.AddComponent<oldGScript>();
			s.Effect = effect;
			s.delay = 10f;
			Assert.True(EngineLoop.RunUntil(() => !effect.activeSelf, 200, 0.1f));
			Assert.True(EngineLoop.RunUntil(() => effect.activeSelf, 30, 0.1f));
		}

		[Fact]
		public void MovefromArrivesAndSwitchesItsObjects()
		{
			GameObject other = new GameObject("other");
			other.SetActive(false);
			GameObject man = new GameObject("man");
			movefrom m = man.AddComponent<movefrom>();
			m.man = true; m.pos = new Vector3(100, 50, 0); m.time = 1f; m.other = other;
			// With time 1, the object is partway after 0.5 seconds; by 1.5 seconds it sits exactly
			// on pos, has turned other on and has turned itself off.
			EngineLoop.Run(5, 0.1f);
			Assert.True(man.transform.localPosition.x > 0 && man.transform.localPosition.x < 100);
			EngineLoop.Run(10, 0.1f);
			Assert.Equal(new Vector3(100, 50, 0), man.transform.localPosition);
			Assert.True(other.activeSelf);
			Assert.False(man.activeSelf);

			GameObject fx = new GameObject("fx");
			fx.SetActive(false);
			GameObject car = new GameObject("car");
			movefrom c = car.AddComponent<movefrom>();
			c.car = true; c.pos = new Vector3(0, 80, 0); c.effect = fx;
			// In car mode, after 8.5 seconds the effect is on and the car is still active.
			EngineLoop.Run(85, 0.1f);
			Assert.True(fx.activeSelf);
			Assert.True(car.activeSelf);
		}

		[Fact]
		public void SceneAnimaPausesAndActsItsAnimators()
		{
			GameObject root = new GameObject("farm");
			GameObject man = Child(root, "man");
			Animator anim = man.AddComponent<Animator>();
			Image img = man.AddComponent<Image>();
			CommonAnima ca = root.AddComponent<CommonAnima>();
			// Fills MathScr's animation hash tables, which CommonAnima and the assertions below
			// read.
			MathScr.InitAnimaHash();
			// Pausing disables the child's Animator and hides the child. Acting turns both back on
			// and fades the Image alpha from 0 to 1 within a second.
			ca.PauseAnima();
			Assert.True(ca.IsPause());
			Assert.False(anim.enabled);
			Assert.False(man.activeSelf);
			ca.ActAnima();
			Assert.False(ca.IsPause());
			Assert.True(anim.enabled && man.activeSelf);
			Assert.Equal(0f, img.color.a);
			EngineLoop.Run(10, 0.1f);
			Assert.Equal(1f, img.color.a, 3);
		}

		[Fact]
		public void CommonAnimaPlaysIdleOfItsDirection()
		{
			MathScr.InitAnimaHash();
			GameObject root = new GameObject("c");
			Animator anim = Child(root, "a").AddComponent<Animator>();
			anim.gameObject.AddComponent<Image>();
			CommonAnima ca = root.AddComponent<CommonAnima>();
			ca.nDir = 6;
			EngineLoop.Step();
			// Direction 6 plays the state in IdleAnimaArray[1] and turns the animator's object to
			// 180 degrees about y.
			Assert.Equal(MathScr.IdleAnimaArray[1].ToString(), anim.currentState);
			Assert.Equal(180f, anim.transform.localEulerAngles.y, 3);
		}

		[Fact]
		public void UVoffsetScrollsWithTime()
		{
			GameObject g = new GameObject("water");
			MeshRenderer r = g.AddComponent<MeshRenderer>();
			UVoffset uv = g.AddComponent<UVoffset>();
			uv.scrollSpeed_U = 1f; uv.scrollSpeed_V = 2f;
			// One second at speeds 1 and 2 gives an offset of exactly (1, 2), so the offset is
			// speed times elapsed time, with no wrap at 1.
			EngineLoop.Run(10, 0.1f);
			Vector2 off = r.material.GetTextureOffset("_MainTex");
			Assert.Equal(1f, off.x, 3);
			Assert.Equal(2f, off.y, 3);
		}
	}
}
