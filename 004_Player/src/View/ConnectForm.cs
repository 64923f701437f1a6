/*
 * Shows a dialog that collects a player name, server address, port and optional password, then
 * joins a DirectPlay client-server session through the client object passed to the constructor.
 * The constructor fills the controls from saved settings, and every input change re-checks whether
 * joining is allowed. On join, the player information is set on the client, the inputs are locked,
 * and a synchronous connect is attempted. Success saves the settings and closes the dialog with
 * OK. Failure shows a message and unlocks the inputs. The Canceled flag decides whether disposing
 * the form also disposes the client.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace CoIP.View
{
	public class Connect : System.Windows.Forms.Form
	{
		#region デザイナ生成のコード
		private System.Windows.Forms.TextBox addressTextBox;
		private System.Windows.Forms.Label descriptionLabel;
		private System.Windows.Forms.Label addressLabel;
		private System.Windows.Forms.Label portLabel;
		private System.Windows.Forms.NumericUpDown portUpDown;
		private System.Windows.Forms.Label playerNameLabel;
		private System.Windows.Forms.TextBox playerNameTextBox;
		private System.Windows.Forms.Label passwordLabel;
		private System.Windows.Forms.TextBox passwordTextBox;
		private System.Windows.Forms.Button joinButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.Panel descriptionLine;
		private System.Windows.Forms.RadioButton passwordNoneRadio;
		private System.Windows.Forms.RadioButton passwordMoreRadio;
		private System.Windows.Forms.ToolTip toolTip;
		/// <summary>
		/// Client supplied by the caller; this form disposes it only when no connect has succeeded.
		/// </summary>
		private Microsoft.DirectX.DirectPlay.Client Session = null;
		private System.ComponentModel.IContainer components;

		#endregion

		[DllImport("user32.dll")]
		public static extern bool MessageBeep(BeepType beepType);
		public enum BeepType
		{
			SimpleBeep			= -1,	//スピーカーからビープ音を鳴らす
			Ok					= 0x00000000,
			IconAsterisk		= 0x00000040,
			IconExclamation		= 0x00000030,
			IconHand			= 0x00000010,
			IconQuestion		= 0x00000020
		}

		/// <summary>
		/// Starts true and is cleared only after Session.Connect returns without throwing.
		/// </summary>
		bool Canceled = true;
		bool Retry = false;

		public Connect(Microsoft.DirectX.DirectPlay.Client session)
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			Session = session;

			// Join starts disabled in the designer, and a missing settings file leaves the text
			// boxes unchanged, so the button state is evaluated explicitly here.
			LoadSetting();
			EnabledJoinButton();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}

				// After a successful connect, Canceled is false, so the client stays alive for the
				// caller.
				if (Session != null && Canceled)
				{
					Session.Dispose();
					Session = null;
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
			this.addressTextBox = new System.Windows.Forms.TextBox();
			this.descriptionLabel = new System.Windows.Forms.Label();
			this.addressLabel = new System.Windows.Forms.Label();
			this.portLabel = new System.Windows.Forms.Label();
			this.portUpDown = new System.Windows.Forms.NumericUpDown();
			this.playerNameLabel = new System.Windows.Forms.Label();
			this.playerNameTextBox = new System.Windows.Forms.TextBox();
			this.passwordLabel = new System.Windows.Forms.Label();
			this.passwordTextBox = new System.Windows.Forms.TextBox();
			this.joinButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.descriptionLine = new System.Windows.Forms.Panel();
			this.passwordNoneRadio = new System.Windows.Forms.RadioButton();
			this.passwordMoreRadio = new System.Windows.Forms.RadioButton();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// addressTextBox
			// 
			this.addressTextBox.Location = new System.Drawing.Point(88, 96);
			this.addressTextBox.Name = "addressTextBox";
			this.addressTextBox.Size = new System.Drawing.Size(232, 22);
			this.addressTextBox.TabIndex = 5;
			this.addressTextBox.Text = "";
			this.toolTip.SetToolTip(this.addressTextBox, "接続するサーバのアドレスを入力します。IPv4およびIPv6アドレスに対応。");
			this.addressTextBox.TextChanged += new System.EventHandler(this.addressTextBox_TextChanged);
			// 
			// descriptionLabel
			// 
			this.descriptionLabel.Location = new System.Drawing.Point(8, 8);
			this.descriptionLabel.Name = "descriptionLabel";
			this.descriptionLabel.Size = new System.Drawing.Size(320, 32);
			this.descriptionLabel.TabIndex = 0;
			this.descriptionLabel.Text = "サーバのIPアドレスまたはホスト名を入力し、[参加]ボタンをクリックしてサーバに接続してください。";
			// 
			// addressLabel
			// 
			this.addressLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.addressLabel.Location = new System.Drawing.Point(16, 96);
			this.addressLabel.Name = "addressLabel";
			this.addressLabel.Size = new System.Drawing.Size(64, 24);
			this.addressLabel.TabIndex = 4;
			this.addressLabel.Text = "アドレス(&A):";
			this.addressLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.addressLabel, "接続するサーバのアドレスを入力します。IPv4およびIPv6アドレスに対応。");
			// 
			// portLabel
			// 
			this.portLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.portLabel.Location = new System.Drawing.Point(16, 128);
			this.portLabel.Name = "portLabel";
			this.portLabel.Size = new System.Drawing.Size(64, 24);
			this.portLabel.TabIndex = 6;
			this.portLabel.Text = "ポート(&P):";
			this.portLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTip.SetToolTip(this.portLabel, "接続するサーバのポート番号を入力します");
			// 
			// portUpDown
			// 
			this.portUpDown.Location = new System.Drawing.Point(88, 128);
			this.portUpDown.Maximum = new System.Decimal(new int[] {
																	   65535,
																	   0,
																	   0,
																	   0});
			this.portUpDown.Minimum = new System.Decimal(new int[] {
																	   1,
																	   0,
																	   0,
																	   0});
			this.portUpDown.Name = "portUpDown";
			this.portUpDown.Size = new System.Drawing.Size(56, 22);
			this.portUpDown.TabIndex = 7;
			this.toolTip.SetToolTip(this.portUpDown, "接続するサーバのポート番号を入力します");
			this.portUpDown.Value = new System.Decimal(new int[] {
																	 2502,
																	 0,
																	 0,
																	 0});
			this.portUpDown.Enter += new System.EventHandler(this.portUpDown_Enter);
			this.portUpDown.ValueChanged += new System.EventHandler(this.portUpDown_ValueChanged);
			// 
			// playerNameLabel
			// 
			this.playerNameLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.playerNameLabel.Location = new System.Drawing.Point(16, 64);
			this.playerNameLabel.Name = "playerNameLabel";
			this.playerNameLabel.Size = new System.Drawing.Size(72, 24);
			this.playerNameLabel.TabIndex = 2;
			this.playerNameLabel.Text = "ユーザ名(&N):";
			this.toolTip.SetToolTip(this.playerNameLabel, "他のユーザに公開する名前を入力します");
			// 
			// playerNameTextBox
			// 
			this.playerNameTextBox.Location = new System.Drawing.Point(88, 64);
			this.playerNameTextBox.Name = "playerNameTextBox";
			this.playerNameTextBox.Size = new System.Drawing.Size(136, 22);
			this.playerNameTextBox.TabIndex = 3;
			this.playerNameTextBox.Text = "";
			this.toolTip.SetToolTip(this.playerNameTextBox, "他のユーザに公開する名前を入力します");
			this.playerNameTextBox.TextChanged += new System.EventHandler(this.playerNameTextBox_TextChanged);
			// 
			// passwordLabel
			// 
			this.passwordLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.passwordLabel.Location = new System.Drawing.Point(16, 168);
			this.passwordLabel.Name = "passwordLabel";
			this.passwordLabel.Size = new System.Drawing.Size(72, 24);
			this.passwordLabel.TabIndex = 8;
			this.passwordLabel.Text = "パスワード(&P):";
			this.toolTip.SetToolTip(this.passwordLabel, "接続するときに利用するパスワードを入力します");
			// 
			// passwordTextBox
			// 
			this.passwordTextBox.Enabled = false;
			this.passwordTextBox.Location = new System.Drawing.Point(160, 164);
			this.passwordTextBox.Name = "passwordTextBox";
			this.passwordTextBox.PasswordChar = '*';
			this.passwordTextBox.Size = new System.Drawing.Size(160, 22);
			this.passwordTextBox.TabIndex = 11;
			this.passwordTextBox.Text = "";
			this.toolTip.SetToolTip(this.passwordTextBox, "接続するときに利用するパスワードを入力します");
			this.passwordTextBox.TextChanged += new System.EventHandler(this.passwordTextBox_TextChanged);
			// 
			// joinButton
			// 
			this.joinButton.Enabled = false;
			this.joinButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.joinButton.Location = new System.Drawing.Point(24, 216);
			this.joinButton.Name = "joinButton";
			this.joinButton.Size = new System.Drawing.Size(128, 23);
			this.joinButton.TabIndex = 12;
			this.joinButton.Text = "参加(&J)";
			this.toolTip.SetToolTip(this.joinButton, "セッションに参加します");
			this.joinButton.Click += new System.EventHandler(this.joinButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(184, 216);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(128, 23);
			this.cancelButton.TabIndex = 13;
			this.cancelButton.Text = "キャンセル";
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// descriptionLine
			// 
			this.descriptionLine.BackColor = System.Drawing.SystemColors.ControlDark;
			this.descriptionLine.Location = new System.Drawing.Point(8, 48);
			this.descriptionLine.Name = "descriptionLine";
			this.descriptionLine.Size = new System.Drawing.Size(320, 1);
			this.descriptionLine.TabIndex = 1;
			// 
			// passwordNoneRadio
			// 
			this.passwordNoneRadio.Checked = true;
			this.passwordNoneRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.passwordNoneRadio.Location = new System.Drawing.Point(88, 168);
			this.passwordNoneRadio.Name = "passwordNoneRadio";
			this.passwordNoneRadio.Size = new System.Drawing.Size(48, 16);
			this.passwordNoneRadio.TabIndex = 9;
			this.passwordNoneRadio.TabStop = true;
			this.passwordNoneRadio.Text = "なし";
			this.toolTip.SetToolTip(this.passwordNoneRadio, "パスワードを使用しません");
			this.passwordNoneRadio.CheckedChanged += new System.EventHandler(this.passwordNoneRadio_CheckedChanged);
			// 
			// passwordMoreRadio
			// 
			this.passwordMoreRadio.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.passwordMoreRadio.Location = new System.Drawing.Point(144, 168);
			this.passwordMoreRadio.Name = "passwordMoreRadio";
			this.passwordMoreRadio.Size = new System.Drawing.Size(16, 16);
			this.passwordMoreRadio.TabIndex = 10;
			this.toolTip.SetToolTip(this.passwordMoreRadio, "接続するときにパスワードを利用します");
			this.passwordMoreRadio.CheckedChanged += new System.EventHandler(this.passwordMoreRadio_CheckedChanged);
			// 
			// Connect
			// 
			this.AcceptButton = this.joinButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(336, 256);
			this.Controls.Add(this.passwordMoreRadio);
			this.Controls.Add(this.passwordNoneRadio);
			this.Controls.Add(this.descriptionLine);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.joinButton);
			this.Controls.Add(this.passwordTextBox);
			this.Controls.Add(this.passwordLabel);
			this.Controls.Add(this.playerNameTextBox);
			this.Controls.Add(this.playerNameLabel);
			this.Controls.Add(this.portUpDown);
			this.Controls.Add(this.portLabel);
			this.Controls.Add(this.addressLabel);
			this.Controls.Add(this.descriptionLabel);
			this.Controls.Add(this.addressTextBox);
			this.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 288);
			this.Name = "Connect";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "セッションに接続";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Connect_Closing);
			this.Closed += new System.EventHandler(this.Connect_Closed);
			((System.ComponentModel.ISupportInitialize)(this.portUpDown)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void Connect_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// When Retry is set, one close request is refused and the flag is cleared.
			if (Retry)
			{
				Retry = false;
				e.Cancel = true;
			}
		}

		private void Connect_Closed(object sender, System.EventArgs e)
		{
			// Dispose(true) runs here, which also disposes the client if Canceled is still true.
			Dispose();
		}

		private void joinButton_Click(object sender, System.EventArgs e)
		{
			Microsoft.DirectX.DirectPlay.ApplicationDescription appDesc;
			appDesc = new Microsoft.DirectX.DirectPlay.ApplicationDescription();

			appDesc.GuidApplication = CoIP.ApplicationGuid.ID;
			// The session is client-server and fast-signed; RequirePassword is added below only in
			// password mode.
			appDesc.Flags = Microsoft.DirectX.DirectPlay.SessionFlags.ClientServer
				| Microsoft.DirectX.DirectPlay.SessionFlags.NoDpnServer
				| Microsoft.DirectX.DirectPlay.SessionFlags.FastSigned;
			if (passwordMoreRadio.Checked)
			{
				appDesc.Flags |= Microsoft.DirectX.DirectPlay.SessionFlags.RequirePassword;
				appDesc.Password = passwordTextBox.Text;
			}

			Microsoft.DirectX.DirectPlay.Address localAddr;	//クライアント側のDirectPlayアドレスオブジェクト
			localAddr = new Microsoft.DirectX.DirectPlay.Address();
			//TCP/IP通信プロバイダを設定
			localAddr.ServiceProvider = Microsoft.DirectX.DirectPlay.Address.ServiceProviderTcpIp;

			Microsoft.DirectX.DirectPlay.Address sessionAddr;	//サーバのアドレスオブジェクト
			sessionAddr = new Microsoft.DirectX.DirectPlay.Address();
			//TCP/IP通信プロバイダを設定
			sessionAddr.ServiceProvider = Microsoft.DirectX.DirectPlay.Address.ServiceProviderTcpIp;

			//ホスト名を追加
			sessionAddr.AddComponent(Microsoft.DirectX.DirectPlay.Address.KeyHostname, addressTextBox.Text);
			//ポートを追加
			sessionAddr.AddComponent(Microsoft.DirectX.DirectPlay.Address.KeyPort, (int)this.portUpDown.Value);

			Microsoft.DirectX.DirectPlay.PlayerInformation userInfo;	//ユーザ情報
			userInfo = new Microsoft.DirectX.DirectPlay.PlayerInformation();
			try
			{
				userInfo.Name = playerNameTextBox.Text;	//ユーザの名前を設定
				// If setting the client information throws, the method returns before any control
				// is disabled, so the form stays editable.
				Session.SetClientInformation(userInfo, Microsoft.DirectX.DirectPlay.SyncFlags.ClientInformation);	//ユーザ情報を反映
			}
			catch
			{
				playerNameTextBox.SelectAll();
				playerNameTextBox.Focus();
				MessageBox.Show("ユーザ情報の設定中にエラーが発生しました", Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			// Connect runs synchronously on the UI thread, so the inputs are locked and Refresh
			// forces a repaint before the call blocks.
			playerNameLabel.Enabled = false;
			playerNameTextBox.Enabled = false;
			addressLabel.Enabled = false;
			addressTextBox.Enabled = false;
			portLabel.Enabled = false;
			portUpDown.Enabled = false;
			passwordLabel.Enabled = false;
			passwordNoneRadio.Enabled = false;
			passwordMoreRadio.Enabled = false;
			passwordTextBox.Enabled = false;
			joinButton.Enabled = false;
			cancelButton.Enabled = false;
			Cursor = System.Windows.Forms.Cursors.WaitCursor;
			Refresh();
			try
			{
				//指定したアプリケーションでサーバに接続を試みる
				Session.Connect(appDesc, sessionAddr, localAddr, null,
					Microsoft.DirectX.DirectPlay.ConnectFlags.Sync
					| Microsoft.DirectX.DirectPlay.ConnectFlags.OkToQueryForAddressing);

				Retry = false;
				Canceled = false;

				SaveSetting();
				// Setting DialogResult on a modal form closes it after this handler returns; the
				// finally block still runs first.
				DialogResult = DialogResult.OK;
			}
			catch (Microsoft.DirectX.DirectPlay.InvalidHostAddressException)
			{
				Retry = true;
				addressTextBox.SelectAll();
				addressTextBox.Focus();
				MessageBox.Show(string.Format("{0} に接続できませんでした\n\n接続先アドレスを確認してください", addressTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch (Microsoft.DirectX.DirectPlay.InvalidPasswordException)
			{
				// The message depends on which radio was checked: none selected means a password
				// is required, while password mode means the entered password was wrong. Either
				// way, the form switches to password mode and focuses the password box.
				Retry = true;
				if (passwordNoneRadio.Checked)
				{
					MessageBox.Show("セッションに接続するにはパスワードが必要です", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else
				{
					MessageBox.Show("パスワードが正しくありません", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				passwordMoreRadio.Enabled = true;
				passwordMoreRadio.Checked = true;
				passwordTextBox.Focus();
			}
			catch (Microsoft.DirectX.DirectPlay.SessionFullException)
			{
				Retry = true;
				MessageBox.Show(string.Format("{0} は最大ユーザ数制限に達したため接続できませんでした", addressTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			catch
			{
				Retry = true;
				MessageBox.Show(string.Format("{0} に接続できませんでした\n\n不明なエラーです", addressTextBox.Text), Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			finally
			{
				// Runs after success as well as failure; the password box is re-enabled only when
				// password mode is checked, which matches the radio handler.
				Retry = false;
				playerNameLabel.Enabled = true;
				playerNameTextBox.Enabled = true;
				addressLabel.Enabled = true;
				addressTextBox.Enabled = true;
				portLabel.Enabled = true;
				portUpDown.Enabled = true;
				passwordLabel.Enabled = true;
				passwordNoneRadio.Enabled = true;
				passwordMoreRadio.Enabled = true;
				if (passwordMoreRadio.Checked)
					passwordTextBox.Enabled = true;
				else
					passwordTextBox.Enabled = false;
				joinButton.Enabled = true;
				cancelButton.Enabled = true;
				joinButton.Focus();
				Cursor = System.Windows.Forms.Cursors.Default;
			}
		}

		private void cancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void passwordNoneRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (passwordNoneRadio.Checked)
			{
				passwordTextBox.Enabled = false;
			}
			else
			{
				// The two radios form a group, so None being unchecked means password mode is on.
				passwordTextBox.Enabled = true;
				passwordTextBox.Focus();
			}
			EnabledJoinButton();
		}

		private void portUpDown_Enter(object sender, System.EventArgs e)
		{
			// Selects the digits of the current value so that typing replaces it; for 2502, the
			// length is 4, so characters 0..3 are selected.
			portUpDown.Select(0, portUpDown.Value.ToString().Length);
		}

		private void playerNameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			EnabledJoinButton();
		}

		private void addressTextBox_TextChanged(object sender, System.EventArgs e)
		{
			EnabledJoinButton();
		}

		private void portUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			EnabledJoinButton();
		}

		private void passwordTextBox_TextChanged(object sender, System.EventArgs e)
		{
			EnabledJoinButton();
		}

		private void passwordMoreRadio_CheckedChanged(object sender, System.EventArgs e)
		{
			if (passwordMoreRadio.Checked)
			{
				passwordTextBox.Focus();
			}
		}

		private void EnabledJoinButton()
		{
			// Only the name and address are checked, after trimming, so a name of only spaces
			// keeps Join disabled; an empty password in password mode does not.
			if ((playerNameTextBox.Text.Trim().Length > 0)
				&& (addressTextBox.Text.Trim().Length > 0))
			{
				joinButton.Enabled = true;
			}
			else
			{
				joinButton.Enabled = false;
			}
		}

		//保存した設定の読み込み
		private void LoadSetting()
		{
			PlayerSettings settings = new PlayerSettings();

			try
			{
				// With no settings file, the designer defaults remain: port 2502, no password,
				// empty name and address.
				settings.Load();
			}
			catch (System.IO.FileNotFoundException)
			{
				return;
			}

			playerNameTextBox.Text = settings.PlayerName;
			addressTextBox.Text = settings.ServerAddress;
			// Assigning a stored port outside 1..65535 to the NumericUpDown would throw; the code
			// does not catch this.
			portUpDown.Value = (decimal)settings.PortNumber;
			// A non-empty stored password turns on password mode; otherwise the password box is
			// cleared and None is selected.
			if (settings.Password.Length > 0)
			{
				passwordMoreRadio.Checked = true;
				passwordTextBox.Text = settings.Password;
			}
			else
			{
				passwordTextBox.Text = string.Empty;
				passwordNoneRadio.Checked = true;
			}
		}

		//現在の設定の保存
		private void SaveSetting()
		{
			// Called only after a successful connect, so the saved values are ones that reached a
			// server.
			PlayerSettings settings = new PlayerSettings();

			settings.PlayerName = playerNameTextBox.Text;
			settings.ServerAddress = addressTextBox.Text;
			settings.PortNumber = (int)portUpDown.Value;
			// In no-password mode, Password is left unassigned rather than set from the text box.
			if (passwordMoreRadio.Checked)
				settings.Password = passwordTextBox.Text;

			settings.Save();
		}
	}
}
