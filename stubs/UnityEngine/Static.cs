// Stand-in for Unity's engine (UnityEngine): static services - Time, Random, Debug, Application,
// PlayerPrefs, Resources, Input, Screen, Physics. Their state lives in StandIn.Engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public static class Time
	{
		public static float time => Engine.Time;
		public static float deltaTime => Engine.deltaTime;
	}

	public static class Random
	{
		public static int Range(int min, int max) => max <= min ? min : Engine.random.Next(min, max);
		public static float Range(float min, float max) => min + (float)Engine.random.NextDouble() * (max - min);
		public static float value => (float)Engine.random.NextDouble();
	}

	public enum LogType { Error, Log }

	public static class Debug
	{
		static void Write(string kind, object m)
		{
			var s = kind + (m == null ? "Null" : m.ToString());
			Engine.Log.Add(s);
			if (kind != "") Console.Error.WriteLine(s);
		}
		public static void Log(object message) => Write("", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception e) => Write("Exception: ", e);
	}

	public enum RuntimePlatform { WindowsPlayer = 2, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public static string persistentDataPath => Engine.dataPath;
		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform that is actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static void Quit() { PlayerPrefs.Save(); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the link, unlike Unity, which opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
	}

	// The stand-in device.
	public static class SystemInfo
	{
		public static string deviceModel => "StandIn Phone";
		public static string operatingSystem => "Android OS 9 / API-28";
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size in pixels, unlike Unity, which reports the real screen or window.
		/// </summary>
		public static int width => 640;
		public static int height => 1136;
	}

	// Kept in persistentDataPath/PlayerPrefs.json; written by Save (and by Quit / Engine.Reset, as Unity saves on quit).
	public static class PlayerPrefs
	{
		static Dictionary<string, string> prefs = new Dictionary<string, string>();
		static string PrefsFile => Path.Combine(Engine.dataPath, "PlayerPrefs.json");
		internal static void Load() => prefs = System.IO.File.Exists(PrefsFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(System.IO.File.ReadAllText(PrefsFile)) : new Dictionary<string, string>();
		public static void Save() => System.IO.File.WriteAllText(PrefsFile, JsonSerializer.Serialize(prefs));
		static string Get(string key, char kind) => prefs.TryGetValue(key, out var v) && v[0] == kind ? v.Substring(2) : null;
		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v != null ? int.Parse(v) : defaultValue; }
		public static string GetString(string key, string defaultValue = "") => Get(key, 's') ?? defaultValue;
		public static void SetInt(string key, int value) => prefs[key] = "i:" + value;
		public static void SetString(string key, string value) => prefs[key] = "s:" + value;
		public static bool HasKey(string key) => prefs.ContainsKey(key);
		public static void DeleteKey(string key) => prefs.Remove(key);
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) ? o : null;
	}

	public enum KeyCode
	{
		Escape = 27, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Mouse0 = 323
	}

	public static class Input
	{
		public static bool GetKey(KeyCode k) => Engine.now.Contains(k);
		public static bool GetKeyDown(KeyCode k) => Engine.now.Contains(k) && !Engine.prev.Contains(k);
		public static bool GetMouseButton(int b) => GetKey(KeyCode.Mouse0 + b);
		public static bool GetMouseButtonDown(int b) => GetKeyDown(KeyCode.Mouse0 + b);
		public static Vector3 mousePosition => Engine.mouse;
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
		{
			RaycastHit hit = default;
			float best = maxDistance; bool any = false;
			direction = direction.normalized;
			// only the active parts of the world are walked (a walk over all objects made each frame slow)
			void Walk(GameObject g)
			{
				if (!g.m_Active || g.destroyed) return;
				// Only enabled BoxColliders are tested, unlike Unity, which hits every collider
				// type, such as SphereCollider and MeshCollider.
				foreach (var c in g.comps)
					if (c is BoxCollider b && b.enabled && b.Intersect(origin, direction, out float d) && d <= best) { best = d; any = true; hit = new RaycastHit { collider = b }; }
				foreach (var t in g.transform.children) Walk(t.go);
			}
			foreach (var r in Engine.roots.ToList()) Walk(r);
			hitInfo = hit;
			return any;
		}
	}
}
