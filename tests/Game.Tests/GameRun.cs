extern alias StandInServer;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using StandInServer::GameServer;

// One game through the start's command reader. The game keeps its state in statics (one game per
// process), so each run loads the start and the game into a load context of its own.
public sealed class GameRun
{
	sealed class Context : AssemblyLoadContext
	{
		public Context() : base( isCollectible: false ) { }
		protected override Assembly Load( AssemblyName name )
		{
			string path = Path.Combine( AppContext.BaseDirectory, name.Name + ".dll" );
			// The game's BinaryFormatter package too: its type caches then hold this game's types.
			bool game = !name.Name.StartsWith( "System." ) && !name.Name.StartsWith( "Microsoft." ) || name.Name == "System.Runtime.Serialization.Formatters";
			return File.Exists( path ) && game ? LoadFromAssemblyPath( path ) : null;
		}
	}

	readonly AssemblyLoadContext context = new Context();
	readonly object reader;
	readonly MethodInfo execute;
	readonly StringWriter output = new StringWriter();
	int read;
	public readonly string DataDir;

	public GameRun( ServerHost server, string dataDir = null, string scene = "TITLE" )
	{
		DataDir = dataDir ?? Path.Combine( Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString( "N" ) );
		Environment.SetEnvironmentVariable( "GAME_DATA_DIR", DataDir );
		Environment.SetEnvironmentVariable( "GAME_BASE_URL", server.BaseUrl );
		Environment.SetEnvironmentVariable( "GAME_RESOURCES_DIR", Path.Combine( AppContext.BaseDirectory, "Resources" ) );
		Assembly boot = context.LoadFromAssemblyPath( Path.Combine( AppContext.BaseDirectory, "Boot.dll" ) );
		Type readerType = boot.GetType( "Boot.CommandReader" );
		reader = Activator.CreateInstance( readerType, output );
		execute = readerType.GetMethod( "Execute" );
		boot.GetType( "Boot.Game" ).GetMethod( "Start" ).Invoke( null, new object[] { scene } );
	}

	/// <summary>A type as this run's load context holds it (the start, the game, the engine, the plug-ins).</summary>
	public Type Type( string name ) =>
		context.Assemblies.Select( a => a.GetType( name ) ).FirstOrDefault( t => t != null );

	/// <summary>Where MC_LocalData keeps a table in a data folder (the Base64 of its name under LocalData).</summary>
	public static string LocalFile( string dataDir, string table ) =>
		Path.Combine( dataDir, "LocalData", Convert.ToBase64String( System.Text.Encoding.UTF8.GetBytes( table ) ) );

	/// <summary>Runs the commands and returns what the game printed meanwhile.</summary>
	public string Run( params string[] lines )
	{
		foreach( string line in lines ) {
			execute.Invoke( reader, new object[] { line } );
		}
		string all = output.ToString();
		string part = all.Substring( read );
		read = all.Length;
		return part;
	}
}
