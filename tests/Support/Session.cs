// A run of the game through the example's host, as a user would type it. Each session loads the game
// afresh in its own load context, so nothing static carries over from another test; a restart keeps
// the data folder, as the phone keeps its files.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;
using Xunit;

public sealed class Session : IDisposable
{
	sealed class GameContext : AssemblyLoadContext
	{
		public GameContext() : base(true) { }

		protected override Assembly Load(AssemblyName name)
		{
			string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
			return name.Name == "Example" || name.Name == "Game" || name.Name == "Stubs" ? LoadFromAssemblyPath(path) : null;
		}
	}

	readonly GameContext context = new GameContext();
	readonly Assembly game;
	readonly object host;
	readonly StringWriter output = new StringWriter();
	public readonly string DataPath;

	/// <summary>Starts the game at the scene (build index 0 when null) with a fresh data folder, or the one given.</summary>
	public Session(string scene = null, string dataPath = null)
	{
		DataPath = dataPath ?? Directory.CreateTempSubdirectory("game-test-").FullName;
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
		game = context.LoadFromAssemblyName(new AssemblyName("Example"));
		Type player = Type("StandIn.Player");
		player.GetField("Output").SetValue(null, output);
		host = Activator.CreateInstance(game.GetType("Host"));
		host.GetType().GetMethod("Start").Invoke(host, new object[] { scene });
	}

	/// <summary>Quits (saving preferences, as the player does) and starts again on the same data.</summary>
	public Session Restart(string scene = null)
	{
		Dispose();
		return new Session(scene, DataPath);
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	public string Run(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands) host.GetType().GetMethod("Execute").Invoke(host, new object[] { command });
		return output.ToString().Substring(start);
	}

	/// <summary>The line that `show` prints for the path.</summary>
	public string Show(string path) { return Run("show \"" + path + "\"").Trim(); }

	public bool IsActive(string path) { return Show(path).StartsWith(path + ": active"); }

	public string All { get { return output.ToString(); } }

	public Type Type(string name)
	{
		foreach (string asm in new[] { "Stubs", "Game", "Example" })
		{
			Type t = context.LoadFromAssemblyName(new AssemblyName(asm)).GetType(name);
			if (t != null) return t;
		}
		throw new ArgumentException(name);
	}

	/// <summary>Reads a static field or property of the game, e.g. ("PenPlayerStats", "playerCoins").</summary>
	public object Get(string type, string member)
	{
		Type t = Type(type);
		const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		FieldInfo f = t.GetField(member, flags);
		return f != null ? f.GetValue(null) : t.GetProperty(member, flags).GetValue(null);
	}

	/// <summary>Sets a static field, e.g. the screen's size or the billing stand-in's answer in a test.</summary>
	public void Set(string type, string member, object value)
	{
		FieldInfo f = Type(type).GetField(member, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		f.SetValue(null, f.FieldType.IsEnum && value is string s ? Enum.Parse(f.FieldType, s) : value);
	}

	public object Call(string type, string method, params object[] args)
	{
		foreach (MethodInfo m in Type(type).GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
			if (m.Name == method && m.GetParameters().Length == args.Length) return m.Invoke(null, args);
		throw new MissingMethodException(type, method);
	}

	/// <summary>A component of the object at the path, to set what a user would type (dynamic).</summary>
	public object Component(string path, string type)
	{
		object go = Type("Host").GetMethod("Find").Invoke(null, new object[] { path });
		return go.GetType().GetMethod("GetComponent", System.Type.EmptyTypes).MakeGenericMethod(Type(type)).Invoke(go, null);
	}

	public void Dispose()
	{
		Call("UnityEngine.PlayerPrefs", "Save");
		context.Unload();
	}

	public static void Contains(string expected, string text) { Assert.Contains(expected, text); }

	public static void Matches(string pattern, string text) { Assert.Matches(new Regex(pattern), text); }
}
