// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay.Voice.Server and Client): voice session membership
// and transmit targets travel over the stand-in's DirectPlay connection; the sound devices are silent, so no audio
// is captured or played, and the capture device "records" while the client has transmit targets and is not muted.
using System;
using System.Collections;
using System.Threading;

namespace Microsoft.DirectX.DirectPlay.Voice
{
	/// <summary>
	/// The server of a voice session, run over a DirectPlay server.
	/// </summary>
	public class Server : IDisposable
	{
		/// <summary>
		/// The stand-in's codecs.
		/// </summary>
		internal static readonly CompressionInformation[] Codecs = new CompressionInformation[]
		{
			new CompressionInformation("PCM", CompressionGuid.Default),
			new CompressionInformation("MS-ADPCM", new Guid("5a1e8d43-7b2c-4e96-a0f8-3d9c6b2e4f17")),
		};

		/// <summary>A client joined the voice session.</summary>
		public event VoicePlayerCreatedEventHandler PlayerCreated;

		/// <summary>A client left the voice session.</summary>
		public event VoicePlayerDeletedEventHandler PlayerDeleted;

		/// <summary>The session was stopped, or its DirectPlay server was disposed while it ran.</summary>
		public event SessionLostEventHandler SessionLost;

		/// <summary>
		/// The DirectPlay server the session runs over.
		/// </summary>
		private DirectPlay.Server server = null;

		/// <summary>
		/// The running session, null while none runs.
		/// </summary>
		private SessionDescription description = null;

		/// <summary>
		/// The IDs of the clients in the session.
		/// </summary>
		private ArrayList players = new ArrayList();

		/// <summary>
		/// Creates a voice server over a peer, to list the codecs.
		/// </summary>
		public Server(Peer peer)
		{
		}

		/// <summary>
		/// Creates a voice server over a DirectPlay server.
		/// </summary>
		public Server(DirectPlay.Server server)
		{
			this.server = server;
			server.Voice = this;
		}

		/// <summary>
		/// Gets the codecs.
		/// </summary>
		public CompressionInformation[] CompressionTypes
		{
			get
			{
				return (CompressionInformation[])Codecs.Clone();
			}
		}

		/// <summary>
		/// Starts the session.
		/// </summary>
		public void StartSession(SessionDescription sessionDescription)
		{
			description = sessionDescription;
		}

		/// <summary>
		/// Sets the players a client's voice goes to; null for none.
		/// </summary>
		public void SetTransmitTargets(int playerID, int[] targets)
		{
			if(targets == null)
			{
				targets = new int[0];
			}
			NetworkPacket frame = Connection.Frame(FrameKind.VoiceTargets);
			frame.Write(targets.Length);
			foreach(int target in targets)
			{
				frame.Write(target);
			}
			server.Write(playerID, frame);
		}

		/// <summary>
		/// Stops the session; each client and the host lose it.
		/// </summary>
		public void StopSession(StopSessionFlags flags)
		{
			lock(players)
			{
				foreach(int playerID in players)
				{
					server.Write(playerID, Connection.Frame(FrameKind.VoiceLost));
				}
				players.Clear();
				Lost();
			}
		}

		/// <summary>
		/// Releases the voice server.
		/// </summary>
		public void Dispose()
		{
			description = null;
		}

		/// <summary>
		/// Gets the running session's codec, empty while none runs.
		/// </summary>
		internal Guid Codec
		{
			get
			{
				SessionDescription running = description;
				return running != null ? running.GuidCompressionType : Guid.Empty;
			}
		}

		/// <summary>
		/// Adds a client to the running session.
		/// </summary>
		internal void Join(int playerID)
		{
			lock(players)
			{
				if(description == null)
				{
					return;
				}
				players.Add(playerID);
			}
			if(PlayerCreated != null)
			{
				PlayerCreated(this, new VoicePlayerCreatedEventArgs(playerID));
			}
		}

		/// <summary>
		/// Removes a client from the session, if it is in it.
		/// </summary>
		internal void Leave(int playerID)
		{
			lock(players)
			{
				if(!players.Contains(playerID))
				{
					return;
				}
				players.Remove(playerID);
			}
			if(PlayerDeleted != null)
			{
				PlayerDeleted(this, new VoicePlayerDeletedEventArgs(playerID));
			}
		}

