/*
 * Main window of a chat and voice client: it builds the Windows Forms layout, creates one
 * ClientSession bound to the form, and reacts to that session's events by updating the chat log,
 * the player list, the voice status label and the input-volume controls. User actions flow the
 * other way: the send button, menus and the volume, AGC and mute controls call into the same
 * session object. Most UI state is gated on CoIPClient.IsConnected. Closing the form first closes
 * the session, pumps pending messages, and refuses to close while the session still reports itself
 * connected.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;

namespace CoIP.View
{
	// Player window class.

	public class Player : System.Windows.Forms.Form
	{
		#region for Win32API

		// サウンドファイル名
		private const string BalloonSoundFile = "Windows XP Balloon.wav";
		/// <summary>
		/// Passed to PlaySound as bare file names with a null module handle, so Windows resolves
		/// them as sound files by name.
		/// </summary>
		private const string NotifySoundFile = "Windows XP Notify.wav";
		private const string ErrorSoundFile = "Windows XP Critical Stop.wav";

		// サウンドフラグ
		private const uint SND_ASYNC = 0x0001;

		// Win32API's "PlaySound"
		[DllImport("winmm.dll")]
		private static extern bool PlaySound(string lpszName, IntPtr hModule, uint dwFlags);

		#endregion

		#region UI's members

		private MainMenu mainMenu;
		private StatusBar statusBar;
		private ListView playerListView;
		private Panel mainInputPanel;
		private RichTextBox inputText;
		private Button sendButton;
		private Panel mainViewPanel;
		private RichTextBox chatText;
		private Splitter mainInputSplitter;
		private Splitter mainToolSplitter;
		private MenuItem menuFile;
		private ColumnHeader playerListViewNameHeader;
		private CheckBox muteCheck;
		private CheckBox AGCCheck;
		private TrackBar volumeBar;
		private MenuItem menuHelp;
		private MenuItem menuTool;
		private MenuItem menuFileJoin;
		private MenuItem menuFileDisconnect;
		private MenuItem menuFileLine_0;
		private MenuItem menuFileSaveAs;
		private MenuItem menuFileLine_1;
		private MenuItem menuFileClose;
		private MenuItem menuToolVolume;
		private MenuItem menuToolAudioTune;
		private MenuItem menuHelpTopic;
		private MenuItem menuHelpLine_0;
		private MenuItem menuHelpVersion;
		private ContextMenu contextTextMenu;
		private MenuItem contextTextMenuUndo;
		private MenuItem contextTextMenuRedo;
		private MenuItem contextTextMenuLine_0;
		private MenuItem contextTextMenuCut;
		private MenuItem contextTextMenuCopy;
		private MenuItem contextTextMenuPaste;
		private MenuItem contextTextMenuAllClear;
		private MenuItem contextTextMenuLine_1;
		private MenuItem contextTextMenuAllSelect;
		private Label voiceLabel;
		private Label micLabel;
		private Panel micLine;
		private Panel voiceLine;
		private System.Windows.Forms.Label voiceStatusLabel;
		private Panel toolPanel;
		/// <summary>
		/// Used both as the plain window title and as the caption of every message box, and
		/// restored as the title when the session ends.
		/// </summary>
		private readonly string PlayerName = "CoIP Player";
		private SaveFileDialog saveFileDialog;
		private System.Windows.Forms.ToolTip toolTip;

		#endregion

		#region additional members

		// CoIP.Sessionクラスのインスタンスメンバー
		private ClientSession CoIPClient = null;

		#endregion
		#region Constructors and Destructor

		public Player()
		{
			// CoIPの初期化
			InitializeComponent ();
			// The session is created only after InitializeComponent, because its event handlers
			// write to controls that must already exist.
			CoIPClient = new ClientSession(this);

			CoIPClient.Connect_Complete    += new Connect_CompleteEventHandler(CoIPClient_Connect_Complete);
			CoIPClient.Message_Received    += new Message_ReceivedEventHandler(CoIPClient_Message_Received);
			CoIPClient.Session_Terminated  += new Session_TerminatedEventHandler(CoIPClient_Session_Terminated);
			CoIPClient.Voice_PlayerCreated += new Voice_PlayerCreatedEventHandler(CoIPClient_Voice_PlayerCreated);
			CoIPClient.Voice_PlayerDeleted += new Voice_PlayerDeletedEventHandler(CoIPClient_Voice_PlayerDeleted);
			CoIPClient.Voice_PlayerStarted += new Voice_PlayerStartedEventHandler(CoIPClient_Voice_PlayerStarted);
			CoIPClient.Voice_PlayerStopped += new Voice_PlayerStoppedEventHandler(CoIPClient_Voice_PlayerStopped);
			CoIPClient.Voice_RecordStarted += new Voice_RecordStartedEventHandler(CoIPClient_Voice_RecordStarted);
			CoIPClient.Voice_RecordStopped += new Voice_RecordStoppedEventHandler(CoIPClient_Voice_RecordStopped);
			CoIPClient.Voice_GainFocus     += new Voice_GainFocusEventHandler(CoIPClient_Voice_GainFocus);
			CoIPClient.Voice_LostFocus     += new Voice_LostFocusEventHandler(CoIPClient_Voice_LostFocus);
			CoIPClient.Voice_SessionLost   += new Voice_SessionLostEventHandler(CoIPClient_Voice_SessionLost);
			CoIPClient.Voice_InputLevel    += new Voice_InputLevelEventHandler(CoIPClient_Voice_InputLevel);
		}

		// 各リソースの破棄
		protected override void Dispose( bool disposing )
		{
			// Managed parts are released only on the explicit-dispose path; base.Dispose always
			// runs.
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose ();
				}

				// セッションを切断
				if ( CoIPClient.IsConnected )
				{
					// Covers a form disposed without going through Player_Closing, so a live
					// session is not left open.
					CoIPClient.Close ( true );
				}
			}
			base.Dispose ( disposing );
		}

		#endregion

		#region Windows Form Designer generated code

		/// <summary>
		/// Container that owns the tooltip; it is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Controls start mostly disabled: toolPanel waits for Connect_Complete, the volume, AGC
		/// and mute controls wait for recording events, and sendButton waits for typed text while
		/// connected. The volume bar spans 0 to 100 with 50 as default. AGCCheck is set checked
		/// before its CheckedChanged handler is attached, so no session call happens during
		/// construction.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Player));
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuFile = new System.Windows.Forms.MenuItem();
			this.menuFileJoin = new System.Windows.Forms.MenuItem();
			this.menuFileDisconnect = new System.Windows.Forms.MenuItem();
			this.menuFileLine_0 = new System.Windows.Forms.MenuItem();
			this.menuFileSaveAs = new System.Windows.Forms.MenuItem();
			this.menuFileLine_1 = new System.Windows.Forms.MenuItem();
			this.menuFileClose = new System.Windows.Forms.MenuItem();
			this.menuTool = new System.Windows.Forms.MenuItem();
			this.menuToolVolume = new System.Windows.Forms.MenuItem();
			this.menuToolAudioTune = new System.Windows.Forms.MenuItem();
			this.menuHelp = new System.Windows.Forms.MenuItem();
			this.menuHelpTopic = new System.Windows.Forms.MenuItem();
			this.menuHelpLine_0 = new System.Windows.Forms.MenuItem();
			this.menuHelpVersion = new System.Windows.Forms.MenuItem();
			this.statusBar = new System.Windows.Forms.StatusBar();
			this.toolPanel = new System.Windows.Forms.Panel();
			this.micLine = new System.Windows.Forms.Panel();
			this.voiceStatusLabel = new System.Windows.Forms.Label();
			this.voiceLine = new System.Windows.Forms.Panel();
			this.voiceLabel = new System.Windows.Forms.Label();
			this.micLabel = new System.Windows.Forms.Label();
			this.muteCheck = new System.Windows.Forms.CheckBox();
			this.AGCCheck = new System.Windows.Forms.CheckBox();
			this.volumeBar = new System.Windows.Forms.TrackBar();
			this.playerListView = new System.Windows.Forms.ListView();
			this.playerListViewNameHeader = new System.Windows.Forms.ColumnHeader();
			this.mainInputPanel = new System.Windows.Forms.Panel();
			this.sendButton = new System.Windows.Forms.Button();
			this.inputText = new System.Windows.Forms.RichTextBox();
			this.contextTextMenu = new System.Windows.Forms.ContextMenu();
			this.contextTextMenuUndo = new System.Windows.Forms.MenuItem();
			this.contextTextMenuRedo = new System.Windows.Forms.MenuItem();
			this.contextTextMenuLine_0 = new System.Windows.Forms.MenuItem();
			this.contextTextMenuCut = new System.Windows.Forms.MenuItem();
			this.contextTextMenuCopy = new System.Windows.Forms.MenuItem();
			this.contextTextMenuPaste = new System.Windows.Forms.MenuItem();
			this.contextTextMenuAllClear = new System.Windows.Forms.MenuItem();
			this.contextTextMenuLine_1 = new System.Windows.Forms.MenuItem();
			this.contextTextMenuAllSelect = new System.Windows.Forms.MenuItem();
			this.mainViewPanel = new System.Windows.Forms.Panel();
			this.chatText = new System.Windows.Forms.RichTextBox();
			this.mainInputSplitter = new System.Windows.Forms.Splitter();
			this.mainToolSplitter = new System.Windows.Forms.Splitter();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.toolPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.volumeBar)).BeginInit();
			this.mainInputPanel.SuspendLayout();
			this.mainViewPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFile,
																					 this.menuTool,
																					 this.menuHelp});
			// 
			// menuFile
			// 
			this.menuFile.Index = 0;
			this.menuFile.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuFileJoin,
																					 this.menuFileDisconnect,
																					 this.menuFileLine_0,
																					 this.menuFileSaveAs,
																					 this.menuFileLine_1,
																					 this.menuFileClose});
			this.menuFile.Text = "ファイル(&F)";
			this.menuFile.Popup += new System.EventHandler(this.menuFile_Popup);
			// 
			// menuFileJoin
			// 
			this.menuFileJoin.Index = 0;
			this.menuFileJoin.Text = "参加(&J)...";
			this.menuFileJoin.Click += new System.EventHandler(this.menuFileJoin_Click);
			// 
			// menuFileDisconnect
			// 
			this.menuFileDisconnect.Enabled = false;
			this.menuFileDisconnect.Index = 1;
			this.menuFileDisconnect.Text = "切断(&D)";
			this.menuFileDisconnect.Click += new System.EventHandler(this.menuFileDisconnect_Click);
			// 
			// menuFileLine_0
			// 
			this.menuFileLine_0.Index = 2;
			this.menuFileLine_0.Text = "-";
			// 
			// menuFileSaveAs
			// 
			this.menuFileSaveAs.Index = 3;
			this.menuFileSaveAs.Text = "名前を付けて保存(&A)...";
			this.menuFileSaveAs.Click += new System.EventHandler(this.menuFileSaveAs_Click);
			// 
			// menuFileLine_1
			// 
			this.menuFileLine_1.Index = 4;
			this.menuFileLine_1.Text = "-";
			// 
			// menuFileClose
			// 
			this.menuFileClose.Index = 5;
			this.menuFileClose.Text = "閉じる(&C)";
			this.menuFileClose.Click += new System.EventHandler(this.menuFileClose_Click);
			// 
			// menuTool
			// 
			this.menuTool.Index = 1;
			this.menuTool.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuToolVolume,
																					 this.menuToolAudioTune});
			this.menuTool.Text = "ツール(&T)";
			// 
			// menuToolVolume
			// 
			this.menuToolVolume.Index = 0;
			this.menuToolVolume.Text = "ボリューム調整(&V)...";
			this.menuToolVolume.Click += new System.EventHandler(this.menuToolVolume_Click);
			// 
			// menuToolAudioTune
			// 
			this.menuToolAudioTune.Index = 1;
			this.menuToolAudioTune.Text = "オーディオ チューニング ウィザード(&W)...";
			this.menuToolAudioTune.Click += new System.EventHandler(this.menuToolAudioTune_Click);
			// 
			// menuHelp
			// 
			this.menuHelp.Index = 2;
			this.menuHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.menuHelpTopic,
																					 this.menuHelpLine_0,
																					 this.menuHelpVersion});
			this.menuHelp.Text = "ヘルプ(&H)";
			// 
			// menuHelpTopic
			// 
			this.menuHelpTopic.Enabled = false;
			this.menuHelpTopic.Index = 0;
			this.menuHelpTopic.Text = "ヘルプ トピック(&H)";
			// 
			// menuHelpLine_0
			// 
			this.menuHelpLine_0.Index = 1;
			this.menuHelpLine_0.Text = "-";
			// 
			// menuHelpVersion
			// 
			this.menuHelpVersion.Index = 2;
			this.menuHelpVersion.Text = "バージョン情報(&A)";
			this.menuHelpVersion.Click += new System.EventHandler(this.menuHelpVersion_Click);
			// 
			// statusBar
			// 
			this.statusBar.Location = new System.Drawing.Point(1, 475);
			this.statusBar.Name = "statusBar";
			this.statusBar.Size = new System.Drawing.Size(491, 20);
			this.statusBar.TabIndex = 3;
			this.statusBar.Text = "接続していません";
			// 
			// toolPanel
			// 
			this.toolPanel.AutoScroll = true;
			this.toolPanel.AutoScrollMinSize = new System.Drawing.Size(160, 0);
			this.toolPanel.Controls.Add(this.micLine);
			this.toolPanel.Controls.Add(this.voiceStatusLabel);
			this.toolPanel.Controls.Add(this.voiceLine);
			this.toolPanel.Controls.Add(this.voiceLabel);
			this.toolPanel.Controls.Add(this.micLabel);
			this.toolPanel.Controls.Add(this.muteCheck);
			this.toolPanel.Controls.Add(this.AGCCheck);
			this.toolPanel.Controls.Add(this.volumeBar);
			this.toolPanel.Controls.Add(this.playerListView);
			this.toolPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.toolPanel.Enabled = false;
			this.toolPanel.Location = new System.Drawing.Point(332, 1);
			this.toolPanel.Name = "toolPanel";
			this.toolPanel.Size = new System.Drawing.Size(160, 474);
			this.toolPanel.TabIndex = 2;
			// 
			// micLine
			// 
			this.micLine.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.micLine.BackColor = System.Drawing.SystemColors.ControlDark;
			this.micLine.Location = new System.Drawing.Point(56, 416);
			this.micLine.Name = "micLine";
			this.micLine.Size = new System.Drawing.Size(96, 1);
			this.micLine.TabIndex = 5;
			// 
			// voiceStatusLabel
			// 
			this.voiceStatusLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.voiceStatusLabel.BackColor = System.Drawing.SystemColors.Control;
			this.voiceStatusLabel.Enabled = false;
			this.voiceStatusLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.voiceStatusLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.voiceStatusLabel.Location = new System.Drawing.Point(8, 384);
			this.voiceStatusLabel.Name = "voiceStatusLabel";
			this.voiceStatusLabel.Size = new System.Drawing.Size(144, 20);
			this.voiceStatusLabel.TabIndex = 3;
			this.voiceStatusLabel.Text = "接続していません";
			this.voiceStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.voiceStatusLabel, "ボイスセッションの状態");
			// 
			// voiceLine
			// 
			this.voiceLine.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.voiceLine.BackColor = System.Drawing.SystemColors.ControlDark;
			this.voiceLine.Location = new System.Drawing.Point(56, 376);
			this.voiceLine.Name = "voiceLine";
			this.voiceLine.Size = new System.Drawing.Size(96, 1);
			this.voiceLine.TabIndex = 2;
			// 
			// voiceLabel
			// 
			this.voiceLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.voiceLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.voiceLabel.Location = new System.Drawing.Point(8, 368);
			this.voiceLabel.Name = "voiceLabel";
			this.voiceLabel.Size = new System.Drawing.Size(40, 16);
			this.voiceLabel.TabIndex = 1;
			this.voiceLabel.Text = "ボイス";
			// 
			// micLabel
			// 
			this.micLabel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.micLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.micLabel.Location = new System.Drawing.Point(8, 408);
			this.micLabel.Name = "micLabel";
			this.micLabel.Size = new System.Drawing.Size(40, 16);
			this.micLabel.TabIndex = 4;
			this.micLabel.Text = "マイク";
			// 
			// muteCheck
			// 
			this.muteCheck.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.muteCheck.Enabled = false;
			this.muteCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.muteCheck.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.muteCheck.Location = new System.Drawing.Point(104, 450);
			this.muteCheck.Name = "muteCheck";
			this.muteCheck.Size = new System.Drawing.Size(56, 24);
			this.muteCheck.TabIndex = 8;
			this.muteCheck.Text = "ミュート";
			this.toolTip.SetToolTip(this.muteCheck, "入力ボリュームをミュートして録音を一時停止します");
			this.muteCheck.CheckedChanged += new System.EventHandler(this.muteCheck_CheckedChanged);
			// 
			// AGCCheck
			// 
			this.AGCCheck.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.AGCCheck.Checked = true;
			this.AGCCheck.CheckState = System.Windows.Forms.CheckState.Checked;
			this.AGCCheck.Enabled = false;
			this.AGCCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.AGCCheck.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.AGCCheck.Location = new System.Drawing.Point(104, 426);
			this.AGCCheck.Name = "AGCCheck";
			this.AGCCheck.Size = new System.Drawing.Size(56, 24);
			this.AGCCheck.TabIndex = 7;
			this.AGCCheck.Text = "AGC";
			this.toolTip.SetToolTip(this.AGCCheck, "オート ゲイン コントロールを利用して入力ボリュームを自動調節します");
			this.AGCCheck.CheckedChanged += new System.EventHandler(this.AGCCheck_CheckedChanged);
			// 
			// volumeBar
			// 
			this.volumeBar.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.volumeBar.Enabled = false;
			this.volumeBar.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.volumeBar.LargeChange = 15;
			this.volumeBar.Location = new System.Drawing.Point(0, 426);
			this.volumeBar.Maximum = 100;
			this.volumeBar.Name = "volumeBar";
			this.volumeBar.Size = new System.Drawing.Size(104, 45);
			this.volumeBar.TabIndex = 6;
			this.volumeBar.TickFrequency = 10;
			this.volumeBar.TickStyle = System.Windows.Forms.TickStyle.Both;
			this.toolTip.SetToolTip(this.volumeBar, "入力ボリュームを調整します");
			this.volumeBar.Value = 50;
			this.volumeBar.Scroll += new System.EventHandler(this.volumeBar_Scroll);
			// 
			// playerListView
			// 
			this.playerListView.AllowColumnReorder = true;
			this.playerListView.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.playerListView.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.playerListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							 this.playerListViewNameHeader});
			this.playerListView.FullRowSelect = true;
			this.playerListView.GridLines = true;
			this.playerListView.Location = new System.Drawing.Point(0, 0);
			this.playerListView.Name = "playerListView";
			this.playerListView.Size = new System.Drawing.Size(160, 364);
			this.playerListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.playerListView.TabIndex = 0;
			this.playerListView.View = System.Windows.Forms.View.Details;
			// 
			// playerListViewNameHeader
			// 
			this.playerListViewNameHeader.Text = "ユーザ名";
			this.playerListViewNameHeader.Width = 160;
			// 
			// mainInputPanel
			// 
			this.mainInputPanel.AutoScroll = true;
			this.mainInputPanel.Controls.Add(this.sendButton);
			this.mainInputPanel.Controls.Add(this.inputText);
			this.mainInputPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mainInputPanel.Location = new System.Drawing.Point(1, 419);
			this.mainInputPanel.Name = "mainInputPanel";
			this.mainInputPanel.Size = new System.Drawing.Size(331, 56);
			this.mainInputPanel.TabIndex = 1;
			// 
			// sendButton
			// 
			this.sendButton.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.sendButton.Enabled = false;
			this.sendButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.sendButton.Location = new System.Drawing.Point(263, 0);
			this.sendButton.Name = "sendButton";
			this.sendButton.Size = new System.Drawing.Size(64, 48);
			this.sendButton.TabIndex = 1;
			this.sendButton.Text = "送信(&S)";
			this.toolTip.SetToolTip(this.sendButton, "メッセージを送信するにはここをクリックしてください");
			this.sendButton.Click += new System.EventHandler(this.sendButton_Click);
			// 
			// inputText
			// 
			this.inputText.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right;
			this.inputText.AutoWordSelection = true;
			this.inputText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.inputText.ContextMenu = this.contextTextMenu;
			this.inputText.Location = new System.Drawing.Point(0, 0);
			this.inputText.MaxLength = 5120;
			this.inputText.Name = "inputText";
			this.inputText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.inputText.Size = new System.Drawing.Size(262, 56);
			this.inputText.TabIndex = 0;
			this.inputText.Text = "";
			this.toolTip.SetToolTip(this.inputText, "ここにメッセージを入力してください");
			this.inputText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.inputText_KeyDown);
			this.inputText.TextChanged += new System.EventHandler(this.inputText_TextChanged);
			this.inputText.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.inputText_LinkClicked);
			// 
			// contextTextMenu
			// 
			this.contextTextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																							this.contextTextMenuUndo,
																							this.contextTextMenuRedo,
																							this.contextTextMenuLine_0,
																							this.contextTextMenuCut,
																							this.contextTextMenuCopy,
																							this.contextTextMenuPaste,
																							this.contextTextMenuAllClear,
																							this.contextTextMenuLine_1,
																							this.contextTextMenuAllSelect});
			this.contextTextMenu.Popup += new System.EventHandler(this.contextTextMenu_Popup);
			// 
			// contextTextMenuUndo
			// 
			this.contextTextMenuUndo.Index = 0;
			this.contextTextMenuUndo.Text = "元に戻す(&U)";
			this.contextTextMenuUndo.Click += new System.EventHandler(this.contextTextMenuUndo_Click);
			// 
			// contextTextMenuRedo
			// 
			this.contextTextMenuRedo.Index = 1;
			this.contextTextMenuRedo.Text = "やり直し(&R)";
			this.contextTextMenuRedo.Click += new System.EventHandler(this.contextTextMenuRedo_Click);
			// 
			// contextTextMenuLine_0
			// 
			this.contextTextMenuLine_0.Index = 2;
			this.contextTextMenuLine_0.Text = "-";
			// 
			// contextTextMenuCut
			// 
			this.contextTextMenuCut.Index = 3;
			this.contextTextMenuCut.Text = "切り取り(&T)";
			this.contextTextMenuCut.Click += new System.EventHandler(this.contextTextMenuCut_Click);
			// 
			// contextTextMenuCopy
			// 
			this.contextTextMenuCopy.Index = 4;
			this.contextTextMenuCopy.Text = "コピー(&C)";
			this.contextTextMenuCopy.Click += new System.EventHandler(this.contextTextMenuCopy_Click);
			// 
			// contextTextMenuPaste
			// 
			this.contextTextMenuPaste.Index = 5;
			this.contextTextMenuPaste.Text = "貼り付け(&P)";
			this.contextTextMenuPaste.Click += new System.EventHandler(this.contextTextMenuPaste_Click);
			// 
			// contextTextMenuAllClear
			// 
			this.contextTextMenuAllClear.Index = 6;
			this.contextTextMenuAllClear.Text = "すべてクリア(&D)";
			this.contextTextMenuAllClear.Click += new System.EventHandler(this.contextTextMenuAllClear_Click);
			// 
			// contextTextMenuLine_1
			// 
			this.contextTextMenuLine_1.Index = 7;
			this.contextTextMenuLine_1.Text = "-";
			// 
			// contextTextMenuAllSelect
			// 
			this.contextTextMenuAllSelect.Index = 8;
			this.contextTextMenuAllSelect.Text = "すべて選択(&A)";
			this.contextTextMenuAllSelect.Click += new System.EventHandler(this.contextTextMenuAllSelect_Click);
			// 
			// mainViewPanel
			// 
			this.mainViewPanel.Controls.Add(this.chatText);
			this.mainViewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainViewPanel.DockPadding.Bottom = 4;
			this.mainViewPanel.DockPadding.Right = 4;
			this.mainViewPanel.Location = new System.Drawing.Point(1, 1);
			this.mainViewPanel.Name = "mainViewPanel";
			this.mainViewPanel.Size = new System.Drawing.Size(331, 418);
			this.mainViewPanel.TabIndex = 4;
			// 
			// chatText
			// 
			this.chatText.AutoWordSelection = true;
			this.chatText.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.chatText.ContextMenu = this.contextTextMenu;
			this.chatText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chatText.Location = new System.Drawing.Point(0, 0);
			this.chatText.Name = "chatText";
			this.chatText.ReadOnly = true;
			this.chatText.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedVertical;
			this.chatText.ShowSelectionMargin = true;
			this.chatText.Size = new System.Drawing.Size(327, 414);
			this.chatText.TabIndex = 0;
			this.chatText.Text = "";
			this.toolTip.SetToolTip(this.chatText, "送受信済みのメッセージ");
			this.chatText.TextChanged += new System.EventHandler(this.chatText_TextChanged);
			this.chatText.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.chatText_LinkClicked);
			// 
			// mainInputSplitter
			// 
			this.mainInputSplitter.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.mainInputSplitter.Location = new System.Drawing.Point(1, 416);
			this.mainInputSplitter.Name = "mainInputSplitter";
			this.mainInputSplitter.Size = new System.Drawing.Size(331, 3);
			this.mainInputSplitter.TabIndex = 0;
			this.mainInputSplitter.TabStop = false;
			// 
			// mainToolSplitter
			// 
			this.mainToolSplitter.Dock = System.Windows.Forms.DockStyle.Right;
			this.mainToolSplitter.Location = new System.Drawing.Point(329, 1);
			this.mainToolSplitter.Name = "mainToolSplitter";
			this.mainToolSplitter.Size = new System.Drawing.Size(3, 415);
			this.mainToolSplitter.TabIndex = 2;
			this.mainToolSplitter.TabStop = false;
			// 
			// saveFileDialog
			// 
			this.saveFileDialog.CheckPathExists = false;
			this.saveFileDialog.DefaultExt = "txt";
			this.saveFileDialog.Filter = "テキスト ドキュメント (*.txt)|*.txt;*.log|Unicode テキスト ドキュメント (*.txt)|*.t" +
				"xt;*.log|すべてのファイル (*.*)|*.*";
			// 
			// Player
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(492, 495);
			this.Controls.Add(this.mainToolSplitter);
			this.Controls.Add(this.mainInputSplitter);
			this.Controls.Add(this.mainViewPanel);
			this.Controls.Add(this.mainInputPanel);
			this.Controls.Add(this.toolPanel);
			this.Controls.Add(this.statusBar);
			this.DockPadding.Left = 1;
			this.DockPadding.Top = 1;
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Name = "Player";
			this.Text = "CoIP Player";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Player_Closing);
			this.toolPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.volumeBar)).EndInit();
			this.mainInputPanel.ResumeLayout(false);
			this.mainViewPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		// エントリ ポイント
		[STAThread]
		static void Main ( string[] args )
		{
			// Must run before any window is created for FlatStyle.System controls to pick up
			// visual styles.
			Application.EnableVisualStyles ();
			Application.Run ( new Player () );
		}

		// CoIPセッションの終了処理
		private void Player_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing the session may raise Session_Terminated through the message loop; DoEvents
			// lets those pending messages run before the state is checked again.
			if ( CoIPClient.IsConnected )
			{
				CoIPClient.Close ();
			}
			Application.DoEvents ();

			// 万が一セッションが引き続き有効である場合は中止する
			if ( CoIPClient.IsConnected )
			{
				// Cancelling keeps the window open while a session remains live.
				e.Cancel = true;
			}
		}

		// "送信"ボタンをクリックしたときの処理
		private void sendButton_Click(object sender, System.EventArgs e)
		{
			// Text is sent only while connected, but the input box is cleared and refocused either
			// way.
			if ( CoIPClient.IsConnected )
			{
				CoIPClient.Send ( inputText.Text );
			}
			inputText.Clear();
			inputText.Focus ();
		}

		// メッセージ入力ボックスでリターン キーを入力した時の処理
		private void inputText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Plain Enter sends; Shift+Enter falls through so the box inserts a line break.
			// Handled stops the Enter key reaching the box, and the send handler is reused with
			// null event args since it reads neither argument.
			if ( (e.KeyCode == Keys.Enter)&&(!e.Shift) )
			{
				e.Handled = true;
				this.sendButton_Click ( sender, null );
			}
		}

		// 入力するテキストによって送信ボタンの状態を設定する
		private void inputText_TextChanged(object sender, System.EventArgs e)
		{
			// Runs also after sendButton_Click clears the box, so the button turns itself off
			// again after each send.
			if ( CoIPClient.IsConnected && (inputText.TextLength > 0) )
			{
				sendButton.Enabled = true;
			}
			else
			{
				sendButton.Enabled = false;
			}
		}

		// "ファイル"メニューがポップアップするとき、各メニューの状態を設定する
		private void menuFile_Popup(object sender, System.EventArgs e)
		{
			// Join and Disconnect are mutually exclusive, chosen fresh each time the menu opens.
			if ( CoIPClient.IsConnected )
			{
				menuFileJoin.Enabled = false;
				menuFileDisconnect.Enabled = true;
			}
			else
			{
				menuFileJoin.Enabled = true;
				menuFileDisconnect.Enabled = false;
			}

			// Saving is offered only when the chat log holds text.
			if ( chatText.TextLength > 0 )
			{
				menuFileSaveAs.Enabled = true;
			}
			else
			{
				menuFileSaveAs.Enabled = false;
			}

		}

		// "参加"メニューをクリックしたときの処理
		private void menuFileJoin_Click(object sender, System.EventArgs e)
		{
			// セッション参加
			CoIPClient.Join ();
		}

		// "切断"メニューをクリックしたときの処理
		private void menuFileDisconnect_Click(object sender, System.EventArgs e)
		{
			CoIPClient.Close ();
		}

		// "名前を付けて保存"メニューをクリックしたときの処理
		private void menuFileSaveAs_Click(object sender, System.EventArgs e)
		{
			// FilterIndex is 1-based, so 2 selects the second filter entry, the Unicode text type,
			// written as UnicodePlainText; the first and third entries are written as PlainText.
			if ( DialogResult.OK == saveFileDialog.ShowDialog () )
			{
				if ( 2 == saveFileDialog.FilterIndex )
				{
					chatText.SaveFile ( saveFileDialog.FileName, RichTextBoxStreamType.UnicodePlainText );
				}
				else
				{
					chatText.SaveFile ( saveFileDialog.FileName, RichTextBoxStreamType.PlainText );
				}
			}
		}

		// "閉じる"メニューをクリックしたときの処理
		private void menuFileClose_Click(object sender, System.EventArgs e)
		{
			// セッションを終了する
			if ( CoIPClient.IsConnected )
			{
				CoIPClient.Close ();
			}
			// Same close-then-pump sequence as Player_Closing; the window closes only once the
			// session no longer reports itself connected.
			Application.DoEvents ();

			// 万が一セッションが引き続き有効である場合は中止する
			if ( !CoIPClient.IsConnected )
			{
				this.Close ();
			}
		}

		// "ボリューム調整"メニューをクリックしたときの処理
		private void menuToolVolume_Click(object sender, System.EventArgs e)
		{
			// Opens the system volume mixer by executable name; any start failure is reported with
			// the error sound.
			try
			{
				// ミキサを起動する
				Process.Start ( "sndvol32.exe" );
			}
			catch
			{
				// エラーをアナウンスする
				PlaySound ( ErrorSoundFile, IntPtr.Zero, SND_ASYNC );
			}
		}

		// "オーディオ チューニング ウィザード"メニューをクリックしたときの処理
		private void menuToolAudioTune_Click(object sender, System.EventArgs e)
		{
			// Failures of the tuning wizard are ignored without any sound or message.
			try
			{
				// オーディオのチューニング ウィザードを開く
				CoIPClient.DeviceTest ( true );
			}
			catch
			{}
		}

		// "バージョン情報"メニューを選択したときの処理
		private void menuHelpVersion_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show( String.Format (
				"CoIP Player, {0}\n\n\nCreated by Sample Works.\n\nMail: info@sample-works.example\nURI: http://www.sample-works.example",
				Application.ProductVersion ),
				PlayerName,
				MessageBoxButtons.OK,
				MessageBoxIcon.Information
				);
		}

		// テキストボックスのポップアップメニューを展開する
		private void contextTextMenu_Popup(object sender, System.EventArgs e)
		{
			// Each lookup re-reads which of the two rich text boxes currently holds focus;
			// settings are first computed generically, then overridden below per box.
			contextTextMenuUndo.Enabled = PopupSourceTextBox().CanUndo;
			contextTextMenuRedo.Enabled = PopupSourceTextBox().CanRedo;

			if ( PopupSourceTextBox().SelectionLength > 0 )
			{
				contextTextMenuCut.Enabled = true;
				contextTextMenuCopy.Enabled = true;
			}
			else
			{
				contextTextMenuCut.Enabled = false;
				contextTextMenuCopy.Enabled = false;
			}

			contextTextMenuPaste.Enabled = PopupSourceTextBox().CanPaste ( DataFormats.GetFormat ( DataFormats.UnicodeText ) );

			if ( PopupSourceTextBox().TextLength > 0 )
			{
				contextTextMenuAllClear.Enabled = true;
				contextTextMenuAllSelect.Enabled = true;
			}
			else
			{
				contextTextMenuAllClear.Enabled = false;
				contextTextMenuAllSelect.Enabled = false;
			}

			// The chat log is read-only, so editing commands are turned off and the clear item
			// wipes the whole log.
			if ( PopupSourceTextBox() == chatText )
			{
				contextTextMenuUndo.Enabled = false;
				contextTextMenuRedo.Enabled = false;
				contextTextMenuCut.Enabled = false;
				contextTextMenuPaste.Enabled = false;

				contextTextMenuAllClear.Text = "すべてクリア(&D)";
			}
			else
			{
				// For the input box the same item becomes a delete-selection command, enabled only
				// when some text is selected.
				if ( PopupSourceTextBox().SelectionLength > 0 )
				{
					contextTextMenuAllClear.Enabled = true;
				}
				else
				{
					contextTextMenuAllClear.Enabled = false;
				}

				contextTextMenuAllClear.Text = "削除(&D)";
			}
		}

		// "元に戻す"メニューをクリックしたときの処理
		private void contextTextMenuUndo_Click(object sender, System.EventArgs e)
		{
			PopupSourceTextBox().Undo ();
		}

		// "やり直し"メニューをクリックしたときの処理
		private void contextTextMenuRedo_Click(object sender, System.EventArgs e)
		{
			PopupSourceTextBox().Redo ();
		}

		// "切り取り"メニューをクリックしたときの処理
		private void contextTextMenuCut_Click(object sender, System.EventArgs e)
		{
			PopupSourceTextBox().Cut ();
		}

		// "コピー"メニューをクリックしたときの処理
		private void contextTextMenuCopy_Click(object sender, System.EventArgs e)
		{
			PopupSourceTextBox().Copy ();
		}

		// "貼り付け"メニューをクリックしたときの処理
		private void contextTextMenuPaste_Click(object sender, System.EventArgs e)
		{
			// Pasting only Unicode text keeps formatted clipboard content out of the boxes.
			if ( PopupSourceTextBox().CanPaste ( DataFormats.GetFormat ( DataFormats.UnicodeText ) ) )
			{
				PopupSourceTextBox().Paste ( DataFormats.GetFormat ( DataFormats.UnicodeText ) );
			}
		}

		// "すべてクリア"メニューをクリックしたときの処理
		private void contextTextMenuAllClear_Click(object sender, System.EventArgs e)
		{
			// Mirrors the popup labelling: the log is cleared entirely, the input box only loses
			// its selection.
			if ( PopupSourceTextBox() == chatText )
			{
				PopupSourceTextBox().Clear ();
			}
			else
			{
				PopupSourceTextBox().SelectedText = String.Empty;
			}
		}

		// "すべて選択"メニューをクリックしたときの処理
		private void contextTextMenuAllSelect_Click(object sender, System.EventArgs e)
		{
			PopupSourceTextBox().SelectAll ();
		}

		// 入力ボリュームを変更したときの処理
		private void volumeBar_Scroll(object sender, System.EventArgs e)
		{
			// ボリュームの変更
			try
			{
				// Scroll is raised by user drag or keys, not by setting Value in code, so updates
				// from CoIPClient_Voice_InputLevel do not loop back into the session.
				CoIPClient.RecordVolume = volumeBar.Value;
			}
			catch
			{
				// エラーをアナウンスする
				PlaySound ( ErrorSoundFile, IntPtr.Zero, SND_ASYNC );
			}
		}

		// AGCを変更したときの処理
		private void AGCCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				// CheckedChanged also fires on programmatic changes, so any code setting Checked
				// pushes the value to the session as well.
				CoIPClient.IsAutoGain = AGCCheck.Checked;
			}
			catch
			{
				// エラーをアナウンスする
				PlaySound ( ErrorSoundFile, IntPtr.Zero, SND_ASYNC );
			}
		}

		// ミュートを変更したときの処理
		private void muteCheck_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				CoIPClient.IsMute = muteCheck.Checked;
			}
			catch
			{
				// エラーをアナウンスする
				PlaySound ( ErrorSoundFile, IntPtr.Zero, SND_ASYNC );
			}
		}

		// 内容が変更されたらフォーカスを設定する
		private void chatText_TextChanged(System.Object sender, System.EventArgs e)
		{
			// Focusing the log lets ScrollToCaret scroll it; the loop then hands focus back to
			// whichever direct child of a top-level Panel had it. Only controls whose exact type
			// is Panel are searched, so the splitters and status bar are skipped.
			try
			{
				// どこかにフォーカスが有ったら
				foreach ( Control topControl in this.Controls )
				{
					if ( topControl.GetType() == typeof ( Panel ) )
					{
						if ( ((Panel)topControl).ContainsFocus )
						{
							foreach ( Control control in topControl.Controls )
							{
								if ( control.Focused )
								{
									chatText.Focus ();
									chatText.ScrollToCaret ();
									chatText.Refresh ();

									// フォーカスは戻そう
									control.Focus ();

									// Returning here skips the fallback below, which would
									// otherwise move focus into the input box.
									return;
								}
							}
						}
					}
				}
			}
			catch
			{}

			// Reached when no panel child held focus or the search threw; focus ends up in the
			// input box.
			chatText.Focus ();
			chatText.ScrollToCaret ();
			chatText.Refresh ();

			inputText.Focus ();
		}

		// リンクをクリックした
		private void chatText_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			try
			{
				// リンク先URIを関連付けられたプログラムで開く
				Uri uri = new Uri ( e.LinkText );
				// Only http, https, ftp and mailto links are launched; any other scheme, or a
				// string Uri cannot parse, ends in the error box.
				if ( !IsOpenableLink ( uri ) )
				{
					throw new ArgumentException ( e.LinkText );
				}
				// AbsoluteUri hands the normalized form of the parsed link to the shell, which
				// opens it with the associated program.
				System.Diagnostics.Process.Start ( uri.AbsoluteUri );
			}
			catch
			{
				// エラー表示
				MessageBox.Show(
					String.Format ( "{0} を表示できませんでした", e.LinkText ),
					PlayerName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Stop
					);
			}
		}

		// 入力欄ボックスでリンクをクリックした
		private void inputText_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
		{
			try
			{
				// リンク先URIを関連付けられたプログラムで開く
				Uri uri = new Uri ( e.LinkText );
				// Same scheme check and error path as the chat log's link handler.
				if ( !IsOpenableLink ( uri ) )
				{
					throw new ArgumentException ( e.LinkText );
				}
				System.Diagnostics.Process.Start ( uri.AbsoluteUri );
			}
			catch
			{
				// エラー表示
				MessageBox.Show(
					String.Format ( "{0} を表示できませんでした", e.LinkText ),
					PlayerName,
					MessageBoxButtons.OK,
					MessageBoxIcon.Stop
					);
			}
		}

		#region CoIP.Session class's events

		/// <summary>
		/// Clears the previous session's log and enables the tool panel; the title combines both
		/// names, so a session named Room gives "Room - CoIP Player".
		/// </summary>
		private void CoIPClient_Connect_Complete(PlayerDescription playerInfo)
		{
			// 受信内容をクリア
			chatText.Clear ();

			// ツールボックスを有効化
			toolPanel.Enabled = true;

			// SessionName is read from the client at completion time rather than from playerInfo.
			this.Text = CoIPClient.SessionName + " - " + PlayerName;
		}

		// セッションが切断されたときの処理
		private void CoIPClient_Session_Terminated()
		{
			// プレーヤ一覧からキャラクターを削除
			playerListView.Items.Clear ();

			// 状態アイコンをもとに戻す
			voiceStatusLabel.Enabled = false;
			// Resets the voice label to the same disabled state the designer gives it.
			voiceStatusLabel.Text = "接続していません";
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.Control );

			// ツールボックスを無効化
			toolPanel.Enabled = false;
			// 送信ボタンを無効化
			sendButton.Enabled = false;

			// ウィンドウタイトルをもとに戻す
			this.Text = PlayerName;

			// その旨アナウンス
			PlaySound ( NotifySoundFile, IntPtr.Zero, 0U );

			// ステータスバーに状態を表示する
			statusBar.Text = "接続していません";
		}

		// データを受け取ったときの処理
		private void CoIPClient_Message_Received ( PlayerDescription playerInfo, string message )
		{
			// The extra 40 characters are only an initial capacity for the name and separator; the
			// builder grows if the name is longer.
			StringBuilder string_tmp = new StringBuilder ( message.Length + 40 );

			// 受信テキストを加工
			string_tmp.Append ( playerInfo.Name );
			// Host messages use " > " and others " : ", so host "A" sending "hi" appears as "A >
			// hi" followed by a newline.
			if ( !playerInfo.Host )
			{
				string_tmp.Append ( " : " );
			}
			else
			{
				string_tmp.Append ( " > " );
			}
			string_tmp.Append ( message );
			string_tmp.Append ( Environment.NewLine );

			// テキストボックスに受け取ったメッセージを末尾へ追加
			chatText.AppendText ( string_tmp.ToString () );
		}

		// ボイスプレイヤーが作成されたときの処理
		private void CoIPClient_Voice_PlayerCreated ( PlayerDescription playerInfo )
		{
			// The player ID goes in a second subitem; with only the name column defined in Details
			// view it is not displayed and serves as the lookup key.
			ListViewItem newListViewItem = new ListViewItem ( playerInfo.Name );
			newListViewItem.SubItems.Add ( playerInfo.ID.ToString () );

			// すでに登録されているかをチェックする
			foreach ( ListViewItem playerListItem in playerListView.Items )
			{
				// プレーヤーのIDから同一プレーヤーを検出
				if ( playerListItem.SubItems[1].Text == playerInfo.ID.ToString () )
				{
					// 登録済みなので、いったん登録を完全に破棄する
					playerListItem.Remove ();
					// Only the first item with a matching ID is removed, after which the fresh
					// item is added, so re-creating a player replaces its row instead of
					// duplicating it.
					break;
				}
			}

			// プレーヤーを登録する
			playerListView.Items.Add ( newListViewItem );
			// The local player's row is bold and voice players' rows are tinted; the list's
			// ascending sort orders rows by name.
			if ( playerInfo.ID == CoIPClient.LocalPlayerID )
			{
				newListViewItem.Font = new Font ( newListViewItem.Font, FontStyle.Bold );
			}
			if ( playerInfo.IsVoice )
			{
				newListViewItem.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.MistyRose );
			}

			// Any player creation marks the voice session as playing, regardless of which player
			// it was.
			voiceStatusLabel.Enabled = true;
			voiceStatusLabel.Text = "再生中";
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.LemonChiffon );

			// ステータスバーに状態を表示する
			statusBar.Text = String.Format ( "{0} ユーザが接続中", playerListView.Items.Count );

			// その旨アナウンス
			PlaySound ( BalloonSoundFile, IntPtr.Zero, SND_ASYNC );
		}

		// ボイスプレイヤーが削除されたときの処理
		private void CoIPClient_Voice_PlayerDeleted ( PlayerDescription playerInfo )
		{
			// プレーヤ一覧からキャラクターを削除
			foreach ( ListViewItem playerListItem in playerListView.Items )
			{
				// A matched removal updates the count and returns without touching the voice
				// label.
				if ( playerListItem.SubItems[1].Text == playerInfo.ID.ToString () )
				{
					playerListItem.Remove ();
					statusBar.Text = String.Format ( "{0} ユーザが接続中", playerListView.Items.Count );
					PlaySound ( BalloonSoundFile, IntPtr.Zero, SND_ASYNC );
					// Only when no row matched does control reach the reset below, which marks the
					// voice session as not connected.
					return;
				}
			}

			// 状態アイコン初期化
			voiceStatusLabel.Enabled = false;
			voiceStatusLabel.Text = "接続していません";
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.Control );

			// ステータスバーに状態を表示する
			statusBar.Text = String.Format ( "{0} ユーザが接続中", playerListView.Items.Count );

			// その旨アナウンス
			PlaySound ( BalloonSoundFile, IntPtr.Zero, SND_ASYNC );
		}

		// ボイスプレイヤー再生開始したときの処理
		private void CoIPClient_Voice_PlayerStarted ( PlayerDescription playerInfo ){}


		// ボイスプレイヤー再生終了したときの処理
		private void CoIPClient_Voice_PlayerStopped ( PlayerDescription playerInfo ){}

		// 録音開始したときの処理
		private void CoIPClient_Voice_RecordStarted()
		{
			// 状態表示を録音中に
			voiceStatusLabel.Text = "録音中";
			// MistyRose marks recording, the same tint used for voice players in the list.
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.MistyRose );

			volumeBar.Enabled = true;
			AGCCheck.Enabled = true;
			muteCheck.Enabled = true;
		}

		// 録音終了したときの処理
		private void CoIPClient_Voice_RecordStopped()
		{
			// 状態アイコンを変更する
			if ( CoIPClient.IsRecorded )
			{
				// When recording is still possible the label reads "recording available" and input
				// controls stay usable; otherwise it reverts to "playing" and they are disabled.
				voiceStatusLabel.Text = "録音可能";

				volumeBar.Enabled = true;
				AGCCheck.Enabled = true;
				muteCheck.Enabled = true;
			}
			else
			{
				voiceStatusLabel.Text = "再生中";

				volumeBar.Enabled = false;
				AGCCheck.Enabled = false;
				muteCheck.Enabled = false;
			}
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.LemonChiffon );
		}

		// ボイスセッション得フォーカスしたときの処理
		private void CoIPClient_Voice_GainFocus()
		{
			// Regaining focus restores the recording label only when the client can record;
			// otherwise the label is left as it was.
			if ( CoIPClient.IsRecorded )
			{
				voiceStatusLabel.Text = "録音中";
			}
		}

		// ボイスセッションがフォーカスを失ったときの処理
		private void CoIPClient_Voice_LostFocus(){}

		// ボイスセッションが切断されたときの処理
		private void CoIPClient_Voice_SessionLost()
		{
			// 状態アイコンを変更する
			voiceStatusLabel.Enabled = false;
			voiceStatusLabel.Text = "接続していません";
			voiceStatusLabel.BackColor = Color.FromKnownColor ( System.Drawing.KnownColor.Control );
		}

		// 録音時の入力レベルを受け取ったときの処理
		private void CoIPClient_Voice_InputLevel ( int volumeLevel )
		{
			// Setting TrackBar.Value outside 0 to 100 throws, so volumeLevel must stay within the
			// bar's range; without a usable record volume the bar is locked at its midpoint
			// default of 50.
			if ( !CoIPClient.IsRecordVolumeAvailable )
			{
				volumeBar.Enabled = false;
				volumeBar.Value = 50;
			}
			else
			{
				volumeBar.Enabled = true;
				volumeBar.Value = volumeLevel;
			}
		}
		#endregion
		
		#region COMMON ROUTINE

		// 関連付けられたプログラムで開くリンクのスキームか
		private static bool IsOpenableLink ( Uri uri )
		{
			// Scheme comparison uses Uri's own constants, matching the lowercase schemes Uri
			// produces.
			return uri.Scheme == Uri.UriSchemeHttp
				|| uri.Scheme == Uri.UriSchemeHttps
				|| uri.Scheme == Uri.UriSchemeFtp
				|| uri.Scheme == Uri.UriSchemeMailto;
		}

		// ポップアップメニュー元コントロールの取得
		private RichTextBox PopupSourceTextBox()
		{
			// Identifies the box that opened the context menu by focus; with neither box focused
			// it returns null to every caller above.
			if ( inputText.Focused )
			{
				return inputText;
			}
			else if ( chatText.Focused )
			{
				return chatText;
			}
			else
			{
				return null;
			}
		}

		#endregion

	}
}
