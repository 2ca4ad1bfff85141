/*
 * Runs a help server with no window that registers through HelpFileService and keeps the message
 * loop going until the client process, whose id may be passed as the first argument, exits or the
 * service's instance count falls to zero or below. Errors are shown in a message box, and the
 * finally block unregisters the server.
 */
using Trio.SharedLibrary.Help;
using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Windows.Forms;

namespace Trio.HelpServer
{
	class HelpServerApp
	{
		[STAThread]
		public static void Main(string[] args)
		{
			try
			{
				// A second server is not started; when registration fails the finally still
				// calls UnregisterServer, which then releases nothing.
				if (!HelpFileService.RegisterServer())
					return;

				int pid;
				if (
						args.Length >= 1 &&
						int.TryParse(args[0], out pid)
				)
				{
					var clientProcess = Process.GetProcessById(pid);
					if (clientProcess.HasExited)
						return;

					// The Exited event is only raised once this is true.
					clientProcess.EnableRaisingEvents = true;
					clientProcess.Exited += (object o, EventArgs e) => CloseServer();
				}

				HelpFileService.InstanceCountChanged += (object o, EventArgs e) =>
				{
					if (HelpFileService.InstanceCount <= 0)
						CloseServer();
				};

				Application.Run();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Trio Help Server Failed");
			}
			finally
			{
				HelpFileService.UnregisterServer();
			}
		}

		private static void CloseServer()
		{
			Application.Exit();
		}
	}
}
