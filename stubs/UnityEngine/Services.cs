// Stand-in for the game engine's (UnityEngine) services: time, input fed by the host, screen and
// device, application, log, prefs kept in a file, resources, HTTP (WWW), the Android bridge, social
// sign-in and Unity Ads. The host (example/, tests) sets what a device would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace UnityEngine {

/// <summary>
/// Time is never advanced by this stub; unlike Unity, where time, deltaTime and timeScale are
/// properties the engine updates each frame, here they are plain fields that the host must set.
/// </summary>
public static class Time {
	public static float time;
	public static float deltaTime;
	public static float timeScale = 1;
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public enum KeyCode { Escape = 27 }

public struct Touch {
	public int fingerId;
	public Vector2 position;
	public TouchPhase phase;
}

/// <summary>The host feeds touches and keys for the next frame; a finger held down reports Stationary in between.</summary>
public static class Input {
	public static Touch[] touches = new Touch[0];
	static List<Touch> queued = new List<Touch>();
	static Dictionary<int, Vector2> held = new Dictionary<int, Vector2>();
	static List<KeyCode> keysQueued = new List<KeyCode>();
	static List<KeyCode> keysUp = new List<KeyCode>();

	public static void AddTouch(int fingerId, Vector2 position, TouchPhase phase) {
		queued.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
	}

	public static void AddKeyUp(KeyCode key) { keysQueued.Add(key); }

	public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

	internal static void NextFrame() {
		List<Touch> now = new List<Touch>(queued);
		foreach (KeyValuePair<int, Vector2> finger in held) {
			if (!queued.Exists(t => t.fingerId == finger.Key)) now.Add(new Touch { fingerId = finger.Key, position = finger.Value, phase = TouchPhase.Stationary });
		}
		foreach (Touch t in queued) {
			if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) held.Remove(t.fingerId);
			else held[t.fingerId] = t.position;
		}
		touches = now.ToArray();
		queued.Clear();
		keysUp = new List<KeyCode>(keysQueued);
		keysQueued.Clear();
	}

	internal static void Clear() {
		touches = new Touch[0];
		queued.Clear();
		held.Clear();
		keysQueued.Clear();
		keysUp.Clear();
	}
}

public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

public static class Screen {
	public static int width = 640;
	public static int height = 960;
	public static ScreenOrientation orientation = ScreenOrientation.Portrait;
}

public static class SystemInfo {
	public static int systemMemorySize = 2048;
}

public static class QualitySettings {
	public static int masterTextureLimit;
}

public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxPlayer, IPhonePlayer, Android }
public enum SystemLanguage { English, French, German, Italian, Portuguese, Spanish, Unknown }

public static class Application {
	public static bool isPlaying { get { return true; } }
	public static bool isEditor { get { return false; } }
	public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
	public static int targetFrameRate;
	/// <summary>Set by Quit; the host ends its run when it sees it.</summary>
	public static bool quit;
	public static SystemLanguage systemLanguage = MachineLanguage();

	static SystemLanguage MachineLanguage() {
		CultureInfo culture = CultureInfo.CurrentUICulture;
		string language = culture.IsNeutralCulture || culture.Parent == CultureInfo.InvariantCulture ? culture.EnglishName : culture.Parent.EnglishName;
		SystemLanguage found;
		return Enum.TryParse(language, out found) ? found : SystemLanguage.Unknown;
	}

	public static void Quit() { quit = true; }

	/// <summary>
	/// Unity opens the address in the device's browser; this stub only prints it to the console.
	/// </summary>
	public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
	public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
	/// <summary>
	/// Unity uses the context object to highlight it in the editor; this stub ignores the context
	/// and logs only the message.
	/// </summary>
	public static void LogError(object message, Object context) { LogError(message); }
}

/// <summary>Kept in a JSON file (path), written on every change, so the next run sees them.</summary>
public static class PlayerPrefs {
	static string file = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
	static Dictionary<string, string> values;

