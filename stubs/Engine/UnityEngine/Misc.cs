// Stand-in for the Unity engine: TextMesh, GUIStyle, SystemInfo, Profiler, QualitySettings and Ping as plain holders (Ping measures a real ICMP echo).
using System;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}
	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }
	public enum NPOTSupport { None = 0, Restricted = 1, Full = 2 }

	/// <summary>Fixed values of a mid-range phone; the host may set others.</summary>
	public static class SystemInfo
	{
		public static string deviceModel = "Stand-in Phone";
		public static string deviceName = "stand-in";
		public static DeviceType deviceType = DeviceType.Handheld;
		/// <summary>
		/// Every run of this stub reports the same identifier, whereas Unity reports a value that
		/// differs per device.
		/// </summary>
		public static string deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
		public static int graphicsDeviceID = 1;
		public static string graphicsDeviceName = "Stand-in GPU";
		public static string graphicsDeviceVendor = "Stand-in";
		public static int graphicsDeviceVendorID = 1;
		public static string graphicsDeviceVersion = "OpenGL ES 3.0";
		public static int graphicsMemorySize = 512;
		public static int graphicsPixelFillrate = -1;
		public static int graphicsShaderLevel = 30;
		public static int maxTextureSize = 4096;
		public static NPOTSupport npotSupport = NPOTSupport.Full;
		public static string operatingSystem = "Android OS 8.0 / API-26";
		/// <summary>
		/// This is the host machine's core count, while the other figures here stay fixed.
		/// </summary>
		public static int processorCount = Environment.ProcessorCount;
		public static string processorType = "ARMv7 VFPv3 NEON";
		public static int supportedRenderTargetCount = 4;
		public static bool supports3DTextures = true;
		public static bool supportsComputeShaders;
		public static bool supportsImageEffects = true;
		public static bool supportsInstancing;
		public static bool supportsRenderTextures = true;
		public static bool supportsRenderToCubemap = true;
		public static bool supportsShadows = true;
		public static bool supportsSparseTextures;
		public static int supportsStencil = 1;
		public static bool supportsVertexPrograms = true;
		public static bool supportsVibration = true;
		/// <summary>Megabytes.</summary>
		public static int systemMemorySize = 3072;
	}

	/// <summary>Memory figures taken from the .NET runtime.</summary>
	public static class Profiler
	{
		public static long GetTotalAllocatedMemory() { return GC.GetTotalMemory(false); }
		public static long GetTotalReservedMemory() { return GC.GetGCMemoryInfo().HeapSizeBytes; }
		public static long GetTotalUnusedReservedMemory() { return Math.Max(0, GetTotalReservedMemory() - GetTotalAllocatedMemory()); }
		public static long GetMonoHeapSize() { return GetTotalReservedMemory(); }
		public static long GetMonoUsedSize() { return GetTotalAllocatedMemory(); }
	}

	public static class QualitySettings
	{
		public static int vSyncCount = 1;
	}

	/// <summary>An ICMP echo sent on a worker thread; isDone turns true with time in ms when it is answered.</summary>
	public sealed class Ping
	{
		volatile bool done;
		public Ping(string address)
		{
			Task.Run(() =>
			{
				try
				{
					using (var p = new System.Net.NetworkInformation.Ping())
					{
						var reply = p.Send(address, 2000);
						if (reply.Status != System.Net.NetworkInformation.IPStatus.Success) return;
						time = (int)reply.RoundtripTime;
						done = true;
					}
				}
				catch (Exception) { }
			});
		}
		public bool isDone { get { return done; } }
		public int time { get; private set; } = -1;
	}
}
