/*
 * Runs the console server and client under Mono with piped input and output, typing and reading as
 * a user would. WithServer brackets each job between the server's prompt and its exit on Enter,
 * and RunClient feeds one client session through it. Every wait on a program is bounded to ten
 * seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using System.Threading.Tasks;
using MyRemoteObject;
using Xunit;

// Runs ConsoleServer.exe and ConsoleClient.exe under Mono as a user starts them.
public class JobTests
{
    /// <summary>
    /// Four ".." from the assembly file reach three folders above its folder, so
    /// /r/tests/bin/Debug/JobTests.dll gives /r.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(typeof(JobTests).Assembly.Location, "../../../.."));

    static Process Start(string folder, string exe)
    {
        var info = new ProcessStartInfo("mono", exe)
        {
            WorkingDirectory = Path.Combine(Root, folder),
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        // Asks Mono to map file paths that differ in case or separator from those on disk.
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        return Process.Start(info);
    }

    // A program that doesn't print or end in time fails the test, and can't hang the run.
    static string ReadLine(Process process)
    {
        Task<string> line = process.StandardOutput.ReadLineAsync();
        return line.Wait(10000) ? line.Result : null;
    }

    static bool Ends(Process process)
    {
        if (process.WaitForExit(10000))
            return true;
        process.Kill();
        return false;
    }

    // Runs job against a server started as a user starts it, then stops the server with Enter.
    static void WithServer(Action<Process> job)
    {
        Process server = Start("ConsoleServer/bin/Debug", "ConsoleServer.exe");
        try
        {
            // The job runs only after the server has printed its prompt.
            Assert.Equal("Hit <enter> to exit server...", ReadLine(server));
            job(server);
            server.StandardInput.WriteLine();
            Assert.True(Ends(server));
            Assert.Equal(0, server.ExitCode);
        }
        finally
        {
            // Also reached when an assertion throws, so a failed test leaves no server running.
            if (!server.HasExited)
                server.Kill();
        }
    }

    static string RunClient(string input)
    {
        string output = null;
        WithServer(server =>
        {
            Process client = Start("ConsoleClient/bin/Debug", "ConsoleClient.exe");
            // The client's output is read only after it has ended, so the input must lead it to
            // exit.
            client.StandardInput.Write(input);
            Assert.True(Ends(client));
            output = client.StandardOutput.ReadToEnd();
        });
        return output;
    }

    [Fact]
    public void ServerWaitsAndExitsOnEnter()
    {
        WithServer(server => { });
    }

    [Fact]
    public void ServerWithoutConfigSaysWhyAndExitsWithOne()
    {
        // The server is started from Root rather than its own folder, and is expected to report
        // its config missing and exit with 1.
        Process server = Start("", "ConsoleServer/bin/Debug/ConsoleServer.exe");
        server.StandardInput.WriteLine();
        Assert.True(Ends(server));
        Assert.Contains("ConsoleServer.exe.config' could not be loaded", server.StandardOutput.ReadToEnd());
        Assert.Equal(1, server.ExitCode);
    }

    [Fact]
    public void ClientSessionKeepsServerStateAndCallContext()
    {
        // The input is the name, then messages, then an empty line. Id going from 0 to 1 and the
        // second greeting using "ANN" show that state and CallContext carry over between calls.
        string output = RunClient("Ann Lee\nhello\nagain\nthrow\n\n");
        Assert.Contains("State: Id=0; Name=Mike", output);
        Assert.Contains("Returned Values: [#0] Hello Ann. You've typed 'hello'. State: Mike, 0\nDone\n"
            + "CallContext: MyRemoteObject.User, ANN, Lee", output);
        Assert.Contains("State: Id=1; Name=Mike", output);
        Assert.Contains("Returned Values: [#1] Hello ANN. You've typed 'again'. State: Mike, 1", output);
    }

    [Fact]
    public void ClientKeepsWholeLastName()
    {
        // The double space and the second word after "Lee" must still give the last name "Lee
        // Smith".
        Assert.Contains("CallContext: MyRemoteObject.User, ANN, Lee Smith\n", RunClient("Ann  Lee Smith\nhello\nthrow\n\n"));
    }

    [Fact]
    public void ClientPrintsServerException()
    {
        Assert.EndsWith("Hi Bob, this is an Exception test\n", RunClient("Bob Smith\nthrow\n\n"));
    }

    [Fact]
    public void OneWayReturnsBeforeServerPrints()
    {
        WithServer(server =>
        {
            RemotingConfiguration.Configure(Path.Combine(Root, "ConsoleClient/ConsoleClient.exe.config"), false);
            var obj = (RemoteObject) Activator.GetObject(typeof(RemoteObject),
                "ws://localhost/WebServiceListener/Listener.asmx; msmq://./reqchannel/endpoint");
            var watch = Stopwatch.StartNew();
            obj.OneWay("ping", 2000);
            Assert.True(watch.ElapsedMilliseconds < 2000);
            Assert.Equal("RemoteObject.OneWay(ping)", ReadLine(server));
            // The call returns before two seconds pass, while the server prints only after them,
            // so OneWay doesn't wait for the server's work.
            Assert.True(watch.ElapsedMilliseconds >= 2000);
        });
    }
}
