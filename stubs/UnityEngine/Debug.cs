// Stand-in for the Unity engine's Debug: each log is one line on standard output.
using System;

namespace UnityEngine
{
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		/// <summary>Every line logged, also given to whoever listens (the tests read it).</summary>
		public static event Action<LogType, string> logged;

		static void Write(LogType type, object message)
		{
			string text = (type == LogType.Log ? "" : type + ": ") + (message ?? "Null");
			Console.WriteLine(text.Replace("\n", " "));
			logged?.Invoke(type, message?.ToString() ?? "Null");
		}

		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void DrawLine(Vector3 start, Vector3 end) {}
		public static void DrawLine(Vector3 start, Vector3 end, Color color) {}
		public static void Break() {}
	}
}
