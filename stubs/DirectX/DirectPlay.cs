// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay), which no package registry serves:
// the data types, flags, exceptions and events that CoIP calls, written from CoIP's own calls.
using System;
using System.Collections;
using System.IO;

namespace Microsoft.DirectX.DirectPlay
{
	/// <summary>
	/// A buffer of values that are read back in the order they were written.
	/// </summary>
	public class NetworkPacket
	{
		/// <summary>
		/// Holds the written values.
		/// </summary>
		private MemoryStream data = new MemoryStream();

		/// <summary>
		/// Writes the values into the buffer.
		/// </summary>
		private BinaryWriter writer;

		/// <summary>
		/// The position of the next value to read.
		/// </summary>
		private int position = 0;

		/// <summary>
		/// Creates an empty packet.
		/// </summary>
		public NetworkPacket()
		{
			writer = new BinaryWriter(data);
		}

		/// <summary>
		/// Creates a packet that holds the given bytes, to be read from the start.
		/// </summary>
		/// <param name="bytes">The contents of a packet, as ToArray gave them.</param>
		internal NetworkPacket(byte[] bytes) : this()
		{
			writer.Write(bytes);
		}

		/// <summary>
		/// Writes an integer.
		/// </summary>
		public void Write(int value)
		{
			writer.Write(value);
		}

		/// <summary>
		/// Writes a boolean.
		/// </summary>
		public void Write(bool value)
		{
			writer.Write(value);
		}

		/// <summary>
		/// Writes a string.
		/// </summary>
		public void Write(string value)
		{
			writer.Write(value);
		}

		/// <summary>
		/// Writes an enumeration value as its integer.
		/// </summary>
		public void Write(Enum value)
		{
			writer.Write(Convert.ToInt32(value));
		}

		/// <summary>
		/// Writes a block of bytes with its length.
		/// </summary>
		internal void Write(byte[] value)
		{
			writer.Write(value.Length);
			writer.Write(value);
		}

