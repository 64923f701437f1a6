// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay.Server): hosts a client/server session over TCP,
// for IPv4 and IPv6 clients, and raises its events in arrival order on a background thread.
using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;

namespace Microsoft.DirectX.DirectPlay
{
	/// <summary>
	/// The server of a client/server session.
	/// </summary>
	public class Server : IDisposable
	{
		/// <summary>A player joined; the host's own player first, from Host.</summary>
		public event PlayerCreatedEventHandler PlayerCreated;

		/// <summary>A player left.</summary>
		public event PlayerDestroyedEventHandler PlayerDestroyed;

		/// <summary>A packet reached the host's own player.</summary>
		public event ReceiveEventHandler Receive;

		/// <summary>The server is being disposed.</summary>
		public event EventHandler Disposing;

		/// <summary>
		/// The voice session that runs over this server, if any.
		/// </summary>
		internal Voice.Server Voice = null;

		/// <summary>
		/// The server's information; its name is the session name the clients are given.
		/// </summary>
		private PlayerInformation information = new PlayerInformation();

		/// <summary>
		/// The hosted session.
		/// </summary>
		private ApplicationDescription description = null;

		/// <summary>
		/// Listens for clients.
		/// </summary>
		private TcpListener listener = null;

		/// <summary>
		/// Raises the events.
		/// </summary>
		private EventQueue events = null;

		/// <summary>
		/// Every open connection, joined or not.
		/// </summary>
		private ArrayList connections = new ArrayList();

		/// <summary>
		/// The ID of the host's own player.
		/// </summary>
		private int hostID = 0;

		/// <summary>
		/// The context of the host's own player.
		/// </summary>
		private object hostContext = null;

		/// <summary>
		/// The last player ID given.
		/// </summary>
		private int lastID = 0;

		/// <summary>
		/// True once disposed.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Creates a server.
		/// </summary>
		public Server(InitializeFlags flags)
		{
		}

		/// <summary>
		/// Sets the server's information.
		/// </summary>
		public void SetServerInformation(PlayerInformation playerInformation, SyncFlags flags)
		{
			information = playerInformation;
		}

		/// <summary>
		/// Hosts the session on the address's port, and creates the host's own player.
		/// </summary>
		public void Host(ApplicationDescription applicationDescription, Address address, object playerContext, HostFlags flags)
		{
			description = applicationDescription;
			TcpListener tcpListener = TcpListener.Create((int)address[Address.KeyPort]);
			tcpListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
			tcpListener.Start();
			listener = tcpListener;
			events = new EventQueue();

			hostID = ++lastID;
			hostContext = playerContext;
			if(PlayerCreated != null)
			{
				PlayerCreated(this, new PlayerCreatedEventArgs(new PlayerMessage(hostID, hostContext)));
			}

			Thread accepting = new Thread(new ThreadStart(Accept));
			accepting.IsBackground = true;
			accepting.Start();
		}

		/// <summary>
		/// Sends a packet to a player, or to every player with ID 0.
		/// </summary>
		public void SendTo(int playerID, NetworkPacket packet, int timeout, SendFlags flags)
		{
			byte[] data = packet.ToArray();
			NetworkPacket frame = Connection.Frame(FrameKind.Data);
			frame.Write(hostID);
			frame.Write(data);
			Write(playerID, frame);
			if(playerID == hostID || (playerID == 0 && (flags & SendFlags.NoLoopback) == 0))
			{
				events.Post(delegate { OnReceive(hostID, data); });
			}
		}

		/// <summary>
		/// Drops a client from the session.
		/// </summary>
		public void DestroyClient(int playerID, NetworkPacket destroyInformation)
		{
			Find(playerID).Close();
		}

		/// <summary>
		/// Gets the context of a player: the one given to Host for the host's own, null for a client.
		/// </summary>
		public object GetPlayerContext(int playerID)
		{
			if(playerID == hostID)
			{
				return hostContext;
			}
			return null;
		}

		/// <summary>
		/// Gets the information that a client set.
		/// </summary>
		public PlayerInformation GetClientInformation(int playerID)
		{
			PlayerInformation playerInformation = new PlayerInformation();
			playerInformation.Name = Find(playerID).Name;
			return playerInformation;
		}

		/// <summary>
		/// Ends the session: every player is destroyed, the host's own last, and every connection closed.
		/// </summary>
		public void Dispose()
		{
			lock(connections)
			{
				if(disposed)
				{
					return;
				}
				disposed = true;
			}
			if(listener != null)
			{
				listener.Stop();
				events.Stop();
				if(Voice != null)
				{
					Voice.Lost();
				}
			}
			if(Disposing != null)
			{
				Disposing(this, EventArgs.Empty);
			}
			if(listener != null)
			{
				foreach(Connection connection in Players())
				{
					OnPlayerDestroyed(connection.PlayerID, null);
				}
				OnPlayerDestroyed(hostID, hostContext);
			}
			lock(connections)
			{
				foreach(Connection connection in connections)
				{
					connection.Close();
				}
				connections.Clear();
			}
		}

