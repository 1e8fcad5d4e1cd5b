// Stand-in for the outside photo program that the PE edition starts (the registry value NGPEPathForExe names it), a plain
// stand-in: started with -pa [-crop] -file "<picture>", it writes the picture back as it is, which is what the shell's wait
// window watches for (a change of the file's write time); started again with -cancel (the wait window's Cancel) it writes nothing.
using System;
using System.IO;
using System.Linq;
using System.Threading;

static class PhotoProgram
{
	static void Main(string[] args)
	{
		int at = Array.IndexOf(args, "-file");
		string file = at >= 0 && at + 1 < args.Length ? args[at + 1] : null;
		if (args.Contains("-cancel") || !File.Exists(file)) return;
		// The shell starts watching the file only after it has started this program: the picture goes back a moment later.
		Thread.Sleep(1000);
		File.WriteAllBytes(file, File.ReadAllBytes(file));
	}
}
