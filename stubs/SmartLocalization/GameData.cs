// Not an outside asset: the helper that finds the project's data/ folder, shared by the language
// stand-in and the scene builders. The folder is the environment variable GAME_DATA_DIR when set,
// else the first "data" folder next to a Game.csproj, walking up from the working folder and then
// from the program's folder.
using System;
using System.IO;

public static class GameData
{
	public static string Dir()
	{
		string env = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		if (!string.IsNullOrEmpty(env))
			return env;
		string found = findFrom(Directory.GetCurrentDirectory());
		if (found == null)
			found = findFrom(AppContext.BaseDirectory);
		if (found == null)
			throw new DirectoryNotFoundException("data folder not found: set GAME_DATA_DIR");
		return found;
	}

	public static string Path(string file)
	{
		return System.IO.Path.Combine(Dir(), file);
	}

	public static string Read(string file)
	{
		return File.ReadAllText(Path(file));
	}

	static string findFrom(string start)
	{
		for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
		{
			string data = System.IO.Path.Combine(d.FullName, "data");
			if (Directory.Exists(data) && File.Exists(System.IO.Path.Combine(d.FullName, "Game.csproj")))
				return data;
		}
		return null;
	}
}
