/*
 * Starts HelpServer.exe under mono and checks when it exits: after its last pipe client
 * disconnects, after the process whose id it is given ends, and at once when another server
 * already runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using Xunit;

public class HelpServerTests
{
	/// <summary>
	/// The space at the end of the path keeps any arguments separate from the executable name.
	/// </summary>
	static Process Start(string args = "") => Process.Start("mono",
		Path.Combine(AppContext.BaseDirectory, "../../../../src/bin/Debug/net48/HelpServer.exe ") + args);

	static NamedPipeClientStream Connect()
	{
		var client = new NamedPipeClientStream("TrioHelpServer");
		// Waits up to 10 seconds for a server to open the pipe, throwing on timeout.
		client.Connect(10000);
		return client;
	}

	[Fact]
	public void ClosesWhenTheLastInstanceLeaves()
	{
		var server = Start();
		var first = Connect();
		var second = Connect();
		Thread.Sleep(1000);
		first.Dispose();
		// With one client still connected, the server must keep running.
		Assert.False(server.WaitForExit(2000));
		second.Dispose();
		Assert.True(server.WaitForExit(10000));
		Assert.Equal(0, server.ExitCode);
	}

	[Fact]
	public void ClosesWhenTheClientProcessExits()
	{
		var client = Process.Start("sleep", "3");
		// "sleep 3" ends after three seconds, so the server gets 15 seconds to notice.
		var server = Start(client.Id.ToString());
		Assert.True(server.WaitForExit(15000));
		Assert.True(client.HasExited);
	}

	[Fact]
	public void LaterStartsExitWhileOneServerRuns()
	{
		var server = Start();
		var first = Connect();
		// Each extra start must exit on its own while the first server keeps both clients.
		Assert.True(Start().WaitForExit(10000));
		Assert.True(Start().WaitForExit(10000));
		var second = Connect();
		first.Dispose();
		second.Dispose();
		Assert.True(server.WaitForExit(10000));
	}
}
