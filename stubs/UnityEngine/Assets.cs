// Stand-in for the Unity engine (UnityEngine): assets read from Resources/ beside the binaries, and
// PlayerPrefs kept in PlayerPrefs.txt in the working directory.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Pixels set here are dropped, unlike Unity, which keeps them for Apply to upload.
		/// </summary>
		public void SetPixel(int x, int y, Color color)
		{
		}

		public void Apply()
		{
		}
	}

	public class AudioClip : Object
	{
	}

	public class Font : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Mesh : Object
	{
		/// <summary>
		/// vertices is a plain field, so reads and writes share one array. Unity's Mesh.vertices
		/// instead hands out and takes in copies.
		/// </summary>
		public Vector3[] vertices = new Vector3[0];
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		/// <summary>
		/// Reads path plus .png, .wav, .ttf or .xml under Resources/; null where there is none.
		/// </summary>
		public static Object Load(string path, System.Type type)
		{
			Object asset;
			if (!loaded.TryGetValue(path, out asset))
			{
				string file = new[] { ".png", ".wav", ".ttf", ".xml" }.Select(e => Path.Combine(System.AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault(File.Exists);
				if (file == null)
				{
					return null;
				}
				switch (Path.GetExtension(file))
				{
				case ".png":
					byte[] png = File.ReadAllBytes(file);
					asset = new Texture2D(BigEndian(png, 16), BigEndian(png, 20));
					break;
				case ".wav":
					asset = new AudioClip();
					break;
				case ".ttf":
					asset = new Font();
					break;
				default:
					asset = new TextAsset { text = File.ReadAllText(file) };
					break;
				}
				asset.name = Path.GetFileNameWithoutExtension(file);
				loaded[path] = asset;
			}
			return type.IsInstanceOfType(asset) ? asset : null;
		}

		private static int BigEndian(byte[] bytes, int offset)
		{
			return bytes[offset] << 24 | bytes[offset + 1] << 16 | bytes[offset + 2] << 8 | bytes[offset + 3];
		}
	}

	public static class PlayerPrefs
	{
		private const string File = "PlayerPrefs.txt";
		private static Dictionary<string, object> values;

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					foreach (string[] line in (System.IO.File.Exists(File) ? System.IO.File.ReadAllLines(File) : new string[0]).Select(l => l.Split('\t')))
					{
						values[line[0]] = line[1] == "int" ? (object)int.Parse(line[2]) : float.Parse(line[2], CultureInfo.InvariantCulture);
					}
				}
				return values;
			}
		}

		internal static void Reload()
		{
			values = null;
		}

		private static void Set(string key, object value)
		{
			Values[key] = value;
			// Every set rewrites the whole file at once, whereas Unity keeps changes until
			// PlayerPrefs.Save or quit.
			System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : "float") + "\t" + ((System.IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void DeleteAll()
		{
			Values.Clear();
			System.IO.File.Delete(File);
		}
	}
}
