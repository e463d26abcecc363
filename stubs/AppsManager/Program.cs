// Stand-in for the installed platform's AppsManager\AppsManager.exe, which creates a database
// from a template: it records the template path, whether that file exists, and every argument
// it was started with, in AppsManager.log beside it and on stdout.
using System;
using System.IO;
using System.Linq;

static class AppsManager
{
	static int Main(string[] args)
	{
		string template = args.FirstOrDefault() ?? "";
		string[] lines = new[] { "template: " + template, "template exists: " + File.Exists(template) }
			.Concat(args.Skip(1).Select(x => "argument: " + x)).ToArray();
		// started as InstallDir\AppsManager\AppsManager.exe (MONO_IOMAP finds it): its folder is after the last separator of either kind
		string folder = Path.GetDirectoryName(typeof(AppsManager).Assembly.Location.Replace('\\', '/'));
		File.AppendAllLines(Path.Combine(folder, "AppsManager.log"), lines);
		Console.WriteLine(string.Join(Environment.NewLine, lines));
		return File.Exists(template) ? 0 : 2;
	}
}
