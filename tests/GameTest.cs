// What every test starts from: the game as the start joins it (example's Program.Boot and Scene),
// against one server stand-in for the whole run, in a fresh process state.
using System;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected static readonly GameServer.Server Server = StartServer();
	// nothing listens here: the game offline
	protected static readonly string OfflineUrl = "http://127.0.0.1:9/";

	static GameServer.Server StartServer()
	{
		var s = new GameServer.Server();
		s.Start();
		return s;
	}

	// the server's clock as no earlier test shifted it
	protected GameTest() { Server.Shift = 0; Boot(); }

	// Starts the game as a new process would: the game's statics back to their first values, a new
	// world; dataPath keeps the PlayerPrefs and files of an earlier start.
	protected static void Boot(bool online = true, string dataPath = null)
	{
		foreach (var t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
		{
			foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
			if (t.TypeInitializer == null) continue;
			// Invoke on a type initializer that already ran does nothing: call it through IL.
			var dm = new DynamicMethod("", null, Type.EmptyTypes, t.Module, true);
			var il = dm.GetILGenerator();
			il.Emit(OpCodes.Call, t.TypeInitializer);
			il.Emit(OpCodes.Ret);
			dm.Invoke(null, null);
		}
		Program.Boot(online ? Server : null, online ? Server.Url : OfflineUrl, dataPath);
		Engine.Errors.Clear();
		Engine.Run(1);
		// a slow machine: the start's connection check still answering
		Engine.RunUntil(() => GameManager.SceneList.Count > 0, 10);
	}

	protected static string Shown => Driver.Show();

	protected static void NoErrors() => Assert.Empty(Engine.Errors.Select(e => e.ToString()));

	protected static void Tap(string path) => Assert.True(Driver.Tap(path), path);
	protected static void Until(Func<bool> c, float s = 5) => Assert.True(Engine.RunUntil(c, s), Shown);
	protected static void Until(string text) => Assert.True(Engine.RunUntil(() => Shown.Contains(text), 5), text + " not in\n" + Shown);
	protected static void Restart() => Boot(dataPath: UnityEngine.Application.persistentDataPath);

	protected static void EnterAsGuest()
	{
		Tap("Login/Style1/Btn_Guest");
		Until("GuestTip/Btn_Enter");
		Tap("Login/GuestTip/Btn_Enter");
		Until("[Title]");
	}
}
