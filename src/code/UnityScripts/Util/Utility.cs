/*
 * Static helpers shared across the game. Assets load from a downloaded bundle when an id is given,
 * otherwise from Resources. Numbers and text are formatted and checked, and loosely typed table
 * values are coerced to int, float, bool or string with fallbacks. Notifications are only kept in
 * a dictionary keyed by id. A few settings persist through PlayerPrefs under prefixed keys.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

public static partial class Utility
{
	/// <summary>
	/// Each member's name becomes part of its PlayerPrefs key (see PrefKey), so renaming a member
	/// loses the value saved under it.
	/// </summary>
	public enum PERSISTENT_KEY
	{
		userFBPageLike,
		fbuserIDString,
		fbuserName,
		IsfbSynced,
		allDataCashed,
		IDFA
	}

	// The local notifications the game has asked for: id -> (type, fire time, message). Recorded, not shown.
	private static Dictionary<string, Hashtable> s_scheduledNotifications = new Dictionary<string, Hashtable>();

	#region Assets

	/// <summary>
	/// The bundle is tried only for a real id whose bundle is downloaded; any miss falls back to
	/// Resources with the same path, so null means both missed.
	/// </summary>
	static UnityEngine.Object LoadAsset(BundleDownloader.BUNDLEID? bundleId, string path, Type type)
	{
		UnityEngine.Object asset = null;
		if (bundleId.HasValue && bundleId.Value != BundleDownloader.BUNDLEID.NONE)
		{
			BundleDownloader downloader = BundleDownloader.GetSharedInstance();
			AssetBundle bundle = downloader != null ? downloader.getBundle(bundleId.Value) : null;
			if (bundle != null)
				asset = bundle.Load(path, type);
		}
		if (asset == null)
			asset = Resources.Load(path, type);
		return asset;
	}

	public static GameObject instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID? bundleId, string path)
	{
		GameObject prefab = LoadAsset(bundleId, path, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Utility: no prefab " + path);
			return null;
		}
		return UnityEngine.Object.Instantiate(prefab) as GameObject;
	}

	/// <summary>
	/// The component comes from the loaded prefab itself, not a copy, and is null when the prefab
	/// has no UIAtlas.
	/// </summary>
	public static UIAtlas instantiateAtlasFromBundle(BundleDownloader.BUNDLEID? bundleId, string path)
	{
		GameObject prefab = LoadAsset(bundleId, path, typeof(GameObject)) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Utility: no atlas " + path);
			return null;
		}
		return prefab.GetComponent<UIAtlas>();
	}

	public static Texture2D getTextureFromBundle(BundleDownloader.BUNDLEID? bundleId, string path)
	{
		return LoadAsset(bundleId, path, typeof(Texture2D)) as Texture2D;
	}

	// A sprite made of the whole texture of that name; alignment as Unity's SpriteAlignment (0 the centre, 1-3 the top row, 4-5 the sides, 6-8 the bottom row).
	public static Sprite instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID? bundleId, string path, int alignment)
	{
		// Uses 100 pixels per unit.
		return instantiateGameObjectFormBundle(bundleId, path, alignment, 100f);
	}

	public static Sprite instantiateGameObjectFormBundle(BundleDownloader.BUNDLEID? bundleId, string path, int alignment, float pixelsPerUnit)
	{
		Texture2D texture = getTextureFromBundle(bundleId, path);
		if (texture == null)
		{
			Debug.LogError("Utility: no texture " + path);
			return null;
		}
		// Indexed by alignment: for example 3 gives (1,1), the top right, and 6 gives (0,0), the
		// bottom left.
		float[] pivotX = { 0.5f, 0f, 0.5f, 1f, 0f, 1f, 0f, 0.5f, 1f };
		float[] pivotY = { 0.5f, 1f, 1f, 1f, 0.5f, 0.5f, 0f, 0f, 0f };
		// An out-of-range alignment such as -1 or 9 falls back to 0, the centre.
		int index = (alignment >= 0 && alignment < pivotX.Length) ? alignment : 0;
		Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(pivotX[index], pivotY[index]), pixelsPerUnit);
		sprite.name = path;
		return sprite;
	}

	public static Texture2D LoadPNG(string filePath)
	{
		if (!File.Exists(filePath))
			return null;
		// LoadImage replaces this 2x2 size with the decoded image's own size.
		Texture2D texture = new Texture2D(2, 2);
		texture.LoadImage(File.ReadAllBytes(filePath));
		return texture;
	}

	// Fits an object made for the default screen to the current one.
	public static void AdjustSize(GameObject go)
	{
		if (go == null)
			return;
		float defaultAspect = Const.DEFAULT_SCREEN_WIDTH / Const.DEFAULT_SCREEN_HEIGHT;
		float aspect = (float)Screen.width / (float)Screen.height;
		// Only narrower screens shrink the object; wider ones keep factor 1. With a default aspect
		// of 1.5 and a screen of 1.2, x and y scale by 0.8 and z is kept.
		float factor = Mathf.Min(1f, aspect / defaultAspect);
		Vector3 scale = go.transform.localScale;
		go.transform.localScale = new Vector3(scale.x * factor, scale.y * factor, scale.z);
	}

	#endregion

	#region Text

	/// <summary>
	/// Thresholds use the absolute value. 1,234,567 gives "1.2M" and 2,999,999,999 gives "2.9B",
	/// since digits are cut, not rounded. Below a million the plain digits are returned with no
	/// separators.
	/// </summary>
	public static string convertValueToMillionOrBillion(long value)
	{
		long abs = Math.Abs(value);
		if (abs >= 1000000000L)
			return Trim(value / 1000000000.0) + "B";
		if (abs >= 1000000L)
			return Trim(value / 1000000.0) + "M";
		return value.ToString();
	}

	static string Trim(double value)
	{
		// Flooring goes toward negative infinity, so -1.234567 gives "-1.3". The "0.#" format
		// drops a trailing zero, so 2.0 gives "2".
		return (Math.Floor(value * 10.0) / 10.0).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture);
	}

	public static string ToRoman(int number)
	{
		// Zero and negative numbers come back as plain digits.
		if (number <= 0)
			return number.ToString();
		int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
		string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < values.Length; i++)
		{
			// Greedy subtraction: 1994 takes M, CM, XC and IV, giving MCMXCIV. There is no upper
			// bound, so 5000 gives MMMMM.
			while (number >= values[i])
			{
				number -= values[i];
				sb.Append(numerals[i]);
			}
		}
		return sb.ToString();
	}

	public static bool isValidEmail(string email)
	{
		if (string.IsNullOrEmpty(email))
			return false;
		return Regex.IsMatch(email.Trim(), @"^[A-Za-z0-9._%+\-]+@[A-Za-z0-9.\-]+\.[A-Za-z]{2,}$");
	}

	public static void Log(string message)
	{
		Debug.Log(message);
	}

	public static void showToast(string message, bool isLong = false)
	{
		// Only logs the message, marked long when asked.
		Debug.Log("Toast" + (isLong ? " (long)" : "") + ": " + message);
	}

	#endregion

	#region Device

	public static bool isInternetAvailable(float timeoutMs = 3000f)
	{
		// Reports only whether a network route exists, not whether a server answers.
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public static string getDataPath()
	{
		return Application.persistentDataPath;
	}

	// Makes sure the folder exists; true when it was there already.
	public static bool checkDirectory(string path)
	{
		if (Directory.Exists(path))
			return true;
		// CreateDirectory also creates any missing parent folders.
		Directory.CreateDirectory(path);
		return false;
	}

	public static void scheduleNotification(Const.NOTIFICATION_TYPE type, double seconds, string message, string id)
	{
		Hashtable notification = new Hashtable();
		notification["type"] = type;
		// Fire time is the current timestamp plus the whole seconds; the cast drops the fraction,
		// so 90.7 adds 90.
		notification["fireTime"] = TimerController.SharedInstance().GetTimeStamp() + (int)seconds;
		notification["message"] = message;
		// Scheduling an id already present replaces its entry.
		s_scheduledNotifications[id] = notification;
		Debug.Log("Notification " + id + " (" + type + ") scheduled in " + (int)seconds + " s: " + message);
	}

	public static void cancleNotification(string id)
	{
		// An unknown id is ignored without a log.
		if (s_scheduledNotifications.Remove(id))
			Debug.Log("Notification " + id + " cancelled");
	}

	public static void cancleAllNotification()
	{
		s_scheduledNotifications.Clear();
		Debug.Log("All notifications cancelled");
	}

	#endregion

	#region Table values

	// The values of the game's tables (plists, JSON, the session): numbers and flags are often text.

	// An int, or a whole or decimal number's text (rounded); the fallback otherwise.
	public static int IntOf(object value, int fallback = 0)
	{
		// Only a boxed int is returned directly; long, float and other types go through their
		// text.
		if (value is int)
			return (int)value;
		string text = value != null ? value.ToString().Trim() : string.Empty;
		int result;
		if (int.TryParse(text, out result))
			return result;
		double number;
		// Math.Round rounds halves to even: "2.5" gives 2 and "3.5" gives 4. Null or non-numeric
		// text gives the fallback.
		return double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? (int)Math.Round(number) : fallback;
	}

	public static float FloatOf(object value, float fallback = 0f)
	{
		float result;
		// Invariant culture: "1.5" parses, "1,5" gives the fallback.
		return value != null && float.TryParse(value.ToString().Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : fallback;
	}

	// "true" (in any case) or "1".
	public static bool BoolOf(object value)
	{
		string text = value != null ? value.ToString().Trim() : string.Empty;
		// Anything else, including "yes", "2" and null, is false.
		return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
	}

	// The table's value under that key as trimmed text; the fallback when the table or the value is missing.
	public static string GetString(Hashtable data, string key, string fallback = "")
	{
		return data != null && data[key] != null ? data[key].ToString().Trim() : fallback;
	}

	public static int GetInt(Hashtable data, string key, int fallback)
	{
		// A missing table passes null, which yields the fallback.
		return IntOf(data != null ? data[key] : null, fallback);
	}

	#endregion

	#region Persistence

	static string PrefKey(PERSISTENT_KEY key)
	{
		// For example IDFA is stored as "Persistent_IDFA".
		return "Persistent_" + key.ToString();
	}

	public static void savePersistentData(PERSISTENT_KEY key, int value)
	{
		PlayerPrefs.SetInt(PrefKey(key), value);
		// Every save is flushed to disk at once.
		PlayerPrefs.Save();
	}

	public static void savePersistentData(PERSISTENT_KEY key, string value)
	{
		PlayerPrefs.SetString(PrefKey(key), value);
		PlayerPrefs.Save();
	}

	public static int getPersistentIntData(PERSISTENT_KEY key)
	{
		// -1 when nothing is saved, which cannot be told apart from a saved -1.
		return PlayerPrefs.GetInt(PrefKey(key), -1);
	}

	public static string getPersistentData(PERSISTENT_KEY key)
	{
		return PlayerPrefs.GetString(PrefKey(key), string.Empty);
	}

	#endregion
}
