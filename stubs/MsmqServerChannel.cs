// Stand-in for the receiving side of Message Queuing (MSMQ), which can't be had here: a server
// channel that takes the queue's name from the "queue" property of its config and receives on
// Mono's IPC channel, with the queue's name as its port name.
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;

namespace MsmqChannel
{
    public class MsmqServerChannel : IpcServerChannel
    {
        public MsmqServerChannel(IDictionary properties, IServerChannelSinkProvider sinkProvider)
            : base(new Hashtable { { "portName", properties["queue"] } }, sinkProvider)
        {
        }
    }
}
