// Stand-in for Unity's input, screen, physics, audio, assets, prefs and platform services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum KeyCode { None, Escape }

	public static class Input
	{
		public static Vector3 mousePosition;
		static bool pressed, down, up;
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		/// <summary>Feeds the pointer: its screen position and whether the first button is held.</summary>
		public static void setMouse(Vector2 position, bool held)
		{
			mousePosition = position;
			down |= held && !pressed;
			up |= !held && pressed;
			pressed = held;
		}
		public static void pressKey(KeyCode key) { keys.Add(key); }
		/// <summary>
		/// The button index is ignored, so every button reports the one pointer, unlike Unity,
		/// which tracks each mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return pressed; }
		public static bool GetMouseButtonDown(int button) { return down; }
		public static bool GetMouseButtonUp(int button) { return up; }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		internal static void endFrame() { down = up = false; keys.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values, unlike Unity, where these come from the device's display.
		/// </summary>
		public static int width = 1080, height = 2340;
		public static float dpi = 420;
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal bool contains(Vector2 point) { return (point - center).magnitude <= radius * transform.worldScale; }
		internal Vector2 center { get { return ((RectTransform)transform).position + offset * transform.worldScale; } }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "blockLayer", "cellLayer" };
		public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
		public static int GetMask(params string[] layers) { return layers.Aggregate(0, (mask, l) => mask | 1 << NameToLayer(l)); }
	}

	public static class Physics2D
	{
		static HashSet<(CircleCollider2D, CircleCollider2D)> touching = new HashSet<(CircleCollider2D, CircleCollider2D)>();

		static IEnumerable<CircleCollider2D> colliders()
		{
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<CircleCollider2D>()).Where(c => c.enabled);
		}

		/// <summary>Finds the collider under a point, the last drawn first; the direction is not used by the game.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~(1 << 2))
		{
			// Distance is ignored as well: unlike Unity, which casts a ray, this only asks which
			// circle contains origin.
			return new RaycastHit2D { collider = colliders().LastOrDefault(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.contains(origin)) };
		}

		/// <summary>Sends trigger enter, stay and exit to both sides of each overlap between a body's collider and another collider.</summary>
		internal static void simulate()
		{
			var all = colliders().ToList();
			var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
			// No isTrigger flag exists here, so any overlap between a collider with a Rigidbody2D
			// and one without sends trigger messages, unlike Unity, which sends them only when a
			// collider is a trigger.
			foreach (var a in all.Where(c => c.GetComponent<Rigidbody2D>() != null))
				foreach (var b in all.Where(c => c != a && c.GetComponent<Rigidbody2D>() == null))
					if ((a.center - b.center).magnitude < a.radius * a.transform.worldScale + b.radius * b.transform.worldScale) now.Add((a, b));
			foreach (var pair in now) notify(pair, touching.Contains(pair) ? "OnTriggerStay2D" : "OnTriggerEnter2D");
			foreach (var pair in touching.Where(p => !now.Contains(p))) notify(pair, "OnTriggerExit2D");
			touching = now;
		}

		static void notify((CircleCollider2D a, CircleCollider2D b) pair, string message)
		{
			foreach (var m in pair.a.gameObject.components.OfType<MonoBehaviour>().ToList()) if (pair.a) Engine.send(m, message, pair.b);
			foreach (var m in pair.b.gameObject.components.OfType<MonoBehaviour>().ToList()) if (pair.b) Engine.send(m, message, pair.a);
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying;
		/// <summary>
		/// Only sets the flag: no sound plays and isPlaying stays true until Stop, unlike Unity,
		/// where it turns false when the clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	/// <summary>Plays one clip: its events, set by the start as (time, message) pairs, are sent to the object as time passes; a state change replays it.</summary>
	public class Animator : Behaviour
	{
		public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
		public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		float clock;

		public void SetInteger(string name, int value) { integers[name] = value; clock = 0; }
		internal void tick(float deltaTime)
		{
			float from = clock;
			clock += deltaTime;
			foreach (var e in events.Where(e => e.Key > from && e.Key <= clock))
				foreach (var m in gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.send(m, e.Value);
		}
	}

	public class Sprite : Object {}

	public class Texture : Object
	{
		public int width, height;
	}

	public enum TextureFormat { RGBA32, DXT5, ETC2_RGB, ETC2_RGBA8, PVRTC_RGBA4 }

	public class Texture2D : Texture
	{
		public byte[] data;
		/// <summary>
		/// format and mipChain are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = false) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>Text assets are read from the Resources folder beside the program; other assets are registered by the start.</summary>
	public static class Resources
	{
		public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path, Type type)
		{
			if (assets.TryGetValue(path, out Object asset)) return asset;
			string file = Path.Combine(folder, path + ".json");
			// Only text assets from JSON files load from disk, unlike Unity, which loads any asset
			// type from Resources.
			return type == typeof(TextAsset) && File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
		}
	}

	/// <summary>Preferences kept in a plain key/value file.</summary>
	public static class PlayerPrefs
	{
		public static string file = "playerprefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> all()
		{
			if (values == null)
				values = File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1])) : new Dictionary<string, string>();
			return values;
		}
		public static void reload() { values = null; }
		public static bool HasKey(string key) { return all().ContainsKey(key); }
		public static void DeleteKey(string key) { all().Remove(key); Save(); }
		public static void DeleteAll() { all().Clear(); Save(); }
		public static string GetString(string key, string defaultValue = "") { return all().TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Each change writes the file at once, unlike Unity, which writes preferences to disk on
		/// Save or on quit.
		/// </summary>
		public static void SetString(string key, string value) { all()[key] = value; Save(); }
		public static void Save() { File.WriteAllLines(file, all().Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value))); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer, OSXPlayer }
	public enum SystemLanguage { English, Turkish, Spanish, Russian, Portuguese, Italian, German, French }

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string version = "1.0";
		public static bool quit;
		public static string openedURL;
		/// <summary>Opens the link in another app; the game resumes, with OnApplicationPause(false), after the frame.</summary>
		public static void OpenURL(string url)
		{
			Console.WriteLine("open url " + url);
			openedURL = url;
			Engine.resumePending = true;
		}
		public static void Quit() { quit = true; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier = Environment.MachineName + "-device";
		public static string deviceName = Environment.MachineName;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
		public static void LogWarning(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string name, string value) { fields.Add(new KeyValuePair<string, string>(name, value)); }
		public void AddField(string name, int value) { AddField(name, value.ToString()); }
	}

	/// <summary>A real HTTP request, made at once; with the network off it fails as Unity does.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public string text = "", error;
		byte[] bytes = new byte[0];

		public WWW(string url, WWWForm form = null)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable) { error = "Cannot resolve destination host"; return; }
			try
			{
				var response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				text = System.Text.Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}
		public bool isDone { get { return true; } }
		public Texture2D texture { get { var t = new Texture2D(0, 0); LoadImageIntoTexture(t); return t; } }
		/// <summary>
		/// The response bytes are stored undecoded and width and height stay 0, unlike Unity, which
		/// decodes the image into the texture.
		/// </summary>
		public void LoadImageIntoTexture(Texture2D texture) { texture.data = bytes; }
		public void Dispose() {}
	}

	public class AndroidJavaObject {}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Engine.loadScene(sceneName); }
	}
}

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string eventName, IDictionary<string, object> data)
		{
			Console.WriteLine("analytics " + eventName + " " + string.Join(",", data.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
