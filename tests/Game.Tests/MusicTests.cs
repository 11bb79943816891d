/*
 * Boots, then stores one zip bundle per sound name in the DB and waits until every store callback
 * has run, so that MusicManager can load the sounds from them. Each name that is played becomes a
 * child object of MusicManager with that name, holding an AudioSource, and Source looks it up
 * there. The tests check the cross-fade between background tracks, the placement and volume of
 * sounds, turning music and sound off and on, clearing, and the log line written for an unknown
 * name.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using LuaFramework;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// MusicManager plays background music and sounds from bundles stored in the DB.
	public class MusicTests : PlayerStart
	{
		MusicManager music;

		// Boots, then stores one bundle per name holding "<name>.ogg".
		void Start(params string[] sounds)
		{
			Boot();
			music = Manager<MusicManager>("MusicManager");
			// Incremented by each store callback; RunUntil pumps frames until the count matches
			// the number of names.
			int stored = 0;
			foreach (string s in sounds)
			{
				MemoryStream ms = new MemoryStream();
				using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
					using (Stream e = zip.CreateEntry(s + ".ogg").Open())
						e.WriteByte(1);
				Manager<DBManager>("DBManager").SetDBCtr(DBCtrlType.Type_Updata, s, ms.ToArray(), d => stored++);
			}
			Assert.True(RunUntil(() => stored == sounds.Length));
		}

		AudioSource Source(string name)
		{
			Transform t = music.transform.Find(name);
			// Null until the asynchronous load has created the child, which is why each play is
			// followed by RunUntil.
			return t == null ? null : t.GetComponent<AudioSource>();
		}

		[Fact]
		public void MusicCrossFadesAndSoundsPlay()
		{
			Start("bgm_city", "bgm_world", "click");
			// Volumes are percentages: 40 gives 0.4 for music and 50 gives 0.5 for sounds.
			game.nMusicVolume = 40;
			game.nSoundVolume = 50;
			music.PlayBacksound("bgm_city");
			Assert.True(RunUntil(() => Source("bgm_city") != null));
			AudioSource city = Source("bgm_city");
			Assert.True(city.isPlaying);
			// Just after it starts, the volume is above the 0.4 target, and 0.6 s later it has
			// settled at 0.4.
			Assert.True(city.volume > 0.4f);
			EngineLoop.RunFor(0.6f);
			Assert.Equal(0.4f, city.volume, 3);

			music.PlayBacksound("bgm_world");
			Assert.True(RunUntil(() => Source("bgm_world") != null));
			AudioSource world = Source("bgm_world");
			// The old track keeps playing during the fade and is stopped and deactivated once it
			// ends.
			Assert.True(city.isPlaying);
			EngineLoop.RunFor(0.6f);
			Assert.False(city.isPlaying);
			Assert.False(city.gameObject.activeSelf);
			Assert.True(world.isPlaying);
			EngineLoop.RunFor(0.6f);
			Assert.Equal(0.4f, world.volume, 3);

			music.Playsound("click", new Vector3(1, 2, 0));
			Assert.True(RunUntil(() => Source("click") != null));
			AudioSource click = Source("click");
			Assert.Equal(new Vector3(1, 2, 0), click.transform.position);
			Assert.Equal(0.5f, click.volume);
			EngineLoop.Run(6);
			// GetSoundTime is positive after six frames of playing and reads 0 once the sound is
			// cleared.
			Assert.True(music.GetSoundTime("click") > 0.1f);

			music.ClearAll();
			EngineLoop.Step();
			// Unity's overloaded == reports destroyed objects as null, and the Step lets the
			// destroy take effect.
			Assert.True(city == null && world == null && click == null);
			Assert.Equal(0f, music.GetSoundTime("click"));
		}

		[Fact]
		public void MusicSwitchStopsAndRestartsAndAsksLuaWhenNoneLoaded()
		{
			Start("bgm_city");
			Lua("audio = { playworldbackmusic = function(n) asked = 'world ' .. n end, playcitybackmusic = function(n) asked = 'city ' .. n end }");
			// With music off, PlayBacksound creates no source even after 30 frames.
			music.EnableMusic(false);
			music.PlayBacksound("bgm_city");
			EngineLoop.Run(30);
			Assert.Null(Source("bgm_city"));
			music.EnableMusic(true);
			// Turning music on with nothing loaded asks Lua's audio.playworldbackmusic, which is
			// passed 0.
			Assert.Equal("world 0", Global("asked"));

			music.PlayBacksound("bgm_city");
			Assert.True(RunUntil(() => Source("bgm_city") != null));
			AudioSource city = Source("bgm_city");
			music.EnableMusic(false);
			Assert.False(city.isPlaying);
			Assert.False(game.bMusicON);
			// A nonzero volume resumes the stopped track at that volume, while a volume of 0
			// leaves bMusicON false.
			music.SetMusicVolume(0.3f);
			Assert.True(city.isPlaying);
			Assert.Equal(0.3f, city.volume);
			music.StopCurMusic();
			Assert.False(city.isPlaying);
			music.SetMusicVolume(0f);
			Assert.False(game.bMusicON);

			music.ClearMusic("bgm_city");
			EngineLoop.Step();
			Assert.True(city == null);
			music.EnableMusic(true);
			music.PlayBacksound("nosuch");
			// The log text is matched exactly as MusicManager writes it.
			Assert.True(RunUntil(() => Log.Contains("Music nosuchno Exits")));
		}

		[Fact]
		public void ReplayedSoundReusesItsObjectAndSoundOffClearsThem()
		{
			Start("click");
			music.Playsound("click", Vector3.zero);
			Assert.True(RunUntil(() => Source("click") != null));
			AudioSource click = Source("click");
			music.StopSound("click");
			Assert.False(click.isPlaying);
			// The replay reuses the same AudioSource, and Assert.Single below confirms there is
			// only one child named click.
			music.Playsound("click", Vector3.zero);
			Assert.True(click.isPlaying);
			music.SetSoundValum("click", 0.2f);
			Assert.Equal(0.2f, click.volume);
			Assert.Single(music.transform.Cast<Transform>(), t => t.name == "click");

			// A sound volume of 0 turns sound off and destroys the sources, and a later Playsound
			// creates nothing.
			music.SetSoundVolume(0f);
			Assert.False(game.bSoundON);
			EngineLoop.Step();
			Assert.True(click == null);
			music.Playsound("click", Vector3.zero);
			EngineLoop.Run(30);
			Assert.Null(Source("click"));

			// Sound is turned back on first, so the unknown name reaches the lookup that writes
			// the log line.
			music.EnableSound(true);
			music.Playsound("nosuch", Vector3.zero);
			Assert.True(RunUntil(() => Log.Contains("Sound nosuch No Exit")));
		}
	}
}