	public static string path {
		get { return file; }
		set { file = value; values = null; }
	}

	static Dictionary<string, string> Values {
		get {
			if (values == null) {
				values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
			}
			return values;
		}
	}

	public static string GetString(string key, string defaultValue = "") { return Values.ContainsKey(key) ? Values[key] : defaultValue; }
	/// <summary>
	/// Every value is stored as a string here, so a key written by SetString with non-numeric text
	/// makes GetInt throw FormatException. Unity keeps ints and strings as separate types and
	/// returns the default value on a type mismatch.
	/// </summary>
	public static int GetInt(string key, int defaultValue = 0) { return Values.ContainsKey(key) ? int.Parse(Values[key]) : defaultValue; }
	public static void SetString(string key, string value) { Values[key] = value; Save(); }
	public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
	public static void Save() { File.WriteAllText(file, JsonSerializer.Serialize(Values)); }
}

/// <summary>Reads text assets from the Resources folder beside the program.</summary>
public static class Resources {
	public static Object Load(string path) {
		string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
		if (!Directory.Exists(folder)) return null;
		string[] files = Directory.GetFiles(folder, Path.GetFileName(path) + ".*");
		return files.Length == 0 ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(files[0]) };
	}
}

public class WWWForm {
	internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

	public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
}

/// <summary>A real HTTP POST of the form's fields, made at once; error is null on success.</summary>
public class WWW {
	static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
	public bool isDone;
	public string text = "";
	public string error;

	public WWW(string url, WWWForm form) {
		try {
			HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
			text = response.Content.ReadAsStringAsync().Result;
			if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
		} catch (Exception e) {
			error = e.GetBaseException().Message;
		}
		isDone = true;
	}
}

/// <summary>No Java here: each call prints the class, the method and its arguments.</summary>
public class AndroidJavaObject {
	protected string className;

	public AndroidJavaObject(string className, params object[] args) { this.className = className; }

	public void Call(string methodName, params object[] args) {
		Console.WriteLine("java: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
	}

	public override string ToString() { return className; }
}

public class AndroidJavaClass : AndroidJavaObject {
	public AndroidJavaClass(string className) : base(className) {}

	/// <summary>
	/// Whatever T is, this stub builds a new AndroidJavaObject named after the class and field, so
	/// any T other than AndroidJavaObject makes the cast throw.
	/// </summary>
	public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }
}

/// <summary>No sign-in service here: authentication always fails.</summary>
public static class Social {
	public class LocalUser {
		public void Authenticate(Action<bool> callback) { callback(false); }
	}

	public static LocalUser localUser = new LocalUser();
}

}

namespace UnityEngine.SocialPlatforms.GameCenter {
public static class GameCenterPlatform {
	/// <summary>
	/// Unity shows the Game Center achievement banner on iOS; this stub does nothing.
	/// </summary>
	public static void ShowDefaultAchievementCompletionBanner(bool value) {}
}
}

namespace UnityEngine.Advertisements {
/// <summary>Stand-in for Unity Ads: ready once initialised; showing an ad finishes it at once.</summary>
public static class Advertisement {
	public static bool isSupported = true;
	public static bool allowPrecache;
	static bool initialized;

	public static void Initialize(string appId, bool testMode) { initialized = true; }

	/// <summary>
	/// The placement id is ignored, so every placement counts as ready once Initialize has run.
	/// </summary>
	public static bool isReady(string placementId) { return initialized; }

	/// <summary>
	/// The placement id and options.pause are ignored; unlike Unity, the callback runs
	/// synchronously before Show returns.
	/// </summary>
	public static void Show(string placementId, ShowOptions options) {
		Console.WriteLine("unity ads: video shown");
		if (options.resultCallback != null) options.resultCallback(ShowResult.Finished);
	}
}

public class ShowOptions {
	public bool pause;
	public Action<ShowResult> resultCallback;
}

public enum ShowResult { Failed, Skipped, Finished }

public abstract class DeviceInfoPlatform {
	public abstract string name();
}
}
