using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// Registers the scenes, loads the login scene and runs frames on typed commands (README, "Start").
public static class Program
{
	public static void Main(string[] args)
	{
		string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (!string.IsNullOrEmpty(port))
			WebServer.m_strServerUrl = "http://127.0.0.1:" + port + "/";
		Engine.RegisterScene("LoginScene", ("SceneController", new Type[] { typeof(LoginScene_Controller), typeof(LoginScene_WebRequest) }));
		Engine.RegisterScene("LobbyScene", ("SceneController", new Type[] { typeof(LobbyScene_Controller), typeof(LobbyScene_WebRequest) }),
			("PvPController", new Type[] { typeof(LobbyScene_PvPControl) }));
		Engine.RegisterScene("PlayScene", ("SceneController", new Type[] { typeof(PlayScene_Controller), typeof(PlayScene_WebRequest) }));
		Engine.LoadScene("LoginScene");
		Engine.Frame();
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0)
				continue;
			if (w[0] == "quit")
				break;
			try
			{
				Run(w, line);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("Error: " + (e is TargetInvocationException ? e.InnerException.ToString() : e.Message));
			}
		}
	}

	private static void Run(string[] w, string line)
	{
		switch (w[0])
		{
			case "screen":
				Console.Write(Engine.Dump());
				break;
			case "wait":
				Engine.Step(float.Parse(w[1], CultureInfo.InvariantCulture));
				break;
			case "input":
				string[] p = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
				Find(w[1]).GetComponent<UIInput>().value = p.Length > 2 ? p[2].Trim() : "";
				break;
			case "touch":
				Engine.Touch(w.Length > 2 ? new Vector2(float.Parse(w[1], CultureInfo.InvariantCulture), float.Parse(w[2], CultureInfo.InvariantCulture)) : null);
				break;
			case "call":
				Call(Find(w[1]), w[2], w[3..]);
				break;
			default:
				throw new ArgumentException("unknown command '" + w[0] + "' (call, input, touch, wait, screen, quit)");
		}
	}

	// '/'-separated names: the first an active object, the rest children below it; "#N" is the N-th child (1 = first).
	private static GameObject Find(string path)
	{
		string[] parts = path.Split('/');
		Transform t = GameObject.Find(parts[0])?.transform;
		for (int i = 1; i < parts.Length && t != null; i++)
		{
			if (parts[i].StartsWith("#") && int.TryParse(parts[i].Substring(1), out int n))
				t = n >= 1 && n <= t.childCount ? t.GetChild(n - 1) : null;
			else
				t = t.Find(parts[i]);
		}
		if (t == null)
			throw new ArgumentException("no active object at '" + path + "'");
		return t.gameObject;
	}

	// As a button's inspector wiring: the method of that name on the scripts of the object or else of the nearest parent that
	// has it, public or not; "Script.Method" names the object's own script, which a placeholder gets when it does not carry
	// it yet. A toggle at the path is UIToggle.current meanwhile.
	private static void Call(GameObject go, string method, string[] args)
	{
		int dot = method.LastIndexOf('.');
		if (dot > 0)
		{
			Type type = typeof(LobbyScene_Controller).Assembly.GetType(method.Substring(0, dot));
			if (type == null || !typeof(MonoBehaviour).IsAssignableFrom(type))
				throw new ArgumentException("no script " + method.Substring(0, dot));
			Component c = go.GetComponent(type);
			if (c == null && go.isPlaceholder)
				c = go.AddComponent(type);
			if (c == null || !Invoke((MonoBehaviour)c, method.Substring(dot + 1), args, go))
				throw new ArgumentException("no " + method + " taking " + args.Length + " arguments on '" + go.name + "'");
			return;
		}
		for (Transform o = go.transform; o != null; o = o.parent)
		{
			foreach (MonoBehaviour c in Array.FindAll(o.GetComponentsInChildren<MonoBehaviour>(true), c => c.transform == o))
			{
				if (Invoke(c, method, args, go))
					return;
			}
		}
		throw new ArgumentException("no script on '" + go.name + "' or above has " + method + " taking " + args.Length + " arguments");
	}

	// Calls the method of that name on the script, if it has one taking the arguments, then runs a frame.
	private static bool Invoke(MonoBehaviour c, string method, string[] args, GameObject go)
	{
		UIToggle toggle = Array.Find(go.GetComponentsInChildren<UIToggle>(true), t => t.gameObject == go);
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
		{
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				ParameterInfo[] ps = m.GetParameters();
				bool rest = ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(string);
				if (m.Name != method || (args.Length > ps.Length && !rest) || Array.FindAll(ps, p => !p.HasDefaultValue).Length > args.Length)
					continue;
				object[] values = new object[ps.Length];
				for (int i = 0; i < ps.Length; i++)
					values[i] = i >= args.Length ? ps[i].DefaultValue : Convert(i == ps.Length - 1 ? string.Join(" ", args[i..]) : args[i], ps[i].ParameterType);
				UIToggle was = UIToggle.current;
				if (toggle != null && c != toggle)
					UIToggle.current = toggle;
				try
				{
					m.Invoke(c, values);
				}
				finally
				{
					UIToggle.current = was;
					Frame();
				}
				return true;
			}
		}
		return false;
	}

	private static object Convert(string a, Type type)
	{
		if (type.IsEnum)
			return Enum.Parse(type, a);
		if (type == typeof(GameObject))
			return Find(a);
		return System.Convert.ChangeType(a, type, CultureInfo.InvariantCulture);
	}

	// A frame; when it changed the scene, one more so the new scene's scripts have started.
	private static void Frame()
	{
		string scene = Engine.ActiveScene;
		Engine.Frame();
		if (Engine.ActiveScene != scene)
			Engine.Frame();
	}
}
