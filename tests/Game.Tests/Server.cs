extern alias StandInServer;
using StandInServer::GameServer;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// The server stand-in, in this process on a free loopback port, shared by all tests.
public static class Server
{
	static ServerHost host;

	public static ServerHost Host
	{
		get {
			if( host == null ) {
				host = new ServerHost();
				host.Start( 0 );
			}
			return host;
		}
	}
}
