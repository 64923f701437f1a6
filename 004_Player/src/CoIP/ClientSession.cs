/*
 * Wraps a DirectPlay client and its DirectPlay Voice client into one session object for a Windows
 * Forms front end. Join closes any current session, checks the audio setup, runs a connect dialog
 * on a new network client, then attaches voice with a fixed configuration; Close and Dispose undo
 * this. Network and voice callbacks keep a locked list of player descriptions and re-raise each
 * event on the owning form's thread through BeginInvoke. Chat text goes out through Send wrapped
 * in an envelope, and incoming envelopes are split by type into chat, player-list, created and
 * deleted events. The voice properties read and rewrite the voice client's config, so they need a
 * successful Join first.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.DirectX.DirectPlay;
using Microsoft.DirectX.DirectPlay.Voice;
using Microsoft.DirectX.DirectSound;


namespace CoIP
{
	public class ClientSession : IDisposable
	{
		// セッションのイベント
		public event Connect_CompleteEventHandler Connect_Complete;
		public event Message_ReceivedEventHandler Message_Received;
		public event Session_TerminatedEventHandler Session_Terminated;
		public event Voice_PlayerCreatedEventHandler Voice_PlayerCreated;
		public event Voice_PlayerDeletedEventHandler Voice_PlayerDeleted;
		public event Voice_PlayerStartedEventHandler Voice_PlayerStarted;
		public event Voice_PlayerStoppedEventHandler Voice_PlayerStopped;
		public event Voice_RecordStartedEventHandler Voice_RecordStarted;
		public event Voice_RecordStoppedEventHandler Voice_RecordStopped;
		public event Voice_GainFocusEventHandler Voice_GainFocus;
		public event Voice_LostFocusEventHandler Voice_LostFocus;
		public event Voice_InputLevelEventHandler Voice_InputLevel;
		public event Voice_SessionLostEventHandler Voice_SessionLost;


		// ローカル変数
		private Form				ClientForm			= null;
		/// <summary>
		/// Network client; a non-null value is what IsConnected and Join treat as an open session.
		/// </summary>
		private Microsoft.DirectX.DirectPlay.Client
									Session				= null;
		private Microsoft.DirectX.DirectPlay.Voice.Client
									VoiceSession		= null;
		/// <summary>
		/// Player descriptions shared by DirectPlay callback threads and calls from the form, so
		/// every access locks SyncRoot. It is created in Join and is null before the first Join.
		/// </summary>
		private ArrayList			PlayerList			= null;
		private int					m_LocalPlayerID		= 0;
		/// <summary>
		/// Filled when a PlayerCreated envelope carries the local ID; Send stamps outgoing chat
		/// with it, so it stays empty until then.
		/// </summary>
		private string				LocalPlayerName		= string.Empty;


		/// <summary>
		/// ClientSessionクラスのインスタンスを初期化します
		/// </summary>
		/// <param name="form">呼び出し元Form</param>
		public ClientSession(Form form)
		{
			ClientForm = form;
		}


		/// <summary>
		/// サーバに接続します
		/// </summary>
		/// <returns>成功時:true, 失敗時:false</returns>
		public bool Join()
		{
			// An existing session is closed with a confirmation; if the user cancels, Session is
			// still set and Join gives up with false.
			if(Session != null)
				Close();
			if(Session != null)
				return false;

			PlayerList = new ArrayList();
			Session = new Microsoft.DirectX.DirectPlay.Client(InitializeFlags.None);
			// Handlers are attached before the connect dialog runs, since connection results and
			// incoming data arrive through them.
			Session.ConnectComplete += new ConnectCompleteEventHandler(Session_ConnectComplete);
			Session.Receive += new ReceiveEventHandler(Session_Received);
			Session.SessionTerminated += new SessionTerminatedEventHandler(Session_SessionTerminated);

			// A failed or cancelled audio check drops the network client before the connect dialog
			// is shown.
			if(!DeviceTest())
			{
				Session.Dispose();
				Session = null;
				MessageBox.Show(
					"オーディオ セットアップ ウィザードを完了させてください",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}

			View.Connect connect = new View.Connect(Session);
			// Cancelling the dialog discards the client, leaving the object as it was before Join.
			if(DialogResult.Cancel == connect.ShowDialog())
			{
				Session.Dispose();
				Session = null;
				return false;
			}

			// Voice starts with automatic record gain on (see IsAutoGain), the default voice
			// capture and playback devices, and the form as the owner window.
			ClientConfig cfg = new ClientConfig();
			cfg.Flags = ClientConfigFlags.AutoRecordVolume;
			cfg.BufferAggressiveness = BufferAggressiveness.Default;
			cfg.BufferQuality = BufferQuality.Default;
			cfg.NotifyPeriod = 250;
			cfg.PlaybackVolume = 0;
			cfg.RecordVolume = 1;
			cfg.Threshold = Threshold.Unused;
			SoundDeviceConfig dev = new SoundDeviceConfig();
			dev.Flags = SoundConfigFlags.SetConversionQuality;
			dev.GuidCaptureDevice = DSoundHelper.DefaultVoiceCaptureDevice;
			dev.GuidPlaybackDevice = DSoundHelper.DefaultVoicePlaybackDevice;
			dev.Window = ClientForm;

			VoiceSession = new Microsoft.DirectX.DirectPlay.Voice.Client(Session);
			VoiceSession.PlayerCreated += new VoicePlayerCreatedEventHandler(VoiceSession_PlayerCreated);
			VoiceSession.PlayerDeleted += new VoicePlayerDeletedEventHandler(VoiceSession_PlayerDeleted);
			VoiceSession.PlayerStarted += new PlayerStartedEventHandler(VoiceSession_PlayerStarted);
			VoiceSession.PlayerStopped += new PlayerStoppedEventHandler(VoiceSession_PlayerStopped);
			VoiceSession.RecordStarted += new RecordStartedEventHandler(VoiceSession_RecordStarted);
			VoiceSession.RecordStopped += new RecordStoppedEventHandler(VoiceSession_RecordStopped);
			VoiceSession.GainFocus += new EventHandler(VoiceSession_GainFocus);
			VoiceSession.LostFocus += new EventHandler(VoiceSession_LostFocus);
			VoiceSession.InputLevel += new InputLevelEventHandler(VoiceSession_InputLevel);
			VoiceSession.SessionLost += new SessionLostEventHandler(VoiceSession_SessionLost);
			try
			{
				// Sync makes Connect return only after the voice connection finishes, so a failure
				// arrives here as one of the exceptions below. Each handler disposes the voice
				// client, then Dispose releases the network client, and the user sees a message;
				// other exception types propagate to the caller.
				VoiceSession.Connect(dev, cfg, VoiceFlags.Sync);
			}
			catch(RunSetupException)
			{
				VoiceSession.Dispose();
				VoiceSession = null;
				Dispose();
				MessageBox.Show(
					"オーディオ セットアップ ウィザードを実行してください",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch(CompressionNotSupportedException)
			{
				VoiceSession.Dispose();
				VoiceSession = null;
				Dispose();
				MessageBox.Show(
					"必要な音声コーデックがインストールされていません",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch(Microsoft.DirectX.DirectPlay.Voice.InvalidDeviceException)
			{
				VoiceSession.Dispose();
				VoiceSession = null;
				Dispose();
				MessageBox.Show(
					"サウンドデバイスが無効です",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch(SoundInitializeFailureException)
			{
				VoiceSession.Dispose();
				VoiceSession = null;
				Dispose();
				MessageBox.Show(
					"サウンドデバイスを初期化できませんでした",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			catch(Microsoft.DirectX.DirectPlay.Voice.IncompatibleVersionException)
			{
				VoiceSession.Dispose();
				VoiceSession = null;
				Dispose();
				MessageBox.Show(
					"バージョンが違うため互換性がありません",
					ClientForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}

			return true;
		}


		/// <summary>
		/// 現在のセッションを終了して、リソースを開放します
		/// </summary>
		public void Close()
		{
			Close(false);
		}


		/// <summary>
		/// 現在のセッションを終了して、リソースを開放します
		/// </summary>
		/// <param name="silent">true: 確認ダイアログを表示しない</param>
		public void Close(bool silent)
		{
			// With no session there is nothing to close and no termination event is raised.
			if(Session == null)
				return;

			try
			{
				// When not silent the user confirms with the server's name; Cancel leaves
				// everything connected and raises nothing.
				if(!silent)
				{
					if(DialogResult.Cancel == MessageBox.Show(
							Session.GetServerInformation().Name + " セッションを終了しますか?",
							ClientForm.Text, MessageBoxButtons.OKCancel, MessageBoxIcon.Question))
					{
						return;
					}
				}
				// Any exception from the name query or disposal is swallowed, so the termination
				// step below still runs.
				Dispose();
			}
			catch{}

			// Passing nulls reuses the DirectPlay termination handler to notify the form and clear
			// both references.
			this.Session_SessionTerminated(null, null);
		}


		/// <summary>
		/// セッションにメッセージを送信します
		/// </summary>
		/// <param name="message">送信するメッセージ</param>
		public void Send(string message)
		{
			// Empty text is ignored.
			if(message.Length < 1)
				return;

			// Each chat message carries the sender's ID and the name learned from PlayerCreated.
			UnicodeMessage msg = new UnicodeMessage(message, new PlayerDescription(LocalPlayerID, LocalPlayerName, false, false));
			MessageEnvelope envmsg = new MessageEnvelope(EnvelopeType.Text, msg);
			try
			{
				// Guaranteed delivery with coalescing; any send failure, including having no
				// session, is swallowed, so the caller gets no error.
				Session.Send(envmsg.GetPacket(), 0, SendFlags.Guaranteed | SendFlags.Coalesce);
			}
			catch{}
		}


		#region クラスプロパティ

		/// <summary>
		/// サーバへの接続状態を返します
		/// </summary>
		public bool IsConnected
		{
			get
			{
				if(Session != null)
					return true;
				else
					return false;
			}
		}


		/// <summary>
		/// 自動入力ゲイン調整をの状態を取得または設定します
		/// </summary>
		public bool IsAutoGain
		{
			get
			{
				// Reads the voice client's config, so this property needs a connected voice
				// session.
				if((VoiceSession.ClientConfig.Flags & ClientConfigFlags.AutoRecordVolume) != 0)
				{
					return true;
				}
				return false;
			}
			set
			{
				if(value)
				{
					// The flag change is applied by assigning the whole config back to the voice
					// client.
					ClientConfig cfg = VoiceSession.ClientConfig;
					cfg.Flags |= ClientConfigFlags.AutoRecordVolume;
					VoiceSession.ClientConfig = cfg;
				}
				else
				{
					ClientConfig cfg = VoiceSession.ClientConfig;
					cfg.Flags &= ~ClientConfigFlags.AutoRecordVolume;
					VoiceSession.ClientConfig = cfg;
				}
			}
		}


		/// <summary>
		/// ミュートの状態を取得または設定します
		/// </summary>
		public bool IsMute
		{
			get
			{
				if((VoiceSession.ClientConfig.Flags & ClientConfigFlags.RecordMute) != 0)
				{
					return true;
				}
				return false;
			}
			set
			{
				if(value)
				{
					// Same read, change, write-back pattern as IsAutoGain, here for the RecordMute
					// flag.
					ClientConfig cfg = VoiceSession.ClientConfig;
					cfg.Flags |= ClientConfigFlags.RecordMute;
					VoiceSession.ClientConfig = cfg;
				}
				else
				{
					ClientConfig cfg = VoiceSession.ClientConfig;
					cfg.Flags &= ~ClientConfigFlags.RecordMute;
					VoiceSession.ClientConfig = cfg;
				}
			}
		}


		/// <summary>
		/// 音声送信状態を返します
		/// </summary>
		public bool IsRecorded
		{
			get
			{
				// Recording counts as active while at least one transmit target is set.
				if(VoiceSession.TransmitTargets.Length > 0)
					return true;
				return false;
			}
		}


		/// <summary>
		/// 入力ゲイン調整の有効無効状態を返します
		/// </summary>
		public bool IsRecordVolumeAvailable
		{
			get
			{
				// Unlike the other voice properties this one answers false when there is no voice
				// session instead of reading from it.
				if(VoiceSession == null)
					return false;
				if((VoiceSession.SoundDeviceConfig.Flags & SoundConfigFlags.NoRecordVolumeAvailable) != 0)
				{
					return false;
				}
				return true;
			}
		}


		/// <summary>
		/// 入力ゲイン値を取得または設定します
		/// </summary>
		public int RecordVolume
		{
			get
			{
				// The code treats the config value as hundredths of a decibel and turns it into a
				// linear percentage: -600 gives 10^(-0.3)*100 ≈ 50.1, returned as 50; 0 gives 100.
				double vol = VoiceSession.ClientConfig.RecordVolume;
				return (int)(Math.Pow(10, vol / 100 / 20) * 100);
			}
			set
			{
				// The inverse conversion: 50 gives 20*log10(0.5)*100 ≈ -602, and 100 gives 0. Zero
				// is raised to 0.001 because log10(0) is minus infinity; 0.001 maps to 20*(-5)*100
				// = -10000.
				double val = (double)value;
				if(val == 0)
					val = 0.001;
				if(val < 0 && val > 100)
					new ArgumentOutOfRangeException();
				
				ClientConfig cfg = VoiceSession.ClientConfig;
				cfg.RecordVolume = (int)(20 * Math.Log10(val/100) * 100);
				VoiceSession.ClientConfig = cfg;
			}
		}


		/// <summary>
		/// 接続中のホスト名を返します
		/// </summary>
		public string SessionName
		{
			get
			{
				// Asks DirectPlay on every read, so it needs an open session.
				return Session.GetServerInformation().Name;
			}
		}


		/// <summary>
		/// クライアントプレイヤーのユニークなIDを取得または設定します
		/// </summary>
		public int LocalPlayerID
		{
			get
			{
				return m_LocalPlayerID;
			}
			set
			{
				// Set from ConnectComplete; SetVoiceFlags compares against it to mark the local
				// entry.
				m_LocalPlayerID = value;
			}
		}

		#endregion


		/// <summary>
		/// 現在セッションに接続しているクライアントプレイヤー情報のリストを返します
		/// </summary>
		/// <returns>リモートプレイヤー情報を要素に格納する配列</returns>
		public PlayerDescription[] GetPlayerList()
		{
			ArrayList list = null;
			// Copies under the lock and converts outside it, so callers get a snapshot array; it
			// holds the list's own objects, not clones.
			lock(PlayerList.SyncRoot)
			{
				list = new ArrayList(PlayerList);
			}
			return (PlayerDescription[])(list.ToArray(typeof(PlayerDescription)));
		}


		/// <summary>
		/// プレイヤー情報を取得します
		/// </summary>
		/// <param name="playerID">情報を取得するプレイヤーのユニークID</param>
		/// <returns>プレイヤー情報を格納する構造体</returns>
		public PlayerDescription GetPlayerInformation(int playerID)
		{
			lock(PlayerList.SyncRoot)
			{
				// Linear search by ID. A clone is returned so callers cannot change the stored
				// entry, and an unknown ID yields a new default PlayerDescription rather than
				// null.
				for(int i=0; i<PlayerList.Count; i++)
				{
					PlayerDescription pl = (PlayerDescription)PlayerList[i];
					if(pl.ID == playerID)
					{
						return (PlayerDescription)pl.Clone();
					}
				}
			}
			return new PlayerDescription();
		}


		/// <summary>
		/// デバイスのテストを行います
		/// </summary>
		/// <returns>成功時:true, 失敗時:false</returns>
		public bool DeviceTest()
		{
			return DeviceTest(false);
		}


		/// <summary>
		/// デバイスのテストを行います
		/// </summary>
		/// <param name="force">
		/// true:セットアップの必要が無い場合でもデバイスのテストを行います
		/// fales:通常の動作
		/// </param>
		/// <returns>成功時:true, 失敗時:false</returns>
		public bool DeviceTest(bool force)
		{
			// QueryOnly checks whether setup has been done; a RunSetupException means it has not,
			// and the catch runs the full wizard with TestFlags.None. force throws that exception
			// itself to go straight to the wizard. User cancel or an invalid device gives false;
			// other exceptions from the wizard propagate.
			Test wizard = new Test();
			try
			{
				if(force)
					throw new RunSetupException();
				wizard.CheckAudioSetup(
					DSoundHelper.DefaultVoicePlaybackDevice,
					DSoundHelper.DefaultVoiceCaptureDevice,
					ClientForm, TestFlags.QueryOnly);
			}
			catch(RunSetupException)
			{
				try
				{
					wizard.CheckAudioSetup(
						DSoundHelper.DefaultVoicePlaybackDevice,
						DSoundHelper.DefaultVoiceCaptureDevice,
						ClientForm, TestFlags.None);
				}
				catch(Microsoft.DirectX.DirectPlay.Voice.UserCancelException)
				{
					return false;
				}
				catch(Microsoft.DirectX.DirectPlay.Voice.InvalidDeviceException)
				{
					return false;
				}
			}
			return true;
		}


		/// <summary>
		/// リソースを開放します
		/// </summary>
		public void Dispose()
		{
			// The voice client is disconnected and disposed before the network client it was built
			// on; finally disposes it even if Disconnect throws. Dispose raises no
			// Session_Terminated; Close adds that.
			if(VoiceSession != null)
			{
				try
				{
					VoiceSession.Disconnect(VoiceFlags.Sync);
				}
				finally
				{
					VoiceSession.Dispose();
				}
				VoiceSession = null;
			}

			if(Session != null)
			{
				Session.Dispose();
				Session = null;
			}
		}



#region ローカル メソッド

		/// <summary>
		/// Replaces the entry with the same ID by a clone of playerInfo; an ID with no entry leaves
		/// the list unchanged.
		/// </summary>
		private void SetPlayerList(PlayerDescription playerInfo)
		{
			lock(PlayerList.SyncRoot)
			{
				for(int i=0; i<PlayerList.Count; i++)
				{
					PlayerDescription pl = (PlayerDescription)PlayerList[i];
					if(pl.ID == playerInfo.ID)
					{
						PlayerList[i] = playerInfo.Clone();
						return;
					}
				}
			}
		}


		/// <summary>
		/// Sets IsVoice on the stored entry and returns a clone. An unknown ID gets a new entry,
		/// marked Local when it matches the local player's ID, so this is how voice players first
		/// enter the list.
		/// </summary>
		private PlayerDescription SetVoiceFlags(int playerID, bool isVoice)
		{
			lock(PlayerList.SyncRoot)
			{
				foreach(PlayerDescription pl in PlayerList)
				{
					if(pl.ID == playerID)
					{
						pl.IsVoice = isVoice;
						return (PlayerDescription)pl.Clone();
					}
				}

				PlayerDescription desc = new PlayerDescription(playerID);
				desc.IsVoice = isVoice;
				if(playerID == LocalPlayerID)
					desc.Local = true;
				PlayerList.Add(desc);
				return (PlayerDescription)desc.Clone();
			}
		}

#endregion



#region Session

		private void Session_ConnectComplete(object sender, ConnectCompleteEventArgs e)
		{
			// A failed connect raises nothing. On success the local ID is stored, and the form
			// gets a description named with the ID as text, as the real name is only learned later
			// from a PlayerCreated envelope.
			if(e.Message.ResultCode != ResultCode.Success)
				return;

			LocalPlayerID = e.Message.LocalPlayerId;
			PlayerDescription desc = new PlayerDescription(LocalPlayerID, this.LocalPlayerID.ToString(), false, true);
			// BeginInvoke queues the event onto the form's thread so subscribers run there; it
			// returns at once, so these callbacks never wait for the UI.
			ClientForm.BeginInvoke(Connect_Complete, new Object[] { desc });
		}


		private void Session_Received(object sender, ReceiveEventArgs e)
		{
			// Incoming bytes are decoded into an envelope and dispatched by type; types not listed
			// are ignored.
			MessageEnvelope msg = new MessageEnvelope(e.Message.ReceiveData);

			switch(msg.DataType)
			{
			case EnvelopeType.Text:
				UnicodeMessage uni = (UnicodeMessage)msg.Data;
				ClientForm.BeginInvoke(Message_Received, new Object[] { uni.Player, uni.Message });
				break;

			case EnvelopeType.PlayerList:
				PlayerDescription[] playerList = (PlayerDescription[])msg.Data;
				foreach(PlayerDescription player in playerList)
				{
					// Host entries in a player list are skipped; each other player is reported to
					// the form as created, one by one.
					if(player.Host)
						continue;
					ClientForm.BeginInvoke(Voice_PlayerCreated, new Object[] { player });
				}
				break;

			case EnvelopeType.PlayerCreated:
				PlayerDescription desc = (PlayerDescription)msg.Data;
				// The local player's own creation supplies the name that Send stamps on chat.
				if(	desc.ID == LocalPlayerID )
				{
					LocalPlayerName = desc.Name;
				}
				ClientForm.BeginInvoke(Voice_PlayerCreated, new Object[] { desc });
				break;
				
			case EnvelopeType.PlayerDeleted:
				ClientForm.BeginInvoke(Voice_PlayerDeleted, new Object[] { msg.Data });
				break;
			}
		}


		private void Session_SessionTerminated(object sender, SessionTerminatedEventArgs e)
		{
			// Reached both from DirectPlay and from Close. Clearing both references makes
			// IsConnected false and lets a later Join start anew.
			ClientForm.BeginInvoke(Session_Terminated);
			if(VoiceSession != null)
				VoiceSession.Dispose();
			VoiceSession = null;
			Session = null;
		}

#endregion



#region VoiceSession

		private void VoiceSession_PlayerCreated(object sender, VoicePlayerCreatedEventArgs e)
		{
			// A null player context marks an ordinary voice player, added or flagged through
			// SetVoiceFlags; otherwise the existing entry is replaced by one named after the
			// server.
			if(null == e.Message.PlayerContext)
			{
				SetVoiceFlags(e.Message.PlayerID, true);
			}
			else
			{
				SetPlayerList(new PlayerDescription(e.Message.PlayerID, Session.GetServerInformation().Name, true, false));
			}

			// The form receives a clone looked up after the list update.
			ClientForm.BeginInvoke(Voice_PlayerCreated, new Object[] { GetPlayerInformation(e.Message.PlayerID) });
		}


		private void VoiceSession_PlayerDeleted(object sender, VoicePlayerDeletedEventArgs e)
		{
			// The form is told before the entry is removed, while the lookup still finds it.
			// GetPlayerInformation takes SyncRoot again inside this lock, which a Monitor allows
			// on the same thread.
			ClientForm.BeginInvoke(Voice_PlayerDeleted, new Object[] { GetPlayerInformation(e.Message.PlayerID) });
			lock(PlayerList.SyncRoot)
			{
				PlayerList.Remove(GetPlayerInformation(e.Message.PlayerID));
			}
		}


		private void VoiceSession_PlayerStarted(object sender, PlayerStartedEventArgs e)
		{
			// The source player ID identifies who began speaking; an ID with no entry reaches the
			// form as a default description.
			ClientForm.BeginInvoke(Voice_PlayerStarted, new Object[] { GetPlayerInformation(e.Message.SourcePlayerID) });
		}


		private void VoiceSession_PlayerStopped(object sender, PlayerStoppedEventArgs e)
		{
			ClientForm.BeginInvoke(Voice_PlayerStopped, new Object[] { GetPlayerInformation(e.Message.SourcePlayerID) });
		}


		private void VoiceSession_RecordStarted(object sender, RecordStartedEventArgs e)
		{
			ClientForm.BeginInvoke(Voice_RecordStarted);
		}


		private void VoiceSession_RecordStopped(object sender, RecordStoppedEventArgs e)
		{
			ClientForm.BeginInvoke(Voice_RecordStopped);
		}


		private void VoiceSession_GainFocus(object sender, EventArgs e)
		{
			ClientForm.BeginInvoke(Voice_GainFocus);
		}


		private void VoiceSession_LostFocus(object sender, EventArgs e)
		{
			ClientForm.BeginInvoke(Voice_LostFocus);
		}


		private void VoiceSession_InputLevel(object sender, InputLevelEventArgs e)
		{
			double vol = e.Message.RecordVolume;
			// Same conversion as the RecordVolume getter: -2000 hundredths of a decibel gives
			// 10^(-1)*100 = 10.
			int value = (int)(Math.Pow(10, vol / 100 / 20) * 100);

			ClientForm.BeginInvoke(Voice_InputLevel, new Object[] { value });
		}


		private void VoiceSession_SessionLost(object sender, SessionLostEventArgs e)
		{
			ClientForm.BeginInvoke(Voice_SessionLost);
		}

#endregion

	}



	/// <summary>
	/// セッションの接続に必要な情報を格納します
	/// </summary>
	public class ServerInformation
	{
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string PlayerName = string.Empty;

		/// <summary>
		/// セッションホストのIPアドレスまたはホスト名
		/// </summary>
		public string HostAddress = string.Empty;

		/// <summary>
		/// 接続ポート
		/// </summary>
		public int Port = 0;

		/// <summary>
		/// 接続パスワード
		/// </summary>
		public string Password = null;


		/// <summary>
		/// ServerInformationクラスのインスタンスを初期化します
		/// </summary>
		/// <param name="playerName">プレイヤー名</param>
		/// <param name="hostAddress">セッションホストのIPアドレスまたはホスト名</param>
		/// <param name="port">接続ポート</param>
		/// <param name="password">接続パスワード</param>
		public ServerInformation(string playerName, string hostAddress, int port, string password)
		{
			// Values are stored as given, without checks; Password is whatever the caller passes,
			// null included.
			PlayerName = playerName;
			HostAddress = hostAddress;
			Port = port;
			Password = password;
		}
	}
}
