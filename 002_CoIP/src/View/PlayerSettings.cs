using System;
using System.Xml.Serialization;
using System.IO;
using System.IO.IsolatedStorage;
using CoIP;

namespace CoIP.View
{
	/// <summary>
	/// Provides properties and methods for storing and retrieving the view settings.
	/// </summary>
	/// 
	[Serializable]
	public class PlayerSettings
	{
		/// <summary>
		/// Creates a new instance of the PlayerSettings class.
		/// </summary>
		public PlayerSettings()
		{
		}

		/// <summary>
		/// Attempts to load settings from a .XML file.
		/// </summary>
		/// <remarks>
		/// Attempts to load settings from the default isolated storage location or
		/// manually by specifying a path to the XML file.
		/// </remarks>
		/// <exception cref="System.FileNotFoundException">
		/// If the specified *.xml file could not be found.
		/// </exception>	
		public void Load()
		{
			// This uses the same scope and the same "CoIP" directory as ManagerSettings. Only the
			// file name differs, so the two settings files do not overwrite each other.
			IsolatedStorageFile store = 
				IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly 
				| IsolatedStorageScope.Roaming,	null,	null);
			
			try
			{
				using(IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(Path.Combine(IsolatedDirectory, IsolatedFile),FileMode.Open, FileAccess.Read, FileShare.Read, store))
				{
					this.Load(Deserialize(iStream));
					iStream.Close();
				}
			}
			catch(DirectoryNotFoundException FNFE)
			{
				// A missing directory is reported as FileNotFoundException, the same way
				// ManagerSettings does it.
				throw new FileNotFoundException(FNFE.Message, Path.Combine(IsolatedDirectory, IsolatedFile), FNFE);
			}
			finally
			{
				store.Close();
			}
		}
		
		/// <summary>
		/// Attempts to load settings from a .XML file specified by the path.
		/// </summary>
		/// <param name="path">
		/// The string must contain the path and file name to the .XML file to be load.
		/// </param>	
		/// <exception cref="System.ArgumentNullException">
		/// path is null.
		/// </exception>
		public void Load(string path)
		{
			if(path == null)
			{
				throw new ArgumentNullException();
			}
			// FileShare.Read allows concurrent readers.
			using(FileStream fs = new FileStream(path,FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				this.Load(PlayerSettings.Deserialize(fs));
				fs.Close();
			}
		}

		/// <summary>
		/// Attempts to save the settings to a .XML file.
		/// </summary>	
		public void Save()
		{
			IsolatedStorageFile store = 
				IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly 
				| IsolatedStorageScope.Roaming,null, null);
			try
			{
				// This creates the directory on the first save so that opening the file below can
				// succeed.
				store.CreateDirectory(IsolatedDirectory);
				
				// FileMode.Create truncates any earlier file.
				using(IsolatedStorageFileStream iStream = 
					new IsolatedStorageFileStream(Path.Combine(IsolatedDirectory, IsolatedFile),
														FileMode.Create,
														FileAccess.Write, 
														FileShare.Read, 
														store))
				{
					Serialize(iStream, this);
					iStream.Close();
				}
			}
			finally
			{
				store.Close();
			}
		}
		
		/// <summary>
		/// Attempts to save the settings to a .XML file specified by the path.
		/// </summary>
		/// <param name="path">
		/// The string must contain the path and file name of the .XML file to be saved.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// path is null.
		/// </exception>	
		public void Save(string path)
		{
			if(path == null)
			{
				throw new ArgumentNullException();
			}
			
			using(FileStream fs = new FileStream(path,
											FileMode.Create,
											FileAccess.Write, 
											FileShare.Read))
			{
				Serialize(fs, this);
				fs.Close();
			}
		}

