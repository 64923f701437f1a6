/*
 * Drives the Player form against a session hosted by a Manager, joining through the Connect
 * dialog. Each test watches the title, status bar, player list, chat and voice status follow the
 * session. menuFileJoin_Click shows the dialog modally, so a 50 ms Windows Forms timer does the
 * typing and clicking while that call blocks, and the timer is disposed once the call returns.
 * Join hands the player back only after the title names the session.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using CoIP.View;
using Xunit;

namespace CoIP.Tests
{
	/// <summary>
	/// CoIP Player's jobs, joining a session that CoIP Manager hosts on this machine.
	/// </summary>
	public class PlayerTests : ProgramTest
	{
		/// <summary>
		/// Opens CoIP Player and joins through File > Join, filling the Connect dialog as its user does.
		/// </summary>
		private Player Join(int port, string name, string password)
		{
			Player player = Open(new Player());
			Timer fill = new Timer();
			fill.Interval = 50;
			fill.Tick += delegate
			{
				// Polls until a visible Connect dialog exists; the timer stops at the first one,
				// so the dialog is filled only once.
				Connect dialog = Application.OpenForms.OfType<Connect>().FirstOrDefault(form => form.Visible);
				if(dialog == null)
				{
					return;
				}
				fill.Stop();
				Field<TextBox>(dialog, "playerNameTextBox").Text = name;
				Field<TextBox>(dialog, "addressTextBox").Text = "127.0.0.1";
				Field<NumericUpDown>(dialog, "portUpDown").Value = port;
				// Exactly one password radio ends up checked: the one for a password when one is
				// given, otherwise the one for none, with null becoming empty text.
				Field<RadioButton>(dialog, "passwordMoreRadio").Checked = password != null;
				Field<RadioButton>(dialog, "passwordNoneRadio").Checked = password == null;
				Field<TextBox>(dialog, "passwordTextBox").Text = password ?? "";
				Field<Button>(dialog, "joinButton").PerformClick();
			};
			fill.Start();
			Call(player, "menuFileJoin_Click", null, EventArgs.Empty);
			fill.Dispose();
			// The join counts as done only when the title shows the session name Room.
			Until(() => player.Text == "Room - CoIP Player");
			return player;
		}

		private static string Chat(Form form, string name)
		{
			return Field<RichTextBox>(form, name).Text;
		}

		private static string Status(Player player)
		{
			return Field<StatusBar>(player, "statusBar").Text;
		}

		[Fact]
		public void WindowOpens()
		{
			Player player = Open(new Player());

			// This is the status before any join; the same text is expected again after a refusal
			// or after being dropped.
			Assert.Equal("接続していません", Status(player));
			Assert.NotNull(player.Icon);
		}

		[Fact]
		public void JoinShowsTheSessionAndOffersTheValuesNextTime()
		{
			int port = FreePort();
			Host(port, "pw", 0, "");

			Join(port, "Alice", "pw");

			CoIP.View.PlayerSettings settings = new CoIP.View.PlayerSettings();
			// Load without a path reads the stored settings, which the join is expected to have
			// written from the dialog, password included.
			settings.Load();
			Assert.Equal("Alice", settings.PlayerName);
			Assert.Equal("127.0.0.1", settings.ServerAddress);
			Assert.Equal(port, settings.PortNumber);
			Assert.Equal("pw", settings.Password);
		}

		[Fact]
		public void RefusedForNoPasswordTheDialogTurnsThePasswordOnAndClosesAtOnce()
		{
			int port = FreePort();
			Host(port, "pw", 0, "");
			Player player = Open(new Player());
			// dialog remembers the first Connect shown, and refused, passwordOn and closes record
			// what the timer saw, for the checks made after the modal call returns.
			Connect dialog = null;
			bool refused = false, passwordOn = false;
			int closes = 0;
			Timer drive = new Timer();
			drive.Interval = 50;
			drive.Tick += delegate
			{
				// A message box is handled first: its text is compared with the password-required
				// message, and the box is closed so the dialog can go on.
				Form box = ShownMessage();
				if(box != null)
				{
					refused = Field<string>(box, "msgbox_text") == "セッションに接続するにはパスワードが必要です";
					box.Close();
					return;
				}
				Connect shown = Application.OpenForms.OfType<Connect>().FirstOrDefault(form => form.Visible);
				if(shown == null)
				{
					return;
				}
				if(dialog == null)
				{
					dialog = shown;
					Field<TextBox>(dialog, "playerNameTextBox").Text = "Alice";
					Field<TextBox>(dialog, "addressTextBox").Text = "127.0.0.1";
					Field<NumericUpDown>(dialog, "portUpDown").Value = port;
					Field<RadioButton>(dialog, "passwordNoneRadio").Checked = true;
					// The click is posted with BeginInvoke instead of being run inside the tick,
					// so a modal box raised by the join does not block this handler.
					dialog.BeginInvoke(new MethodInvoker(Field<Button>(dialog, "joinButton").PerformClick));
				}
				else if(refused)
				{
					// After the refusal, the dialog must still be open with the password option on
					// and its text box enabled; closing it here must happen exactly once.
					passwordOn = Field<RadioButton>(dialog, "passwordMoreRadio").Checked && Field<TextBox>(dialog, "passwordTextBox").Enabled;
					closes++;
					dialog.Close();
				}
			};
			drive.Start();

			Call(player, "menuFileJoin_Click", null, EventArgs.Empty);
			drive.Dispose();

			Assert.True(refused);
			Assert.True(passwordOn);
			Assert.Equal(1, closes);
			Assert.Equal("接続していません", Status(player));
		}

		[Fact]
		public void ChatAndPlayerListFollowTheSession()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			Player player = Join(port, "Alice", null);
			ListView players = Field<ListView>(player, "playerListView");
			Until(() => Names(players).Contains("Alice"));
			// The player's own entry is bold in its list.
			Assert.True(players.Items.Cast<ListViewItem>().Single(item => item.Text == "Alice").Font.Bold);

			Guest bob = new Guest(port, "Bob", null);
			// The status bar counts connected users, going from 2 to 1 when the second guest
			// leaves.
			Until(() => Names(players).Contains("Bob") && Status(player) == "2 ユーザが接続中");
			Field<TextBox>(manager, "chatInputTextBox").Text = "hello";
			// Host and player each send through their send buttons, and each must see the other's
			// line in its own format.
			Call(manager, "chatSendButton_Click", null, EventArgs.Empty);
			Field<RichTextBox>(player, "inputText").Text = "hi";
			Call(player, "sendButton_Click", null, EventArgs.Empty);
			Until(() => Chat(player, "chatText").Contains("Room > hello") && Chat(manager, "chatMessageTextBox").Contains("Alice : hi"));

			bob.Client.Dispose();
			Until(() => !Names(players).Contains("Bob") && Status(player) == "1 ユーザが接続中");
			// A guest leaving must leave the voice label at the playback text.
			Assert.Equal("再生中", Field<Label>(player, "voiceStatusLabel").Text);
		}

		[Fact]
		public void VoiceAddedByTheHostRecords()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			Player player = Join(port, "Alice", null);
			Label status = Field<Label>(player, "voiceStatusLabel");
			CheckBox mute = Field<CheckBox>(player, "muteCheck");
			ListView players = Field<ListView>(manager, "sessionPlayerListView");
			// Waits for the playback-only text before the host adds voice, so the change that
			// follows is caused by the add.
			Until(() => Names(players).Contains("Alice") && status.Text == "再生中");

			Select(players, "Alice");
			Call(manager, "voiceActivateButton_Click", null, EventArgs.Empty);
			// Adding voice switches the label to the recording text and enables mute; checking
			// mute shows a third text, and unchecking returns to recording.
			Until(() => status.Text == "録音中" && mute.Enabled);
			mute.Checked = true;
			Until(() => status.Text == "録音可能");
			mute.Checked = false;
			Until(() => status.Text == "録音中");

			Select(Field<ListView>(manager, "voicePlayerListView"), "Alice");
			Call(manager, "voiceDeactivateButton_Click", null, EventArgs.Empty);
			// Removing voice returns the label to playback and disables mute again.
			Until(() => status.Text == "再生中" && !mute.Enabled);
		}

		[Fact]
		public void DroppedByTheHostTheWindowIsDisconnected()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			Player player = Join(port, "Alice", null);
			ListView players = Field<ListView>(manager, "sessionPlayerListView");
			Until(() => Names(players).Contains("Alice"));

			Select(players, "Alice");
			Call(manager, "contextSessionPlayerDeletePlayer_Click", null, EventArgs.Empty);

			// Being deleted by the host resets the title to the bare program name and the status
			// to its not-connected text, and the client no longer reports a connection.
			Until(() => player.Text == "CoIP Player" && Status(player) == "接続していません");
			Assert.False(Field<ClientSession>(player, "CoIPClient").IsConnected);
		}
	}
}
