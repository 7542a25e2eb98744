using System;
using System.Runtime.Remoting.Messaging;
using MyRemoteObject;

namespace ConsoleClient {
	class Client	{
		static void Main(string[] args) {
			int count = 0;

			try {
				// O cliente lê a sua configuração através do arquivo de
				// configuração que deverá residir no seu diretório.
				// De um static para o método Configure do objeto
				// RemotingConfiguration.
				System.Runtime.Remoting.RemotingConfiguration
					.Configure("..\\..\\ConsoleClient.exe.config");

				// Geração do Proxy
				Type requiredType = typeof(RemoteObject);
				string uri =
					"ws://localhost/WebServiceListener/Listener.asmx; "
					+ "msmq://./reqchannel/endpoint";
				RemoteObject obj =
					(RemoteObject) Activator.GetObject(requiredType, uri);

				// Request user identification information
				// for callback...
				Console.Write("Type your name: ");
				string name = Console.ReadLine();
				string[] names = name.Split(new char[] {' '}, 2,
					StringSplitOptions.RemoveEmptyEntries);
				User user = new User();
				user.firstname = names.Length > 0 ? names[0] : "";
				user.lastname = names.Length == 2 ? names[1] : "";
				CallContext.SetData("User", user);

				while (true) {
					// Método invocado indefinidamente
					Console.Write("Hit any key to make a test.");
					string str = Console.ReadLine();
					Console.WriteLine("State: Id={0}; Name={1}\n",
						obj.Id, obj.Name);

					// Invocação do método remoto. Serão impressos
					// alguns parâmetros e o dado retornado pelo método.
					string retString;
					object retObj = null;
					object o = obj.SayHello(str, out retString, count++,
						out retObj);

					Console.WriteLine(
						"\nReturned Values: {0} {1}", retString, retObj);
					Console.WriteLine(o);

					// Verifica se o dado que o cliente recebeu ao fim do método
					// foi realmente colocado no CallContext do cliente
					User u = (User) CallContext.GetData("User");
					Console.WriteLine("CallContext: {0}, {1}, {2}",
						u.GetType(), u.firstname, u.lastname);
				}
			}
			catch (Exception e) {
				Console.WriteLine(e.Message);
			}
			// Este código tem por objetivo encerrar o programa
			Console.ReadLine();
		}
	}
}
