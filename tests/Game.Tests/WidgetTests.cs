/*
 * Drives the tips and noticeTips components frame by frame with EngineLoop. Each test builds the
 * widget's child objects by hand and sets its public tuning fields before the first Set call. It
 * then asserts on text, position, scale, alpha and active state as time advances.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// The tip widgets queue, show and hide their messages.
	public class WidgetTests : EngineTest
	{
		[Fact]
		public void TipsShowQueuedMessagesOneAfterAnother()
		{
			GameObject root = new GameObject("tips");
			tips t = root.AddComponent<tips>();
			GameObject box = Child(root, "box");
			box.AddComponent<RectTransform>();
			t.Tips = (RectTransform)box.transform;
			t.TitleText = Child(box, "title").AddComponent<Text>();
			t.ContentText = Child(box, "content").AddComponent<Text>();
			t.endPos = new Vector3(0, 100, 0);
			t.moveSpd = 20f; t.scaleSpd = 0.2f; t.closeSpd = 0.5f; t.showTime = 1f;
			t.scaleMax = Vector3.one;
			// The box starts hidden; only Set makes it visible.
			box.SetActive(false);
			EngineLoop.Step();
			t.Set("first", "hello");
			// The second message is queued behind the first, not shown at once.
			t.Set("second", "world");
			EngineLoop.Step();
			Assert.True(box.activeSelf);
			Assert.Equal("first", t.TitleText.text);
			// After six 0.1 s frames the widget has reached endPos and scaleMax.
			EngineLoop.Run(6, 0.1f);
			Assert.Equal(new Vector3(0, 100, 0), root.transform.localPosition);
			Assert.Equal(Vector3.one, t.Tips.localScale);
			Assert.True(EngineLoop.RunUntil(() => t.TitleText.text == "second", 40, 0.1f));
			Assert.Equal("world", t.ContentText.text);
			Assert.True(EngineLoop.RunUntil(() => !box.activeSelf, 40, 0.1f));
			// Once the queue is empty, the box stays hidden.
			EngineLoop.Run(20, 0.1f);
			Assert.False(box.activeSelf);
		}

		[Fact]
		public void NoticeTipsFadesInMovesThenHides()
		{
			GameObject root = new GameObject("notice");
			noticeTips n = root.AddComponent<noticeTips>();
			n.show = Child(root, "text").AddComponent<Text>();
			n.startPos = new Vector3(300, 0, 0);
			n.endPos = Vector3.zero;
			n.moveTime = 1f; n.showTime = 1f; n.speed = 600f;
			root.SetActive(false);
			n.Set("server news");
			Assert.True(root.activeSelf);
			Assert.Equal("server news", n.show.text);
			// The text starts fully transparent and fades in over the following frames.
			Assert.Equal(0f, n.show.color.a);
			EngineLoop.Run(5, 0.1f);
			Assert.True(n.show.color.a > 0f && n.show.color.a < 1f);
			Assert.True(EngineLoop.RunUntil(() => root.transform.localPosition == Vector3.zero, 10, 0.1f));
			Assert.True(EngineLoop.RunUntil(() => !root.activeSelf, 30, 0.1f));
			// Three decimal places allow for float error in the fade-out.
			Assert.Equal(0f, n.show.color.a, 3);
		}
	}
}
