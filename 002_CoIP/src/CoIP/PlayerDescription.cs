using System;

using Microsoft.DirectX.DirectPlay;

namespace CoIP
{
	/// <summary>
	/// Holds information about a player's current state.
	/// </summary>
	public class PlayerDescription: ICloneable
	{
		/// <summary>
		/// Holds the player's DirectPlay ID
		/// </summary>
		private int m_ID = 0;
	
		/// <summary>
		/// Holds the player's name.
		/// </summary>
		private string m_Name = string.Empty;

		/// <summary>
		/// Determines if the player is the host of the session.
		/// </summary>
		private bool m_Host = false;

		/// <summary>
		/// Determines if the player is local.
		/// </summary>
		private bool m_Local = false;

		/// <summary>
		/// Determine if the player has an open audio stream to the voice server.
		/// </summary>
		private bool m_Voice = false;

		
		/// <summary>
		/// Construct an empty PlayerDescription.
		/// </summary>
		public PlayerDescription()
		{}

		/// <summary>
		/// Construct a PlayerDescription from only a PlayerID
		/// </summary>
		/// <param name="playerID">The PlayerID to be described.</param>
		public PlayerDescription(int playerID)
		{
			ID = playerID;
		}

		/// <summary>
		/// Construct a PlayerDescription from a PlayerInformation data structure.
		/// </summary>
		/// <param name="playerInfo">The PlayerInformation structure to use to construct
		///the PlayerDescription</param>
		public PlayerDescription(PlayerInformation playerInfo)
		{
			// This constructor leaves ID at 0 and IsVoice at false.
			Host = playerInfo.Host;
			Local = playerInfo.Local;
			Name = playerInfo.Name;
		}

		/// <summary>
		/// Construct a PlayerDescription from a PlayerID and a PlayerInformation
		/// data structure.
		/// </summary>
		/// <param name="playerID">The PlayerID to be described.</param>
		/// <param name="playerInfo">The PlayerInformation structure to use to construct
		/// the PlayerDescription</param>
		public PlayerDescription(int playerID, PlayerInformation playerInfo)
		{
			Host = playerInfo.Host;
			Local = playerInfo.Local;
			Name = playerInfo.Name;
			ID = playerID;
		}

		/// <summary>
		/// Construct a PlayerDescription from a PlayerID, name, host flag and local flag.
		/// </summary>
		/// <param name="playerID">The ID of this PlayerDescription.</param>
		/// <param name="name">The name of the player in this PlayerDescription</param>
		/// <param name="host">True if the player is the host of the session.</param>
		/// <param name="local">True if the player is local.</param>
		public PlayerDescription(int playerID, string name, bool host, bool local)
		{
			Host = host;
			Local = local;
			Name = name;
			ID = playerID;
		}

		/// <summary>
		/// Gets or sets an integer representing this Player
		/// </summary>
		public int ID
		{
			get
			{
                return m_ID;
            }
			set
			{
                m_ID = value;
            }
		}

		/// <summary>
		/// Gets or sets the name of this PlayerDescription.
		/// </summary>
		/// <remarks>
		/// If the name is not set, the ID is converted to a string and returned
		/// in its place.
		/// </remarks>
		public string Name
		{
			get
			{
				// Only null falls back to the ID. An empty string is returned unchanged. For
				// example, ID 7 with Name set to null reads back as "7".
				if(m_Name == null)
				{
					return ID.ToString();
				}
				return m_Name;
			}
			set
            {
                m_Name = value;
            }
		}
		/// <summary>
		/// Gets or sets a value that determines if the player is the host of the session.
		/// </summary>
		public bool Host
		{
			get
			{
                return m_Host;
            }
			set
            {
                m_Host = value;
            }
		}
		/// <summary>
		/// Gets or sets a value that determines if the Player is local.
		/// </summary>
		public bool Local
		{
			get
            { 
                return m_Local;
            }
			set
			{
                m_Local = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines if the Player has an open audio
		/// stream to the voice server.
		/// </summary>
		public bool IsVoice
		{
			get
			{
                return m_Voice;
            }
			set
			{
                m_Voice = value;
			}
		}

		/// <summary>
		/// Creates a ICloneable version of this class
		/// </summary>
		public object Clone()
		{
			// Name is read through the getter, so a null name becomes the ID text in the clone.
			// IsVoice has no constructor parameter and is copied separately.
			PlayerDescription player = new PlayerDescription(ID, Name, Host, Local);
			player.IsVoice = IsVoice;
			return player;
		}

		/// <summary>
		/// Compares an object a *this* to determine if they are the same.
		/// </summary>
		/// <param name="obj">The object to compare *this* against.</param>
		/// <returns>True if the object and *this* are equal in data and type, otherwise false.</returns>
		public override bool Equals(object obj)
		{
			try
			{
				// If the classes arn't of the same type, set them not equal.
				if(typeof(PlayerDescription) != obj.GetType())
				{
					return false;
				}
				PlayerDescription Player = (PlayerDescription)obj;
				
				// Compare and determine if all the data is identical.
				if(ID != Player.ID ||
					Name != Player.Name ||
					Host != Player.Host ||
					Local != Player.Local ||
					IsVoice != Player.IsVoice)
				{
					return false;
				}
				return true;
			}
			catch
			{
				// This is reached for a null obj. The base comparison is by reference and returns
				// false for null.
				return base.Equals(obj);
			}
		}
		
		/// <summary>
		/// Gets the hash code of this the object to uniquely identify itself
		/// </summary>
		/// <returns>The combined hash code of the player's fields.</returns>
		public override int GetHashCode()
		{
			// Hash against all the fields that are compared in Equals.
			return ID.GetHashCode() ^ Name.GetHashCode() ^ Host.GetHashCode() ^ Local.GetHashCode() ^ IsVoice.GetHashCode();
		}

		/// <summary>
		/// Returns the name of this PlayerDescription
		/// </summary>
		/// <returns>The name of the PlayerDescription</returns>
		public override string ToString()
		{
			// This shows the ID when no name is set.
			return Name;
		}
	}
}
