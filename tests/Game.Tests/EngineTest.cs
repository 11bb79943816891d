using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Each test starts on an empty scene at time zero, with its own persistent data folder.</summary>
	public abstract class EngineTest
	{
		protected EngineTest()
		{
			EngineLoop.Reset();
			Debug.echo = false;
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", GetType().Name);
			Directory.CreateDirectory(Application.persistentDataPath);
		}

		protected static GameObject Child(GameObject parent, string name)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return go;
		}
	}
}
