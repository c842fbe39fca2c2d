// Stand-in for the Unity engine's Application: scene loading through the engine stand-in, quitting, the platform.
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, LinuxPlayer = 13 }

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>The folder that holds the Resources folder (the project's Assets folder in the editor).</summary>
		public static string dataPath { get { return System.IO.Path.GetDirectoryName(System.IO.Path.TrimEndingDirectorySeparator(Resources.root)); } }

		/// <summary>The machine the stand-in really runs on.</summary>
		public static RuntimePlatform platform
		{
			get {
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static void LoadLevel(string name)
		{
			if (!Engine.HasScene(name)) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else Engine.RequestLoad(name);
		}

		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index) ?? index.ToString()); }

		public static int targetFrameRate = -1;

		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

		public static void Quit() { Engine.RequestQuit(); }
	}
}
