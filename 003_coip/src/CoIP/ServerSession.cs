using System;
using System.Collections;
using System.Windows.Forms;

using Microsoft.DirectX.DirectPlay;
using Voice = Microsoft.DirectX.DirectPlay.Voice;

namespace CoIP
{
	/// <summary>
	/// CoIP Server Session
	/// </summary>
	public class ServerSession : IDisposable
	{
		/// <summary>
		/// Session Name
		/// </summary>
		string		m_SessionName = string.Empty;

		/// <summary>
		/// Connect Port
		/// </summary>
		int			m_Port = 2502;

		/// <summary>
		/// Join Password
		/// </summary>
		string		m_Password = string.Empty;

		/// <summary>
		/// Max. Player No.
		/// </summary>
		int			m_MaxPlayer = 0;

		/// <summary>
		/// Get Local Player ID
		/// </summary>
		int			m_LocalPlayerID = 0;

		/// <summary>
		/// Voice Compresion Type
		/// </summary>
		Guid	m_VoiceCompression = Voice.CompressionGuid.Default;

		/// <summary>
		/// Voice Session Type
		/// </summary>
		Voice.SessionType	m_SessionType = Voice.SessionType.Mixing;

		/// <summary>
		/// Voice Buffer Aggressiveness
		/// </summary>
		int		m_BufferAggressiveness = 0;

		/// <summary>
		/// Voice Buffer Quality
		/// </summary>
		int		m_BufferQuality = 0;

		/// <summary>
		/// Session Created Event Handle
		/// </summary>
		public event Session_CreatedEventHandler Session_Created = null;

		/// <summary>
		/// Session Player Joined Event Handle
		/// </summary>
		public event Player_CreatedEventHandler Player_Created = null;

		/// <summary>
		/// Session Player Left Event Handle
		/// </summary>
		public event Player_DestroyedEventHandler Player_Destroyed = null;

		/// <summary>
		/// Session Message Received Event Handle
		/// </summary>
		public event Message_ReceivedEventHandler Message_Received = null;

		/// <summary>
		/// Session Terminated Event Handle
		/// </summary>
		public event Session_TerminatedEventHandler Session_Terminated = null;

		/// <summary>
		/// Voice Player Created Event Handle
		/// </summary>
		public event Voice_PlayerCreatedEventHandler Voice_PlayerCreated = null;

		/// <summary>
		/// Voice Player Deleted Event Handle
		/// </summary>
		public event Voice_PlayerDeletedEventHandler Voice_PlayerDeleted = null;

		/// <summary>
		/// Voice Session Lost Event Handle
		/// </summary>
		public event Voice_SessionLostEventHandler Voice_SessionLost = null;

		/// <summary>
		/// Invoking Form
		/// </summary>
		Form		ManagerView = null;

		/// <summary>
		/// Session
		/// </summary>
		Server		Session = null;

		/// <summary>
		/// Voice Seession
		/// </summary>
		Voice.Server	VoiceSession = null;

		/// <summary>
		/// Session collection
		/// </summary>
		ArrayList	SessionPlayers = null;

		/// <summary>
		/// Initailize CoIP Server
		/// </summary>
		public ServerSession( Form form )
		{
			ManagerView = form;
		}

