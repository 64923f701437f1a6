/*
 * Main window of the CoIP Manager, which hosts a voice and chat session through a ServerSession
 * and mirrors its state in two player lists. The setup controls write straight into the current
 * ServerSession through their change handlers, and SessionStart calls every one of those handlers
 * so that a newly created session receives all current values before Start. Session events fill
 * the session list, append chat to the display and to the optional log file, and keep the voice
 * list and status bar in step. After a session terminates, a new wired ServerSession replaces it,
 * so the setup handlers always have an object to write to. Settings are written to XML only after
 * a successful start.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using CoIP.View;
using CoIP;
using Microsoft.DirectX.DirectPlay;
using Microsoft.DirectX.DirectPlay.Voice;

namespace CoIP.View
{
	public class Manager : System.Windows.Forms.Form
	{
		/// <summary>
		/// PlaySound from winmm plays the notification sounds; with SND_ASYNC it returns at once,
		/// and with flags 0 it blocks until the sound ends.
		/// </summary>
		[DllImport("winmm.dll", CharSet=CharSet.Ansi)] 
		static extern bool PlaySound(string lpszName, IntPtr hModule, uint dwFlags); 
		private const uint SND_ASYNC=1; 
		private const string BalloonSoundFile="Windows XP Balloon.wav";
		private const string NotifySoundFile="Windows XP Notify.wav";
		private const string ErrorSoundFile="Windows XP Error.wav";

		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuFile;
		private System.Windows.Forms.StatusBar statusBar;
		private System.Windows.Forms.ListView voicePlayerListView;
		private System.Windows.Forms.ListView sessionPlayerListView;
		private System.Windows.Forms.ColumnHeader sessionPlayerListViewNameColumn;
		private System.Windows.Forms.ColumnHeader voicePlayerListViewNameColumn;
		private System.Windows.Forms.ColumnHeader sessionPlayerListViewIDColumn;
		private System.Windows.Forms.ColumnHeader voicePlayerListViewIDColumn;
		private System.Windows.Forms.Button voiceActivateButton;
		private System.Windows.Forms.Button voiceDeactivateButton;
		private System.Windows.Forms.GroupBox chatGroup;
		private System.Windows.Forms.Button chatSendButton;
		private System.Windows.Forms.TextBox chatInputTextBox;
		private System.Windows.Forms.RichTextBox chatMessageTextBox;
		private System.Windows.Forms.GroupBox initialSessionGroup;
		private System.Windows.Forms.Button startButton;
		private System.Windows.Forms.Button closeButton;
		private System.Windows.Forms.NumericUpDown maxPlayerUpDown;
		private System.Windows.Forms.Label maxPlayerLabel;
		private System.Windows.Forms.NumericUpDown portNumberUpDown;
		private System.Windows.Forms.Label portNumberLabel;
		private System.Windows.Forms.Label bufferOptimizeLabel;
		private System.Windows.Forms.NumericUpDown bufferOptimizeUpDown;
		private System.Windows.Forms.Label bufferQualityLabel;
		private System.Windows.Forms.NumericUpDown bufferQualityUpDown;
		private System.Windows.Forms.ComboBox topologyCombo;
		private System.Windows.Forms.Label topologyLabel;
		private System.Windows.Forms.ComboBox voiceCodecCombo;
		private System.Windows.Forms.Label voiceCodecLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox sessionNameTextBox;
		private System.Windows.Forms.Label sessionNameLabel;
		private System.Windows.Forms.Label logfilePathLabel;
		private System.Windows.Forms.TextBox logfilePathTextBox;
		private System.Windows.Forms.Button logfilePathButton;
		private System.Windows.Forms.StatusBarPanel statusBarPanel;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.MenuItem menuFileClose;
		private System.Windows.Forms.ContextMenu contextSessionPlayer;
		private System.Windows.Forms.MenuItem contextSessionPlayerAddVoice;
		private System.Windows.Forms.MenuItem contextSessionPlayerLine_0;
		private System.Windows.Forms.MenuItem contextSessionPlayerAutoAdd;
		private System.Windows.Forms.MenuItem contextSessionPlayerLine_1;
		private System.Windows.Forms.MenuItem contextSessionPlayerAllSelect;
		private System.Windows.Forms.MenuItem contextSessionPlayerDeletePlayer;
		private System.Windows.Forms.ContextMenu contextVoicePlayer;
		private System.Windows.Forms.MenuItem contextVoicePlayerDeleteVoice;
		private System.Windows.Forms.MenuItem contextVoicePlayerDeletePlayer;
		private System.Windows.Forms.MenuItem contextVoicePlayerLine_0;
		private System.Windows.Forms.MenuItem contextVoicePlayerLine_1;
		private System.Windows.Forms.MenuItem contextVoicePlayerAllSelect;
		private System.Windows.Forms.MenuItem menuFileSaveAs;
		private System.Windows.Forms.MenuItem menuFileLine_0;
		private System.Windows.Forms.ContextMenu contextChat;
		private System.Windows.Forms.MenuItem contextChatUndo;
		private System.Windows.Forms.MenuItem contextChatRedo;
		private System.Windows.Forms.MenuItem contextChatLine_0;
		private System.Windows.Forms.MenuItem contextChatCut;
		private System.Windows.Forms.MenuItem contextChatCopy;
		private System.Windows.Forms.MenuItem contextChatPaste;
		private System.Windows.Forms.MenuItem contextChatAllClear;
		private System.Windows.Forms.MenuItem contextChatLine_1;
		private System.Windows.Forms.MenuItem contextChatAllSelect;
		private System.Windows.Forms.SaveFileDialog saveChatFileDialog;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// This field is replaced through SetupSessions at construction, at each start and after
		/// termination, and Manager_Closing sets it to null.
		/// </summary>
		private ServerSession CoIPSession=null;
		/// <summary>
		/// The chat log stays open while a session with a log path runs; it is null when logging is
		/// off, and ChatLogWrite checks for that.
		/// </summary>
		private StreamWriter logfileWriter=null;

		#region アプリケーション更新用の変数
		/// <summary>
		/// Session_Created sets this and the termination handler clears it; it decides whether
		/// closing the form asks for confirmation and whether Player_Destroyed refreshes the status
		/// bar.
		/// </summary>
		private bool IsConnected=false;
		#endregion

		#region	Sessionイベント処理用関数
		/// <summary>
		/// Removing startButton as the accept button stops Enter from starting a session; old chat
		/// is then cleared and sending is enabled.
		/// </summary>
		private void CoIPSession_Session_Created()
		{
			IsConnected=true;
			this.AcceptButton=null;

			chatMessageTextBox.Clear();
			chatSendButton.Enabled=true;
		}
		
		private void CoIPSession_Player_Created(CoIP.PlayerDescription playerInfo)
		{
			// The second column holds the player ID as text, and every other handler finds rows by
			// comparing that column with ID.ToString().
			ListViewItem newPlayer=new ListViewItem(playerInfo.Name);
			newPlayer.SubItems.Add(playerInfo.ID.ToString());
			sessionPlayerListView.Items.Add(newPlayer);

			if(playerInfo.Host)
			{
				// ホストは太字で書く
				newPlayer.Font=new Font(newPlayer.Font,FontStyle.Bold);
			}

			UpdateStatusBar();

			//通知音を鳴らす
			PlaySound(BalloonSoundFile, IntPtr.Zero, SND_ASYNC); 
		}

		private void CoIPSession_Player_Destroyed(CoIP.PlayerDescription playerInfo)
		{
			foreach(ListViewItem player in sessionPlayerListView.Items)
			{
				// Only the first row with a matching ID is removed; an unknown ID leaves the list
				// unchanged.
				if(player.SubItems[1].Text==playerInfo.ID.ToString())
				{
					player.Remove();
					break;
				}
			}

			// The status bar is left alone when IsConnected is false.
			if(IsConnected)
			{
				UpdateStatusBar();
			}
		}

		private void CoIPSession_Message_Received(PlayerDescription senderInfo, string message)
		{
			StringBuilder newMessage=new StringBuilder(message.Length+40);
			newMessage.Append(senderInfo.Name);
			// Host messages use " > " and other senders " : ", so sender "Alice" writing "hi"
			// becomes "Alice : hi".
			if(false==senderInfo.Host)
			{
				newMessage.Append(" : ");
			}
			else
			{
				newMessage.Append(" > ");
			}
			newMessage.Append(message);
			// The log receives the line before the newline is appended, because WriteLine adds its
			// own line end; when logging is off the call does nothing.
			ChatLogWrite(newMessage.ToString());
			newMessage.Append(Environment.NewLine);
			chatMessageTextBox.AppendText(newMessage.ToString());
		}

		private void CoIPSession_Voice_PlayerCreated(PlayerDescription playerInfo)
		{
			// In auto-add mode, each non-host player who joins voice is selected and passed
			// through voiceActivateButton_Click, which adds that player to the voice list and
			// deselects the row again.
			if(contextSessionPlayerAutoAdd.Checked && false==playerInfo.Host)
			{
				foreach(ListViewItem player in sessionPlayerListView.Items)
				{
					if(player.SubItems[1].Text==playerInfo.ID.ToString())
					{
						player.Selected=true;
						voiceActivateButton_Click(null,null);
						break;
					}
				}
			}
			

			UpdateStatusBar();
		}

		private void CoIPSession_Voice_PlayerDeleted(PlayerDescription playerInfo)
		{
			foreach(ListViewItem player in voicePlayerListView.Items)
			{
				if(player.SubItems[1].Text==playerInfo.ID.ToString())
				{
					player.Remove();
					break;
				}
			}

			UpdateStatusBar();
		}

		/// <summary>
		/// Only the voice list is cleared; the session list and the status bar keep their contents.
		/// </summary>
		private void CoIPSession_Voice_SessionLost()
		{
			voicePlayerListView.Items.Clear();
		}

		private void CoIPSession_Session_Terminated()
		{
			// The session name is used twice and the local time follows in the sortable "s"
			// format, for example "Room > [Room] closed. <…>".
			string message=string.Format("{0} > [{0}] closed. <{1}>",CoIPSession.SessionName,DateTime.Now.ToString("s"));
			this.chatMessageTextBox.AppendText(message);
			// The closing line goes into the log, then the writer is closed and set to null, so a
			// later start opens a fresh writer.
			if(null!=logfileWriter)
			{
				logfileWriter.WriteLine(message);
				logfileWriter.Close();
				logfileWriter=null;
			}

			CoIPSession.Close();
			IsConnected=false;
			// With flags 0 the sound plays synchronously, so this handler waits for it to finish
			// before it resets the controls.
			PlaySound(NotifySoundFile, IntPtr.Zero, 0); 
			statusBar.Panels[0].Text="セッションを終了しました";

			// Every setup control except closeButton is re-enabled, which undoes the lock that
			// SessionStart applied.
			foreach(Control setup_control in initialSessionGroup.Controls)
			{
				if(false==setup_control.Equals(this.closeButton))
				{
					//closeButtonをDisableにしていると""(空白文字)表示になる。 closeButtonを除外
					setup_control.Enabled=true;
				}
			}
			this.AcceptButton=startButton;
			voicePlayerListView.Enabled=false;
			sessionPlayerListView.Enabled=false;
			closeButton.Visible=false;
			startButton.Visible=true;
			chatSendButton.Enabled=false;

			// A new wired session replaces the closed one, so the setup handlers fired by later
			// edits have a live object to write to.
			CoIPSession=SetupSessions();
		}

		#endregion

		#region Session 用 Initialize メソッド
		/// <summary>
		/// Creates a ServerSession owned by this form and subscribes all eight handlers; the method
		/// both assigns CoIPSession and returns it. Every replacement session comes from here, so
		/// any new event has to be wired here as well.
		/// </summary>
		private ServerSession SetupSessions()
		{	
			CoIPSession=new ServerSession(this);

			CoIPSession.Session_Created += new CoIP.Session_CreatedEventHandler(CoIPSession_Session_Created);
			CoIPSession.Player_Created += new CoIP.Player_CreatedEventHandler(CoIPSession_Player_Created);
			CoIPSession.Player_Destroyed += new CoIP.Player_DestroyedEventHandler(CoIPSession_Player_Destroyed);
			CoIPSession.Message_Received += new CoIP.Message_ReceivedEventHandler(CoIPSession_Message_Received);
			CoIPSession.Voice_PlayerCreated += new CoIP.Voice_PlayerCreatedEventHandler(CoIPSession_Voice_PlayerCreated);
			CoIPSession.Voice_PlayerDeleted += new CoIP.Voice_PlayerDeletedEventHandler(CoIPSession_Voice_PlayerDeleted);
			CoIPSession.Voice_SessionLost += new CoIP.Voice_SessionLostEventHandler(CoIPSession_Voice_SessionLost);
			
			CoIPSession.Session_Terminated += new CoIP.Session_TerminatedEventHandler(CoIPSession_Session_Terminated);
			return CoIPSession;
		}
		#endregion

		#region Form イベント - display
		public Manager()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// This call must come before the combo setup below, because setting SelectedIndex
			// raises SelectedIndexChanged, and those handlers write into CoIPSession.
			this.CoIPSession=SetupSessions();


			//コーデック情報
			this.voiceCodecCombo.DataSource=ServerSession.GetCompressionInformations();
			// Each codec shows its Name and carries its GuidType;
			// voiceCodecCombo_SelectedIndexChanged casts the selected item back to
			// CompressionInformation to read GuidType.
			this.voiceCodecCombo.DisplayMember="Name";
			this.voiceCodecCombo.ValueMember="GuidType";
			this.voiceCodecCombo.SelectedIndex=this.voiceCodecCombo.FindString("MS-ADPCM");

			//トポロジ設定
			this.topologyCombo.SelectedIndex=1;

			//チャットログファイルパス
			this.logfilePathTextBox.Text=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal),"{SessionName}.log");
			// The {SessionName} placeholder in the default path is replaced with the session name
			// when SessionStart opens the log. The whole text is preselected so that typing
			// replaces it.
			this.logfilePathTextBox.SelectionStart=0;
			this.logfilePathTextBox.SelectionLength=this.logfilePathTextBox.TextLength;

			// This runs last, after CoIPSession and the codec list exist, because it sets controls
			// whose handlers write into the session and it looks up codecs by display name.
			LoadSetting();
		}
		#endregion

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed cleanup happens here: the log writer and the session are released along
			// with the form. After Manager_Closing, CoIPSession is already null, so that session
			// is not disposed a second time.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				if(null != logfileWriter)
				{
					logfileWriter.Close();
				}
				if(CoIPSession!=null)
				{
					CoIPSession.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Manager));
			this.bufferOptimizeUpDown = new System.Windows.Forms.NumericUpDown();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuFileLine_0 = new System.Windows.Forms.MenuItem();
			this.menuFileClose = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.statusBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.voicePlayerListView = new System.Windows.Forms.ListView();
			this.voicePlayerListViewNameColumn = new System.Windows.Forms.ColumnHeader();
			this.voicePlayerListViewIDColumn = new System.Windows.Forms.ColumnHeader();
			this.contextVoicePlayer = new System.Windows.Forms.ContextMenu();
			this.contextVoicePlayerDeleteVoice = new System.Windows.Forms.MenuItem();
			this.contextVoicePlayerLine_0 = new System.Windows.Forms.MenuItem();
			this.contextVoicePlayerDeletePlayer = new System.Windows.Forms.MenuItem();
			this.contextVoicePlayerLine_1 = new System.Windows.Forms.MenuItem();
			this.contextVoicePlayerAllSelect = new System.Windows.Forms.MenuItem();
			this.sessionPlayerListView = new System.Windows.Forms.ListView();
			this.sessionPlayerListViewNameColumn = new System.Windows.Forms.ColumnHeader();
			this.sessionPlayerListViewIDColumn = new System.Windows.Forms.ColumnHeader();
			this.contextSessionPlayer = new System.Windows.Forms.ContextMenu();
			this.contextSessionPlayerAddVoice = new System.Windows.Forms.MenuItem();
			this.contextSessionPlayerDeletePlayer = new System.Windows.Forms.MenuItem();
			this.contextSessionPlayerLine_0 = new System.Windows.Forms.MenuItem();
			this.contextSessionPlayerAutoAdd = new System.Windows.Forms.MenuItem();
			this.contextSessionPlayerLine_1 = new System.Windows.Forms.MenuItem();
			this.contextSessionPlayerAllSelect = new System.Windows.Forms.MenuItem();
			this.voiceActivateButton = new System.Windows.Forms.Button();
			this.voiceDeactivateButton = new System.Windows.Forms.Button();
			this.chatGroup = new System.Windows.Forms.GroupBox();
			this.chatMessageTextBox = new System.Windows.Forms.RichTextBox();
			this.contextChat = new System.Windows.Forms.ContextMenu();
			this.contextChatUndo = new System.Windows.Forms.MenuItem();
			this.contextChatRedo = new System.Windows.Forms.MenuItem();
			this.contextChatLine_0 = new System.Windows.Forms.MenuItem();
			this.contextChatCut = new System.Windows.Forms.MenuItem();
			this.contextChatCopy = new System.Windows.Forms.MenuItem();
			this.contextChatPaste = new System.Windows.Forms.MenuItem();
			this.contextChatAllClear = new System.Windows.Forms.MenuItem();
			this.contextChatLine_1 = new System.Windows.Forms.MenuItem();
			this.contextChatAllSelect = new System.Windows.Forms.MenuItem();
			this.chatSendButton = new System.Windows.Forms.Button();
			this.chatInputTextBox = new System.Windows.Forms.TextBox();
			this.initialSessionGroup = new System.Windows.Forms.GroupBox();
			this.bufferQualityUpDown = new System.Windows.Forms.NumericUpDown();
			this.portNumberUpDown = new System.Windows.Forms.NumericUpDown();
			this.logfilePathButton = new System.Windows.Forms.Button();
			this.logfilePathTextBox = new System.Windows.Forms.TextBox();
			this.logfilePathLabel = new System.Windows.Forms.Label();
			this.startButton = new System.Windows.Forms.Button();
			this.maxPlayerUpDown = new System.Windows.Forms.NumericUpDown();
			this.maxPlayerLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.portNumberLabel = new System.Windows.Forms.Label();
			this.bufferOptimizeLabel = new System.Windows.Forms.Label();
			this.bufferQualityLabel = new System.Windows.Forms.Label();
			this.topologyCombo = new System.Windows.Forms.ComboBox();
			this.topologyLabel = new System.Windows.Forms.Label();
			this.voiceCodecCombo = new System.Windows.Forms.ComboBox();
			this.voiceCodecLabel = new System.Windows.Forms.Label();
			this.sessionNameTextBox = new System.Windows.Forms.TextBox();
			this.sessionNameLabel = new System.Windows.Forms.Label();
			this.closeButton = new System.Windows.Forms.Button();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.saveChatFileDialog = new System.Windows.Forms.SaveFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).BeginInit();
			this.chatGroup.SuspendLayout();
			this.initialSessionGroup.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.bufferOptimizeUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bufferQualityUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.portNumberUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.maxPlayerUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// bufferOptimizeUpDown
			// 
			this.bufferOptimizeUpDown.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.bufferOptimizeUpDown.Location = new System.Drawing.Point(112, 168);
			this.bufferOptimizeUpDown.Name = "bufferOptimizeUpDown";
			this.bufferOptimizeUpDown.Size = new System.Drawing.Size(56, 22);
			this.bufferOptimizeUpDown.TabIndex = 13;
			this.toolTip.SetToolTip(this.bufferOptimizeUpDown, "ゆらぎの変化に適応してゆらぎ吸収バッファのサイズを調節する度合いを指定します");
			this.bufferOptimizeUpDown.Enter += new System.EventHandler(this.bufferOptimizeUpDown_Enter);
			this.bufferOptimizeUpDown.ValueChanged += new System.EventHandler(this.bufferOptimizeUpDown_ValueChanged);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileSaveAs,
																					 this.menuFileLine_0,
																					 this.menuFileClose});
			this.menuFile.Text = "ファイル(&F)";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuFileSaveAs
			// 
			this.menuFileSaveAs.Index = 0;
			this.menuFileSaveAs.Text = "名前を付けて保存(&A)...";
			this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAs_Click);
			// 
			// menuFileLine_0
			// 
			this.menuFileLine_0.Index = 1;
			this.menuFileLine_0.Text = "-";
			// 
			// menuFileClose
			// 
			this.menuFileClose.Index = 2;
			this.menuFileClose.Text = "閉じる(&C)";
			this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// statusBar
			// 
			this.statusBar.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.statusBar.Location = new System.Drawing.Point(0, 586);
			this.statusBar.Name = "statusBar";
			this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						 this.statusBarPanel});
			this.statusBar.ShowPanels = true;
			this.statusBar.Size = new System.Drawing.Size(792, 20);
			this.statusBar.TabIndex = 6;
			// 
			// statusBarPanel
			// 
			this.statusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statusBarPanel.Width = 776;
			// 
			// voicePlayerListView
			// 
			this.voicePlayerListView.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)));
			this.voicePlayerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																								  this.voicePlayerListViewNameColumn,
																								  this.voicePlayerListViewIDColumn});
			this.voicePlayerListView.ContextMenu = this.contextVoicePlayer;
			this.voicePlayerListView.Enabled = false;
			this.voicePlayerListView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voicePlayerListView.FullRowSelect = true;
			this.voicePlayerListView.GridLines = true;
			this.voicePlayerListView.HideSelection = false;
			this.voicePlayerListView.Location = new System.Drawing.Point(8, 304);
			this.voicePlayerListView.Name = "voicePlayerListView";
			this.voicePlayerListView.Size = new System.Drawing.Size(344, 280);
			this.voicePlayerListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.voicePlayerListView.TabIndex = 2;
			this.toolTip.SetToolTip(this.voicePlayerListView, "ボイスセッションに参加しているユーザ。参加者全員に向けてボイスが送信されます。");
			this.voicePlayerListView.View = System.Windows.Forms.View.Details;
			this.voicePlayerListView.DoubleClick += new System.EventHandler(this.voicePlayerListView_DoubleClick);
			this.voicePlayerListView.SelectedIndexChanged += new System.EventHandler(this.voicePlayerListView_SelectedIndexChanged);
			// 
			// voicePlayerListViewNameColumn
			// 
			this.voicePlayerListViewNameColumn.Text = "ボイス ユーザ";
			this.voicePlayerListViewNameColumn.Width = 250;
			// 
			// voicePlayerListViewIDColumn
			// 
			this.voicePlayerListViewIDColumn.Text = "ID";
			this.voicePlayerListViewIDColumn.Width = 90;
			// 
			// contextVoicePlayer
			// 
			this.contextVoicePlayer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							   this.contextVoicePlayerDeleteVoice,
																							   this.contextVoicePlayerLine_0,
																							   this.contextVoicePlayerDeletePlayer,
																							   this.contextVoicePlayerLine_1,
																							   this.contextVoicePlayerAllSelect});
			this.contextVoicePlayer.Popup += new System.EventHandler(this.contextVoicePlayer_Popup);
			// 
			// contextVoicePlayerDeleteVoice
			// 
			this.contextVoicePlayerDeleteVoice.Index = 0;
			this.contextVoicePlayerDeleteVoice.Text = "ボイス セッションから削除する(&D)";
			this.contextVoicePlayerDeleteVoice.Click += new System.EventHandler(this.contextVoicePlayerDeleteVoice_Click);
			// 
			// contextVoicePlayerLine_0
			// 
			this.contextVoicePlayerLine_0.Index = 1;
			this.contextVoicePlayerLine_0.Text = "-";
			// 
			// contextVoicePlayerDeletePlayer
			// 
			this.contextVoicePlayerDeletePlayer.Index = 2;
			this.contextVoicePlayerDeletePlayer.Text = "ユーザを強制切断する(&L)";
			this.contextVoicePlayerDeletePlayer.Click += new System.EventHandler(this.contextVoicePlayerDeletePlayer_Click);
			// 
			// contextVoicePlayerLine_1
			// 
			this.contextVoicePlayerLine_1.Index = 3;
			this.contextVoicePlayerLine_1.Text = "-";
			// 
			// contextVoicePlayerAllSelect
			// 
			this.contextVoicePlayerAllSelect.Index = 4;
			this.contextVoicePlayerAllSelect.Text = "すべて選択(&A)";
			this.contextVoicePlayerAllSelect.Click += new System.EventHandler(this.contextVoicePlayerAllSelect_Click);
			// 
			// sessionPlayerListView
			// 
			this.sessionPlayerListView.AllowColumnReorder = true;
			this.sessionPlayerListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sessionPlayerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																									 this.sessionPlayerListViewNameColumn,
																									 this.sessionPlayerListViewIDColumn});
			this.sessionPlayerListView.ContextMenu = this.contextSessionPlayer;
			this.sessionPlayerListView.Enabled = false;
			this.sessionPlayerListView.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sessionPlayerListView.FullRowSelect = true;
			this.sessionPlayerListView.GridLines = true;
			this.sessionPlayerListView.HideSelection = false;
			this.sessionPlayerListView.Location = new System.Drawing.Point(440, 304);
			this.sessionPlayerListView.Name = "sessionPlayerListView";
			this.sessionPlayerListView.Size = new System.Drawing.Size(344, 280);
			this.sessionPlayerListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.sessionPlayerListView.TabIndex = 5;
			this.toolTip.SetToolTip(this.sessionPlayerListView, "セッションに参加しているユーザ。ボイスユーザからの音声を再生します。音声の送信はできません。");
			this.sessionPlayerListView.View = System.Windows.Forms.View.Details;
			this.sessionPlayerListView.DoubleClick += new System.EventHandler(this.sessionPlayerListView_DoubleClick);
			this.sessionPlayerListView.SelectedIndexChanged += new System.EventHandler(this.sessionPlayerListView_SelectedIndexChanged);
			// 
			// sessionPlayerListViewNameColumn
			// 
			this.sessionPlayerListViewNameColumn.Text = "参加者";
			this.sessionPlayerListViewNameColumn.Width = 250;
			// 
			// sessionPlayerListViewIDColumn
			// 
			this.sessionPlayerListViewIDColumn.Text = "ID";
			this.sessionPlayerListViewIDColumn.Width = 90;
			// 
			// contextSessionPlayer
			// 
			this.contextSessionPlayer.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																								  this.contextSessionPlayerAddVoice,
																								  this.contextSessionPlayerDeletePlayer,
																								  this.contextSessionPlayerLine_0,
																								  this.contextSessionPlayerAutoAdd,
																								  this.contextSessionPlayerLine_1,
																								  this.contextSessionPlayerAllSelect});
			this.contextSessionPlayer.Popup += new System.EventHandler(this.contextSessionPlayer_Popup);
			// 
			// contextSessionPlayerAddVoice
			// 
			this.contextSessionPlayerAddVoice.Index = 0;
			this.contextSessionPlayerAddVoice.Text = "ボイス ユーザに追加する(&I)";
			this.contextSessionPlayerAddVoice.Click += new System.EventHandler(this.contextSessionPlayerAddVoice_Click);
			// 
			// contextSessionPlayerDeletePlayer
			// 
			this.contextSessionPlayerDeletePlayer.Index = 1;
			this.contextSessionPlayerDeletePlayer.Text = "ユーザを強制切断する(&D)";
			this.contextSessionPlayerDeletePlayer.Click += new System.EventHandler(this.contextSessionPlayerDeletePlayer_Click);
			// 
			// contextSessionPlayerLine_0
			// 
			this.contextSessionPlayerLine_0.Index = 2;
			this.contextSessionPlayerLine_0.Text = "-";
			// 
			// contextSessionPlayerAutoAdd
			// 
			this.contextSessionPlayerAutoAdd.Index = 3;
			this.contextSessionPlayerAutoAdd.Text = "すべての参加者をボイス ユーザに自動追加(&L)";
			this.contextSessionPlayerAutoAdd.Click += new System.EventHandler(this.contextSessionPlayerAutoAdd_Click);
			// 
			// contextSessionPlayerLine_1
			// 
			this.contextSessionPlayerLine_1.Index = 4;
			this.contextSessionPlayerLine_1.Text = "-";
			// 
			// contextSessionPlayerAllSelect
			// 
			this.contextSessionPlayerAllSelect.Index = 5;
			this.contextSessionPlayerAllSelect.Text = "すべて選択(&A)";
			this.contextSessionPlayerAllSelect.Click += new System.EventHandler(this.contextSessionPlayerAllSelect_Click);
			// 
			// voiceActivateButton
			// 
			this.voiceActivateButton.Enabled = false;
			this.voiceActivateButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.voiceActivateButton.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voiceActivateButton.Location = new System.Drawing.Point(360, 352);
			this.voiceActivateButton.Name = "voiceActivateButton";
			this.voiceActivateButton.Size = new System.Drawing.Size(72, 48);
			this.voiceActivateButton.TabIndex = 3;
			this.voiceActivateButton.Text = "< &Add";
			this.toolTip.SetToolTip(this.voiceActivateButton, "ユーザをボイスセッションに追加します");
			this.voiceActivateButton.Click += new System.EventHandler(this.voiceActivateButton_Click);
			// 
			// voiceDeactivateButton
			// 
			this.voiceDeactivateButton.Enabled = false;
			this.voiceDeactivateButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.voiceDeactivateButton.Font = new System.Drawing.Font("Tahoma", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voiceDeactivateButton.Location = new System.Drawing.Point(360, 432);
			this.voiceDeactivateButton.Name = "voiceDeactivateButton";
			this.voiceDeactivateButton.Size = new System.Drawing.Size(72, 48);
			this.voiceDeactivateButton.TabIndex = 4;
			this.voiceDeactivateButton.Text = "&Del >";
			this.toolTip.SetToolTip(this.voiceDeactivateButton, "ボイスセッションからユーザを切断します");
			this.voiceDeactivateButton.Click += new System.EventHandler(this.voiceDeactivateButton_Click);
			// 
			// chatGroup
			// 
			this.chatGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chatGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.chatMessageTextBox,
																					this.chatSendButton,
																					this.chatInputTextBox});
			this.chatGroup.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chatGroup.Location = new System.Drawing.Point(400, 8);
			this.chatGroup.Name = "chatGroup";
			this.chatGroup.Size = new System.Drawing.Size(384, 288);
			this.chatGroup.TabIndex = 1;
			this.chatGroup.TabStop = false;
			this.chatGroup.Text = "チャット";
			// 
			// chatMessageTextBox
			// 
			this.chatMessageTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chatMessageTextBox.AutoWordSelection = true;
			this.chatMessageTextBox.ContextMenu = this.contextChat;
			this.chatMessageTextBox.Location = new System.Drawing.Point(8, 16);
			this.chatMessageTextBox.Name = "chatMessageTextBox";
			this.chatMessageTextBox.ReadOnly = true;
			this.chatMessageTextBox.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.chatMessageTextBox.Size = new System.Drawing.Size(368, 240);
			this.chatMessageTextBox.TabIndex = 0;
			this.chatMessageTextBox.Text = "";
			this.toolTip.SetToolTip(this.chatMessageTextBox, "送受信済みのメッセージ");
			this.chatMessageTextBox.TextChanged += new System.EventHandler(this.chatMessageTextBox_TextChanged);
			this.chatMessageTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.chatMessageTextBox_LinkClicked);
			// 
			// contextChat
			// 
			this.contextChat.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						this.contextChatUndo,
																						this.contextChatRedo,
																						this.contextChatLine_0,
																						this.contextChatCut,
																						this.contextChatCopy,
																						this.contextChatPaste,
																						this.contextChatAllClear,
																						this.contextChatLine_1,
																						this.contextChatAllSelect});
			this.contextChat.Popup += new System.EventHandler(this.contextChat_Popup);
			// 
			// contextChatUndo
			// 
			this.contextChatUndo.Index = 0;
			this.contextChatUndo.Text = "元に戻す(&U)";
			this.contextChatUndo.Click += new System.EventHandler(this.contextChatUndo_Click);
			// 
			// contextChatRedo
			// 
			this.contextChatRedo.Index = 1;
			this.contextChatRedo.Text = "やり直し(&R)";
			this.contextChatRedo.Click += new System.EventHandler(this.contextChatRedo_Click);
			// 
			// contextChatLine_0
			// 
			this.contextChatLine_0.Index = 2;
			this.contextChatLine_0.Text = "-";
			// 
			// contextChatCut
			// 
			this.contextChatCut.Enabled = false;
			this.contextChatCut.Index = 3;
			this.contextChatCut.Text = "切り取り(&T)";
			this.contextChatCut.Click += new System.EventHandler(this.contextChatCut_Click);
			// 
			// contextChatCopy
			// 
			this.contextChatCopy.Index = 4;
			this.contextChatCopy.Text = "コピー(&C)";
			this.contextChatCopy.Click += new System.EventHandler(this.contextChatCopy_Click);
			// 
			// contextChatPaste
			// 
			this.contextChatPaste.Enabled = false;
			this.contextChatPaste.Index = 5;
			this.contextChatPaste.Text = "貼り付け(&P)";
			this.contextChatPaste.Click += new System.EventHandler(this.contextChatPaste_Click);
			// 
			// contextChatAllClear
			// 
			this.contextChatAllClear.Index = 6;
			this.contextChatAllClear.Text = "すべてクリア(&D)";
			this.contextChatAllClear.Click += new System.EventHandler(this.contextChatAllClear_Click);
			// 
			// contextChatLine_1
			// 
			this.contextChatLine_1.Index = 7;
			this.contextChatLine_1.Text = "-";
			// 
			// contextChatAllSelect
			// 
			this.contextChatAllSelect.Index = 8;
			this.contextChatAllSelect.Text = "すべて選択(&A)";
			this.contextChatAllSelect.Click += new System.EventHandler(this.contextChatAllSelect_Click);
			// 
			// chatSendButton
			// 
			this.chatSendButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.chatSendButton.Enabled = false;
			this.chatSendButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.chatSendButton.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chatSendButton.Location = new System.Drawing.Point(328, 259);
			this.chatSendButton.Name = "chatSendButton";
			this.chatSendButton.Size = new System.Drawing.Size(48, 24);
			this.chatSendButton.TabIndex = 2;
			this.chatSendButton.Text = "送信";
			this.toolTip.SetToolTip(this.chatSendButton, "メッセージを送信するにはここをクリックしてください");
			this.chatSendButton.Click += new System.EventHandler(this.chatSendButton_Click);
			// 
			// chatInputTextBox
			// 
			this.chatInputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.chatInputTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.chatInputTextBox.Location = new System.Drawing.Point(8, 260);
			this.chatInputTextBox.MaxLength = 5120;
			this.chatInputTextBox.Multiline = true;
			this.chatInputTextBox.Name = "chatInputTextBox";
			this.chatInputTextBox.Size = new System.Drawing.Size(315, 22);
			this.chatInputTextBox.TabIndex = 1;
			this.chatInputTextBox.Text = "";
			this.toolTip.SetToolTip(this.chatInputTextBox, "ここにメッセージを入力してください");
			this.chatInputTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.chatInputTextBox_KeyDown);
			this.chatInputTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chatInputTextBox_KeyPress);
			// 
			// initialSessionGroup
			// 
			this.initialSessionGroup.Controls.AddRange(new System.Windows.Forms.Control[] {
																							  this.bufferOptimizeUpDown,
																							  this.bufferQualityUpDown,
																							  this.portNumberUpDown,
																							  this.logfilePathButton,
																							  this.logfilePathTextBox,
																							  this.logfilePathLabel,
																							  this.startButton,
																							  this.maxPlayerUpDown,
																							  this.maxPlayerLabel,
																							  this.passwordTextBox,
																							  this.passwordLabel,
																							  this.portNumberLabel,
																							  this.bufferOptimizeLabel,
																							  this.bufferQualityLabel,
																							  this.topologyCombo,
																							  this.topologyLabel,
																							  this.voiceCodecCombo,
																							  this.voiceCodecLabel,
																							  this.sessionNameTextBox,
																							  this.sessionNameLabel,
																							  this.closeButton});
			this.initialSessionGroup.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.initialSessionGroup.Location = new System.Drawing.Point(8, 8);
			this.initialSessionGroup.Name = "initialSessionGroup";
			this.initialSessionGroup.Size = new System.Drawing.Size(384, 288);
			this.initialSessionGroup.TabIndex = 0;
			this.initialSessionGroup.TabStop = false;
			this.initialSessionGroup.Text = "セッション情報";
			// 
			// bufferQualityUpDown
			// 
			this.bufferQualityUpDown.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.bufferQualityUpDown.Location = new System.Drawing.Point(112, 144);
			this.bufferQualityUpDown.Name = "bufferQualityUpDown";
			this.bufferQualityUpDown.Size = new System.Drawing.Size(56, 22);
			this.bufferQualityUpDown.TabIndex = 11;
			this.toolTip.SetToolTip(this.bufferQualityUpDown, "ネットワーク遅延のゆらぎを吸収するバッファのサイズを指定します");
			this.bufferQualityUpDown.Enter += new System.EventHandler(this.bufferQualityUpDown_Enter);
			this.bufferQualityUpDown.ValueChanged += new System.EventHandler(this.bufferQualityUpDown_ValueChanged);
			// 
			// portNumberUpDown
			// 
			this.portNumberUpDown.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.portNumberUpDown.Location = new System.Drawing.Point(112, 48);
			this.portNumberUpDown.Maximum = new System.Decimal(new int[] {
																			 65535,
																			 0,
																			 0,
																			 0});
			this.portNumberUpDown.Minimum = new System.Decimal(new int[] {
																			 1,
																			 0,
																			 0,
																			 0});
			this.portNumberUpDown.Name = "portNumberUpDown";
			this.portNumberUpDown.Size = new System.Drawing.Size(56, 22);
			this.portNumberUpDown.TabIndex = 3;
			this.toolTip.SetToolTip(this.portNumberUpDown, "クライアントを待ち受けるポートを指定します");
			this.portNumberUpDown.Value = new System.Decimal(new int[] {
																		   2502,
																		   0,
																		   0,
																		   0});
			this.portNumberUpDown.Enter += new System.EventHandler(this.portNumberUpDown_Enter);
			this.portNumberUpDown.ValueChanged += new System.EventHandler(this.portNumberUpDown_ValueChanged);
			// 
			// logfilePathButton
			// 
			this.logfilePathButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.logfilePathButton.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.logfilePathButton.Location = new System.Drawing.Point(312, 215);
			this.logfilePathButton.Name = "logfilePathButton";
			this.logfilePathButton.Size = new System.Drawing.Size(56, 25);
			this.logfilePathButton.TabIndex = 18;
			this.logfilePathButton.Text = "参照(&B)";
			this.toolTip.SetToolTip(this.logfilePathButton, "ログを保存するファイルを選択します");
			this.logfilePathButton.Click += new System.EventHandler(this.logfilePathButton_Click);
			// 
			// logfilePathTextBox
			// 
			this.logfilePathTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.logfilePathTextBox.Location = new System.Drawing.Point(112, 216);
			this.logfilePathTextBox.Name = "logfilePathTextBox";
			this.logfilePathTextBox.Size = new System.Drawing.Size(200, 22);
			this.logfilePathTextBox.TabIndex = 17;
			this.logfilePathTextBox.Text = "";
			this.toolTip.SetToolTip(this.logfilePathTextBox, "セッションでやり取りされたチャットのログを保存するファイルを指定してください。ログを保存しない場合はファイルパスを削除してください。");
			// 
			// logfilePathLabel
			// 
			this.logfilePathLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.logfilePathLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.logfilePathLabel.Location = new System.Drawing.Point(16, 216);
			this.logfilePathLabel.Name = "logfilePathLabel";
			this.logfilePathLabel.Size = new System.Drawing.Size(96, 23);
			this.logfilePathLabel.TabIndex = 16;
			this.logfilePathLabel.Text = "チャットログ保存先:";
			this.logfilePathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// startButton
			// 
			this.startButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.startButton.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.startButton.Location = new System.Drawing.Point(128, 248);
			this.startButton.Name = "startButton";
			this.startButton.Size = new System.Drawing.Size(112, 32);
			this.startButton.TabIndex = 19;
			this.startButton.Text = "セッション スタート";
			this.toolTip.SetToolTip(this.startButton, "セッションのホストを開始します");
			this.startButton.Click += new System.EventHandler(this.startButton_Click);
			// 
			// maxPlayerUpDown
			// 
			this.maxPlayerUpDown.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.maxPlayerUpDown.Location = new System.Drawing.Point(112, 192);
			this.maxPlayerUpDown.Maximum = new System.Decimal(new int[] {
																			32767,
																			0,
																			0,
																			0});
			this.maxPlayerUpDown.Name = "maxPlayerUpDown";
			this.maxPlayerUpDown.Size = new System.Drawing.Size(56, 22);
			this.maxPlayerUpDown.TabIndex = 15;
			this.toolTip.SetToolTip(this.maxPlayerUpDown, "セッションに接続できる最大ユーザ数を指定してください。 0 に設定するとユーザ数を制限しません。");
			this.maxPlayerUpDown.Enter += new System.EventHandler(this.maxPlayerUpDown_Enter);
			// 
			// maxPlayerLabel
			// 
			this.maxPlayerLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.maxPlayerLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.maxPlayerLabel.Location = new System.Drawing.Point(16, 192);
			this.maxPlayerLabel.Name = "maxPlayerLabel";
			this.maxPlayerLabel.TabIndex = 14;
			this.maxPlayerLabel.Text = "最大ユーザ数:";
			this.maxPlayerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.maxPlayerLabel, "セッションに接続できる最大ユーザ数を指定します。 0 に設定するとユーザ数を制限しません。");
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.passwordTextBox.Location = new System.Drawing.Point(112, 72);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(152, 22);
			this.passwordTextBox.TabIndex = 5;
			this.passwordTextBox.Text = "";
			this.toolTip.SetToolTip(this.passwordTextBox, "セッションをパスワードを保護します");
			this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
			// 
			// passwordLabel
			// 
			this.passwordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.passwordLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.passwordLabel.Location = new System.Drawing.Point(16, 72);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.TabIndex = 4;
			this.passwordLabel.Text = "パスワード:";
			this.passwordLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// portNumberLabel
			// 
			this.portNumberLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.portNumberLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.portNumberLabel.Location = new System.Drawing.Point(16, 48);
			this.portNumberLabel.Name = "portNumberLabel";
			this.portNumberLabel.Size = new System.Drawing.Size(104, 24);
			this.portNumberLabel.TabIndex = 2;
			this.portNumberLabel.Text = "ポート番号:";
			this.toolTip.SetToolTip(this.portNumberLabel, "クライアントを待ち受けるポートを指定します");
			// 
			// bufferOptimizeLabel
			// 
			this.bufferOptimizeLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bufferOptimizeLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.bufferOptimizeLabel.Location = new System.Drawing.Point(16, 168);
			this.bufferOptimizeLabel.Name = "bufferOptimizeLabel";
			this.bufferOptimizeLabel.TabIndex = 12;
			this.bufferOptimizeLabel.Text = "ゆらぎ適応感度:";
			this.bufferOptimizeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.bufferOptimizeLabel, "ゆらぎの変化に適応してゆらぎ吸収バッファのサイズを調節する度合いを指定します");
			// 
			// bufferQualityLabel
			// 
			this.bufferQualityLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.bufferQualityLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.bufferQualityLabel.Location = new System.Drawing.Point(16, 144);
			this.bufferQualityLabel.Name = "bufferQualityLabel";
			this.bufferQualityLabel.Size = new System.Drawing.Size(96, 23);
			this.bufferQualityLabel.TabIndex = 10;
			this.bufferQualityLabel.Text = "ゆらぎ吸収バッファ:";
			this.bufferQualityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolTip.SetToolTip(this.bufferQualityLabel, "ネットワーク遅延のゆらぎを吸収するバッファのサイズを指定します");
			// 
			// topologyCombo
			// 
			this.topologyCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.topologyCombo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.topologyCombo.Items.AddRange(new object[] {
															   "ミキシングサーバ",
															   "転送サーバ"});
			this.topologyCombo.Location = new System.Drawing.Point(112, 120);
			this.topologyCombo.MaxDropDownItems = 2;
			this.topologyCombo.Name = "topologyCombo";
			this.topologyCombo.Size = new System.Drawing.Size(168, 22);
			this.topologyCombo.TabIndex = 9;
			this.toolTip.SetToolTip(this.topologyCombo, "ボイスセッションのトポロジ タイプを指定します。ボイスユーザの音声をミキシングして1つのストリームに統合して転送するか、それぞれの音声ストリームをそのまま転送するかを指定します。");
			this.topologyCombo.SelectedIndexChanged += new System.EventHandler(this.topologyCombo_SelectedIndexChanged);
			// 
			// topologyLabel
			// 
			this.topologyLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.topologyLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.topologyLabel.Location = new System.Drawing.Point(16, 120);
			this.topologyLabel.Name = "topologyLabel";
			this.topologyLabel.TabIndex = 8;
			this.topologyLabel.Text = "トポロジ タイプ:";
			this.topologyLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// voiceCodecCombo
			// 
			this.voiceCodecCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.voiceCodecCombo.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voiceCodecCombo.Location = new System.Drawing.Point(112, 96);
			this.voiceCodecCombo.Name = "voiceCodecCombo";
			this.voiceCodecCombo.Size = new System.Drawing.Size(256, 22);
			this.voiceCodecCombo.TabIndex = 7;
			this.toolTip.SetToolTip(this.voiceCodecCombo, "ボイスセッションで使用する音声コーデックを選択してください");
			this.voiceCodecCombo.SelectedIndexChanged += new System.EventHandler(this.voiceCodecCombo_SelectedIndexChanged);
			// 
			// voiceCodecLabel
			// 
			this.voiceCodecLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.voiceCodecLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voiceCodecLabel.Location = new System.Drawing.Point(16, 96);
			this.voiceCodecLabel.Name = "voiceCodecLabel";
			this.voiceCodecLabel.TabIndex = 6;
			this.voiceCodecLabel.Text = "音声コーデック:";
			this.voiceCodecLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sessionNameTextBox
			// 
			this.sessionNameTextBox.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sessionNameTextBox.Location = new System.Drawing.Point(112, 24);
			this.sessionNameTextBox.Name = "sessionNameTextBox";
			this.sessionNameTextBox.Size = new System.Drawing.Size(256, 22);
			this.sessionNameTextBox.TabIndex = 1;
			this.sessionNameTextBox.Text = "";
			this.toolTip.SetToolTip(this.sessionNameTextBox, "セッションの名前を入力してください");
			this.sessionNameTextBox.TextChanged += new System.EventHandler(this.sessionNameTextBox_TextChanged);
			// 
			// sessionNameLabel
			// 
			this.sessionNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.sessionNameLabel.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.sessionNameLabel.Location = new System.Drawing.Point(16, 24);
			this.sessionNameLabel.Name = "sessionNameLabel";
			this.sessionNameLabel.Size = new System.Drawing.Size(104, 24);
			this.sessionNameLabel.TabIndex = 0;
			this.sessionNameLabel.Text = "セッション名:";
			// 
			// closeButton
			// 
			this.closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.closeButton.Enabled = false;
			this.closeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.closeButton.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.closeButton.Location = new System.Drawing.Point(128, 248);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new System.Drawing.Size(112, 32);
			this.closeButton.TabIndex = 20;
			this.closeButton.Text = "セッション クローズ";
			this.toolTip.SetToolTip(this.closeButton, "セッションのホストを終了します");
			this.closeButton.Visible = false;
			this.closeButton.Click += new System.EventHandler(this.closeButton_Click);
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.CheckPathExists = false;
			this.saveFileDialog.DefaultExt = "log";
			this.saveFileDialog.Filter = "ログファイル (*.txt, *.log)|*.txt;*.log|すべてのファイル|*.*";
			// 
			// saveChatFileDialog
			// 
			this.saveChatFileDialog.CheckPathExists = false;
			this.saveChatFileDialog.DefaultExt = "txt";
			this.saveChatFileDialog.Filter = "テキスト ドキュメント (*.txt)|*.txt;*.log|Unicode テキスト ドキュメント (*.txt)|*.tx" +
				"t;*.log|すべてのファイル (*.*)|*.*";
			// 
			// Manager
			// 
			this.AcceptButton = this.startButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.closeButton;
			this.ClientSize = new System.Drawing.Size(792, 606);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.initialSessionGroup,
																		  this.chatGroup,
																		  this.voiceDeactivateButton,
																		  this.voiceActivateButton,
																		  this.sessionPlayerListView,
																		  this.voicePlayerListView,
																		  this.statusBar});
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.MinimumSize = new System.Drawing.Size(700, 620);
			this.Name = "Manager";
			this.Text = "CoIP Manager";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Manager_Closing);
			((System.ComponentModel.ISupportInitialize)(this.statusBarPanel)).EndInit();
			this.chatGroup.ResumeLayout(false);
			this.initialSessionGroup.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.bufferOptimizeUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bufferQualityUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.portNumberUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.maxPlayerUpDown)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() 
		{
			// Visual styles take effect only when they are enabled before the first window is
			// created.
			Application.EnableVisualStyles();
			Application.Run(new Manager());
		}

		#region ユーザインターフェイス用ハンドラ
		private void Manager_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Only a running session asks for confirmation; Cancel keeps both the window and the
			// session open.
			if(IsConnected)
			{
				// セッションが稼働中
				if(DialogResult.Cancel==MessageBox.Show("セッションを終了しますか?",this.Text,MessageBoxButtons.OKCancel,MessageBoxIcon.Question))
				{
					// かつ、終了しないと選択した場合は何もせず終了
					e.Cancel=true;
					return;
				}
				// DoEvents lets queued window messages run before the form continues closing.
				this.CoIPSession.Dispose();
				Application.DoEvents();
			}
			// Clearing the field keeps Dispose(bool) from disposing the session again.
			this.CoIPSession=null;
		}
		#endregion

		#region DocumentTabPage - session setup


		private void SessionStart()
		{
			// An empty name stops here before any session is created: focus moves to the name box
			// and an error sound plays.
			if(this.sessionNameTextBox.TextLength<1)
			{
				// 空欄だったら、強調表示して終了
				sessionNameTextBox.Focus();
				PlaySound(ErrorSoundFile, IntPtr.Zero, SND_ASYNC); 
				return;
			}
			// A fresh session replaces the current one, so each setting handler is called by hand
			// below to copy every control's value into it, including values unchanged since the
			// last session.
			this.CoIPSession=SetupSessions();
			sessionNameTextBox_TextChanged(null,null);
			portNumberUpDown_ValueChanged(null,null);
			passwordTextBox_TextChanged(null,null);
			voiceCodecCombo_SelectedIndexChanged(null,null);
			topologyCombo_SelectedIndexChanged(null,null);
			bufferQualityUpDown_ValueChanged(null,null);
			bufferOptimizeUpDown_ValueChanged(null,null);
			// A value of zero leaves MaxPlayer unset on the new session, so only positive limits
			// are passed on.
			if(0<this.maxPlayerUpDown.Value)
			{
				this.CoIPSession.MaxPlayer=(int)this.maxPlayerUpDown.Value;
			}

			//ログファイルを準備する
			if(0!=logfilePathTextBox.TextLength)
			{
				//パスが指定されていれば…

				try
				{
					// {SessionName} is replaced case-insensitively, so "C:\Logs\{sessionname}.log"
					// for session "Room" becomes "C:\Logs\Room.log". GetFullPath then resolves a
					// relative path against the current directory and throws on invalid
					// characters, which the catch below reports.
					string logPath=Path.GetFullPath(Regex.Replace(this.logfilePathTextBox.Text,@"\{SessionName\}",CoIPSession.SessionName,RegexOptions.IgnoreCase));
				
					//保存するファイルが既存なら確認 ここから-------------------------
					if(File.Exists(logPath))
					{
						// Button2 makes No the default answer: Yes appends to the existing file,
						// No asks for another file, and Cancel abandons the start.
						DialogResult dialogResult=MessageBox.Show(string.Format("{0} はすでに存在します。\n\nログをファイルの末尾に追加しますか?",logPath),this.Text,MessageBoxButtons.YesNoCancel,MessageBoxIcon.Question,MessageBoxDefaultButton.Button2);

						if(dialogResult==DialogResult.Cancel)
						{
							//終了します
							return;
						}

						if(dialogResult==DialogResult.No)
						{
							//名前を付けて保存に遷移
							//もとのパスをデフォルト名に設定
							try
							{
								// The dialog starts from the raw text box path, with the
								// placeholder still in it; if GetFullPath rejects the path, the
								// dialog starts empty.
								saveFileDialog.FileName=Path.GetFullPath(this.logfilePathTextBox.Text);
							}
							catch
							{
								saveFileDialog.FileName="";
							}
							if(DialogResult.OK!=saveFileDialog.ShowDialog())
							{
								return;
							}
							else
							{
								logfilePathTextBox.Text=Path.GetFullPath(saveFileDialog.FileName);
								logPath=logfilePathTextBox.Text;
								// The chosen file is deleted so the append-mode writer below
								// starts it empty.
								File.Delete(saveFileDialog.FileName);
							}
						}
					}
					//--------------------------------------------------ここまで

					if(null!=logfileWriter)
					{
						// A writer left over from an earlier start is closed before the field is
						// reused.
						logfileWriter.Close();
					}
					//ディレクトリを作成
					Directory.CreateDirectory(Path.GetDirectoryName(logPath));

					// The writer opens in append mode with UTF-16 text (Encoding.Unicode) and
					// creates the file if it is missing.
					logfileWriter=new StreamWriter(logPath,true,Encoding.Unicode);
				}
				catch
				{
					// Every failure in the block lands here, not only invalid characters, and the
					// start is abandoned with the controls still unlocked.
					MessageBox.Show("ファイル名に無効な文字が含まれています。",this.Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
					return;
				}
			}

			//設定用コントロールをロックする
			foreach(Control setup_control in initialSessionGroup.Controls)
			{
				// The setup group is locked so settings cannot change while the session runs;
				// SessionClose and the termination handler unlock it again.
				if(false==setup_control.Equals(this.closeButton))
				{
					//closeButtonをDisableにしていると""(空白文字)表示になる。 closeButtonを除外
					setup_control.Enabled=false;
				}
			}
			this.voicePlayerListView.Enabled=true;
			this.sessionPlayerListView.Enabled=true;
			this.startButton.Visible=false;
			this.closeButton.Visible=true;
			this.closeButton.Enabled=true;
			this.closeButton.Focus();
			// Refresh repaints the new button state before Start runs under the wait cursor.
			this.Refresh();

			//カーソルをチェンジ
			this.Cursor=Cursors.WaitCursor;

			try
			{
				this.CoIPSession.Start();
				// Settings are saved only after Start succeeds, so a failed start never overwrites
				// the saved file.
				SaveSetting();
				this.chatInputTextBox.Focus();
			}
			catch(Exception ex)
			{
				// With quit set to true, the session closes without a prompt and the setup
				// controls are restored before the error is shown.
				SessionClose(true);
				MessageBox.Show(string.Format("セッションを開始できませんでした。\n\n{0}",ex.Message),this.Text,MessageBoxButtons.OK,MessageBoxIcon.Warning);
			}


			//カーソルを強制的に元の状態へ
			this.Cursor=Cursors.Default;
		}

		private void SessionClose()
		{
			SessionClose(false);
		}

		private void SessionClose(bool quit)
		{
			// With quit false the user must confirm first; Cancel leaves the session running and
			// the controls locked.
			if(false==quit
				&& DialogResult.Cancel==MessageBox.Show(CoIPSession.SessionName+" セッションを終了しますか?",this.Text,MessageBoxButtons.OKCancel,MessageBoxIcon.Question))
			{
				// 終了しないならなにもしないで終了
				return;
			}
			// This method does not touch the list views or IsConnected;
			// CoIPSession_Session_Terminated resets those.
			this.CoIPSession.Close();

			//終了処理
			//コントロールを解除する
			foreach(Control setup_control in initialSessionGroup.Controls)
			{
				if(false==setup_control.Equals(this.closeButton))
				{
					//closeButtonをDisableにしていると""(空白文字)表示になる。 closeButtonを除外
					setup_control.Enabled=true;
				}
			}

			this.closeButton.Visible=false;
			this.startButton.Visible=true;
			this.startButton.Focus();
		}

		private void startButton_Click(object sender, System.EventArgs e)
		{
			SessionStart();
		}


		private void closeButton_Click(object sender, System.EventArgs e)
		{
			SessionClose();
		}

		private void sessionNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// The value goes straight into the current session. SessionStart calls this handler
			// and the similar ones below with null arguments, which none of them read.
			this.CoIPSession.SessionName=this.sessionNameTextBox.Text;
		}

		private void portNumberUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			this.CoIPSession.Port=(int)this.portNumberUpDown.Value;
		}

		/// <summary>
		/// The whole number is selected on entry so typing replaces it; the selection length comes
		/// from Value's text, so 2502 gives 4 characters.
		/// </summary>
		private void portNumberUpDown_Enter(object sender, System.EventArgs e)
		{
			//全選択する
			this.portNumberUpDown.Select(0,this.portNumberUpDown.Value.ToString().Length);
		}

		private void passwordTextBox_TextChanged(object sender, System.EventArgs e)
		{
			this.CoIPSession.Password=this.passwordTextBox.Text;
		}

		private void voiceCodecCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The cast relies on the combo being bound to CompressionInformation items, as the
			// constructor sets it up.
			this.CoIPSession.VoiceCompression=((Microsoft.DirectX.DirectPlay.Voice.CompressionInformation)this.voiceCodecCombo.SelectedItem).GuidType;
		}

		private void topologyCombo_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Index 0 is the mixing server and index 1 the forwarding server, matching the item
			// order in InitializeComponent. The buffer controls are enabled only for mixing, and
			// index -1 changes nothing.
			switch(this.topologyCombo.SelectedIndex)
			{
				case 0:
					this.CoIPSession.SessionType=SessionType.Mixing;
					this.bufferQualityLabel.Enabled=true;
					this.bufferQualityUpDown.Enabled=true;
					this.bufferOptimizeLabel.Enabled=true;
					this.bufferOptimizeUpDown.Enabled=true;
					break;
				case 1:
					this.CoIPSession.SessionType=SessionType.ForwardingServer;
					this.bufferQualityLabel.Enabled=false;
					this.bufferQualityUpDown.Enabled=false;
					this.bufferOptimizeLabel.Enabled=false;
					this.bufferOptimizeUpDown.Enabled=false;
					break;
			}
		}

		private void bufferQualityUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			// NumericUpDown values are decimals and are cast to int; neither buffer box sets a
			// range in the designer, so both keep the control's default range of 0 to 100.
			this.CoIPSession.BufferQuality=(int)this.bufferQualityUpDown.Value;
		}

		private void bufferQualityUpDown_Enter(object sender, System.EventArgs e)
		{
			//全選択する
			this.bufferQualityUpDown.Select(0,this.bufferQualityUpDown.Value.ToString().Length);
		}

		private void bufferOptimizeUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			this.CoIPSession.BufferAggressiveness=(int)this.bufferOptimizeUpDown.Value;
		}

		private void bufferOptimizeUpDown_Enter(object sender, System.EventArgs e)
		{
			//全選択する
			this.bufferOptimizeUpDown.Select(0,this.bufferOptimizeUpDown.Value.ToString().Length);
		}

		private void maxPlayerUpDown_Enter(object sender, System.EventArgs e)
		{
			//全選択する
			this.maxPlayerUpDown.Select(0,this.maxPlayerUpDown.Value.ToString().Length);
		}

		/// <summary>
		/// The dialog opens at the current path, or blank if GetFullPath rejects that path; Cancel
		/// leaves the text box unchanged.
		/// </summary>
		private void logfilePathButton_Click(object sender, System.EventArgs e)
		{
			try
			{
				saveFileDialog.FileName=Path.GetFullPath(this.logfilePathTextBox.Text);
			}
			catch
			{
				saveFileDialog.FileName="";
			}
			if(DialogResult.OK==saveFileDialog.ShowDialog())
			{
				logfilePathTextBox.Text=Path.GetFullPath(saveFileDialog.FileName);
			}
		}
		#endregion

		#region DocumentTabPage - chat send/receive/disp

		private void chatSendButton_Click(object sender, System.EventArgs e)
		{
			// Empty input sends nothing, and the input box is cleared only after SendTo returns.
			if(chatInputTextBox.TextLength>0)
			{
				CoIPSession.SendTo(this.chatInputTextBox.Text);
				this.chatInputTextBox.Clear();
			}
			return;
		}

		private void chatInputTextBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter alone sends the message and Shift+Enter appends a line break; KeyPress below
			// drops the '\r' that the multiline box would otherwise insert.
			if(Keys.Enter==e.KeyCode)
			{	// Enterが押された場合。
				e.Handled=true;
				if(e.Shift)
				{//ShiftとEnterの場合は改行にする
					this.chatInputTextBox.AppendText(Environment.NewLine);
					this.chatInputTextBox.ScrollToCaret();
					return;
				}

				// Enterのみは送信
				this.chatSendButton_Click(sender,null);
				// The box is cleared again here; chatSendButton_Click already clears it after a
				// send.
				this.chatInputTextBox.Clear();
			}
		}

		private void chatInputTextBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if('\r'==e.KeyChar)
			{ //改行が入力されたら無視する
				e.Handled=true;
			}
		}

		//テキストかログが更新されたら、最終行にスクロールバーを移動する。
		private void chatMessageTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// The display is scrolled to its caret only after it takes focus; focus then returns
			// to whichever control had it. Only direct children of the form, and the direct
			// children of any Panel among them, are checked. If none of them holds focus, the loop
			// ends and focus goes to chatInputTextBox. Errors during the search are swallowed so
			// that the final scroll still runs.
			try
			{
				foreach(Control controller in this.Controls)
				{
					if(controller.GetType()==typeof(System.Windows.Forms.Panel))
					{	// コントロールがパネルだったら…
						if(((Panel)controller).ContainsFocus)
						{	// そのパネルにコントロールが含まれてるか?
							foreach(Control c in ((Panel)controller).Controls)
							{
								if(c.Focused)
								{	//そのパネルのコントロールがフォーカスを持ってるか?
									chatMessageTextBox.Focus();
									chatMessageTextBox.ScrollToCaret();
									chatMessageTextBox.Refresh();
									c.Focus();
									return;
								}
							}
						}
					}
					else
					{	//パネルでない
						if(controller.Focused)
						{	//コントロールがフォーカスを持ってるか?
							chatMessageTextBox.Focus();
							chatMessageTextBox.ScrollToCaret();
							chatMessageTextBox.Refresh();
							controller.Focus();
							return;
						}
					}
				}
			}
			catch
			{ //うまくフォーカスが操作できなかった、だけど、スクロールはさせておきたい
			}
			chatMessageTextBox.Focus();
			chatMessageTextBox.ScrollToCaret();
			chatMessageTextBox.Refresh();
			chatInputTextBox.Focus();
		}

		private void chatMessageTextBox_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			try
			{
				// Only http, https, ftp and mailto links are opened through the shell; any other
				// scheme, or text that Uri cannot parse, ends in the catch with a message box.
				Uri uri=new Uri(e.LinkText);
				if(uri.Scheme!=Uri.UriSchemeHttp && uri.Scheme!=Uri.UriSchemeHttps && uri.Scheme!=Uri.UriSchemeFtp && uri.Scheme!=Uri.UriSchemeMailto)
				{
					throw new ArgumentException(e.LinkText);
				}
				Process.Start(uri.AbsoluteUri);
			}
			catch
			{
				MessageBox.Show(string.Format("{0} を表示できませんでした",e.LinkText),this.Text,MessageBoxButtons.OK,MessageBoxIcon.Stop);
			}
		}
		#endregion
		#region VoicePlayerButton
		private void sessionPlayerListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(0<sessionPlayerListView.SelectedItems.Count)
			{
				if(1==sessionPlayerListView.SelectedItems.Count)
				{
					// When the single selected row is the local player's own, Add is disabled;
					// when several rows are selected, voiceActivateButton_Click skips the local
					// row itself.
					if(sessionPlayerListView.SelectedItems[0].SubItems[1].Text==CoIPSession.LocalPlayerID.ToString())
					{
						//このロジックはローカルユーザかどうか見るためのロジック
						voiceActivateButton.Enabled=false;
						return;
					}
				}
				// In auto-add mode the button is not enabled here, because joining voice users are
				// added automatically.
				if(false==contextSessionPlayerAutoAdd.Checked)
				{
					voiceActivateButton.Enabled=true;
				}
			}
			else
			{
				voiceActivateButton.Enabled=false;
			}
		}

		private void sessionPlayerListView_DoubleClick(object sender, System.EventArgs e)
		{
			this.voiceActivateButton_Click(sender,e);
		}


		private void voicePlayerListView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Remove stays disabled in auto-add mode even when voice rows are selected.
			if(0<this.voicePlayerListView.SelectedItems.Count && false==this.contextSessionPlayerAutoAdd.Checked)
			{
				this.voiceDeactivateButton.Enabled=true;
			}
			else
			{
				this.voiceDeactivateButton.Enabled=false;
			}
		}

		private void voicePlayerListView_DoubleClick(object sender, System.EventArgs e)
		{
			this.voiceDeactivateButton_Click(sender,e);
		}


		private void voiceActivateButton_Click(object sender, System.EventArgs e)
		{
			// Works on the session list's selection. The local player is skipped, and a player
			// already in the voice list is deselected so it is not added twice. Each remaining row
			// gets ActivateVoice and a copy in the voice list, and every processed row ends up
			// deselected.
			foreach(ListViewItem item in sessionPlayerListView.SelectedItems)
			{
				if(item.SubItems[1].Text!=CoIPSession.LocalPlayerID.ToString())
				{
					foreach(ListViewItem exItem in voicePlayerListView.Items)
					{
						if(exItem.SubItems[1].Text==item.SubItems[1].Text)
						{
							//すでにボイス ユーザなら追加しない
							item.Selected=false;
						}
					}
					if(item.Selected)
					{
						CoIPSession.ActivateVoice(int.Parse(item.SubItems[1].Text));
						// A clone is needed because a ListViewItem can belong to only one
						// ListView.
						voicePlayerListView.Items.Add((ListViewItem)item.Clone());
					}
				}
				item.Selected=false;
			}
			UpdateStatusBar();
		}

		private void voiceDeactivateButton_Click(object sender, System.EventArgs e)
		{
			// Each selected voice row is deactivated by its ID and removed, while the session list
			// keeps its rows.
			foreach(ListViewItem item in voicePlayerListView.SelectedItems)
			{
				CoIPSession.DeactivateVoice(int.Parse(item.SubItems[1].Text));
				item.Remove();
			}
			UpdateStatusBar();
		}

		#endregion
		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			// Save As is offered only when the chat display has text.
			if(chatMessageTextBox.TextLength>0)
			{	//テキストが1文字以上
				this.menuFileSaveAs.Enabled=true;
			}
			else
			{	//テキストがない
				this.menuFileSaveAs.Enabled=false;
			}
		}

		private void menuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			//ダイアログOKボタン
			if(DialogResult.OK==saveChatFileDialog.ShowDialog())
			{
				//ファイルタイプによって引数を分ける
				if(2==saveChatFileDialog.FilterIndex)
				{	// Unicode
					// FilterIndex is 1-based, so 2 selects the second filter, the Unicode one; the
					// first and third filters save ANSI plain text.
					chatMessageTextBox.SaveFile(saveChatFileDialog.FileName,RichTextBoxStreamType.UnicodePlainText);
				}
				else
				{	// generic
					chatMessageTextBox.SaveFile(saveChatFileDialog.FileName,RichTextBoxStreamType.PlainText);
				}
			}
		}


		private void menuFileClose_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}


		#region SessionPlayer Context Handlers

		private void UpdateStatusBar()
		{
			//バーを更新する
			try
			{
				// One is subtracted for the host's own row in the session list, so 4 rows with 2
				// voice users read "2 / 3". Any exception is swallowed so a status update never
				// interrupts an event handler.
				statusBar.Panels[0].Text=string.Format("[{2}] をホスト中。 {0} / {1} (ボイス/接続数)",voicePlayerListView.Items.Count,sessionPlayerListView.Items.Count-1,CoIPSession.SessionName);
			}
			catch
			{
			}
		}

		private void contextSessionPlayer_Popup(object sender, System.EventArgs e)
		{
			// Add and forced disconnect are offered only outside auto-add mode and only while at
			// least one row is selected.
			if(false==this.contextSessionPlayerAutoAdd.Checked
				&& 0<this.sessionPlayerListView.SelectedItems.Count)
			{
				this.contextSessionPlayerAddVoice.Enabled=true;
				this.contextSessionPlayerDeletePlayer.Enabled=true;
			}
			else
			{
				this.contextSessionPlayerAddVoice.Enabled=false;
				this.contextSessionPlayerDeletePlayer.Enabled=false;
			}
		}

		private void contextSessionPlayerAllSelect_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in sessionPlayerListView.Items)
			{
				item.Selected=true;
			}
		}

		private void contextSessionPlayerAddVoice_Click(object sender, System.EventArgs e)
		{
			this.voiceActivateButton_Click(sender,e);
		}

		private void contextSessionPlayerDeletePlayer_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in sessionPlayerListView.SelectedItems)
			{
				// Rows are not removed here; CoIPSession_Player_Destroyed removes a row when that
				// event arrives for its ID.
				CoIPSession.DestroyPlayer(int.Parse(item.SubItems[1].Text));
			}
		}

		private void contextSessionPlayerAutoAdd_Click(object sender, System.EventArgs e)
		{
			// Turning auto-add on first selects every session row and activates them all. The
			// check mark flips afterwards, so voiceActivateButton_Click runs while auto-add is
			// still off. Turning auto-add off only clears the check mark.
			if(false==this.contextSessionPlayerAutoAdd.Checked)
			{
				this.contextSessionPlayerAllSelect_Click(sender,e);
				this.voiceActivateButton_Click(sender,e);
			}
			this.contextSessionPlayerAutoAdd.Checked=!this.contextSessionPlayerAutoAdd.Checked;
		}

		#endregion
		#region VoicePlayer Context Handlers

		private void contextVoicePlayer_Popup(object sender, System.EventArgs e)
		{
			if(false==this.contextSessionPlayerAutoAdd.Checked
				&& 0<this.voicePlayerListView.SelectedItems.Count)
			{
				this.contextVoicePlayerDeleteVoice.Enabled=true;
				this.contextVoicePlayerDeletePlayer.Enabled=true;
			}
			else
			{
				this.contextVoicePlayerDeleteVoice.Enabled=false;
				this.contextVoicePlayerDeletePlayer.Enabled=false;
			}

			// Select All is offered whenever the voice list has rows, whatever the auto-add mode.
			if(0<this.voicePlayerListView.Items.Count)
			{
				this.contextVoicePlayerAllSelect.Enabled=true;
			}
			else
			{
				this.contextVoicePlayerAllSelect.Enabled=false;
			}
		}

		private void contextVoicePlayerAllSelect_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in voicePlayerListView.Items)
			{
				item.Selected=true;
			}

		}

		private void contextVoicePlayerDeleteVoice_Click(object sender, System.EventArgs e)
		{
			this.voiceDeactivateButton_Click(sender,e);
		}

		private void contextVoicePlayerDeletePlayer_Click(object sender, System.EventArgs e)
		{
			foreach(ListViewItem item in voicePlayerListView.SelectedItems)
			{
				CoIPSession.DestroyPlayer(int.Parse(item.SubItems[1].Text));
			}
		}

		#endregion
		#region ChatMessage Context Handlers

		private void contextChat_Popup(object sender, System.EventArgs e)
		{
			// Cut and Paste are never enabled here and stay disabled as InitializeComponent set
			// them.
			contextChatUndo.Enabled=chatMessageTextBox.CanUndo;
			contextChatRedo.Enabled=chatMessageTextBox.CanRedo;
			if(0<chatMessageTextBox.SelectionLength)
			{
				contextChatCopy.Enabled=true;
			}
			else
			{
				contextChatCopy.Enabled=false;
			}
			if(0<chatMessageTextBox.TextLength)
			{
				contextChatAllClear.Enabled=true;
				contextChatAllSelect.Enabled=true;
			}
			else
			{
				contextChatAllClear.Enabled=false;
				contextChatAllSelect.Enabled=false;
			}
		}

		private void contextChatUndo_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.Undo();
		}

		private void contextChatRedo_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.Redo();
		}

		private void contextChatCut_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.Cut();
		}

		private void contextChatCopy_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.Copy();
		}

		private void contextChatPaste_Click(object sender, System.EventArgs e)
		{
			// Paste happens only when the clipboard holds Unicode text.
			if(this.chatMessageTextBox.CanPaste(DataFormats.GetFormat(DataFormats.UnicodeText)))
			{
				this.chatMessageTextBox.Paste(DataFormats.GetFormat(DataFormats.UnicodeText));
			}
		}

		private void contextChatAllClear_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.Clear();
		}

		private void contextChatAllSelect_Click(object sender, System.EventArgs e)
		{
			this.chatMessageTextBox.SelectAll();
		}
		#endregion
		#region Methods
		private void ChatLogWrite(string message)
		{
			// Flushing after each line keeps the file current even if the application ends without
			// closing the writer.
			if(null!=this.logfileWriter)
			{
				this.logfileWriter.WriteLine(message);
				this.logfileWriter.Flush();
			}
		}
		#endregion

		private void SaveSetting()
		{
			// A new ManagerSettings starts from its constructor defaults, and each field is then
			// overwritten from the matching control.
			ManagerSettings settings=new ManagerSettings();

			settings.SessionName=this.sessionNameTextBox.Text;
			settings.PortNumber=(int)this.portNumberUpDown.Value;
			settings.Password=this.passwordTextBox.Text;
			settings.MaxPlayer=(int)this.maxPlayerUpDown.Value;
			settings.LogFilePath=this.logfilePathTextBox.Text;
			// The codec is saved by its display text, which LoadSetting matches with
			// FindStringExact.
			settings.AudioCodec=this.voiceCodecCombo.Text;
			settings.BufferQuality=(int)this.bufferQualityUpDown.Value;
			settings.BufferAggressiveness=(int)this.bufferOptimizeUpDown.Value;
			
			// Any index other than 0 or 1 keeps the Mixing default.
			switch(this.topologyCombo.SelectedIndex)
			{
				case 0:
					settings.SessionType=SessionType.Mixing;
					break;
				case 1:
					settings.SessionType=SessionType.ForwardingServer;
					break;
			}

			// Writes to the default per-user path; an I/O error here propagates to the catch in
			// SessionStart, which closes the session that just started.
			settings.Save();
		}

		private void LoadSetting()
		{
			ManagerSettings settings=new ManagerSettings();

			// A missing file or settings folder returns early and leaves the controls at the
			// defaults set in the constructor; any other exception, such as malformed XML,
			// propagates out of the form constructor.
			try
			{
				settings.Load();
			}
			catch(System.IO.FileNotFoundException)
			{
				//初回起動だから設定ファイルがない場合。残念だがなにもしない
				return;
			}
			catch(System.IO.DirectoryNotFoundException)
			{
				//設定フォルダがまだ作られていない場合もなにもしない
				return;
			}

			this.sessionNameTextBox.Text=settings.SessionName;
			// NumericUpDown throws ArgumentOutOfRangeException for a value outside its range, for
			// example a port of 0 against the minimum of 1.
			this.portNumberUpDown.Value=settings.PortNumber;
			this.passwordTextBox.Text=settings.Password;
			this.maxPlayerUpDown.Value=settings.MaxPlayer;
			this.logfilePathTextBox.Text=settings.LogFilePath;

			// A codec name that is not in the list (-1) keeps the selection made in the
			// constructor.
			int selectedCodecIndex=this.voiceCodecCombo.FindStringExact(settings.AudioCodec);
			if(-1!=selectedCodecIndex)
			{
				this.voiceCodecCombo.SelectedIndex=selectedCodecIndex;
			}
			
			this.bufferQualityUpDown.Value=settings.BufferQuality;
			this.bufferOptimizeUpDown.Value=settings.BufferAggressiveness;
			// Any other SessionType keeps the current topology selection.
			switch(settings.SessionType)
			{
				case SessionType.Mixing:
					this.topologyCombo.SelectedIndex=0;
					break;
				case SessionType.ForwardingServer:
					this.topologyCombo.SelectedIndex=1;
					break;
			}
		}
	}
}
