/*
 * A serializable user with first and last names; implementing ILogicalThreadAffinative lets
 * remoting carry it in the call context that RemoteObject.SayHello reads.
 */
using System;
using System.Runtime.Remoting.Messaging;

namespace MyRemoteObject
{
    [Serializable]
    public class User : ILogicalThreadAffinative
    {
        public User()
        {
        }

        private string FirstName;
        private string LastName;

        public string lastname
        {
            get { return LastName; }
            set { LastName = value; }
        }

        public string firstname
        {
            get { return FirstName; }
            set { FirstName = value; }
        }
    }
}
