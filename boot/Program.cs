// The start's entry: `Boot [--scene NAME] [COMMAND_FILE]`; commands come from the file or standard input.
using System;
using System.IO;

namespace Boot
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = "TITLE", file = null;
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
				else file = args[i];
			}
			var reader = new CommandReader(Console.Out);
			try { Game.Start(scene); }
			catch (ArgumentException e) { Console.Error.WriteLine(e.Message); return 2; }
			using var input = file != null ? new StreamReader(file) : Console.In;
			reader.Run(input);
			return 0;
		}
	}
}
