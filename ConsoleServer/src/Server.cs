// ------------------------------------------------------------------
// This is the main executable file for the server.
// ------------------------------------------------------------------

using System;
using System.Runtime.Remoting;

/// <summary>
/// Registers remoting settings from a configuration file, then blocks on console input so clients
/// can be served; a load failure prints the error and returns 1.
/// </summary>
public class Server 
{
	public static int Main (string [] args)
	{
		try 
		{
			// The path is relative to the working directory, so starting the server from another
			// folder makes loading fail.
			RemotingConfiguration.Configure ("..\\..\\ConsoleServer.exe.config");
		}
		catch (Exception e)
		{
			Console.Write(e.Message);
			Console.ReadLine();
			return 1;
		}

		Console.Write("Hit <enter> to exit server...\n");
		// Returning from Main ends the process and stops serving clients.
		Console.ReadLine();
		return 0;
	}
}
