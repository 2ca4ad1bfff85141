/*
 * Lets one holder of a lock on a temp file serve a named pipe and count its connected clients.
 * After RegisterServer takes the lock, each accepted connection starts the next listener on a new
 * background thread, and the count falls when that client's stream ends.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace Trio.SharedLibrary.Help
{
	/// <summary>
	/// Registers the help server; each client connected to its pipe is one instance.
	/// </summary>
	public static class HelpFileService
	{
		private const string PipeName = "TrioHelpServer";
		private static FileStream registration;
		private static NamedPipeServerStream listener;
		private static int instanceCount;

		public static event EventHandler InstanceCountChanged;

		public static int InstanceCount => instanceCount;

		public static bool RegisterServer()
		{
			// The registered server holds a lock on this file until it unregisters or ends.
			var file = new FileStream(Path.Combine(Path.GetTempPath(), PipeName + ".lock"), FileMode.OpenOrCreate);
			try
			{
				// Locking the first byte throws IOException when another handle holds it, so false
				// means a server is already registered.
				file.Lock(0, 1);
			}
			catch (IOException)
			{
				file.Dispose();
				return false;
			}
			registration = file;
			Listen();
			return true;
		}

		public static void UnregisterServer()
		{
			if (registration == null)
				return;
			listener.Dispose();
			registration.Dispose();
			registration = null;
		}

		private static void Listen()
		{
			var pipe = listener = new NamedPipeServerStream(PipeName, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances);
			new Thread(() =>
			{
				try
				{
					pipe.WaitForConnection();
				}
				catch (ObjectDisposedException)
				{
					return; // UnregisterServer closed the listener
				}
				// The next listener starts before counting, so another client can connect while
				// this one is served.
				Listen();
				ChangeInstanceCount(1);
				try
				{
					// The read loop ends at end of stream (-1) or an IOException, which is when
					// the client has gone.
					while (pipe.ReadByte() >= 0) { }
				}
				catch (IOException) { }
				pipe.Dispose();
				ChangeInstanceCount(-1);
			}) { IsBackground = true }.Start();
		}

		private static void ChangeInstanceCount(int change)
		{
			// Connection threads change the count concurrently, and the event is raised on
			// whichever thread made the change.
			Interlocked.Add(ref instanceCount, change);
			InstanceCountChanged?.Invoke(null, EventArgs.Empty);
		}
	}
}