		/// <summary>
		/// Reads the next value.
		/// </summary>
		/// <param name="type">The type of the value: int, bool, string or an enumeration.</param>
		/// <returns>The value, boxed as the given type.</returns>
		public object Read(Type type)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(data.GetBuffer(), 0, (int)data.Length));
			reader.BaseStream.Position = position;
			object value;
			if(type == typeof(bool))
			{
				value = reader.ReadBoolean();
			}
			else if(type == typeof(string))
			{
				value = reader.ReadString();
			}
			else if(type.IsEnum)
			{
				value = Enum.ToObject(type, reader.ReadInt32());
			}
			else
			{
				value = reader.ReadInt32();
			}
			position = (int)reader.BaseStream.Position;
			return value;
		}

		/// <summary>
		/// Reads the next string.
		/// </summary>
		public string ReadString()
		{
			return (string)Read(typeof(string));
		}

		/// <summary>
		/// Reads the next block of bytes written by Write(byte[]).
		/// </summary>
		internal byte[] ReadBytes()
		{
			int length = (int)Read(typeof(int));
			byte[] bytes = new byte[length];
			Array.Copy(data.GetBuffer(), position, bytes, 0, length);
			position += length;
			return bytes;
		}

		/// <summary>
		/// Returns everything written to the packet.
		/// </summary>
		internal byte[] ToArray()
		{
			return data.ToArray();
		}
	}

	/// <summary>
	/// A network address made of components such as a host name and a port.
	/// </summary>
	public class Address
	{
		/// <summary>
		/// The TCP/IP service provider.
		/// </summary>
		public static readonly Guid ServiceProviderTcpIp = new Guid("6e5d4c3b-2a19-4f08-9e7d-6c5b4a392817");

		/// <summary>
		/// The key of the port component.
		/// </summary>
		public const string KeyPort = "port";

		/// <summary>
		/// The key of the host name component.
		/// </summary>
		public const string KeyHostname = "hostname";

		/// <summary>
		/// The service provider that carries the address.
		/// </summary>
		public Guid ServiceProvider = Guid.Empty;

		/// <summary>
		/// The components by key.
		/// </summary>
		private Hashtable components = new Hashtable();

		/// <summary>
		/// Adds a numeric component.
		/// </summary>
		public void AddComponent(string key, int value)
		{
			components[key] = value;
		}

		/// <summary>
		/// Adds a text component.
		/// </summary>
		public void AddComponent(string key, string value)
		{
			components[key] = value;
		}

		/// <summary>
		/// Gets a component by key.
		/// </summary>
		internal object this[string key]
		{
			get
			{
				return components[key];
			}
		}
	}

	/// <summary>
	/// Describes a hosted session.
	/// </summary>
	public class ApplicationDescription
	{
		/// <summary>
		/// The application the session belongs to.
		/// </summary>
		public Guid GuidApplication = Guid.Empty;

		/// <summary>
		/// The most clients the session takes; 0 takes any number.
		/// </summary>
		public int MaxPlayers = 0;

		/// <summary>
		/// The name of the session.
		/// </summary>
		public string SessionName = string.Empty;

		/// <summary>
		/// The session's flags.
		/// </summary>
		public SessionFlags Flags = 0;

		/// <summary>
		/// The password that RequirePassword asks for.
		/// </summary>
		public string Password = null;
	}

	/// <summary>
	/// Describes a player.
	/// </summary>
	public class PlayerInformation
	{
		/// <summary>
		/// The player's name.
		/// </summary>
		public string Name = string.Empty;

		/// <summary>
		/// True for the host's own player.
		/// </summary>
		public bool Host = false;

		/// <summary>
		/// True for a player of this process.
		/// </summary>
		public bool Local = false;
	}

	/// <summary>
	/// Flags of a session.
	/// </summary>
	[Flags]
	public enum SessionFlags
	{
		/// <summary>Clients talk to the server only.</summary>
		ClientServer = 1,
		/// <summary>No DirectPlay name server is used.</summary>
		NoDpnServer = 2,
		/// <summary>Packets are signed quickly.</summary>
		FastSigned = 4,
		/// <summary>Clients must give the session's password.</summary>
		RequirePassword = 8,
	}

	/// <summary>Flags of a new Server or Client.</summary>
	public enum InitializeFlags
	{
		/// <summary>No flag.</summary>
		None = 0,
		/// <summary>The session runs on a local network.</summary>
		HintLanSession = 1,
	}

	/// <summary>Flags of SetServerInformation and SetClientInformation.</summary>
	public enum SyncFlags
	{
		/// <summary>Server information.</summary>
		ServerInformation = 1,
		/// <summary>Client information.</summary>
		ClientInformation = 2,
	}

	/// <summary>Flags of Host.</summary>
	public enum HostFlags
	{
		/// <summary>The address may be completed by asking the user.</summary>
		OkToQueryForAddressing = 1,
	}

	/// <summary>Flags of Connect.</summary>
	[Flags]
	public enum ConnectFlags
	{
		/// <summary>Connect returns once the server has answered.</summary>
		Sync = 1,
		/// <summary>The address may be completed by asking the user.</summary>
		OkToQueryForAddressing = 2,
	}

	/// <summary>Flags of Send and SendTo.</summary>
	[Flags]
	public enum SendFlags
	{
		/// <summary>The packet is delivered.</summary>
		Guaranteed = 1,
		/// <summary>Small packets may be sent together.</summary>
		Coalesce = 2,
		/// <summary>A packet sent to all players does not reach the sender's own.</summary>
		NoLoopback = 4,
	}

	/// <summary>Results of a connection.</summary>
	public enum ResultCode
	{
		/// <summary>The connection succeeded.</summary>
		Success = 0,
	}

	/// <summary>The host name of the address can't be resolved.</summary>
	public class InvalidHostAddressException : Exception
	{
	}

	/// <summary>The session asks for another password.</summary>
	public class InvalidPasswordException : Exception
	{
	}

	/// <summary>The session has as many clients as it takes.</summary>
	public class SessionFullException : Exception
	{
	}

	/// <summary>
	/// A player that was created or destroyed.
	/// </summary>
	public class PlayerMessage
	{
		/// <summary>The player's ID.</summary>
		public readonly int PlayerID;
		/// <summary>The context given to Host for the host's own player; null for clients.</summary>
		public readonly object PlayerContext;

		internal PlayerMessage(int playerID, object playerContext)
		{
			PlayerID = playerID;
			PlayerContext = playerContext;
		}
	}

	/// <summary>
	/// A packet that arrived.
	/// </summary>
	public class ReceiveMessage
	{
		/// <summary>The ID of the player who sent it.</summary>
		public readonly int SenderID;
		/// <summary>The packet.</summary>
		public readonly NetworkPacket ReceiveData;

		internal ReceiveMessage(int senderID, NetworkPacket receiveData)
		{
			SenderID = senderID;
			ReceiveData = receiveData;
		}
	}

	/// <summary>
	/// The result of a connection.
	/// </summary>
	public class ConnectCompleteMessage
	{
		/// <summary>The result.</summary>
		public readonly ResultCode ResultCode;
		/// <summary>The ID the server gave the client's player.</summary>
		public readonly int LocalPlayerId;

		internal ConnectCompleteMessage(ResultCode resultCode, int localPlayerId)
		{
			ResultCode = resultCode;
			LocalPlayerId = localPlayerId;
		}
	}

	/// <summary>Arguments of PlayerCreated.</summary>
	public class PlayerCreatedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly PlayerMessage Message;

		internal PlayerCreatedEventArgs(PlayerMessage message)
		{
			Message = message;
		}
	}

	/// <summary>Arguments of PlayerDestroyed.</summary>
	public class PlayerDestroyedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly PlayerMessage Message;

		internal PlayerDestroyedEventArgs(PlayerMessage message)
		{
			Message = message;
		}
	}

	/// <summary>Arguments of Receive.</summary>
	public class ReceiveEventArgs : EventArgs
	{
		/// <summary>The packet and its sender.</summary>
		public readonly ReceiveMessage Message;

		internal ReceiveEventArgs(ReceiveMessage message)
		{
			Message = message;
		}
	}

	/// <summary>Arguments of ConnectComplete.</summary>
	public class ConnectCompleteEventArgs : EventArgs
	{
		/// <summary>The result.</summary>
		public readonly ConnectCompleteMessage Message;

		internal ConnectCompleteEventArgs(ConnectCompleteMessage message)
		{
			Message = message;
		}
	}

	/// <summary>Arguments of SessionTerminated.</summary>
	public class SessionTerminatedEventArgs : EventArgs
	{
	}

	/// <summary>Handles PlayerCreated.</summary>
	public delegate void PlayerCreatedEventHandler(object sender, PlayerCreatedEventArgs e);

	/// <summary>Handles PlayerDestroyed.</summary>
	public delegate void PlayerDestroyedEventHandler(object sender, PlayerDestroyedEventArgs e);

	/// <summary>Handles Receive.</summary>
	public delegate void ReceiveEventHandler(object sender, ReceiveEventArgs e);

	/// <summary>Handles ConnectComplete.</summary>
	public delegate void ConnectCompleteEventHandler(object sender, ConnectCompleteEventArgs e);

	/// <summary>Handles SessionTerminated.</summary>
	public delegate void SessionTerminatedEventHandler(object sender, SessionTerminatedEventArgs e);

	/// <summary>
	/// A peer-to-peer session object; CoIP creates one only to list the voice codecs.
	/// </summary>
	public class Peer : IDisposable
	{
		/// <summary>
		/// Releases the peer.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
