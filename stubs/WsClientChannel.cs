// Stand-in for the Web Service gateway and the Message Queuing (MSMQ) queue behind it, which can't
// be had here: a client channel for "ws://...; msmq://./<queue>/<objectUri>" URLs that carries each
// call over Mono's IPC channel to the MsmqServerChannel receiving on <queue>, under <objectUri>.
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Messaging;

namespace MsmqChannel
{
    public class WsClientChannel : IpcClientChannel, IChannelSender
    {
        const string QueuePrefix = "msmq://./";

        public WsClientChannel(IDictionary properties, IClientChannelSinkProvider sinkProvider)
            : base(properties, sinkProvider)
        {
        }

        IMessageSink IChannelSender.CreateMessageSink(string url, object remoteChannelData, out string objectURI)
        {
            objectURI = null;
            int queue = url == null || !url.StartsWith("ws://") ? -1 : url.IndexOf(QueuePrefix);
            if (queue < 0)
                return null;
            IMessageSink next = CreateMessageSink("ipc://" + url.Substring(queue + QueuePrefix.Length), remoteChannelData, out objectURI);
            return next == null ? null : new ObjectUriSink(next, objectURI);
        }

        // A message carries the whole "ws://" URL as its Uri; the server finds the object by <objectUri>.
        class ObjectUriSink : IMessageSink
        {
            readonly IMessageSink next;
            readonly string objectUri;

            public ObjectUriSink(IMessageSink next, string objectUri)
            {
                this.next = next;
                this.objectUri = objectUri;
            }

            public IMessageSink NextSink { get { return next; } }

            public IMessage SyncProcessMessage(IMessage msg)
            {
                msg.Properties["__Uri"] = objectUri;
                return next.SyncProcessMessage(msg);
            }

            public IMessageCtrl AsyncProcessMessage(IMessage msg, IMessageSink replySink)
            {
                msg.Properties["__Uri"] = objectUri;
                return next.AsyncProcessMessage(msg, replySink);
            }
        }
    }
}
