/*
 * Calls SayHello directly, without remoting or a CallContext user, and checks the greeting, the
 * state text and the return value.
 */
using MyRemoteObject;
using Xunit;

public class RemoteObjectTests
{
    [Fact]
    public void CallerWithoutUserIsGreetedAsAdmin()
    {
        string rspmsg;
        object str;
        object o = new RemoteObject().SayHello("hi", out rspmsg, 3, out str);
        Assert.Equal("[#3] Hello Admin. You've typed 'hi'.", rspmsg);
        Assert.Equal("State: Mike, 0", str);
        Assert.Equal("Done", o);
    }
}
