using System.Collections;

using Microsoft.DirectX.DirectPlay;

namespace CoIP
{
	/// <summary>
	/// Header information for NetworkPackets to determine contents
	/// </summary>
	public enum EnvelopeType
	{
		/// <summary>
		/// Unknown packet data
		/// </summary>
		Unknown = -1,
		/// <summary>
		/// Packet with text message data
		/// </summary>
		Text = 0,
		/// <summary>
		/// Packet with a player list dump
		/// </summary>
		PlayerList = 1,
		/// <summary>
		/// Packet notifying client of a new player
		/// </summary>
		PlayerCreated = 2,
		/// <summary>
		/// Packet notifying client of a player leaving
		/// </summary>
		PlayerDeleted = 3,
	};

	/// <summary>
	/// Multipurpose container for network data.
	/// </summary>
	public class MessageEnvelope
	{

		/// <summary>
		/// Holds the specific type of data being sent.
		/// </summary>
		private EnvelopeType MessageType = CoIP.EnvelopeType.Unknown;

		/// <summary>
		/// Hold the actual message being sent.
		/// </summary>
		private object MessageData = null;

		/// <summary>
		/// Default message constructor
		/// </summary>
		/// <param name="dataType">The format of the data to be sent</param>
		/// <param name="data">The object the data to be transmitted</param>
		public MessageEnvelope(EnvelopeType dataType, object data)
		{
			MessageType = dataType;
			MessageData = data;
		}

		/// <summary>
		/// Message constructor that reads the contents of a received packet.
		/// </summary>
		/// <param name="packet">The packet to read the message from.</param>
		public MessageEnvelope(NetworkPacket packet)
		{
			MessageType = CoIP.EnvelopeType.Unknown;
			MessageData = null;

			// The type tag comes first because GetPacket writes it first. Every field below must
			// be read in exactly the order GetPacket writes it, or later fields come back
			// misaligned.
			DataType = (EnvelopeType)packet.Read(typeof(EnvelopeType));
			// For Unknown or any value not listed, Data is left null.
			switch (DataType)
			{
				case EnvelopeType.Text:
					PlayerDescription textDescription = new PlayerDescription();
					UnicodeMessage temp = new UnicodeMessage();
					// The message text comes before the sender's fields, matching GetPacket, which
					// writes Message ahead of the player loop.
					temp.Message = packet.ReadString();
					textDescription.ID = (int)packet.Read(typeof(int));
					textDescription.Name = packet.ReadString();
					textDescription.Host = (bool)packet.Read(typeof(bool));
					textDescription.Local = (bool)packet.Read(typeof(bool));
					textDescription.IsVoice = (bool)packet.Read(typeof(bool));
					temp.Player = textDescription;
					Data = temp;
					break;
				case EnvelopeType.PlayerCreated:
				case EnvelopeType.PlayerDeleted:
					PlayerDescription description = new PlayerDescription();
					// The order is ID, Name, Host, Local, IsVoice, the same as the write loop in
					// GetPacket.
					description.ID = (int)packet.Read(typeof(int));
					description.Name = packet.ReadString();
					description.Host = (bool)packet.Read(typeof(bool));
					description.Local = (bool)packet.Read(typeof(bool));
					description.IsVoice = (bool)packet.Read(typeof(bool));
					Data = description;
					break;
				case EnvelopeType.PlayerList:
					// The entry count comes before the entries. A count of zero yields an empty
					// array.
					int players = (int)packet.Read(typeof(int));
					ArrayList list = new ArrayList();
					for (int x = 0; x < players; x++)
					{
						PlayerDescription player = new PlayerDescription();
						player.ID = (int)packet.Read(typeof(int));
						player.Name = packet.ReadString();
						player.Host = (bool)packet.Read(typeof(bool));
						player.Local = (bool)packet.Read(typeof(bool));
						player.IsVoice = (bool)packet.Read(typeof(bool));
						list.Add(player);
					}
					// Passing the element type makes this a PlayerDescription[], which is the type
					// GetPacket casts Data back to.
					Data = list.ToArray(typeof(PlayerDescription));
					break;
			}

		}

		/// <summary>
		/// Returns a NetworkPacket from a MessageEnvelope
		/// </summary>
		/// <returns>Returns a NetworkPacket that represents a MessageEnvelope</returns>
		public NetworkPacket GetPacket()
		{
			NetworkPacket packet = new NetworkPacket();
			packet.Write(DataType);
			PlayerDescription[] players = null;
			switch (DataType)
			{
				case EnvelopeType.Text:
					// For Text, Data must be a UnicodeMessage, otherwise this cast throws
					// InvalidCastException.
					UnicodeMessage tempMessage = (UnicodeMessage)Data;
					players = new PlayerDescription[] { tempMessage.Player };
					// The text is written before the sender's fields because the receiving
					// constructor reads it first.
					packet.Write(tempMessage.Message);
					break;
				case EnvelopeType.PlayerCreated:
				case EnvelopeType.PlayerDeleted:
					players = new PlayerDescription[] { (PlayerDescription)Data };
					break;
				case EnvelopeType.PlayerList:
					players = (PlayerDescription[])Data;
					// The count is written ahead of the entries so the reader knows how many to
					// read.
					packet.Write(players.Length);
					break;
			}
			foreach (PlayerDescription player in players)
			{
				packet.Write(player.ID);
				packet.Write(player.Name);
				packet.Write(player.Host);
				packet.Write(player.Local);
				packet.Write(player.IsVoice);
			}
			return packet;
		}

	
		/// <summary>
		/// Gets or sets the type of data being sent.
		/// </summary>
		public EnvelopeType DataType
		{
			get
			{
                return MessageType ;
            }
			set
			{
                MessageType = value;
            }
		}
				
		/// <summary>
		/// Gets or sets the data to be sent.
		/// </summary>
		public object Data
		{
			get
            {
                return MessageData;
            }
			set
            { 
                MessageData = value;
            }
		}
	}
}
