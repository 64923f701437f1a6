using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.DirectX.DirectPlay.Voice;

using CoIP;

namespace CoIP.View
{
	/// <remarks>
	/// Provides properties and methods for storing and retrieving the view settings.
	/// </remarks>
	
	[Serializable]
	public class ManagerSettings
	{
		/// <summary>
		/// Creates a new instance of the ManagerSettings class.
		/// </summary>
		public ManagerSettings()
		{
		}
				
		/// <overloads>
		/// Attempts to load settings from a .XML file.
		/// </overloads>		
		/// <remarks>
		/// Attempts to load settings from a *.XML file.
		/// </remarks>
		/// <exception cref="System.FileNotFoundException">
		/// If the specified *.xml file could not be found.
		/// </exception>
		public void Load()
		{
			// Save uses the same user, assembly and roaming scope, so both resolve to the same
			// store.
			IsolatedStorageFile store = 
				IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Assembly 
				| IsolatedStorageScope.Roaming,	null,	null);
			
			try
			{
				// The relative path is combined inside the store, not on the file system.
				using(IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(Path.Combine(IsolatedDirectory, IsolatedFile),FileMode.Open, FileAccess.Read, FileShare.Read, store))
				{
					// The loaded values are copied into this instance, and the deserialized object
					// is discarded.
					this.Load(Deserialize(iStream));
					iStream.Close();
				}
			}
			catch(DirectoryNotFoundException FNFE)
			{
				// A missing directory is rethrown as FileNotFoundException, so callers handle one
				// exception for an absent settings file.
				throw new FileNotFoundException(FNFE.Message, Path.Combine(IsolatedDirectory, IsolatedFile),FNFE);
			}
			finally
			{
				// The store is closed even when reading or deserializing fails.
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
			// FileShare.Read lets other readers open the file at the same time.
			using(FileStream fs = new FileStream(path,FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				this.Load(ManagerSettings.Deserialize(fs));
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
				// The directory must exist before the file stream is opened, which is not the case
				// on the first save.
				store.CreateDirectory(IsolatedDirectory);
				
				// FileMode.Create replaces any existing file completely.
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
		/// Loads the specifed ManagerSettings object.
		/// </summary>
		/// <param name="setting">
		/// The object containing the settings to be loaded.
		/// </param>
		private void Load(ManagerSettings setting)
		{
			// The copy goes through the setters. Null strings keep their current values, and
			// out-of-range buffer values become 0. If PortNumber or MaxPlayer throws, the fields
			// before it have already been overwritten.
			this.SessionName = setting.SessionName;
			this.PortNumber = setting.PortNumber;
			this.Password = setting.Password;
			this.AudioCodec = setting.AudioCodec;
			this.SessionType = setting.SessionType;
			this.BufferAggressiveness = setting.BufferAggressiveness;
			this.BufferQuality = setting.BufferQuality;
			this.MaxPlayer = setting.MaxPlayer;			
			this.LogFilePath = setting.LogFilePath;
		}

		/// <summary>
		/// Serializes a ManagerSettings object into a stream.
		/// </summary>
		/// <param name="stream">
		/// The stream which to output to.
		/// </param>
		/// <param name="setting">
		/// The object to be serialized.
		/// </param>
		/// <exception cref="System.ArgumentNullException">
		/// stream is null.
		/// </exception>
		public static void Serialize(Stream stream, ManagerSettings setting)
		{
			if(stream == null)
			{
				throw new ArgumentNullException();
			}
			
			// XmlSerializer writes only public read/write properties, so a new setting needs one
			// to be saved. It also needs the public parameterless constructor.
			XmlSerializer xmlS = new XmlSerializer(typeof(ManagerSettings));
			xmlS.Serialize(stream, setting);
		}
		
		
		/// <summary>
		/// Deserializes a stream into a ManagerSettings object.
		/// </summary>
		/// <param name="stream">
		/// The stream to deserialize.
		/// </param>
		/// <returns>
		/// Returns a ManagerSettings object that represents the xml in the stream.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// stream is null.
		/// </exception>
		public static ManagerSettings Deserialize(Stream stream)
		{
			if(stream == null)
			{
				throw new ArgumentNullException();
			}
			//Sets the position to the beginning of the stream.
			stream.Position = 0;
			
			XmlSerializer xmlS = new XmlSerializer(typeof(ManagerSettings));
			ManagerSettings setting;
			
			// The serializer runs the property setters, so an out-of-range PortNumber or MaxPlayer
			// in the file fails here, wrapped in InvalidOperationException.
			setting = (ManagerSettings)xmlS.Deserialize(stream);

			// A null result is replaced by a default instance, so callers never receive null.
			if(setting != null)
			{
				return setting;
			}
			return new ManagerSettings();
		}

		#region Properties
		
		/// <summary>
		/// Gets or sets the default session name.
		/// </summary>
		public string SessionName 
		{
			get
            {
                return sessionName;
            }
			set
            {
                if(value != null)
			    {
				    sessionName = value;
			    }
			}
		}
		
		/// <summary>
		/// Gets or sets the port number of the manager.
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
				// Port 0 is rejected, so the value stays within 1 to 65535.
				if(value < 1 || value > 65535)
				{
					throw new ArgumentOutOfRangeException();
				}
				portNumber = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the session password.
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

		/// <summary>
		/// Gets or sets the default audio codec for the session.
		/// </summary>
		public string AudioCodec 
		{
			get
			{
                return audioCodec;
			}
			set
			{
                if(value != null)
			    {
				    audioCodec = value;
			    }
			}
		}
		
		/// <summary>
		/// Gets or sets the default session type specified for the session.
		/// </summary>
		public SessionType SessionType 
		{
			get
            {
                return sessionType;
            }
			set
            {
                sessionType = value;
            }
		}

		/// <summary>
		/// Gets or sets the buffer aggressiveness value for the session.
		/// </summary>
		public int BufferAggressiveness
		{
			get
            { 
                return bufferAggressiveness;
            }
			set
			{
				// Out-of-range input does not throw. For example, 150 or 0 stores 0, while 100
				// stores 100.
				if(value < 1 || value > 100)
			    {
					// An out-of-range value is stored as zero, meaning the value is not to be changed.
				    bufferAggressiveness = 0;
			    }
                else
                {
				    bufferAggressiveness = value;
                }
			}
		}
		
		/// <summary>
		/// Gets or sets the quality buffer for the sesssion.
		/// </summary>
		public int BufferQuality
		{
			get
            { 
            return bufferQuality;
            }
			set
			{
				// This follows the same rule as BufferAggressiveness: 101 stores 0, and 50 stores
				// 50.
				if(value < 1 || value > 100)
			    {
					// An out-of-range value is stored as zero, meaning the value is not to be changed.
				    bufferQuality = 0;
			    }
                else
                {
				    bufferQuality = value;
                }
			}
		}
		
		/// <summary>
		/// Gets or sets the default maximum players for the session.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// If Max Players is not between 0-32767.
		/// </exception>
		public int MaxPlayer 
		{
			get
			{ 
                return maxPlayer;
            }
			set
			{
				// Zero is accepted. The upper limit equals short.MaxValue.
				if(value < 0 || value > 32767)
				{
					throw new ArgumentOutOfRangeException();
				}
				maxPlayer = value;
			}
		}

		/// <summary>
		/// Gets or sets the log file path and name.
		/// </summary>
		public string LogFilePath
		{
			get
            {
                return logFilePath;
            }
			set
            {
                if(value != null)
                {
                    logFilePath = value;
                }
            }
		}
		#endregion

		#region ManagerSettings data fields
		/// <summary>
		/// the default session name
		/// </summary>
		private string sessionName = string.Empty;

		/// <summary>
		/// the default Port Number
		/// </summary>
		private int portNumber = 2502;

		/// <summary>
		/// the default Session Password
		/// </summary>
		private string password = string.Empty;

		/// <summary>
		/// the default Audio Codec
		/// </summary>
		private string audioCodec = string.Empty;

		/// <summary>
		/// the default Session Type
		/// </summary>
		private SessionType sessionType = SessionType.Mixing;

		/// <summary>
		/// the default Buffer Aggressiveness
		/// </summary>
		private int bufferAggressiveness = 0;

		/// <summary>
		/// the default Buffer Quality
		/// </summary>
		private int bufferQuality = 0;

		/// <summary>
		/// the default Max Player
		/// </summary>
		private int maxPlayer = 0;

		/// <summary>
		/// the default LogFile directory and name
		/// </summary>
		private string logFilePath = string.Empty;
		#endregion
		/// <summary>
		/// The directory where the CoIP directory is located (within a user's application folder)
		/// </summary>
		private const string IsolatedDirectory = "CoIP";
		/// <summary>
		/// The name of the ManagerSettings file used in isolated storage
		/// </summary>
		private const string IsolatedFile = "CoIPManager.xml";
	}
}