		/// <summary>
		/// Serializes a PlayerSettings object into a stream.
		/// </summary>
		/// <param name="stream">
		/// The stream which to output to.
		/// </param>
		/// <param name="setting">
		/// The object to be serialized.
		/// </param>
		/// <remarks>
		/// You can use this method to change how you chose to automate serialization
		/// to and from your settings class.  Since the object is passed in, you could
		/// also use this method to create multiple settings files.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// stream or setting is null.
		/// </exception>
		public static void Serialize(Stream stream, PlayerSettings setting)
		{
			// A null setting is rejected here as well, because GetType is called on it next.
			if(stream == null || setting == null)
			{
				throw new ArgumentNullException();
			}
			
			// The runtime type names the XML root. Deserialize reads only PlayerSettings, so an
			// instance of a derived type saved here cannot be loaded back through it.
			XmlSerializer xmlS = new XmlSerializer(setting.GetType());
			xmlS.Serialize(stream, setting);
		}

		/// <summary>
		/// Deserializes a stream into a PlayerSettings object.
		/// </summary>
		/// <param name="stream">
		/// The stream to deserialize.
		/// </param>
		/// <returns>
		/// Returns a PlayerSettings object that represents the xml in the stream.
		/// </returns>
		/// <remarks>
		/// You can use this method to change how you chose to automate serialization
		/// to and from your settings class.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">
		/// stream is null.
		/// </exception>
		public static PlayerSettings Deserialize(Stream stream)
		{
			if(stream == null)
			{
				throw new ArgumentNullException();
			}
			//Sets the position to the beginning of the stream.
			stream.Position = 0;
			
			XmlSerializer xmlS = new XmlSerializer(typeof(PlayerSettings));
			PlayerSettings setting;
			
			// Setters run during deserialization, so a port outside 1 to 65535 in the file fails
			// here, wrapped in InvalidOperationException.
			setting = (PlayerSettings)xmlS.Deserialize(stream);

			// A null result falls back to a default instance.
			if(setting != null)
			{
				return setting;
			}
			return new PlayerSettings();
		}

		/// <summary>
		/// Loads the specifed PlayerSettings object.
		/// </summary>
		/// <param name="setting">
		/// The object containing the settings to be loaded.
		/// </param>
		private void Load(PlayerSettings setting)
		{
			// The copy uses the setters, so null strings leave the current values in place. If
			// PortNumber throws, PlayerName and ServerAddress have already been replaced.
			PlayerName = setting.PlayerName;
			ServerAddress = setting.ServerAddress;
			PortNumber = setting.PortNumber;
			Password = setting.Password;
		}

		#region Properties
		
		/// <summary>
		/// Gets or sets the name of the player.
		/// </summary>
		public string PlayerName
		{
			get
            {
                return playerName;
            }
			set
            {
                if(value != null)
			    {
				    playerName = value;
			    }
            }
		}

		/// <summary>
        /// Gets or sets the IP or network address of the player's server.
		/// </summary>
		public string ServerAddress 
		{
			get
			{
                return serverAddress;
			}
			set
			{
                if(value != null)
			    {
				    serverAddress = value;
			    }
            }
		}
		
		/// <summary>
		/// Gets or sets the port number of the player's session.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// If Port is not between 1-65535.
		/// </exception>
		public int PortNumber
		{
			get
			{ 
				return portNumber;
			}
			set
			{
				// Valid ports are 1 to 65535. Zero and negative values throw.
				if(value < 1 || value > 65535)
				{
					throw new ArgumentOutOfRangeException();
				}
				portNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the password of the player's session.
		/// </summary>
		public string Password 
		{
			get
			{
                return password;
			}
			set
			{
                if(value != null)
			    {
				    password = value;
			    }
            }
		}
		#endregion

		#region PlayerSettings data fields

		/// <summary>
		/// the Name of the player.
		/// </summary>
		private string playerName = string.Empty;

		/// <summary>
		/// the IP or Network address of the player's session server.
		/// </summary>
		private string serverAddress = string.Empty;
		
		/// <summary>
		/// the Port number of the player's session.
		/// </summary>
		private int portNumber = 2502;

		/// <summary>
		/// the Password of the player's session.
		/// </summary>
		private string password = string.Empty;
		#endregion
        
		/// <summary>
		/// The directory where the CoIP directory is located (within a user's application folder)
		/// </summary>
		private const string IsolatedDirectory = "CoIP";
		/// <summary>
		/// The name of the PlayerSettings file used in isolated storage
		/// </summary>
		private const string IsolatedFile = "CoIPPlayer.xml";
	}
}
