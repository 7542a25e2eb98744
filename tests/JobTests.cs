using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Remoting;
using MyRemoteObject;
using Xunit;

// Runs ConsoleServer.exe and ConsoleClient.exe under Mono as a user starts them.
public class JobTests
{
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
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        return Process.Start(info);
    }

    static Process StartServer()
    {
        Process server = Start("002_part/bin/Debug", "ConsoleServer.exe");
        Assert.Equal("Hit <enter> to exit server...", server.StandardOutput.ReadLine());
        return server;
    }

    static void Stop(Process server)
    {
        server.StandardInput.WriteLine();
        Assert.True(server.WaitForExit(10000));
        Assert.Equal(0, server.ExitCode);
    }

    static string RunClient(string input)
    {
        Process server = StartServer();
        Process client = Start("001_ConsoleClient/bin/Debug", "ConsoleClient.exe");
        client.StandardInput.Write(input);
        string output = client.StandardOutput.ReadToEnd();
        Assert.True(client.WaitForExit(10000));
        Stop(server);
        return output;
    }

    [Fact]
    public void ServerWaitsAndExitsOnEnter()
    {
        Stop(StartServer());
    }

    [Fact]
    public void ServerWithoutConfigSaysWhyAndExitsWithOne()
    {
        Process server = Start("", "002_part/bin/Debug/ConsoleServer.exe");
        server.StandardInput.WriteLine();
        Assert.Contains("ConsoleServer.exe.config' could not be loaded", server.StandardOutput.ReadToEnd());
        Assert.True(server.WaitForExit(10000));
        Assert.Equal(1, server.ExitCode);
    }

    [Fact]
    public void ClientSessionKeepsServerStateAndCallContext()
    {
        string output = RunClient("Ann Lee\nhello\nagain\nthrow\n\n");
        Assert.Contains("State: Id=0; Name=Mike", output);
        Assert.Contains("Returned Values: [#0] Hello Ann. You've typed 'hello'. State: Mike, 0\nDone\n"
            + "CallContext: MyRemoteObject.User, ANN, Lee", output);
        Assert.Contains("State: Id=1; Name=Mike", output);
        Assert.Contains("Returned Values: [#1] Hello ANN. You've typed 'again'. State: Mike, 1", output);
    }

    [Fact]
    public void ClientPrintsServerException()
    {
        Assert.EndsWith("Hi Bob, this is an Exception test\n", RunClient("Bob Smith\nthrow\n\n"));
    }

    [Fact]
    public void OneWayReturnsBeforeServerPrints()
    {
        Process server = StartServer();
        RemotingConfiguration.Configure(Path.Combine(Root, "001_ConsoleClient/ConsoleClient.exe.config"), false);
        var obj = (RemoteObject) Activator.GetObject(typeof(RemoteObject),
            "ws://localhost/WebServiceListener/Listener.asmx; msmq://./reqchannel/endpoint");
        var watch = Stopwatch.StartNew();
        obj.OneWay("ping", 2000);
        Assert.True(watch.ElapsedMilliseconds < 2000);
        Assert.Equal("RemoteObject.OneWay(ping)", server.StandardOutput.ReadLine());
        Assert.True(watch.ElapsedMilliseconds >= 2000);
        Stop(server);
    }
}
