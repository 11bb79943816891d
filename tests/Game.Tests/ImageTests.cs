/*
 * Checks that ImageManger, called from Lua, puts sprites from bundles stored in the DB and
 * pictures fetched over HTTP onto images. The constructor boots the game, stores two bundles and
 * defines Lua helpers: mark(k) builds a callback that records its argument in got, or true when
 * called with nil, and get reads it back. C# then waits on those keys and checks results, sprite
 * names and the HTTP requests made under /web/.
 */
using System;
using System.Linq;
using LuaFramework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	// ImageManger puts sprites from DB bundles and web pictures on images, as Lua asks.
	public class ImageTests : PlayerStart
	{

		public ImageTests()
		{
			Boot();
			Put("icons", Bundle("sword.png", "shield.png"));
			Put("sword", Bundle("sword.png"));
			Lua(@"
				im = LuaFramework.LuaHelper.GetImageManager()
				got = {}
				function mark(k) return function(v) if v == nil then got[k] = true else got[k] = v end end end
				function get(k) return got[k] end");
		}

		static Image NewImage() { return new GameObject("img").AddComponent<Image>(); }
		/// <summary>
		/// A false result counts as arrived too; only a missing key keeps the wait going.
		/// </summary>
		bool Got(string key) { return RunUntil(() => Call("get", key) != null, 300); }
		string[] Requests { get { return servers.HttpRequests.Where(r => r.Contains("/web/")).ToArray(); } }

		[Fact]
		public void SpritesComeFromBundlesAndAWebPictureFromHttpIntoTheDb()
		{
			Image sword = NewImage(), shield = NewImage(), none = NewImage(), web = NewImage(), again = NewImage();
			// axe is not in icons, so its callback gets false and that image is disabled.
			Lua("function load(a, b, c) im:LoadImage('sword', a, mark('a')) im:LoadImage2('icons', 'shield', b, mark('b')) im:LoadImage3('icons', 'axe', c, mark('c')) end");
			Call("load", sword, shield, none);
			Assert.True(Got("a") && Got("b") && Got("c"));
			Assert.Equal("sword", sword.sprite.name);
			Assert.True(sword.enabled && shield.enabled);
			Assert.Equal("shield", shield.sprite.name);
			Assert.Equal(false, Call("get", "c"));
			Assert.False(none.enabled);

			Lua("function web(img, k) im:SetWebUrl('" + servers.HttpUrl + "web/') im:LoadWebImgae('hero1', img, 'Head', mark(k)) end");
			Call("web", web, "w1");
			Assert.True(Got("w1"));
			Assert.Equal(true, Call("get", "w1"));
			// The picture type is asked for in lowercase under an android folder.
			Assert.Equal(new[] { "GET /web/android/head/hero1.png 200" }, Requests);
			Assert.Equal(8, web.sprite.texture.width);
			byte[] row = null;
			// A missing row gives empty bytes so the wait ends either way; the downloaded picture
			// was stored under its name.
			Get<DBManager>().SetDBCtr(DBCtrlType.Type_Get, "hero1", null, d => row = d.ByteData ?? new byte[0]);
			Assert.True(RunUntil(() => row != null, 300));
			Assert.Equal(Png, row);

			// The second load reuses the same sprite and makes no new request.
			Call("web", again, "w2");
			Assert.Equal(true, Call("get", "w2"));
			Assert.Same(web.sprite, again.sprite);
			Assert.Single(Requests);
		}

		[Fact]
		public void AStoredWebPictureComesFromTheDbAndAMissingOneFails()
		{
			// hero2, already stored, comes from the DB without a request; only nobody goes to the
			// web, and its 404 gives false.
			Put("hero2", Png);
			Image stored = NewImage(), missing = NewImage();
			Lua("function web(img, name, k) im:SetWebUrl('" + servers.HttpUrl + "web/') im:LoadWebImgae(name, img, 'head', mark(k)) end");
			Call("web", stored, "hero2", "s");
			Call("web", missing, "nobody", "m");
			Assert.True(Got("s") && Got("m"));
			Assert.Equal(6, stored.sprite.texture.height);
			Assert.Equal(false, Call("get", "m"));
			Assert.Equal(new[] { "GET /web/android/head/nobody.png 404" }, Requests);
		}

		[Fact]
		public void DependSpritesPreloadsTexturesAndClearAllUiPic()
		{
			Put("ui3", Bundle("frame.png"));
			Put("ground", Bundle("ground.png"));
			Put("tiles", Bundle("grass.png", "sand.png"));
			Material one = new Material((Shader)null), two = new Material((Shader)null);
			Lua(@"function load(m1, m2)
				im:LoadDependImage('ui3', mark('dep'))
				im:LoadImageAb('icons', 'sword', mark('pre'))
				im:LoadTexture('ground', m1, mark('t1'))
				im:LoadTexture('tiles', 'sand', m2, mark('t2'))
			end");
			Call("load", one, two);
			// LoadTexture with only a bundle takes that bundle's texture; with a name it takes the
			// named one.
			Assert.True(Got("dep") && Got("pre") && Got("t1") && Got("t2"));
			Assert.Equal("ground", one.mainTexture.name);
			Assert.Equal("sand", two.mainTexture.name);

			Image frame = NewImage(), sword = NewImage();
			Lua("function now(a, b) im:LoadImage2('nobundle', 'frame', a) im:LoadImage2('icons', 'sword', b) end");
			// sword is set at once from the preloaded icons bundle; frame, asked from a bundle
			// name that does not exist, arrives later from ui3.
			Call("now", frame, sword);
			Assert.Equal("sword", sword.sprite.name);
			Assert.True(RunUntil(() => frame.sprite != null, 300));
			Assert.True(frame.enabled);
			Assert.Equal("frame", frame.sprite.name);

			// ClearAllUiPic empties and disables sword but leaves frame, which came from the
			// dependency bundle.
			Get<ImageManger>().ClearAllUiPic();
			Assert.Null(sword.sprite);
			Assert.False(sword.enabled);
			Assert.Equal("frame", frame.sprite.name);
		}
	}
}
