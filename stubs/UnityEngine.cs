// Stands in for UnityEngine: a working object model (objects, components, lifecycle, coroutines, Instantiate, scenes made of
// placeholders, plain 2D physics, PlayerPrefs, WWW) run on simulated time by UnityEngine.Engine; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine.UI
{
	// The files import this namespace and use nothing from it.
	internal class NamespaceMarker
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		// As Unity: the scene changes at the end of the frame, not during the call.
		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName);
		}
	}
}

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	public sealed class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}

	public sealed class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public sealed class RangeAttribute : PropertyAttribute
	{
		public readonly float min;
		public readonly float max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}

	/// <summary>
	/// Only some of Unity's languages, listed in another order, so a value cast to or from int does
	/// not match Unity's numbering.
	/// </summary>
	public enum SystemLanguage
	{
		ChineseSimplified, ChineseTraditional, English, French, German, Indonesian, Italian, Korean, Portuguese, Russian,
		Spanish, Thai, Turkish, Vietnamese
	}

	// ---------------------------------------------------------------- values

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero => new Vector2(0f, 0f);
		public static Vector2 up => new Vector2(0f, 1f);
		public static Vector2 down => new Vector2(0f, -1f);
		public static Vector2 left => new Vector2(-1f, 0f);
		public static Vector2 right => new Vector2(1f, 0f);

		public float sqrMagnitude => x * x + y * y;
		public float magnitude => MathF.Sqrt(x * x + y * y);
		public Vector2 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? new Vector2(x / m, y / m) : zero;
			}
		}

		public static float Dot(Vector2 lhs, Vector2 rhs) => lhs.x * rhs.x + lhs.y * rhs.y;
		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Reflect(Vector2 inDirection, Vector2 inNormal) => -2f * Dot(inNormal, inDirection) * inNormal + inDirection;

		public static float Angle(Vector2 from, Vector2 to)
		{
			float d = MathF.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (d < 1E-15f)
				return 0f;
			return MathF.Acos(Mathf.Clamp(Dot(from, to) / d, -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static float SignedAngle(Vector2 from, Vector2 to) => Angle(from, to) * (from.x * to.y - from.y * to.x >= 0f ? 1f : -1f);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
		public static bool operator ==(Vector2 lhs, Vector2 rhs) => (lhs - rhs).sqrMagnitude < 9.99999944E-11f;
		public static bool operator !=(Vector2 lhs, Vector2 rhs) => !(lhs == rhs);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);

		public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2);
		public override string ToString() => string.Format("({0:F2}, {1:F2})", x, y);
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero => new Vector3(0f, 0f, 0f);
		public static Vector3 one => new Vector3(1f, 1f, 1f);
		public static Vector3 up => new Vector3(0f, 1f, 0f);
		public static Vector3 down => new Vector3(0f, -1f, 0f);
		public static Vector3 left => new Vector3(-1f, 0f, 0f);
		public static Vector3 right => new Vector3(1f, 0f, 0f);

		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized
		{
			get
			{
				float m = magnitude;
				return m > 1E-05f ? new Vector3(x / m, y / m, z / m) : zero;
			}
		}

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs) => new Vector3(lhs.y * rhs.z - lhs.z * rhs.y, lhs.z * rhs.x - lhs.x * rhs.z, lhs.x * rhs.y - lhs.y * rhs.x);
		public static float Dot(Vector3 lhs, Vector3 rhs) => lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static bool operator ==(Vector3 lhs, Vector3 rhs) => Dot(lhs - rhs, lhs - rhs) < 9.99999944E-11f;
		public static bool operator !=(Vector3 lhs, Vector3 rhs) => !(lhs == rhs);

		public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
		public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		public override string ToString() => string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

		// Unity's order: z first, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			float h = Mathf.Deg2Rad * 0.5f;
			Quaternion qx = new Quaternion(MathF.Sin(x * h), 0f, 0f, MathF.Cos(x * h));
			Quaternion qy = new Quaternion(0f, MathF.Sin(y * h), 0f, MathF.Cos(y * h));
			Quaternion qz = new Quaternion(0f, 0f, MathF.Sin(z * h), MathF.Cos(z * h));
			return qy * qx * qz;
		}

		internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3((1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color white => new Color(1f, 1f, 1f, 1f);
		public static Color red => new Color(1f, 0f, 0f, 1f);
		public static Color green => new Color(0f, 1f, 0f, 1f);
		public static Color magenta => new Color(1f, 0f, 1f, 1f);

		public override string ToString() => string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public static class Mathf
	{
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;

		public static int Abs(int value) => Math.Abs(value);
		public static float Abs(float f) => Math.Abs(f);
		public static float Acos(float f) => MathF.Acos(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float Max(float a, float b) => a > b ? a : b;
		public static int Max(int a, int b) => a > b ? a : b;
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
		public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
		public static float Clamp01(float value) => value < 0f ? 0f : value > 1f ? 1f : value;
	}

	public static class Random
	{
		private static readonly System.Random m_pRandom = new System.Random();

		// int: max exclusive (min when the range is empty); float: both ends inclusive.
		public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : m_pRandom.Next(minInclusive, maxExclusive);
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)m_pRandom.NextDouble() * (maxInclusive - minInclusive);
	}

	public static class Time
	{
		internal static float m_fTime;
		internal static float m_fDelta;
		internal static int m_iFrame;
		internal static bool m_isFixed;

		public static float deltaTime => m_isFixed ? fixedDeltaTime : m_fDelta * timeScale;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
		public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
		public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
		internal static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
	}

	public static class SystemInfo
	{
		// Stable per data folder, like a device id that survives restarts.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path))
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public static class Application
	{
		/// <summary>
		/// The program's own folder, with no separator at the end; Unity's points at the game's
		/// data folder, or the project's Assets folder in the editor.
		/// </summary>
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		/// <summary>
		/// Always English, whatever the machine is set to; Unity reports the device's language.
		/// </summary>
		public static SystemLanguage systemLanguage => SystemLanguage.English;

		// GAME_DATA_PATH overrides the folder (tests point it at a temporary one).
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					string home = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
					path = Path.Combine(string.IsNullOrEmpty(home) ? Path.GetTempPath() : home, "GameStandIn");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only sets Engine.QuitRequested for the driver to read, so nothing stops here; Unity
		/// closes the player and ignores the call in the editor.
		/// </summary>
		public static void Quit()
		{
			Engine.QuitRequested = true;
		}
	}

	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static Store m_pStore;
		private static string m_strPath;

		private static Store Get()
		{
			string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
			if (m_pStore == null || m_strPath != path)
			{
				m_strPath = path;
				m_pStore = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
			}
			return m_pStore;
		}

		/// <summary>
		/// Every setter calls this, so each change reaches the file at once; Unity keeps changes in
		/// memory until PlayerPrefs.Save or a normal quit.
		/// </summary>
		private static void Save() => File.WriteAllText(m_strPath, JsonSerializer.Serialize(m_pStore));

		internal static void Forget() => m_pStore = null;

		public static int GetInt(string key, int defaultValue) => Get().Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue) => Get().Strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static void SetInt(string key, int value)
		{
			Get().Strings.Remove(key);
			m_pStore.Ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Get().Ints.Remove(key);
			m_pStore.Strings[key] = value;
			Save();
		}

		public static void DeleteAll()
		{
			Get().Ints.Clear();
			m_pStore.Strings.Clear();
			Save();
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}

	// One finger that the driver holds (Engine.Touch); the pointer stays where it was lifted, as on a phone.
	public static class Input
	{
		internal static Vector2 m_vPointer;
		internal static bool m_isTouch;

		public static Vector3 mousePosition => m_vPointer;
		public static Touch[] touches => m_isTouch ? new Touch[] { new Touch() { position = m_vPointer } } : new Touch[0];
	}

	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}

	public static class Social
	{
		private class LocalUser : ILocalUser
		{
			public bool authenticated => false;
			public string id => string.Empty;

			public void Authenticate(Action<bool> callback)
			{
				callback(false);
			}
		}

		// No sign-in service: never signed in.
		public static ILocalUser localUser { get; } = new LocalUser();

		// Reports reach no leaderboard or achievement: the player is not signed in.
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(false);
		}

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			callback(false);
		}
	}

	// ---------------------------------------------------------------- yield instructions

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_fSeconds;
		public WaitForSeconds(float seconds) { m_fSeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal bool m_isDone;
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset()
		{
		}
	}

	// http(s) through HttpClient, file:// and jar:file:// from local files; done when the constructor returns.
	public class WWW : CustomYieldInstruction, IDisposable
	{
		/// <summary>
		/// A request that runs longer than 30 seconds ends with the timeout's message as its error;
		/// Unity's WWW has no time limit of its own.
		/// </summary>
		private static readonly HttpClient m_pClient = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

		public byte[] bytes { get; private set; } = new byte[0];
		public string error { get; private set; }
		public bool isDone { get; private set; }
		public string text => Encoding.UTF8.GetString(bytes);
		public override bool keepWaiting => !isDone;

		public WWW(string url) : this(url, null, null) { }

		/// <summary>
		/// The call blocks the calling thread until the response has been read; Unity's WWW returns
		/// at once and loads in the background.
		/// </summary>
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("jar:file://") || url.StartsWith("file://"))
				{
					string path = url.Substring(url.IndexOf("file://") + 7).Replace("!/", "/");
					if (File.Exists(path))
						bytes = File.ReadAllBytes(path);
					else
						error = "file not found: " + path;
				}
				else
				{
					HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
					if (postData != null)
						req.Content = new ByteArrayContent(postData);
					if (headers != null)
					{
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
								req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					}
					using (HttpResponseMessage res = m_pClient.Send(req))
					{
						MemoryStream ms = new MemoryStream();
						res.Content.ReadAsStream().CopyTo(ms);
						if (res.IsSuccessStatusCode)
							bytes = ms.ToArray();
						else
							error = (int)res.StatusCode + " " + res.ReasonPhrase;
					}
				}
			}
			catch (Exception e)
			{
				error = e.Message;
			}
			isDone = true;
		}

		/// <summary>
		/// Does nothing; Unity's Dispose aborts a running request and frees it, but here the
		/// request has already ended when the constructor returns.
		/// </summary>
		public void Dispose()
		{
		}
	}

	// ---------------------------------------------------------------- objects

	public class Object
	{
		internal string m_strName;
		internal bool m_isDestroyed;

		public string name
		{
			get { return this is Component c ? c.m_pGameObject.m_strName : m_strName; }
			set
			{
				if (this is Component c)
					c.m_pGameObject.m_strName = value;
				else
					m_strName = value;
			}
		}

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_isDestroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object exists) => !IsNull(exists);
		/// <summary>
		/// Reference equality only, so a destroyed object does not Equals null even though it ==
		/// null; Unity's Equals treats a destroyed object as null, as == does.
		/// </summary>
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static void Destroy(Object obj) => Engine.DestroyLater(obj);
		public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target) => Engine.KeepOnLoad(target);
		public static Object Instantiate(Object original) => Engine.Clone(original, null);
		public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
	}

	public class ScriptableObject : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_lComponents = new List<Component>();
		internal bool m_isActive = true;
		internal bool m_isAsset;
		internal bool m_isKept;
		internal bool m_isHiddenGuess;
		private readonly Transform m_pTransform;

		// Stands for what a scene or prefab would hold: missing children, components and inspector fields are made on demand.
		public bool isPlaceholder;
		public int layer;
		/// <summary>
		/// Any string is accepted; Unity throws when the tag is set to one that is not defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool isRoot)
		{
			m_strName = name;
			m_pTransform = new Transform();
			m_pTransform.m_pGameObject = this;
			m_lComponents.Add(m_pTransform);
			if (isRoot)
				Engine.m_lRoots.Add(this);
		}

		public Transform transform => m_pTransform;
		public GameObject gameObject => this;
		public bool activeSelf => m_isActive;
		public bool activeInHierarchy => !m_isDestroyed && m_isActive && (m_pTransform.m_pParent == null ? !m_isAsset : m_pTransform.m_pParent.m_pGameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			m_isHiddenGuess = false;
			if (m_isDestroyed)
				return;
			// Unlike Unity, showing an object here can also show placeholder parents that were
			// only guessed hidden.
			if (value)
				Engine.ShowGuessedParents(this);
			if (m_isActive == value)
				return;
			bool was = activeInHierarchy;
			m_isActive = value;
			Engine.ActiveChanged(this, was);
		}

		public bool CompareTag(string tag) => this.tag == tag;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType, true);

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return IsNull(c) ? default(T) : (T)(object)c;
		}

		public Component GetComponent(Type type)
		{
			Component c = Find(type);
			// On a placeholder, a missing component can be added and returned instead of null (see
			// MayVivify); Unity's GetComponent never adds one.
			if (IsNull(c) && Engine.MayVivify(this, type))
				c = AddComponent(type);
			return c;
		}

		internal Component Find(Type type)
		{
			foreach (Component c in m_lComponents)
			{
				if (type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		private static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_lComponents)
			{
				if (c is T t)
					list.Add(t);
			}
			foreach (Transform child in go.m_pTransform.m_lChildren)
				Collect(child.m_pGameObject, list, includeInactive);
		}

		/// <summary>
		/// Matches the name only: a '/' is not read as a path, as Unity's GameObject.Find reads it.
		/// </summary>
		public static GameObject Find(string name) => Engine.FindActive(name);
	}

	public class Component : Object
	{
		internal GameObject m_pGameObject;

		public GameObject gameObject => m_pGameObject;
		public Transform transform => m_pGameObject.transform;
		public bool CompareTag(string tag) => m_pGameObject.CompareTag(tag);
		public T GetComponent<T>() => m_pGameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => m_pGameObject.GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_pGameObject.GetComponentsInChildren<T>(includeInactive);

		// What the screen dump shows for this component (label text, sprite name, value); null shows nothing.
		protected internal virtual string DescribeForScreen() => null;
	}

	public class Behaviour : Component
	{
		internal bool m_isEnabled = true;

		public bool enabled
		{
			get => m_isEnabled;
			set
			{
				if (m_isEnabled == value)
					return;
				m_isEnabled = value;
				if (this is MonoBehaviour mb)
					Engine.EnabledChanged(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_isAwoken;
		internal bool m_isStartRun;
		internal bool m_isEnableSent;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine);
		public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(this, routine);
		public void StopAllCoroutines() => Engine.StopRoutines(this, null);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_pParent;
		internal readonly List<Transform> m_lChildren = new List<Transform>();

		internal Transform()
		{
		}

		public Vector3 localPosition { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		internal Quaternion localRotation { get; set; } = Quaternion.identity;

		// World position is the parent's plus the local one (scale and rotation of parents are not applied).
		public Vector3 position
		{
			get => m_pParent == null ? localPosition : m_pParent.position + localPosition;
			set => localPosition = m_pParent == null ? value : value - m_pParent.position;
		}

		public Quaternion rotation
		{
			get => m_pParent == null ? localRotation : m_pParent.rotation * localRotation;
			set => localRotation = m_pParent == null ? value : Quaternion.Inverse(m_pParent.rotation) * value;
		}

		public Transform parent
		{
			get => m_pParent;
			set => Engine.Reparent(this, value, true);
		}

		public void SetParent(Transform parent) => Engine.Reparent(this, parent, true);
		internal Transform root => m_pParent == null ? this : m_pParent.root;
		public int childCount => m_lChildren.Count;
		public Transform GetChild(int index) => Engine.GetChild(this, index);
		public Transform Find(string n) => Engine.FindChild(this, n);
		/// <summary>
		/// Walks a copy of the child list, so children moved away during the loop are still
		/// visited; Unity's enumerator walks the live list, and there such moves skip children.
		/// </summary>
		public IEnumerator GetEnumerator() => m_lChildren.ToArray().GetEnumerator();
	}

	// ---------------------------------------------------------------- rendering (nothing is drawn)

	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// The main camera of the scene; one is made (tagged MainCamera) when the scene has none.
		public static Camera main => Engine.MainCamera();

		// An orthographic camera over a 1280x720 screen.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize * 2f / 720f;
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 640f) * unit, p.y + (position.y - 360f) * unit, position.z);
		}
	}

	public class SpriteRenderer : Component
	{
		public Color color { get; set; } = Color.white;
	}

	public class TextMesh : Component
	{
		public string text { get; set; }
		public Color color { get; set; } = Color.white;
		protected internal override string DescribeForScreen() => text;
	}

	// ---------------------------------------------------------------- physics

	public class BoxCollider : Component
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
	}

	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		/// <summary>
		/// The offset is added to the world position with no scale or rotation, and the sizes
		/// ignore scale too; Unity's 2D colliders scale and turn with the transform.
		/// </summary>
		internal Vector2 Center => (Vector2)transform.position + offset;
		internal abstract Vector2 HalfSize { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		internal override Vector2 HalfSize => size * 0.5f;
	}

	// Treated as its bounding box.
	public class CapsuleCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(0.5f, 1f);
		internal override Vector2 HalfSize => size * 0.5f;
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector2 HalfSize => new Vector2(radius, radius);
	}

	/// <summary>
	/// Moves only by its velocity in each fixed step, with no gravity, mass or drag; Unity's
	/// dynamic Rigidbody2D falls under gravity by default.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }

		// Where a moving body is, as the screen would show it.
		protected internal override string DescribeForScreen() => "at " + transform.position.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + transform.position.y.ToString("0.0", CultureInfo.InvariantCulture);
	}

	public struct ContactPoint2D
	{
		public Vector2 normal { get; internal set; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public ContactPoint2D[] contacts { get; internal set; }
	}

	public struct Ray2D
	{
		public Vector2 origin { get; set; }

		/// <summary>
		/// The direction is dropped; Unity's Ray2D keeps it, normalized, as its direction.
		/// </summary>
		public Ray2D(Vector2 origin, Vector2 direction)
		{
			this.origin = origin;
		}
	}

	/// <summary>
	/// Only the hit collider is public; Unity's hit also gives the point, normal, distance and
	/// fraction.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		internal float m_fDistance;
	}

	public static class Physics2D
	{
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) => Engine.OverlapCircle(point, radius);
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) => Engine.Raycast(origin, direction, distance);
	}

	// ---------------------------------------------------------------- resources

	public static class Resources
	{
		public static Object Load(string path) => Load(path, typeof(GameObject));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		// Prefabs are placeholder templates (one per path); text assets are .json files under Resources/ beside the program.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset))
			{
				string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
				return File.Exists(file) ? new TextAsset() { m_strName = Path.GetFileName(path), text = File.ReadAllText(file) } : null;
			}
			// Any path gives a GameObject placeholder template, even one with no prefab behind it,
			// where Unity returns null; types other than GameObject and TextAsset always load as
			// null.
			return systemTypeInstance == typeof(GameObject) ? Engine.Template(path) : null;
		}
	}
}

