/*
 * Starts the installer: turns on visual styles and runs SampleWizard with the command-line
 * arguments.
 */
using System;
using System.Windows.Forms;
using InstallWizard.SampleWizard;

namespace Assets15
{
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new SampleWizard(args));
		}
	}
}