		/// <summary>
		/// Sends a frame to one client, or to every client with ID 0.
		/// </summary>
		internal void Write(int playerID, NetworkPacket frame)
		{
			foreach(Connection connection in Players())
			{
				if(playerID == 0 || playerID == connection.PlayerID)
				{
					connection.Write(frame);
				}
			}
		}

		/// <summary>
		/// Accepts clients until the listener stops.
		/// </summary>
		private void Accept()
		{
			while(true)
			{
				TcpClient tcp;
				try
				{
					tcp = listener.AcceptTcpClient();
				}
				catch(SocketException)
				{
					return;
				}
				catch(ObjectDisposedException)
				{
					return;
				}
				Connection connection = new Connection(tcp);
				lock(connections)
				{
					if(disposed)
					{
						tcp.Close();
						return;
					}
					connections.Add(connection);
				}
				connection.Start(events, new Action<Connection, FrameKind, NetworkPacket>(Received), new Action<Connection>(Ended));
			}
		}

		/// <summary>
		/// Handles a frame from a client.
		/// </summary>
		private void Received(Connection connection, FrameKind kind, NetworkPacket frame)
		{
			switch(kind)
			{
				case FrameKind.Join:
					Join(connection, frame.ReadString(), (bool)frame.Read(typeof(bool)) ? frame.ReadString() : null);
					break;
				case FrameKind.Data:
					frame.Read(typeof(int));
					OnReceive(connection.PlayerID, frame.ReadBytes());
					break;
				case FrameKind.VoiceConnect:
					NetworkPacket answer = Connection.Frame(FrameKind.VoiceSession);
					answer.Write((Voice != null ? Voice.Codec : Guid.Empty).ToString());
					connection.Write(answer);
					break;
				case FrameKind.VoiceJoin:
					if(Voice != null)
					{
						Voice.Join(connection.PlayerID);
					}
					break;
				case FrameKind.VoiceLeave:
					if(Voice != null)
					{
						Voice.Leave(connection.PlayerID);
					}
					connection.Write(Connection.Frame(FrameKind.VoiceLeft));
					break;
			}
		}

		/// <summary>
		/// Lets a client in, or refuses it for a wrong password or a full session.
		/// </summary>
		private void Join(Connection connection, string name, string password)
		{
			if((description.Flags & SessionFlags.RequirePassword) != 0 && password != description.Password)
			{
				connection.Write(Connection.Frame(FrameKind.WrongPassword));
				connection.Close();
				return;
			}
			if(description.MaxPlayers > 0 && Players().Length >= description.MaxPlayers)
			{
				connection.Write(Connection.Frame(FrameKind.SessionFull));
				connection.Close();
				return;
			}
			connection.Name = name;
			connection.PlayerID = ++lastID;
			NetworkPacket answer = Connection.Frame(FrameKind.Accepted);
			answer.Write(connection.PlayerID);
			answer.Write(information.Name);
			connection.Write(answer);
			if(PlayerCreated != null)
			{
				PlayerCreated(this, new PlayerCreatedEventArgs(new PlayerMessage(connection.PlayerID, null)));
			}
		}

		/// <summary>
		/// Destroys the player of a connection that ended, after its voice player.
		/// </summary>
		private void Ended(Connection connection)
		{
			if(connection.PlayerID != 0)
			{
				if(Voice != null)
				{
					Voice.Leave(connection.PlayerID);
				}
				OnPlayerDestroyed(connection.PlayerID, null);
			}
			lock(connections)
			{
				connections.Remove(connection);
			}
		}

		/// <summary>
		/// Raises Receive for a packet that reached the host's own player.
		/// </summary>
		private void OnReceive(int senderID, byte[] data)
		{
			if(Receive != null)
			{
				Receive(this, new ReceiveEventArgs(new ReceiveMessage(senderID, new NetworkPacket(data))));
			}
		}

		/// <summary>
		/// Raises PlayerDestroyed.
		/// </summary>
		private void OnPlayerDestroyed(int playerID, object playerContext)
		{
			if(PlayerDestroyed != null)
			{
				PlayerDestroyed(this, new PlayerDestroyedEventArgs(new PlayerMessage(playerID, playerContext)));
			}
		}

		/// <summary>
		/// Gets the connections of the clients that have joined.
		/// </summary>
		private Connection[] Players()
		{
			ArrayList players = new ArrayList();
			lock(connections)
			{
				foreach(Connection connection in connections)
				{
					if(connection.PlayerID != 0)
					{
						players.Add(connection);
					}
				}
			}
			return (Connection[])players.ToArray(typeof(Connection));
		}

		/// <summary>
		/// Finds the connection of a client.
		/// </summary>
		private Connection Find(int playerID)
		{
			foreach(Connection connection in Players())
			{
				if(connection.PlayerID == playerID)
				{
					return connection;
				}
			}
			throw new ArgumentOutOfRangeException("playerID");
		}
	}
}
