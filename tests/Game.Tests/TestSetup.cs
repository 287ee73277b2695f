using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is static: tests run one at a time, with their saved data in a folder of their own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSetup
{
	[ModuleInitializer]
	internal static void Init()
	{
		string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
		Directory.CreateDirectory(path);
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
	}
}
