/*
 * Defines an object used by reference through remoting proxies. SayHello takes the caller's User
 * from the call context, builds reply strings from it, the object's name and a counter, then
 * uppercases the user's first name. OneWay waits, then prints.
 */
using System;
using System.Threading;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

using System.Runtime.Remoting.Messaging;

namespace MyRemoteObject
{
    public class RemoteObject : System.MarshalByRefObject
    {
        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }
        public int Id
        {
            set { _id = value; }
            get { return _id; }
        }

        /// <summary>
        /// Both fields belong to each instance; _id counts SayHello calls that get past the throw
        /// check, and each call reads it before incrementing.
        /// </summary>
        private string _name = "Mike";
        private int _id = 0;

        public RemoteObject()
        {
            System.Diagnostics.Trace.WriteLine("RemoteObject ctor");
        }

        public object SayHello(string reqmsg, out string rspmsg, int i, out object str)
        {
            User user = null;
            try
            {
                // The cast yields null when nothing is stored under the key "User" for this call,
                // which leads to the Admin default.
                user = (User)CallContext.GetData("User");
                if(user == null)
                {
                    user = new User();
                    user.firstname = "Admin";
                    user.lastname = "";
                }

                //Throw an exception
                if(reqmsg == "throw")
                    throw new Exception(
                            String.Format("Hi {0}, this is an Exception test", 
                            user.firstname));


                // Allocate some return values and return
                rspmsg = String.Format("[#{0}] Hello {1}. You've typed '{2}'.", 
                    i, user.firstname, reqmsg);
                // The post-increment reports the count before this call: the first call gives
                // "State: Mike, 0" and leaves _id at 1.
                str = String.Format("State: {0}, {1}", _name, _id++);

                // change our passed user info
                user.firstname = user.firstname.ToUpper();
                System.Diagnostics.Trace.WriteLine(
                    String.Format("RemObject.SayHello({0}, user is {1} {2})",
                    reqmsg, user.firstname, user.lastname));
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(
                    String.Format("RemoteObject.SayHello cautch: {0}", ex.Message));
                // Rethrowing lets the caller still get the failure after it is traced; rspmsg and
                // str are left unassigned on this path.
                throw ex;
            }

            return "Done";
        }

        /// <summary>
        /// OneWay lets the remoting caller return without waiting for the sleep, the output or any
        /// exception.
        /// </summary>
        [OneWay]
        public void OneWay(string msg, int ms)
        {
            Thread.Sleep(ms);

            Console.WriteLine("RemoteObject.OneWay({0})", msg);
        }
    }
}
