// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay.Client): joins a session hosted by the
// stand-in's Server over TCP, and raises its events in arrival order on a background thread.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Microsoft.DirectX.DirectPlay
{
	/// <summary>
	/// The client of a client/server session.
	/// </summary>
	public class Client : IDisposable
	{
		/// <summary>The server let the client in.</summary>
		public event ConnectCompleteEventHandler ConnectComplete;

		/// <summary>A packet arrived from the server.</summary>
		public event ReceiveEventHandler Receive;

		/// <summary>The server ended the session or dropped the client.</summary>
		public event SessionTerminatedEventHandler SessionTerminated;

		/// <summary>
		/// The voice client that runs over this client, if any.
		/// </summary>
		internal Voice.Client Voice = null;

		/// <summary>
		/// The ID the server gave the client's player, 0 until it is let in.
		/// </summary>
		internal int LocalPlayerID = 0;

		/// <summary>
		/// The client's information, sent when it connects.
		/// </summary>
		private PlayerInformation information = new PlayerInformation();

		/// <summary>
		/// The server's information, given when the client is let in.
		/// </summary>
		private PlayerInformation serverInformation = new PlayerInformation();

		/// <summary>
		/// The connection to the server.
		/// </summary>
		private Connection connection = null;

		/// <summary>
		/// Raises the events.
		/// </summary>
		private EventQueue events = null;

		/// <summary>
		/// Guards the answer that Request waits for.
		/// </summary>
		private object sync = new object();

		/// <summary>
		/// The kind of the server's last answer, null while none came.
		/// </summary>
		private FrameKind? answer = null;

		/// <summary>
		/// True once the connection ended.
		/// </summary>
		private bool ended = false;

		/// <summary>
		/// Creates a client.
		/// </summary>
		public Client(InitializeFlags flags)
		{
		}

		/// <summary>
		/// Sets the client's information.
		/// </summary>
		public void SetClientInformation(PlayerInformation playerInformation, SyncFlags flags)
		{
			information = playerInformation;
		}

		/// <summary>
		/// Gets the server's information; its name is the session name.
		/// </summary>
		public PlayerInformation GetServerInformation()
		{
			return serverInformation;
		}

		/// <summary>
		/// Connects to the session at the host address's host name and port, and returns once let in.
		/// </summary>
		/// <exception cref="InvalidHostAddressException">The host name can't be resolved.</exception>
		/// <exception cref="InvalidPasswordException">The password is missing or wrong.</exception>
		/// <exception cref="SessionFullException">The session is full.</exception>
		/// <exception cref="SocketException">Nobody answers at that address.</exception>
		public void Connect(ApplicationDescription applicationDescription, Address hostAddress, Address deviceAddress, object userConnectData, ConnectFlags flags)
		{
			IPAddress[] addresses;
			try
			{
				addresses = Dns.GetHostAddresses((string)hostAddress[Address.KeyHostname]);
			}
			catch(SocketException)
			{
				throw new InvalidHostAddressException();
			}
			SocketException refused = null;
			foreach(IPAddress address in addresses)
			{
				TcpClient tcp = new TcpClient(address.AddressFamily);
				try
				{
					tcp.Connect(address, (int)hostAddress[Address.KeyPort]);
				}
				catch(SocketException e)
				{
					tcp.Close();
					refused = e;
					continue;
				}
				ended = false;
				connection = new Connection(tcp);
				events = new EventQueue();
				connection.Start(events, new Action<Connection, FrameKind, NetworkPacket>(Received), new Action<Connection>(Ended));

				bool password = (applicationDescription.Flags & SessionFlags.RequirePassword) != 0;
				NetworkPacket frame = Connection.Frame(FrameKind.Join);
				frame.Write(information.Name);
				frame.Write(password);
				frame.Write(password ? applicationDescription.Password : string.Empty);
				FrameKind? kind = Request(frame);
				if(kind == FrameKind.Accepted)
				{
					return;
				}
				Dispose();
				if(kind == FrameKind.WrongPassword)
				{
					throw new InvalidPasswordException();
				}
				if(kind == FrameKind.SessionFull)
				{
					throw new SessionFullException();
				}
				throw new SocketException((int)SocketError.ConnectionReset);
			}
			throw refused;
		}

		/// <summary>
		/// Sends a packet to the server.
		/// </summary>
		public void Send(NetworkPacket packet, int timeout, SendFlags flags)
		{
			NetworkPacket frame = Connection.Frame(FrameKind.Data);
			frame.Write(LocalPlayerID);
			frame.Write(packet.ToArray());
			connection.Write(frame);
		}

		/// <summary>
		/// Closes the connection, and releases the voice client that runs over it; no further event is raised.
		/// </summary>
		public void Dispose()
		{
			if(Voice != null)
			{
				Voice.Dispose();
			}
			if(connection != null)
			{
				events.Stop();
				connection.Close();
			}
		}

		/// <summary>
		/// Sends a frame and waits for the server's answer.
		/// </summary>
		/// <returns>The kind of the answer, or null if the connection ended first.</returns>
		internal FrameKind? Request(NetworkPacket frame)
		{
			lock(sync)
			{
				answer = null;
				connection.Write(frame);
				while(answer == null && !ended)
				{
					Monitor.Wait(sync);
				}
				return answer;
			}
		}

		/// <summary>
		/// Sends a frame to the server.
		/// </summary>
		internal void Write(NetworkPacket frame)
		{
			connection.Write(frame);
		}

		/// <summary>
		/// Runs an action after the events already arrived, on the events' thread.
		/// </summary>
		internal void Post(Action action)
		{
			events.Post(action);
		}

		/// <summary>
		/// Handles a frame from the server.
		/// </summary>
		private void Received(Connection from, FrameKind kind, NetworkPacket frame)
		{
			switch(kind)
			{
				case FrameKind.Data:
					int senderID = (int)frame.Read(typeof(int));
					if(Receive != null)
					{
						Receive(this, new ReceiveEventArgs(new ReceiveMessage(senderID, new NetworkPacket(frame.ReadBytes()))));
					}
					return;
				case FrameKind.Accepted:
					LocalPlayerID = (int)frame.Read(typeof(int));
					serverInformation.Name = frame.ReadString();
					serverInformation.Host = true;
					if(ConnectComplete != null)
					{
						ConnectComplete(this, new ConnectCompleteEventArgs(new ConnectCompleteMessage(ResultCode.Success, LocalPlayerID)));
					}
					break;
				case FrameKind.WrongPassword:
				case FrameKind.SessionFull:
					break;
				default:
					if(Voice != null)
					{
						Voice.Received(kind, frame);
					}
					if(kind != FrameKind.VoiceSession && kind != FrameKind.VoiceLeft)
					{
						return;
					}
					break;
			}
			lock(sync)
			{
				answer = kind;
				Monitor.PulseAll(sync);
			}
		}

		/// <summary>
		/// Ends the session of a connection that the server closed.
		/// </summary>
		private void Ended(Connection from)
		{
			lock(sync)
			{
				ended = true;
				Monitor.PulseAll(sync);
			}
			if(LocalPlayerID == 0)
			{
				return;
			}
			if(Voice != null)
			{
				Voice.Lost();
			}
			if(SessionTerminated != null)
			{
				SessionTerminated(this, new SessionTerminatedEventArgs());
			}
			events.Stop();
		}
	}
}
