// Stand-in for the Unity engine's application, screen, input, time, saved preferences and resources,
// and for the phone behind Unity's Java bridge. The host sets what they answer; what the scripts ask of
// the application and the preferences is reported, one line each, in Application.Reports.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		LinuxPlayer,
		Android
	}

	public static class Application
	{
		public static List<string> Reports = new List<string>();
		public static Action<string> Reported;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;

		public static bool isLoadingLevel { get { return false; } }

		internal static void Report(string line)
		{
			Reports.Add(line);
			if (Reported != null)
				Reported(line);
		}

		public static void LoadLevel(string name)
		{
			Report("LoadLevel " + name);
		}

		public static void OpenURL(string url)
		{
			Report("OpenURL " + url);
		}

		public static void Quit()
		{
			Report("Quit");
		}
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeSinceLevelLoad;
		public static float timeScale = 1;
		public static int frameCount;
	}

	public struct Touch
	{
		// From the bottom left of the screen.
		public Vector2 position;
	}

	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static List<Touch> touches = new List<Touch>();
		public static Vector3 acceleration;

		public static int touchCount { get { return touches.Count; } }

		public static float GetAxis(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static Touch GetTouch(int index)
		{
			return touches[index];
		}
	}

	public static class PlayerPrefs
	{
		public static Dictionary<string, int> saved = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return saved.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			saved[key] = value;
			Application.Report("SetInt " + key + " " + value);
		}
	}

	public static class Resources
	{
		// A Texture2D named after the path when Resources/<path>.png lies beside the built assembly.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture2D(1, 1) { name = path } : null;
		}
	}

	public class AndroidJavaObject
	{
		// What the phone answers to getSimCountryIso, getNetworkCountryIso, getPhoneType and getID; a call
		// whose answer isn't set fails, as a failing Java call does (getID answers this machine's time zone).
		public static Dictionary<string, object> phone = new Dictionary<string, object>();

		private static Dictionary<string, object> StaticFields = new Dictionary<string, object>
		{
			{ "TELEPHONY_SERVICE", "phone" },
			{ "PHONE_TYPE_CDMA", 2 }
		};

		public AndroidJavaObject(string className)
		{
		}

		public T Call<T>(string methodName, params object[] args)
		{
			object value;
			if (methodName == "getSystemService" || methodName == "getDefault")
				value = new AndroidJavaObject(methodName);
			else if (!phone.TryGetValue(methodName, out value))
			{
				if (methodName != "getID")
					throw new Exception("java call failed: " + methodName);
				value = TimeZoneInfo.Local.Id;
			}
			return (T)Convert.ChangeType(value, typeof(T));
		}

		public T GetStatic<T>(string fieldName)
		{
			return fieldName == "currentActivity" ? (T)(object)new AndroidJavaObject("activity") : (T)StaticFields[fieldName];
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Call<T>(methodName, args);
		}
	}
}