		/// <summary>
		/// Builds a throwaway Peer only so that a Voice.Server can be constructed to list the
		/// installed codecs. Nothing is hosted, and both objects are disposed, voice first, before
		/// the list is returned.
		/// </summary>
		public static Voice.CompressionInformation[] GetCompressionInformations()
		{
			Peer									objSession = new Peer();
			Voice.Server							objVoiceSession = new Voice.Server( objSession );
			Voice.CompressionInformation[]			retValue = null;

			retValue = objVoiceSession.CompressionTypes;

			objVoiceSession.Dispose();
			objSession.Dispose();

			return ( retValue );
		}
		/// <summary>
		/// Start Session
		/// </summary>
		public void Start()
		{
			//destroy old if any.
			if ( Session != null )
			{
				// Tears down both the voice and the network session. Disposing the old Session
				// raises Session_Disposing, which clears the player list and posts
				// Session_Terminated to the form.
				Dispose();
			}

			// Must exist before Host, because the player handlers lock on its SyncRoot and the
			// host's own player arrives while hosting starts.
			SessionPlayers = new ArrayList();

			//set session parameter
			Address	objAddress = new Address();
			objAddress.ServiceProvider = Address.ServiceProviderTcpIp;
			objAddress.AddComponent( Address.KeyPort, this.Port );

			//set session description
			ApplicationDescription SessionDescription = new ApplicationDescription();
			SessionDescription.GuidApplication = ApplicationGuid.ID;
			SessionDescription.MaxPlayers = this.MaxPlayer;
			SessionDescription.SessionName = this.SessionName;
			SessionDescription.Flags = SessionFlags.ClientServer | SessionFlags.NoDpnServer | SessionFlags.FastSigned;
			// An empty or null password hosts an open session; only a non-empty one sets
			// RequirePassword.
			if ( this.Password != null && this.Password != string.Empty )
			{
				SessionDescription.Flags |= SessionFlags.RequirePassword;
				SessionDescription.Password = this.Password;
			}

			//set server target
			PlayerInformation ServerInformation = new PlayerInformation();
			ServerInformation.Name = this.SessionName;

			//create session
			Session = new Server( InitializeFlags.HintLanSession );
			// Handlers are attached before Host so that the notice for the server's own player,
			// which sets LocalPlayerID, is not missed.
			Session.PlayerCreated += new PlayerCreatedEventHandler( Session_PlayerCreated );
			Session.PlayerDestroyed += new PlayerDestroyedEventHandler( Session_PlayerDestroyed );
			Session.Receive += new ReceiveEventHandler( Session_Receive );
			Session.Disposing += new EventHandler( Session_Disposing );

			//set the info of server target
			Session.SetServerInformation( ServerInformation, SyncFlags.ServerInformation );

			//start session
			try
			{
				// On failure the Session is disposed and set back to null, so a later Start begins
				// clean.
				Session.Host( SessionDescription, objAddress, string.Empty, HostFlags.OkToQueryForAddressing );
			}
			catch ( Exception ex )
			{
				Session.Dispose();
				Session = null;
				throw ex;
			}

			//set voice description
			Voice.SessionDescription objDescription = new Voice.SessionDescription();
			objDescription.GuidCompressionType = VoiceCompression;
			objDescription.SessionType = SessionType;
			// Buffer settings are passed only for mixing sessions; a forwarding server always gets
			// the library defaults. The 0–100 ints are cast straight to the enums.
			if ( SessionType == Voice.SessionType.Mixing )
			{
				objDescription.BufferAggressiveness = (Voice.BufferAggressiveness)BufferAggressiveness;
				objDescription.BufferQuality = (Voice.BufferQuality)BufferQuality;
			}
			else
			{
				objDescription.BufferAggressiveness = Voice.BufferAggressiveness.Default;
				objDescription.BufferQuality = Voice.BufferQuality.Default;
			}
			// ServerControlTarget lets this server decide whom each client transmits to, which
			// ActivateVoice and DeactivateVoice rely on.
			objDescription.Flags = Voice.SessionFlags.NoHostMigration | Voice.SessionFlags.ServerControlTarget;

			//host voice session
			VoiceSession = new Voice.Server( Session );
			VoiceSession.PlayerCreated += new Voice.VoicePlayerCreatedEventHandler( VoiceSession_PlayerCreated );
			VoiceSession.PlayerDeleted += new Voice.VoicePlayerDeletedEventHandler( VoiceSession_PlayerDeleted );
			VoiceSession.SessionLost += new Voice.SessionLostEventHandler( VoiceSession_SessionLost );

			//start voice session
			try
			{
				VoiceSession.StartSession( objDescription );
			}
			catch ( Exception ex )
			{
				// Voice is disposed before the Session it was built on.
				VoiceSession.Dispose();
				Session.Dispose();
				VoiceSession = null;
				Session = null;
				throw ex;
			}
			// The handlers in this class run on DirectPlay threads. BeginInvoke posts each event
			// to the form's thread without waiting.
			ManagerView.BeginInvoke( Session_Created );
			// Sent without NoLoopback, so the host also receives it through Session_Receive and
			// shows it in its own chat.
			SendTo( string.Format( "[{0}] started. <{1}>", this.SessionName, DateTime.Now.ToString("s") ) );
		}

        
		/// <summary>
		/// Close Session
		/// </summary>
		public void Close()
		{
			Dispose();
		}