		/// <summary>
		/// Loses the running session when it is stopped or its DirectPlay server is disposed.
		/// </summary>
		internal void Lost()
		{
			if(description == null)
			{
				return;
			}
			description = null;
			if(SessionLost != null)
			{
				SessionLost(this, new SessionLostEventArgs());
			}
		}

		/// <summary>
		/// Tells whether a codec is among the stand-in's codecs.
		/// </summary>
		internal static bool Supports(Guid codec)
		{
			foreach(CompressionInformation information in Codecs)
			{
				if(information.GuidType == codec)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The client of a voice session, run over a DirectPlay client.
	/// </summary>
	public class Client : IDisposable
	{
		/// <summary>The client's own voice player was created.</summary>
		public event VoicePlayerCreatedEventHandler PlayerCreated;

		/// <summary>The client's own voice player was deleted.</summary>
		public event VoicePlayerDeletedEventHandler PlayerDeleted;

		/// <summary>Never raised: the stand-in's devices carry no audio.</summary>
		public event PlayerStartedEventHandler PlayerStarted;

		/// <summary>Never raised: the stand-in's devices carry no audio.</summary>
		public event PlayerStoppedEventHandler PlayerStopped;

		/// <summary>Recording began.</summary>
		public event RecordStartedEventHandler RecordStarted;

		/// <summary>Recording ended.</summary>
		public event RecordStoppedEventHandler RecordStopped;

		/// <summary>The client joined the session.</summary>
		public event EventHandler GainFocus;

		/// <summary>Never raised: the stand-in's devices are not shared.</summary>
		public event EventHandler LostFocus;

		/// <summary>The input level, every NotifyPeriod milliseconds while recording.</summary>
		public event InputLevelEventHandler InputLevel;

		/// <summary>The session stopped, or the DirectPlay session ended.</summary>
		public event SessionLostEventHandler SessionLost;

		/// <summary>
		/// The DirectPlay client the session runs over.
		/// </summary>
		private DirectPlay.Client client;

		/// <summary>
		/// The client's settings.
		/// </summary>
		private ClientConfig clientConfig = new ClientConfig();

		/// <summary>
		/// The client's sound devices.
		/// </summary>
		private SoundDeviceConfig soundDeviceConfig = new SoundDeviceConfig();

		/// <summary>
		/// The players the client's voice goes to.
		/// </summary>
		private int[] transmitTargets = new int[0];

		/// <summary>
		/// True while the client is in the session.
		/// </summary>
		private bool joined = false;

		/// <summary>
		/// True once recording began, until it ends.
		/// </summary>
		private bool recording = false;

		/// <summary>
		/// True once disposed.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// The silent capture device's buffer ticks, running while recording is due.
		/// </summary>
		private Timer capture = null;

		/// <summary>
		/// Milliseconds between two buffers of the capture device when NotifyPeriod is 0.
		/// </summary>
		private const int CapturePeriod = 100;

		/// <summary>
		/// Creates a voice client over a DirectPlay client.
		/// </summary>
		public Client(DirectPlay.Client client)
		{
			this.client = client;
			client.Voice = this;
		}

		/// <summary>
		/// Joins the voice session that the DirectPlay client's server runs.
		/// </summary>
		/// <exception cref="CompressionNotSupportedException">The session's codec is not among the stand-in's.</exception>
		public void Connect(SoundDeviceConfig soundDeviceConfig, ClientConfig clientConfig, VoiceFlags flags)
		{
			this.soundDeviceConfig = soundDeviceConfig;
			this.clientConfig = clientConfig;
			client.Request(Connection.Frame(FrameKind.VoiceConnect));
			if(!joined)
			{
				throw new CompressionNotSupportedException();
			}
		}

		/// <summary>
		/// Leaves the voice session.
		/// </summary>
		public void Disconnect(VoiceFlags flags)
		{
			client.Request(Connection.Frame(FrameKind.VoiceLeave));
		}

		/// <summary>
		/// Gets or sets the client's settings.
		/// </summary>
		public ClientConfig ClientConfig
		{
			get
			{
				return clientConfig;
			}
			set
			{
				clientConfig = value;
				client.Post(new Action(Update));
			}
		}

		/// <summary>
		/// Gets the client's sound devices.
		/// </summary>
		public SoundDeviceConfig SoundDeviceConfig
		{
			get
			{
				return soundDeviceConfig;
			}
		}

		/// <summary>
		/// Gets the players the client's voice goes to.
		/// </summary>
		public int[] TransmitTargets
		{
			get
			{
				return transmitTargets;
			}
		}

		/// <summary>
		/// Releases the voice client; no further event is raised.
		/// </summary>
		public void Dispose()
		{
			disposed = true;
			joined = false;
			Update();
		}

		/// <summary>
		/// Handles a voice frame from the server, on the DirectPlay client's events thread.
		/// </summary>
		internal void Received(FrameKind kind, NetworkPacket frame)
		{
			if(disposed)
			{
				return;
			}
			switch(kind)
			{
				case FrameKind.VoiceSession:
					if(!Server.Supports(new Guid(frame.ReadString())))
					{
						return;
					}
					joined = true;
					if(PlayerCreated != null)
					{
						PlayerCreated(this, new VoicePlayerCreatedEventArgs(client.LocalPlayerID));
					}
					client.Write(Connection.Frame(FrameKind.VoiceJoin));
					if(GainFocus != null)
					{
						GainFocus(this, EventArgs.Empty);
					}
					break;
				case FrameKind.VoiceTargets:
					int[] targets = new int[(int)frame.Read(typeof(int))];
					for(int i = 0; i < targets.Length; i++)
					{
						targets[i] = (int)frame.Read(typeof(int));
					}
					transmitTargets = targets;
					break;
				case FrameKind.VoiceLeft:
					if(!joined)
					{
						return;
					}
					joined = false;
					if(PlayerDeleted != null)
					{
						PlayerDeleted(this, new VoicePlayerDeletedEventArgs(client.LocalPlayerID));
					}
					break;
				case FrameKind.VoiceLost:
					Lost();
					return;
			}
			Update();
		}

		/// <summary>
		/// Loses the session, on the DirectPlay client's events thread.
		/// </summary>
		internal void Lost()
		{
			if(disposed || !joined)
			{
				return;
			}
			joined = false;
			Update();
			if(SessionLost != null)
			{
				SessionLost(this, new SessionLostEventArgs());
			}
		}

		/// <summary>
		/// Starts or stops the capture device: recording is due while the client is in the session, has transmit
		/// targets and is not muted. It begins at the device's first buffer, and RecordStopped is raised only while
		/// the client is in the session.
		/// </summary>
		private void Update()
		{
			bool record = joined && !disposed && transmitTargets.Length > 0 && (clientConfig.Flags & ClientConfigFlags.RecordMute) == 0;
			if(record == (capture != null))
			{
				return;
			}
			if(record)
			{
				int period = clientConfig.NotifyPeriod > 0 ? clientConfig.NotifyPeriod : CapturePeriod;
				capture = new Timer(delegate { client.Post(new Action(Captured)); }, null, period, period);
				return;
			}
			capture.Dispose();
			capture = null;
			if(recording)
			{
				recording = false;
				if(joined && RecordStopped != null)
				{
					RecordStopped(this, new RecordStoppedEventArgs());
				}
			}
		}

		/// <summary>
		/// Handles a buffer of the capture device: recording begins at the first, and each raises InputLevel with
		/// the recording volume when NotifyPeriod is set.
		/// </summary>
		private void Captured()
		{
			if(capture == null || disposed)
			{
				return;
			}
			if(!recording)
			{
				recording = true;
				if(RecordStarted != null)
				{
					RecordStarted(this, new RecordStartedEventArgs());
				}
			}
			if(clientConfig.NotifyPeriod > 0 && InputLevel != null)
			{
				InputLevel(this, new InputLevelEventArgs(clientConfig.RecordVolume));
			}
		}
	}
}
