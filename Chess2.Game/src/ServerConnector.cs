using System;
using Chess2.BaseClient;
using Chess2.Networking;
using WeltaVan;

/// <summary>
/// The game's one connection to the server. Start makes the run's client for this platform, which
/// connects to Globals.ServerAddress, and services it every frame on the main thread, so its
/// answers and events arrive there. The platform's user then gets an account (the first run makes
/// it; later runs are told it exists) and is logged in: HasSession then holds the client, and
/// PlayerDataReceived the player's data, now and whenever it changes. HasSession goes back to null
/// when the connection is lost for good.
/// </summary>
public static class ServerConnector
{
	public static UpdateEvent<Client> HasSession = new UpdateEvent<Client>();
	public static UpdateEvent<PlayerData> PlayerDataReceived = new UpdateEvent<PlayerData>();

	static Client Client;

	/// <summary>
	/// Calls after the first do nothing.
	/// </summary>
	public static void Start()
	{
		if (Client != null)
			return;

		Client = new Client(Platforms.Current.ServerPlatform);
		new ServicePump().DontDestroyOnLoad();
		Client.Disconnected.AddObserver(() => HasSession.Notify(null));

		PlatformUser((username, userId) =>
		{
			TrainTracks.Initialize(username, userId);

			var credentials = new Credentials { Username = username, Password = userId };
			var create = Client.CreateAccount(credentials);
			// AccountAlreadyExists is the answer on every run after the first.
			create.OnError(error =>
			{
				Logger.Log("CreateAccount: {0}".FormatX(error.Message));
				Login(credentials);
			});
			create.OnResponse(created => Login(credentials));
		});
	}

	/// <summary>
	/// Hands on the name and id of the user signed in to the platform: the Ouya gamer once the
	/// console answers, else the Steam user.
	/// </summary>
	static void PlatformUser(Action<string, string> then)
	{
		if (Platforms.Current == Platforms.Ouya)
		{
			OUYA.GamerInfoRecv.OnResponse(info => then(info.Username, info.UUID));
		}
		else
		{
			var user = Platforms.PC.Steam.User;
			then(user.PersonaName, user.SteamID.ToString());
		}
	}

	static void Login(Credentials credentials)
	{
		var login = Client.Login(credentials);
		login.OnError(error => Logger.Log("Login error: {0}".FormatX(error.Message)));
		login.OnResponse(accountId =>
		{
			HasSession.Notify(Client);
			Client.GetPlayerData(accountId, PlayerDataReceived.Notify);
		});
	}

	/// <summary>
	/// Services the client once a frame; kept across levels.
	/// </summary>
	class ServicePump : VelrotoObject
	{
		public override void Update()
		{
			Client.Service();
		}
	}
}
