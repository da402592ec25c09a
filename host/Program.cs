// host <server select URL> <data folder>: starts the game, then reads taps from standard input,
// one a line: "<object path> <method> [argument]", or "show <object path>" to print its texts.
using System;

public static class Program {
	public static int Main(string[] args) {
		if (args.Length < 2) {
			Console.WriteLine("usage: host <server select URL> <data folder>");
			return 2;
		}
		Scene.Start(args[0], args[1]);
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line == string.Empty || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try {
				if (line.StartsWith("show ")) {
					Console.Write(Scene.Texts(line.Substring(5).Trim()));
				} else {
					Scene.Tap(line);
				}
			} catch (Exception e) {
				Console.WriteLine("tap failed: " + e.Message);
			}
			if (UnityEngine.Application.quitRequested) break;
		}
		return 0;
	}
}