		/// <summary>
		/// Activate Local Host
		/// </summary>
		public void ActivateVoice( int playerID )
		{
			PlayerDescription targetInfo = null;
			// Target ID 0 is DirectPlay's all-players group, so an activated player is heard by
			// everyone. DeactivateVoice passes null to clear the targets.
			VoiceSession.SetTransmitTargets( playerID, new int[]{0} );
			lock( SessionPlayers.SyncRoot )
			{
				for( int i = 0; i < SessionPlayers.Count; i++ )
				{
					targetInfo = (PlayerDescription)SessionPlayers[i];
					if ( targetInfo.ID == playerID )
					{
						targetInfo.IsVoice = true;
						// GetPlayers takes the same SyncRoot again. Monitor locks are reentrant,
						// so the nesting does not deadlock. The whole list is rebroadcast so
						// clients see the changed voice state.
						MessageEnvelope msg = new MessageEnvelope(EnvelopeType.PlayerList, GetPlayers());
						SendTo(msg);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Activate Local Host
		/// </summary>
		public void DeactivateVoice( int playerID )
		{
			PlayerDescription targetInfo = null;
			VoiceSession.SetTransmitTargets( playerID, null );
			lock( SessionPlayers.SyncRoot )
			{
				for( int i = 0; i < SessionPlayers.Count; i++ )
				{
					targetInfo = (PlayerDescription)SessionPlayers[i];
					if ( targetInfo.ID == playerID )
					{
						targetInfo.IsVoice = false;
						MessageEnvelope msg = new MessageEnvelope(EnvelopeType.PlayerList, GetPlayers());
						SendTo(msg);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Send Local Message
		/// </summary>
		public void SendTo( string message )
		{
			SendTo( GetLocalPlayer(), message ,false);
		}

		/// <summary>
		/// Send Message
		/// </summary>
		public void SendTo( PlayerDescription playerInfo, string message, bool relay )
		{
			// Empty messages are dropped.
			if ( message.Length < 1 )
			{
				return;
			}

			UnicodeMessage msg = new UnicodeMessage( message, playerInfo );
			MessageEnvelope send = new MessageEnvelope( EnvelopeType.Text, msg );

			// Send failures are swallowed, so chat sends never throw back to the UI.
			try
			{
				// Local messages loop back so the host sees its own text. Relayed client messages
				// use NoLoopback so the host does not receive them again and relay them in a loop.
				// The original sender does get its text back from the relay.
				if ( !relay )
				{
					Session.SendTo( 0, send.GetPacket(), 0, SendFlags.Guaranteed | SendFlags.Coalesce );
				}
				else
				{
					Session.SendTo( 0, send.GetPacket(), 0, SendFlags.NoLoopback | SendFlags.Guaranteed | SendFlags.Coalesce );
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Send Message
		/// </summary>
		public void SendTo( MessageEnvelope Envelope )
		{
			// Control envelopes skip loopback. Unlike text sends, exceptions here reach the
			// caller.
			Session.SendTo( 0, Envelope.GetPacket(), 0, SendFlags.NoLoopback | SendFlags.Guaranteed | SendFlags.Coalesce );
		}

		/// <summary>
		/// Destroy Other Player
		/// </summary>
		/// <param name="playerID">Target Player ID</param>
		public void DestroyPlayer( int playerID )
		{
			// The host's own player is never destroyed through this method.
			if ( GetLocalPlayer().ID != playerID )
			{
				Session.DestroyClient( playerID, null );
			}
		}

		/// <summary>
		/// Get Local Player Information
		/// </summary>
		/// <returns></returns>
		public PlayerDescription GetLocalPlayer()
		{
			PlayerDescription[]	Players = this.GetPlayers();

			for( int i=0; i<Players.Length; i++ )
			{
				// Local and Host together mark the server's own player. Null is returned until
				// that player has been added.
				if ( Players[i].Local && Players[i].Host )
				{
					return ( Players[i] );
				}
			}

			return ( null );
		}

		/// <summary>
		/// Get Player List
		/// </summary>
		public PlayerDescription[] GetPlayers()
		{
			ArrayList temp = null;
			// Copies the list under the lock, so callers can iterate the snapshot while DirectPlay
			// threads add or remove players.
			lock( SessionPlayers.SyncRoot )
			{
				temp = new ArrayList( SessionPlayers );
			}
			return ( (PlayerDescription[])temp.ToArray( typeof(PlayerDescription) ) );
		}

		/// <summary>
		/// Session Name
		/// </summary>
		public string SessionName
		{
			get
			{
				return ( m_SessionName );
			}
			set
			{
				if ( value != null )
				{
					// Stored trimmed. The trimmed name is what the host player name and the log
					// path placeholder use.
					m_SessionName = value.Trim();
				}
				else
				{
					throw ( new ArgumentNullException() );
				}
			}
		}

		/// <summary>
		/// Connect Port
		/// </summary>
		public int Port
		{
			get
			{
				return ( m_Port );
			}
			set
			{
				// The valid TCP/IP port range 1–65535, the same limits as the form's port control.
				if ( value > 0 && value < 65536 )
				{
					m_Port = value;
				}
				else
				{
					throw ( new ArgumentOutOfRangeException() );
				}
			}
		}

		/// <summary>
		/// Join Password
		/// </summary>
		public string Password
		{
			get
			{
				return ( m_Password );
			}
			set
			{
				m_Password = value;
			}
		}

		/// <summary>
		/// Max. Player No.
		/// </summary>
		public int MaxPlayer
		{
			get
			{
				return ( m_MaxPlayer );
			}
			set
			{
				// 0 is rejected here. The field's initial 0 therefore stays when the form skips
				// the setter for a limit of 0, which its tooltip describes as unlimited.
				if ( value > 0 )
				{
					m_MaxPlayer = value;
				}
				else
				{
					throw ( new ArgumentOutOfRangeException() );
				}
			}
		}

		/// <summary>
		/// Local Player ID
		/// </summary>
		public int LocalPlayerID
		{
			get
			{
				int	retValue = 0;
				// Written from the DirectPlay thread in Session_PlayerCreated and read on the UI
				// thread, hence the lock.
				lock ( this )
				{
					retValue = m_LocalPlayerID;
				}
				return ( retValue );
			}
			set
			{
				lock ( this )
				{
					m_LocalPlayerID = value;
				}
			}
		}

		/// <summary>
		/// Voice Compresion Type
		/// </summary>
		public Guid VoiceCompression
		{
			get
			{
				return ( m_VoiceCompression );
			}
			set
			{
				m_VoiceCompression = value;
			}
		}

		/// <summary>
		/// Voice Session Type
		/// </summary>
		public Voice.SessionType SessionType
		{
			get
			{
				return ( m_SessionType );
			}
			set
			{
				m_SessionType = value;
			}
		}

		/// <summary>
		/// Voice Buffer Aggressiveness
		/// </summary>
		public int BufferAggressiveness
		{
			get
			{
				return ( m_BufferAggressiveness );
			}
			set
			{
				// 0–100, the same as a NumericUpDown's default range. The value is cast to
				// Voice.BufferAggressiveness in Start.
				if ( (value < 0) || (value > 100) )
				{
					throw ( new ArgumentOutOfRangeException() );
				}
				m_BufferAggressiveness = value;
			}
		}

		/// <summary>
		/// Voice Buffer Quality
		/// </summary>
		public int BufferQuality
		{
			get
			{
				return ( m_BufferQuality );
			}
			set
			{
				if ( (value < 0) || (value > 100) )
				{
					throw ( new ArgumentOutOfRangeException() );
				}
				m_BufferQuality = value;
			}
		}

		/// <summary>
		/// Session Player Joined
		/// </summary>
		void Session_PlayerCreated( object sender, PlayerCreatedEventArgs e )
		{
			// A non-null player context is taken as the server's own player (see
			// SetPlayerDescription), whose ID becomes LocalPlayerID.
			PlayerDescription	PlayerDescription = SetPlayerDescription( e.Message.PlayerID, e.Message.PlayerContext );
			if ( PlayerDescription.Host )
			{
				this.LocalPlayerID = PlayerDescription.ID;
			}

			lock( SessionPlayers.SyncRoot )
			{
				// Added before the UI event and the broadcast, so GetPlayers already includes the
				// new player.
				SessionPlayers.Add( PlayerDescription );
			}
			ManagerView.BeginInvoke( Player_Created, new object[]{PlayerDescription} );
			MessageEnvelope msg = new MessageEnvelope(EnvelopeType.PlayerCreated, PlayerDescription);
			this.SendTo(msg);
		}

		/// <summary>
		/// Session Player Left
		/// </summary>
		void Session_PlayerDestroyed( object sender, PlayerDestroyedEventArgs e )
		{
			// The description is rebuilt from the event data because the list entry is matched by
			// ID only.
			PlayerDescription	PlayerDescription = SetPlayerDescription( e.Message.PlayerID, e.Message.PlayerContext );

			lock( SessionPlayers.SyncRoot )
			{
				for( int i = 0; i < SessionPlayers.Count; i++ )
				{
					if ( ((PlayerDescription)SessionPlayers[i]).ID == PlayerDescription.ID )
					{
						SessionPlayers.RemoveAt( i );
						break;
					}
				}
			}
			ManagerView.BeginInvoke( Player_Destroyed, new object[]{PlayerDescription} );
			// No PlayerDeleted broadcast goes out for the host's own player, which leaves when the
			// session ends. Any send failure is ignored.
			if ( !PlayerDescription.Host )
			{
				try
				{
					MessageEnvelope msg = new MessageEnvelope(EnvelopeType.PlayerDeleted, PlayerDescription);
					this.SendTo(msg);
				}
				catch
				{}
			}
		}

		/// <summary>
		/// Session Message Received
		/// </summary>
		void Session_Receive( object sender, ReceiveEventArgs e  )
		{
			// The sender's context is looked up from the session because the receive event carries
			// only the ID.
			PlayerDescription	PlayerDescription = SetPlayerDescription( e.Message.SenderID );
			MessageEnvelope		msg = new MessageEnvelope( e.Message.ReceiveData );
			// Only text envelopes are handled; other envelope types from clients are ignored.
			if ( msg.DataType == EnvelopeType.Text )
			{
				UnicodeMessage	unicodeMessage = (UnicodeMessage)msg.Data;
				ManagerView.BeginInvoke( Message_Received, new object[]{PlayerDescription, unicodeMessage.Message} );
				// Only client messages are relayed; the host's own looped-back text is not sent
				// out a second time.
				if ( !PlayerDescription.Host )
				{
		            this.SendTo( PlayerDescription, unicodeMessage.Message, true );
				}
			}
		}

		/// <summary>
		/// Session Terminated
		/// </summary>
		void Session_Disposing( object sender, EventArgs e )
		{
			lock( SessionPlayers.SyncRoot )
			{
				SessionPlayers.Clear();
			}
			ManagerView.BeginInvoke( Session_Terminated );
		}

		/// <summary>
		/// Voice Player Created
		/// </summary>
		void VoiceSession_PlayerCreated( object sender, Voice.VoicePlayerCreatedEventArgs e )
		{
			PlayerDescription	PlayerDescription = SetPlayerDescription( e.Message.PlayerID, e.Message.PlayerContext );

			ManagerView.BeginInvoke( Voice_PlayerCreated , new object[]{PlayerDescription} );
			if ( !PlayerDescription.Host )
			{
				// The joining client gets the full player list, addressed to its ID only. Other
				// players already learned of it from the PlayerCreated broadcast.
				MessageEnvelope msg = new MessageEnvelope(EnvelopeType.PlayerList, GetPlayers());
				Session.SendTo( PlayerDescription.ID, msg.GetPacket(), 0, SendFlags.NoLoopback | SendFlags.Guaranteed | SendFlags.Coalesce );
			}
			SendTo( string.Format( "[{0}] has joined." , PlayerDescription.Name ) );
		}

		/// <summary>
		/// Voice Player Deleted
		/// </summary>
		void VoiceSession_PlayerDeleted( object sender, Voice.VoicePlayerDeletedEventArgs e )
		{
			PlayerDescription	PlayerDescription = SetPlayerDescription( e.Message.PlayerID, e.Message.PlayerContext );

			ManagerView.BeginInvoke( Voice_PlayerDeleted , new object[]{PlayerDescription} );
			SendTo( string.Format( "[{0}] has left.", PlayerDescription.Name ) );
		}

		/// <summary>
		/// Voice Session Lost
		/// </summary>
		void VoiceSession_SessionLost( object sender, Voice.SessionLostEventArgs e )
		{
			ManagerView.BeginInvoke( Voice_SessionLost );
		}

		/// <summary>
		/// Close Session
		/// </summary>
		public void Dispose()
		{
			if ( VoiceSession != null )
			{
				try
				{
					// StopSession can fail once the session is already lost. The error is ignored
					// so both objects are still disposed, voice before the Session it depends on.
					VoiceSession.StopSession( Voice.StopSessionFlags.NoHostMigrate );
				}
				catch
				{}
				VoiceSession.Dispose();
			}
			if ( Session != null )
			{
				Session.Dispose();
			}
			// Clearing both makes a second Dispose or Close do nothing and lets Start see that no
			// session is active.
			VoiceSession = null;
			Session = null;
		}

		/// <summary>
		/// Set Player Information for event's parameter used.
		/// </summary>
		PlayerDescription SetPlayerDescription( int playerID )
		{
			return ( SetPlayerDescription( playerID, this.Session.GetPlayerContext( playerID ) ) );
		}

		/// <summary>
		/// Set Player Information for event's parameter used.
		/// </summary>
		PlayerDescription SetPlayerDescription( int playerID, object context )
		{
			// No context means a client, described from its client information. Otherwise the
			// host's player is built from the session name rather than queried.
			if ( context == null )
			{
				return ( new PlayerDescription( playerID, this.Session.GetClientInformation( playerID ) ) );
			}
			else
			{
				return ( new PlayerDescription( playerID, this.SessionName, true, true ) );
			}
		}
	}

	/// <summary>
	/// Message Received Event Handle
	/// </summary>
	/// <param name="senderInfo">Sender's <see cref="Player"/></param>
	/// <param name="message">Message received in string.</param>
	public delegate void Message_ReceivedEventHandler( PlayerDescription senderInfo, string message );

	/// <summary>
	/// Player Created Event Handle
	/// </summary>
	/// <param name="playerInfo"></param>
	public delegate void Player_CreatedEventHandler( PlayerDescription playerInfo );

	/// <summary>
	/// Player Destroyed Event Handle
	/// </summary>
	/// <param name="playerInfo"></param>
	public delegate void Player_DestroyedEventHandler( PlayerDescription playerInfo );

	/// <summary>
	/// Session Created Event Handle
	/// </summary>
	public delegate void Session_CreatedEventHandler();

	/// <summary>
	/// Session Terminated Event Handle
	/// </summary>
	public delegate void Session_TerminatedEventHandler();

	/// <summary>
	/// Session Player Join Event Handle
	/// </summary>
	public delegate void Voice_PlayerCreatedEventHandler( PlayerDescription playerInfo );

	/// <summary>
	/// Session Player Left Event Handle
	/// </summary>
	public delegate void Voice_PlayerDeletedEventHandler( PlayerDescription playerInfo );

	/// <summary>
	/// Session Lost Event Handle
	/// </summary>
	public delegate void Voice_SessionLostEventHandler();
}
