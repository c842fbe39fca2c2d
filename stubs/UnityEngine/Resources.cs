// Stand-in for the Unity engine's Resources: files in the Resources folder beside the program (copied there from src/Resources).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
	}

	public static class Resources
	{
		/// <summary>The folder that holds the game's resources.</summary>
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			string folder = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder)) return null;
			string file = Directory.GetFiles(folder, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
			if (file == null) return null;
			bool text = new[] { ".txt", ".xml", ".bytes", ".json", ".csv" }.Contains(Path.GetExtension(file).ToLowerInvariant());
			Object asset = text ? new TextAsset { bytes = File.ReadAllBytes(file) } : (Object)new Texture2D(1, 1);
			asset.name = Path.GetFileName(path);
			return type.IsInstanceOfType(asset) ? asset : null;
		}
	}
}
