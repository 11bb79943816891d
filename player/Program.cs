// Starts the game as the engine would: paths and addresses on this machine, the server stand-ins,
// the scene, then the frame loop until Application.Quit or the given number of seconds.
//   dotnet run --project player -- [--data DIR] [--seconds N]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = Path.Combine(Path.GetTempPath(), "game-player");
			float seconds = 30f;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--data") data = Path.GetFullPath(args[i + 1]);
				else if (args[i] == "--seconds") seconds = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
			}
			Scene.SetPaths(data);
			using (StandInServers servers = Scene.StartServers())
			{
				Scene.Build();
				Image bar = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Image/Image/Image").GetComponent<Image>();
				Text version = GameObject.Find("GUIRoot/Canvas1/GuiCamera1/Cover/loading/Text").GetComponent<Text>();
				Console.WriteLine("version text: " + version.text);
				int shown = -1;
				while (Time.time < seconds && !Application.IsQuitRequested())
				{
					EngineLoop.Step();
					int percent = Mathf.RoundToInt(bar.fillAmount * 100);
					if (percent / 10 != shown / 10)
						Console.WriteLine("loading bar " + percent + "%");
					shown = percent;
				}
			}
			Console.WriteLine(Application.IsQuitRequested() ? "quit" : "stopped after " + seconds + "s");
			return 0;
		}
	}
}