namespace UnityEngine
{
	// The stand-in's driver (not Unity API), used by the host and the tests: scenes, frames on simulated time, the screen dump.
	public static class Engine
	{
		private const float m_fFrameLength = 1f / 30f;

		private class Routine
		{
			public MonoBehaviour m_pOwner;
			public IEnumerator m_pRoot;
			public readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
			public object m_pWait;
			public float m_fUntil;
			public int m_iFrame;
			public readonly Coroutine m_pHandle = new Coroutine();
		}

		internal static readonly List<GameObject> m_lRoots = new List<GameObject>();
		private static readonly List<MonoBehaviour> m_lBehaviours = new List<MonoBehaviour>();
		private static readonly List<Collider2D> m_lColliders = new List<Collider2D>();
		private static readonly List<Rigidbody2D> m_lBodies = new List<Rigidbody2D>();
		private static readonly List<Routine> m_lRoutines = new List<Routine>();
		private static readonly List<Object> m_lDoomed = new List<Object>();
		private static readonly Dictionary<string, GameObject> m_dicTemplates = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, (string objectName, Type[] scripts)[]> m_dicScenes = new Dictionary<string, (string objectName, Type[] scripts)[]>();
		private static readonly Dictionary<(Type, string), MethodInfo> m_dicMessages = new Dictionary<(Type, string), MethodInfo>();
		private static readonly Dictionary<Type, FieldInfo[]> m_dicInspector = new Dictionary<Type, FieldInfo[]>();
		private static readonly HashSet<Type> m_setWiring = new HashSet<Type>();
		private static HashSet<(Collider2D, Collider2D, bool)> m_setContacts = new HashSet<(Collider2D, Collider2D, bool)>();
		private static List<MonoBehaviour> m_lWakeLater;
		private static string m_strPendingScene;
		private static bool m_isInFrame;
		private static float m_fFixedTime;

		// Exceptions thrown by scripts' messages and coroutines: logged and kept, the frame goes on (as in Unity).
		public static readonly List<Exception> Errors = new List<Exception>();
		public static bool QuitRequested { get; internal set; }
		public static string ActiveScene { get; private set; }

		// ------------------------------------------------------------ entry points

		public static void RegisterScene(string sceneName, params (string objectName, Type[] scripts)[] roots)
		{
			m_dicScenes[sceneName] = roots;
		}

		// At once outside a frame; from inside a frame at its end.
		public static void LoadScene(string sceneName)
		{
			if (m_isInFrame)
				m_strPendingScene = sceneName;
			else
				DoLoadScene(sceneName);
		}

		internal static void RequestScene(string sceneName)
		{
			m_strPendingScene = sceneName;
		}

		// A finger on the screen at that point (Unity screen coordinates, 1280x720 from the bottom left); null lifts it.
		public static void Touch(Vector2? screenPos)
		{
			Input.m_isTouch = screenPos != null;
			if (screenPos != null)
				Input.m_vPointer = screenPos.Value;
		}

		public static void Step(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / m_fFrameLength));
			for (int i = 0; i < frames; i++)
				Frame();
		}

		public static void Frame()
		{
			m_isInFrame = true;
			try
			{
				Time.m_iFrame++;
				Time.m_fDelta = m_fFrameLength;
				Time.m_fTime += Time.deltaTime;
				RunStarts();
				while (m_fFixedTime + Time.fixedDeltaTime <= Time.m_fTime + 1E-05f)
				{
					m_fFixedTime += Time.fixedDeltaTime;
					Time.m_isFixed = true;
					Broadcast("FixedUpdate");
					StepPhysics(Time.fixedDeltaTime);
					Time.m_isFixed = false;
				}
				RunStarts();
				// No LateUpdate, OnGUI or other per-frame message is sent; Unity sends LateUpdate
				// after Update and after the coroutines resumed by yield null.
				Broadcast("Update");
				RunRoutines(false);
				RunRoutines(true);
				while (m_lDoomed.Count > 0)
				{
					Object[] doomed = m_lDoomed.ToArray();
					m_lDoomed.Clear();
					foreach (Object o in doomed)
						DestroyNow(o);
				}
			}
			finally
			{
				Time.m_isFixed = false;
				m_isInFrame = false;
			}
			if (m_strPendingScene != null)
				DoLoadScene(m_strPendingScene);
		}

		// Destroys everything without messages and clears time and state, for test isolation (scene registrations stay).
		public static void Reset()
		{
			foreach (GameObject go in m_lRoots.ToArray())
				MarkDead(go);
			foreach (GameObject go in m_dicTemplates.Values)
				MarkDead(go);
			foreach (Routine r in m_lRoutines)
				r.m_pHandle.m_isDone = true;
			m_lRoots.Clear();
			m_dicTemplates.Clear();
			m_lBehaviours.Clear();
			m_lColliders.Clear();
			m_lBodies.Clear();
			m_lRoutines.Clear();
			m_lDoomed.Clear();
			m_setContacts.Clear();
			m_strPendingScene = null;
			ActiveScene = null;
			Errors.Clear();
			QuitRequested = false;
			Time.m_fTime = 0f;
			Time.m_fDelta = 0f;
			Time.m_iFrame = 0;
			Time.timeScale = 1f;
			Time.fixedDeltaTime = 0.02f;
			m_fFixedTime = 0f;
			Touch(null);
			Input.m_vPointer = Vector2.zero;
			PlayerPrefs.Forget();
		}

		// The screen: one line per active object, indented by depth, with what its components show.
		public static string Dump()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in m_lRoots.ToArray())
				DumpObject(sb, go, 0);
			return sb.ToString();
		}

		private static void DumpObject(StringBuilder sb, GameObject go, int depth)
		{
			if (!go.activeInHierarchy)
				return;
			sb.Append(' ', depth * 2).Append(go.m_strName);
			foreach (Component c in go.m_lComponents)
			{
				string s = c is Behaviour b && !b.m_isEnabled ? null : c.DescribeForScreen();
				if (s != null)
					sb.Append(" [").Append(s).Append(']');
			}
			sb.Append('\n');
			foreach (Transform t in go.transform.m_lChildren.ToArray())
				DumpObject(sb, t.m_pGameObject, depth + 1);
		}

		// ------------------------------------------------------------ scenes

		private static void DoLoadScene(string sceneName)
		{
			m_strPendingScene = null;
			if (!m_dicScenes.TryGetValue(sceneName, out (string objectName, Type[] scripts)[] roots))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: it is not registered");
				return;
			}
			foreach (GameObject go in m_lRoots.ToArray())
			{
				if (!go.m_isKept)
					DestroyNow(go);
			}
			ActiveScene = sceneName;
			List<MonoBehaviour> made = new List<MonoBehaviour>();
			List<MonoBehaviour> later = m_lWakeLater = new List<MonoBehaviour>();
			try
			{
				foreach ((string objectName, Type[] scripts) root in roots)
				{
					GameObject go = new GameObject(root.objectName) { isPlaceholder = true };
					foreach (Type t in root.scripts)
					{
						if (AddComponent(go, t, false) is MonoBehaviour mb)
							made.Add(mb);
					}
				}
				foreach (MonoBehaviour mb in made)
					Wire(mb);
			}
			finally
			{
				m_lWakeLater = null;
			}
			// What the wiring made wakes after the roots' scripts.
			made.AddRange(later);
			foreach (MonoBehaviour mb in made)
			{
				if (!mb.m_isDestroyed && mb.m_pGameObject.activeInHierarchy)
					Wake(mb);
			}
		}

		// The code shows an object inside a hidden field object that it never showed or hid itself: that one was a shown container.
		internal static void ShowGuessedParents(GameObject go)
		{
			for (Transform t = go.transform.m_pParent; t != null; t = t.m_pParent)
			{
				if (t.m_pGameObject.m_isHiddenGuess)
					t.m_pGameObject.SetActive(true);
			}
		}

		/// <summary>
		/// For a child object the whole root tree is kept; Unity's DontDestroyOnLoad works only on
		/// root objects and warns for any other.
		/// </summary>
		internal static void KeepOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_pGameObject;
			if (!Object.IsNull(go))
				go.transform.root.m_pGameObject.m_isKept = true;
		}

		internal static GameObject FindActive(string name)
		{
			foreach (GameObject go in m_lRoots.ToArray())
			{
				GameObject found = FindActive(go, name);
				if (found != null)
					return found;
			}
			return null;
		}

		private static GameObject FindActive(GameObject go, string name)
		{
			if (!go.activeInHierarchy)
				return null;
			if (go.m_strName == name)
				return go;
			foreach (Transform t in go.transform.m_lChildren)
			{
				GameObject found = FindActive(t.m_pGameObject, name);
				if (found != null)
					return found;
			}
			return null;
		}

		internal static Camera MainCamera()
		{
			foreach (GameObject go in m_lRoots.ToArray())
			{
				foreach (Camera cam in go.GetComponentsInChildren<Camera>())
				{
					if (cam.m_isEnabled && cam.CompareTag("MainCamera"))
						return cam;
				}
			}
			// Unity's Camera.main gives null in this case instead.
			return new GameObject("Main Camera") { isPlaceholder = true, tag = "MainCamera" }.AddComponent<Camera>();
		}

		internal static GameObject Template(string path)
		{
			if (!m_dicTemplates.TryGetValue(path, out GameObject go) || Object.IsNull(go))
			{
				go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), false) { isPlaceholder = true, m_isAsset = true };
				m_dicTemplates[path] = go;
			}
			return go;
		}

		// ------------------------------------------------------------ hierarchy

		private static void Link(Transform t, Transform parent)
		{
			t.m_pParent = parent;
			parent.m_lChildren.Add(t);
		}

		private static GameObject Child(Transform parent, string name, bool active)
		{
			GameObject go = new GameObject(name, false) { isPlaceholder = true, m_isActive = active, layer = parent.m_pGameObject.layer };
			Link(go.transform, parent);
			return go;
		}

		internal static void Reparent(Transform t, Transform parent, bool worldPositionStays)
		{
			if (Object.IsNull(parent))
				parent = null;
			if (ReferenceEquals(parent, t.m_pParent))
				return;
			GameObject go = t.m_pGameObject;
			bool was = go.activeInHierarchy;
			Vector3 pos = t.position;
			Quaternion rot = t.rotation;
			if (t.m_pParent != null)
				t.m_pParent.m_lChildren.Remove(t);
			else
				m_lRoots.Remove(go);
			t.m_pParent = null;
			if (parent != null)
				Link(t, parent);
			else if (!go.m_isAsset)
				m_lRoots.Add(go);
			if (worldPositionStays)
			{
				t.position = pos;
				t.rotation = rot;
			}
			ActiveChanged(go, was);
		}

		// On a placeholder a child past the last is made (as a scene would hold it), named "Child<index>".
		internal static Transform GetChild(Transform t, int index)
		{
			while (t.m_pGameObject.isPlaceholder && index >= t.m_lChildren.Count && index >= 0)
				Child(t, "Child" + t.m_lChildren.Count, true);
			return t.m_lChildren[index];
		}

		// '/' path over direct children; on a placeholder a missing child is made (names ending "(Clone)" excepted).
		internal static Transform FindChild(Transform t, string path)
		{
			foreach (string part in path.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform c in t.m_lChildren)
				{
					if (c.m_pGameObject.m_strName == part)
					{
						next = c;
						break;
					}
				}
				if (next == null)
				{
					if (!t.m_pGameObject.isPlaceholder || part.EndsWith("(Clone)"))
						return null;
					next = Child(t, part, true).transform;
				}
				t = next;
			}
			return t;
		}

		// ------------------------------------------------------------ components and lifecycle

		internal static Component AddComponent(GameObject go, Type type, bool wake)
		{
			// A destroyed object gets null back; Unity throws MissingReferenceException when
			// AddComponent is called on a destroyed GameObject.
			if (Object.IsNull(go))
				return null;
			if (type == typeof(Transform))
				return go.transform;
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_pGameObject = go;
			go.m_lComponents.Add(c);
			Register(c);
			if (wake)
			{
				Wire(c);
				if (c is MonoBehaviour mb && m_lWakeLater != null)
					m_lWakeLater.Add(mb);
				else if (c is MonoBehaviour mb2 && go.activeInHierarchy)
					Wake(mb2);
			}
			return c;
		}

		private static void Register(Component c)
		{
			if (c is MonoBehaviour mb)
				m_lBehaviours.Add(mb);
			else if (c is Collider2D col)
				m_lColliders.Add(col);
			else if (c is Rigidbody2D rb)
				m_lBodies.Add(rb);
		}

		private static void Unregister(Component c)
		{
			c.m_isDestroyed = true;
			if (c is MonoBehaviour mb)
			{
				m_lBehaviours.Remove(mb);
				StopRoutines(mb, null);
			}
			else if (c is Collider2D col)
				m_lColliders.Remove(col);
			else if (c is Rigidbody2D rb)
				m_lBodies.Remove(rb);
		}

		// GetComponent on a placeholder adds what is missing: engine and library types always, the game's own scripts
		// only while the object carries none of them.
		internal static bool MayVivify(GameObject go, Type type)
		{
			if (!go.isPlaceholder || go.m_isDestroyed || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)
				|| type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
				return false;
			if (type.Assembly == typeof(Engine).Assembly)
				return true;
			foreach (Component c in go.m_lComponents)
			{
				if (c.GetType().Assembly != typeof(Engine).Assembly)
					return false;
			}
			return true;
		}

		private static MethodInfo Message(Type type, string name)
		{
			if (m_dicMessages.TryGetValue((type, name), out MethodInfo mi))
				return mi;
			for (Type t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					{
						mi = m;
						break;
					}
				}
			}
			m_dicMessages[(type, name)] = mi;
			return mi;
		}

		private static void Send(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo mi = Message(mb.GetType(), name);
			if (mi == null)
				return;
			ParameterInfo[] ps = mi.GetParameters();
			if (ps.Length == 1 && !ps[0].ParameterType.IsInstanceOfType(arg))
				return;
			try
			{
				object ret = mi.Invoke(mb, ps.Length == 0 ? null : new object[] { arg });
				if (ret is IEnumerator routine)
					StartRoutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
		}

		private static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogException(e);
		}

		private static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_isAwoken)
			{
				mb.m_isAwoken = true;
				Send(mb, "Awake");
			}
			if (!mb.m_isDestroyed && mb.m_isEnabled && !mb.m_isEnableSent && mb.m_pGameObject.activeInHierarchy)
			{
				mb.m_isEnableSent = true;
				Send(mb, "OnEnable");
			}
		}

		private static void Sleep(MonoBehaviour mb)
		{
			if (mb.m_isEnableSent)
			{
				mb.m_isEnableSent = false;
				Send(mb, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (!mb.m_isAwoken || mb.m_isDestroyed)
				return;
			if (mb.m_isEnabled)
				Wake(mb);
			else
				Sleep(mb);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was != now)
				Propagate(go, now);
		}

		private static void Propagate(GameObject go, bool now)
		{
			foreach (Component c in go.m_lComponents.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_isDestroyed)
					continue;
				if (now)
					Wake(mb);
				else
				{
					Sleep(mb);
					StopRoutines(mb, null);
				}
			}
			foreach (Transform t in go.transform.m_lChildren.ToArray())
			{
				if (t.m_pGameObject.m_isActive && t.m_pGameObject.activeInHierarchy == now)
					Propagate(t.m_pGameObject, now);
			}
		}

		private static void RunStarts()
		{
			foreach (MonoBehaviour mb in m_lBehaviours.ToArray())
			{
				if (!mb.m_isDestroyed && mb.m_isAwoken && !mb.m_isStartRun && mb.m_isEnabled && mb.m_pGameObject.activeInHierarchy)
				{
					mb.m_isStartRun = true;
					Send(mb, "Start");
				}
			}
		}

		private static void Broadcast(string message)
		{
			foreach (MonoBehaviour mb in m_lBehaviours.ToArray())
			{
				if (!mb.m_isDestroyed && mb.m_isStartRun && mb.m_isEnabled && mb.m_pGameObject.activeInHierarchy)
					Send(mb, message);
			}
		}

		// ------------------------------------------------------------ inspector fields of placeholders

		private static FieldInfo[] InspectorFields(Type type)
		{
			if (m_dicInspector.TryGetValue(type, out FieldInfo[] fields))
				return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Object) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector)))
						list.Add(f);
				}
			}
			return m_dicInspector[type] = list.ToArray();
		}

		// A null inspector field of a placeholder's script points at the scene's one game script of its type, else at a new
		// placeholder child named after the field (inactive for a GameObject or a game script); lists and arrays are empty, strings "".
		private static void Wire(Component c)
		{
			if (Object.IsNull(c) || !c.m_pGameObject.isPlaceholder || !m_setWiring.Add(c.GetType()))
				return;
			try
			{
				foreach (FieldInfo f in InspectorFields(c.GetType()))
				{
					if (f.GetValue(c) != null)
						continue;
					Type ft = f.FieldType;
					object v = null;
					if (typeof(Object).IsAssignableFrom(ft))
						v = Make(c, f.Name, ft);
					else if (ft.IsArray)
						v = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						v = Activator.CreateInstance(ft);
					else if (ft == typeof(string))
						v = "";
					if (v != null)
						f.SetValue(c, v);
				}
			}
			finally
			{
				m_setWiring.Remove(c.GetType());
			}
		}

		private static Object Make(Component owner, string name, Type ft)
		{
			if (ft == typeof(GameObject) || ft == typeof(Object))
			{
				GameObject go = Child(owner.transform, name, false);
				go.m_isHiddenGuess = true;
				return go;
			}
			if (ft == typeof(Transform))
				return Child(owner.transform, name, true).transform;
			if (typeof(Component).IsAssignableFrom(ft))
			{
				// The game's own scripts: the scene's one (a controller), else a child hidden as GameObject fields are (a panel).
				// Library widgets: a child of their own that shows.
				bool own = ft.Assembly != typeof(Engine).Assembly;
				Component one = own ? TheOne(ft, owner) : null;
				if (one != null)
					return one;
				if (!MayVivify(owner.m_pGameObject, ft) && (ft.IsAbstract || ft == typeof(MonoBehaviour) || ft == typeof(Behaviour) || ft == typeof(Component)))
					return null;
				GameObject go = Child(owner.transform, name, !own);
				go.m_isHiddenGuess = own;
				return AddComponent(go, ft, true);
			}
			if (ft.IsAbstract || ft.GetConstructor(Type.EmptyTypes) == null)
				return null;
			Object o = (Object)Activator.CreateInstance(ft);
			o.m_strName = name;
			return o;
		}

		private static Component TheOne(Type type, Component except)
		{
			Component found = null;
			int count = 0;
			foreach (GameObject go in m_lRoots.ToArray())
			{
				foreach (Component c in go.GetComponentsInChildren<Component>(true))
				{
					if (type.IsInstanceOfType(c) && !ReferenceEquals(c, except))
					{
						found = c;
						count++;
					}
				}
			}
			return count == 1 ? found : null;
		}

		// ------------------------------------------------------------ destroy and instantiate

		internal static void DestroyLater(Object obj)
		{
			if (!Object.IsNull(obj) && !m_lDoomed.Contains(obj))
				m_lDoomed.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj))
				return;
			if (obj is GameObject go)
			{
				Farewell(go, go.activeInHierarchy);
				Transform t = go.transform;
				if (t.m_pParent != null)
					t.m_pParent.m_lChildren.Remove(t);
				else
					m_lRoots.Remove(go);
				MarkDead(go);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
					Farewell(mb, c.m_pGameObject.activeInHierarchy);
				c.m_pGameObject.m_lComponents.Remove(c);
				Unregister(c);
			}
			else
				obj.m_isDestroyed = true;
		}

		private static void Farewell(MonoBehaviour mb, bool active)
		{
			if (active)
				Sleep(mb);
			StopRoutines(mb, null);
			if (mb.m_isAwoken)
				Send(mb, "OnDestroy");
		}

		private static void Farewell(GameObject go, bool active)
		{
			foreach (Component c in go.m_lComponents.ToArray())
			{
				if (c is MonoBehaviour mb && !mb.m_isDestroyed)
					Farewell(mb, active);
			}
			foreach (Transform t in go.transform.m_lChildren.ToArray())
				Farewell(t.m_pGameObject, active && t.m_pGameObject.m_isActive);
		}

		private static void MarkDead(GameObject go)
		{
			go.m_isDestroyed = true;
			foreach (Component c in go.m_lComponents)
				Unregister(c);
			foreach (Transform t in go.transform.m_lChildren)
				MarkDead(t.m_pGameObject);
		}

		// Deep copy: objects, components and their field values; references into the copied hierarchy go to the copies.
		internal static Object Clone(Object original, Transform parent)
		{
			if (Object.IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.m_pGameObject;
			if (src == null)
			{
				// A memberwise copy, so list and class fields stay shared with the original;
				// Unity's Instantiate of an asset gives the copy its own serialized data.
				Object o = original.ShallowCopy();
				o.m_strName = original.m_strName + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(src, map);
			foreach (KeyValuePair<Object, Object> p in map)
			{
				if (p.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)p.Value, map);
			}
			copy.m_strName = src.m_strName + "(Clone)";
			// A hidden field object that the code copies before ever showing or hiding it was a prefab: its copies are active.
			if (src.m_isHiddenGuess)
				copy.m_isActive = true;
			if (!Object.IsNull(parent))
				Link(copy.transform, parent);
			else
			{
				m_lRoots.Add(copy);
				copy.transform.localPosition = src.transform.position;
				copy.transform.localRotation = src.transform.rotation;
			}
			if (copy.activeInHierarchy)
				Propagate(copy, true);
			return map[original];
		}

		private static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.m_strName, false) { isPlaceholder = src.isPlaceholder, m_isActive = src.m_isActive, layer = src.layer, tag = src.tag };
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localScale = src.transform.localScale;
			go.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.m_lComponents)
			{
				if (c is Transform)
					continue;
				Component n = AddComponent(go, c.GetType(), false);
				if (c is Behaviour b)
					((Behaviour)n).m_isEnabled = b.m_isEnabled;
				map[c] = n;
			}
			foreach (Transform t in src.transform.m_lChildren)
				Link(CopyTree(t.m_pGameObject, map).transform, go.transform);
			return go;
		}

		// The game's scripts copy what Unity serializes (public or [SerializeField]); stand-in components copy all their
		// plain fields. Other class instances stay the copy's own (game: shared when serialized).
		private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool own = t.Assembly != typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (own && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute)))))
						continue;
					object v = f.GetValue(src);
					Type ft = f.FieldType;
					if (v is Object o)
						v = map.TryGetValue(o, out Object m) ? m : o;
					else if (v is IList list && (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))))
						v = CopyList(list, ft, map);
					else if (!own && v != null && !(v is string) && !v.GetType().IsValueType)
						continue;
					// A class instance in a game script's field that is neither an Object nor a
					// list is shared with the copy; Unity's Instantiate gives the copy its own
					// instance of a serialized class.
					f.SetValue(dst, v);
				}
			}
		}

		private static IList CopyList(IList list, Type ft, Dictionary<Object, Object> map)
		{
			IList n = ft.IsArray ? Array.CreateInstance(ft.GetElementType(), list.Count) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < list.Count; i++)
			{
				object e = list[i];
				if (e is Object o && map.TryGetValue(o, out Object m))
					e = m;
				if (ft.IsArray)
					n[i] = e;
				else
					n.Add(e);
			}
			return n;
		}

		// ------------------------------------------------------------ coroutines

		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (Object.IsNull(mb) || !mb.m_pGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + mb?.m_pGameObject.m_strName + "' is inactive!");
				return null;
			}
			Routine r = new Routine() { m_pOwner = mb, m_pRoot = routine };
			r.m_stack.Push(routine);
			m_lRoutines.Add(r);
			Advance(r);
			return r.m_pHandle;
		}

		internal static void StopRoutines(MonoBehaviour mb, IEnumerator routine)
		{
			foreach (Routine r in m_lRoutines.ToArray())
			{
				if (ReferenceEquals(r.m_pOwner, mb) && (routine == null || ReferenceEquals(r.m_pRoot, routine)))
					Finish(r);
			}
		}

		private static void Finish(Routine r)
		{
			r.m_pHandle.m_isDone = true;
			m_lRoutines.Remove(r);
		}

		// Runs to the next yield; a yielded IEnumerator (a WWW too) runs nested until it ends.
		private static void Advance(Routine r)
		{
			while (r.m_stack.Count > 0)
			{
				IEnumerator top = r.m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					break;
				}
				if (r.m_pHandle.m_isDone)
					return;
				if (!more)
				{
					r.m_stack.Pop();
					continue;
				}
				object wait = top.Current;
				if (wait is IEnumerator inner)
				{
					r.m_stack.Push(inner);
					continue;
				}
				r.m_pWait = wait;
				r.m_iFrame = Time.m_iFrame;
				if (wait is WaitForSeconds s)
					r.m_fUntil = Time.m_fTime + s.m_fSeconds;
				return;
			}
			Finish(r);
		}

		private static void RunRoutines(bool endOfFrame)
		{
			foreach (Routine r in m_lRoutines.ToArray())
			{
				if (r.m_pHandle.m_isDone)
					continue;
				object w = r.m_pWait;
				bool ready;
				if (w is WaitForEndOfFrame)
					ready = endOfFrame;
				else if (endOfFrame || Time.m_iFrame <= r.m_iFrame)
					ready = false;
				else if (w is WaitForSeconds)
					ready = Time.m_fTime >= r.m_fUntil;
				else if (w is Coroutine c)
					ready = c.m_isDone;
				else
					ready = true;
				if (ready)
					Advance(r);
			}
		}

		// ------------------------------------------------------------ 2D physics

		private static bool IsLive(Collider2D c) => !c.m_isDestroyed && c.m_isEnabled && c.m_pGameObject.activeInHierarchy;

		private static Rigidbody2D Body(Collider2D c)
		{
			for (Transform t = c.transform; t != null; t = t.m_pParent)
			{
				if (t.m_pGameObject.Find(typeof(Rigidbody2D)) is Rigidbody2D rb)
					return rb;
			}
			return null;
		}

		private static void StepPhysics(float dt)
		{
			foreach (Rigidbody2D rb in m_lBodies.ToArray())
			{
				if (!rb.m_isDestroyed && rb.m_pGameObject.activeInHierarchy)
					rb.transform.position += (Vector3)(rb.velocity * dt);
			}
			List<Collider2D> live = m_lColliders.FindAll(IsLive);
			HashSet<(Collider2D, Collider2D, bool)> now = new HashSet<(Collider2D, Collider2D, bool)>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider2D a = live[i], b = live[j];
					Rigidbody2D ra = Body(a), rb = Body(b);
					if ((ra == null && rb == null) || ReferenceEquals(ra, rb) || !Overlap(a, b))
						continue;
					bool trigger = a.isTrigger || b.isTrigger;
					(Collider2D, Collider2D, bool) key = (a, b, trigger);
					now.Add(key);
					bool stay = m_setContacts.Contains(key);
					// A trigger pair that stays overlapping sends nothing; Unity also sends
					// OnTriggerStay2D at each physics step while the pair overlaps.
					if (trigger && !stay)
					{
						Notify(a, "OnTriggerEnter2D", b);
						Notify(b, "OnTriggerEnter2D", a);
					}
					else if (!trigger)
					{
						string message = stay ? "OnCollisionStay2D" : "OnCollisionEnter2D";
						Notify(a, message, Hit(a, b));
						Notify(b, message, Hit(b, a));
						// Two bodies pass through each other, and a body pushed out of a collider
						// that has no body keeps its velocity; Unity's solver separates both
						// bodies and changes their velocities.
						if (ra == null || rb == null)
							PushOut(ra == null ? b : a, ra == null ? a : b);
					}
				}
			}
			// Only trigger pairs get an exit message: a collision that ends sends no
			// OnCollisionExit2D, which Unity sends.
			foreach ((Collider2D a, Collider2D b, bool trigger) in m_setContacts)
			{
				if (trigger && !now.Contains((a, b, true)) && !a.m_isDestroyed && !b.m_isDestroyed)
				{
					Notify(a, "OnTriggerExit2D", b);
					Notify(b, "OnTriggerExit2D", a);
				}
			}
			m_setContacts = now;
		}

		// A static collider stops a body: the body leaves it the shortest way (bounding boxes).
		private static void PushOut(Collider2D body, Collider2D wall)
		{
			Vector2 d = body.Center - wall.Center, h = body.HalfSize + wall.HalfSize;
			float x = h.x - Math.Abs(d.x), y = h.y - Math.Abs(d.y);
			Body(body).transform.position += x < y ? new Vector3(d.x >= 0f ? x : -x, 0f, 0f) : new Vector3(0f, d.y >= 0f ? y : -y, 0f);
		}

		// To the scripts of the collider's object and of its rigidbody's object.
		private static void Notify(Collider2D c, string message, object arg)
		{
			GameObject go = c.m_pGameObject;
			Rigidbody2D rb = Body(c);
			foreach (GameObject target in new GameObject[] { go, rb == null || rb.m_pGameObject == go ? null : rb.m_pGameObject })
			{
				if (target == null || !target.activeInHierarchy)
					continue;
				foreach (Component comp in target.m_lComponents.ToArray())
				{
					if (comp is MonoBehaviour mb && !mb.m_isDestroyed && mb.m_isAwoken)
						Send(mb, message, arg);
				}
			}
		}

		// The contact normal points from the other collider towards this one.
		private static Collision2D Hit(Collider2D self, Collider2D other)
		{
			Vector2 d = self.Center - other.Center;
			Vector2 n;
			if (self is CircleCollider2D && other is CircleCollider2D)
				n = d.sqrMagnitude > 0f ? d.normalized : Vector2.up;
			else
			{
				Vector2 h = self.HalfSize + other.HalfSize;
				n = h.x - Math.Abs(d.x) < h.y - Math.Abs(d.y) ? new Vector2(d.x >= 0f ? 1f : -1f, 0f) : new Vector2(0f, d.y >= 0f ? 1f : -1f);
			}
			return new Collision2D() { collider = other, contacts = new ContactPoint2D[] { new ContactPoint2D() { normal = n } } };
		}

		private static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca)
				return OverlapsCircle(b, a.Center, ca.radius);
			if (b is CircleCollider2D cb)
				return OverlapsCircle(a, b.Center, cb.radius);
			Vector2 d = a.Center - b.Center, h = a.HalfSize + b.HalfSize;
			return Math.Abs(d.x) < h.x && Math.Abs(d.y) < h.y;
		}

		private static bool OverlapsCircle(Collider2D c, Vector2 center, float radius)
		{
			Vector2 cc = c.Center;
			if (c is CircleCollider2D circle)
				return (cc - center).sqrMagnitude < (circle.radius + radius) * (circle.radius + radius);
			Vector2 h = c.HalfSize;
			Vector2 p = new Vector2(Mathf.Clamp(center.x, cc.x - h.x, cc.x + h.x), Mathf.Clamp(center.y, cc.y - h.y, cc.y + h.y));
			return (center - p).sqrMagnitude < radius * radius;
		}

		internal static Collider2D[] OverlapCircle(Vector2 point, float radius)
		{
			// Every live collider counts, whatever its object's layer; Unity's default layer mask
			// leaves out the Ignore Raycast layer.
			return m_lColliders.FindAll(c => IsLive(c) && OverlapsCircle(c, point, radius)).ToArray();
		}

		internal static RaycastHit2D[] Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			// Layers are not checked here either; Unity's RaycastAll skips the Ignore Raycast
			// layer by default.
			foreach (Collider2D c in m_lColliders.FindAll(IsLive))
			{
				float t = Enter(c, origin, dir, distance);
				if (t >= 0f)
					hits.Add(new RaycastHit2D() { collider = c, m_fDistance = t });
			}
			hits.Sort((x, y) => x.m_fDistance.CompareTo(y.m_fDistance));
			return hits.ToArray();
		}

		// Distance along the ray where it enters the collider, or -1.
		private static float Enter(Collider2D c, Vector2 o, Vector2 d, float max)
		{
			Vector2 cc = c.Center;
			if (c is CircleCollider2D circle)
			{
				Vector2 m = o - cc;
				float b = Vector2.Dot(m, d), k = m.sqrMagnitude - circle.radius * circle.radius;
				if (k <= 0f)
					return 0f;
				float disc = b * b - k;
				if (b > 0f || disc < 0f)
					return -1f;
				float t = -b - MathF.Sqrt(disc);
				return t <= max ? t : -1f;
			}
			Vector2 h = c.HalfSize;
			float tmin = 0f, tmax = max;
			for (int axis = 0; axis < 2; axis++)
			{
				float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y, lo = (axis == 0 ? cc.x - h.x : cc.y - h.y), hi = (axis == 0 ? cc.x + h.x : cc.y + h.y);
				if (Math.Abs(da) < 1E-08f)
				{
					if (oa < lo || oa > hi)
						return -1f;
					continue;
				}
				float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax)
					return -1f;
			}
			return tmin;
		}
	}
}
