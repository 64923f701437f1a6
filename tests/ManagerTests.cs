/*
 * Drives the Manager form through its controls and handlers. Each test hosts a session on a free
 * port and lets Guest clients join, chat, take voice and leave. Network events arrive
 * asynchronously, so list and chat checks are polled with Until rather than made once. Chat, Press
 * and VoiceUser bundle the repeated steps: reading the transcript, typing and firing the input
 * box's KeyDown handler, and joining a guest with voice before adding it through the Add button
 * handler.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using CoIP.View;
using Microsoft.DirectX.DirectPlay;
using Xunit;

namespace CoIP.Tests
{
	/// <summary>
	/// CoIP Manager's jobs, with stand-in clients joining its session as CoIP Player does.
	/// </summary>
	public class ManagerTests : ProgramTest
	{
		/// <summary>
		/// Returns the whole chat transcript, so callers can search it for a formatted line.
		/// </summary>
		private static string Chat(Manager manager)
		{
			return Field<RichTextBox>(manager, "chatMessageTextBox").Text;
		}

		/// <summary>
		/// Sets the text first and then calls the KeyDown handler directly, so the handler sees the
		/// text as if it had been typed; the Keys value chooses between sending and a new line.
		/// </summary>
		private static void Press(Manager manager, string text, Keys keys)
		{
			TextBox input = Field<TextBox>(manager, "chatInputTextBox");
			input.Text = text;
			Call(manager, "chatInputTextBox_KeyDown", input, new KeyEventArgs(keys));
		}

		/// <summary>
		/// Joins Alice with voice, and adds her to the voice users as the Add button does.
		/// </summary>
		private static Guest VoiceUser(Manager manager, int port)
		{
			ListView players = Field<ListView>(manager, "sessionPlayerListView");
			Guest alice = new Guest(port, "Alice", null);
			alice.JoinVoice();
			// Waits for the join to reach the list, because Select can only pick an item that is
			// already there.
			Until(() => Names(players).Contains("Alice"));
			Select(players, "Alice");
			Call(manager, "voiceActivateButton_Click", null, EventArgs.Empty);
			// Returns only once the guest reports recording, so callers can rely on voice being
			// active.
			Until(() => alice.Recording);
			return alice;
		}

		[Fact]
		public void WindowOpensWithCodecsAndTopologies()
		{
			Manager manager = Open(new Manager());

			// A fresh form is expected to offer MS-ADPCM as the selected codec and exactly two
			// topology choices.
			Assert.Equal("MS-ADPCM", Field<ComboBox>(manager, "voiceCodecCombo").Text);
			Assert.Equal(2, Field<ComboBox>(manager, "topologyCombo").Items.Count);
			Assert.NotNull(manager.Icon);
		}

		[Fact]
		public void SessionStartHandsTheFormOnAndSavesIt()
		{
			int port = FreePort();
			Manager form = Open(new Manager());
			// Index 0 enables the buffer quality control and index 1 disables it, so the topology
			// choice drives that control's Enabled state.
			Field<ComboBox>(form, "topologyCombo").SelectedIndex = 0;
			Assert.True(Field<NumericUpDown>(form, "bufferQualityUpDown").Enabled);
			Field<ComboBox>(form, "topologyCombo").SelectedIndex = 1;
			Assert.False(Field<NumericUpDown>(form, "bufferQualityUpDown").Enabled);

			Manager manager = Host(port, "", 0, "");
			new Guest(port, "Alice", null);
			// A second form opened after hosting is expected to show Room, this port and topology
			// index 1, which shows that starting the session saved the form's values.
			Manager next = Open(new Manager());

			Assert.Equal("Room", Field<TextBox>(next, "sessionNameTextBox").Text);
			Assert.Equal(port, (int)Field<NumericUpDown>(next, "portNumberUpDown").Value);
			Assert.Equal(1, Field<ComboBox>(next, "topologyCombo").SelectedIndex);
		}

		[Fact]
		public void StartWithoutSessionNameStartsNothing()
		{
			int port = FreePort();
			Manager manager = Open(new Manager());
			// The name is empty and the port is free. After SessionStart the Start button is still
			// visible and nothing listens on the port, so the connection attempt throws.
			Field<TextBox>(manager, "sessionNameTextBox").Text = "";
			Field<NumericUpDown>(manager, "portNumberUpDown").Value = port;

			Call(manager, "SessionStart");

			Assert.True(Field<Button>(manager, "startButton").Visible);
			Assert.Throws<SocketException>(() => new TcpClient("127.0.0.1", port));
		}

		[Fact]
		public void StartOnAPortInUseSaysWhyAndReadiesTheForm()
		{
			int port = FreePort();
			// Another listener holds the port first, so the session cannot bind to it.
			TcpListener other = TcpListener.Create(port);
			other.Start();
			Manager manager = Open(new Manager());
			Field<TextBox>(manager, "sessionNameTextBox").Text = "Room";
			Field<NumericUpDown>(manager, "portNumberUpDown").Value = port;
			Field<TextBox>(manager, "logfilePathTextBox").Text = "";
			string told = null;
			// If SessionStart shows a modal message box, the call blocks. This timer still ticks
			// inside that box's message loop, records its text and closes it, which lets the call
			// return.
			Timer answer = new Timer();
			answer.Interval = 50;
			answer.Tick += delegate
			{
				Form box = ShownMessage();
				if(box != null)
				{
					told = Field<string>(box, "msgbox_text");
					box.Close();
				}
			};
			answer.Start();

			Call(manager, "SessionStart");
			answer.Dispose();
			other.Stop();

			// Besides the failure text, the form must come back ready, with Start visible and the
			// name box editable again.
			Assert.Contains("セッションを開始できませんでした", told);
			Until(() => Field<Button>(manager, "startButton").Visible && Field<TextBox>(manager, "sessionNameTextBox").Enabled);
		}

		[Fact]
		public void MaxUsersReachesTheSession()
		{
			int port = FreePort();
			// The host is started with a user limit of 1, so the first guest fits and the second
			// is refused with SessionFullException.
			Host(port, "", 1, "");

			new Guest(port, "Alice", null);

			Assert.Throws<SessionFullException>(() => new Guest(port, "Bob", null));
		}

		[Fact]
		public void WrongOrMissingPasswordIsRefused()
		{
			int port = FreePort();
			Host(port, "secret", 0, "");

			// A wrong password and a missing one are both refused; only the matching password
			// joins.
			Assert.Throws<InvalidPasswordException>(() => new Guest(port, "Alice", "wrong"));
			Assert.Throws<InvalidPasswordException>(() => new Guest(port, "Alice", null));
			new Guest(port, "Alice", "secret");
		}

		[Fact]
		public void ParticipantsAppearAndGo()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			ListView players = Field<ListView>(manager, "sessionPlayerListView");

			Guest alice = new Guest(port, "Alice", null);
			Until(() => Names(players).Contains("Alice"));
			// The host's own entry is bold, and the first status panel is expected to contain 0 /
			// 1 with one guest joined.
			Assert.True(players.Items.Cast<ListViewItem>().Single(item => item.Text == "Room").Font.Bold);
			Assert.Contains("0 / 1", Field<StatusBar>(manager, "statusBar").Panels[0].Text);
			// The first guest's ID column is kept, to check later that dropping the namesake
			// removes the namesake's entry and not this one.
			string aliceID = players.Items.Cast<ListViewItem>().Single(item => item.Text == "Alice").SubItems[1].Text;

			Guest namesake = new Guest(port, "Alice", null);
			Until(() => Names(players).Count(name => name == "Alice") == 2);
			// Disposing the client makes the guest leave, and the list returns to one Alice with
			// the original ID.
			namesake.Client.Dispose();
			Until(() => Names(players).Count(name => name == "Alice") == 1);
			Assert.Equal(aliceID, players.Items.Cast<ListViewItem>().Single(item => item.Text == "Alice").SubItems[1].Text);

			alice.Client.Dispose();
			Until(() => !Names(players).Contains("Alice"));
		}

		[Fact]
		public void ChatLinesReachEveryPlayerAndTheLog()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, Path.Combine(Folder, "{SessionName}.log"));
			Guest alice = new Guest(port, "Alice", null);
			Guest bob = new Guest(port, "Bob", null);

			// The packet carries an empty PlayerDescription, yet the host is expected to label the
			// line with the sender's name, in its own chat and in what the other guest receives.
			alice.Client.Send(new MessageEnvelope(EnvelopeType.Text, new UnicodeMessage("hi", new PlayerDescription())).GetPacket(), 0, SendFlags.Guaranteed);
			Until(() => Chat(manager).Contains("Alice : hi") && bob.Lines().Contains("Alice: hi"));

			// Shift+Enter adds a line break instead of sending, so the input keeps the text plus
			// NewLine; plain Enter then sends.
			Press(manager, "one", Keys.Enter | Keys.Shift);
			Assert.Equal("one" + Environment.NewLine, Field<TextBox>(manager, "chatInputTextBox").Text);
			Press(manager, "hello", Keys.Enter);
			// The host shows its own lines with ">" in its chat, and every guest receives them in
			// the "name: text" form.
			Until(() => Chat(manager).Contains("Room > hello") && alice.Lines().Contains("Room: hello") && bob.Lines().Contains("Room: hello"));

			// The {SessionName} placeholder in the log path becomes Room.log. The file is opened
			// with ReadWrite sharing so the read does not clash with the session that still has it
			// open, and it is read as UTF-16.
			using(StreamReader reader = new StreamReader(new FileStream(Path.Combine(Folder, "Room.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite), Encoding.Unicode))
			{
				string text = reader.ReadToEnd();
				Assert.Contains("Alice : hi", text);
				Assert.Contains("Room > hello", text);
			}
		}

		[Fact]
		public void VoiceAddAndDelReachThePlayer()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			ListView voice = Field<ListView>(manager, "voicePlayerListView");

			Guest alice = VoiceUser(manager, port);
			Assert.Contains("Alice", Names(voice));
			// The latest player list the guest received must mark her as a voice user, which shows
			// that adding voice reached the guest and not only the host's list.
			Assert.True(((PlayerDescription[])alice.Of(EnvelopeType.PlayerList).Last().Data).Single(p => p.Name == "Alice").IsVoice);

			Select(voice, "Alice");
			// Removing her must stop recording at the guest and leave the voice list empty.
			Call(manager, "voiceDeactivateButton_Click", null, EventArgs.Empty);
			Until(() => !alice.Recording);
			Assert.Empty(voice.Items);
		}

		[Fact]
		public void VoiceUserWhoLeavesLeavesThePlayerList()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			ListView players = Field<ListView>(manager, "sessionPlayerListView");
			Guest alice = VoiceUser(manager, port);

			alice.Client.Dispose();
			Until(() => !Names(players).Contains("Alice"));

			// Besides the list view, the session's own player set must no longer hold the departed
			// voice user.
			Assert.DoesNotContain(Field<ServerSession>(manager, "CoIPSession").GetPlayers(), p => p.Name == "Alice");
		}

		[Fact]
		public void DeletePlayerDropsTheClient()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			ListView players = Field<ListView>(manager, "sessionPlayerListView");
			Guest alice = new Guest(port, "Alice", null);
			Guest bob = new Guest(port, "Bob", null);
			Until(() => Names(players).Contains("Alice"));

			Select(players, "Alice");
			// Deleting through the context menu handler must terminate the dropped guest and send
			// PlayerDeleted to the other guest, who stays connected.
			Call(manager, "contextSessionPlayerDeletePlayer_Click", null, EventArgs.Empty);

			Until(() => alice.Terminated && bob.Of(EnvelopeType.PlayerDeleted).Any(m => ((PlayerDescription)m.Data).Name == "Alice"));
			Until(() => !Names(players).Contains("Alice"));
			Assert.False(bob.Terminated);
		}

		[Fact]
		public void SessionCloseDropsPlayersAndReadiesTheForm()
		{
			int port = FreePort();
			Manager manager = Host(port, "", 0, "");
			ListView voice = Field<ListView>(manager, "voicePlayerListView");
			Guest alice = VoiceUser(manager, port);

			// Closing with true ends the session for the guest and resets the form; the voice list
			// empties but keeps its two columns.
			Call(manager, "SessionClose", true);
			Until(() => alice.Terminated && Chat(manager).Contains("[Room] closed."));
			Assert.True(Field<Button>(manager, "startButton").Visible);
			Until(() => voice.Items.Count == 0);
			Assert.Equal(2, voice.Columns.Count);

			// Starting again on the same form must work, and the new voice user must be the only
			// entry, so nothing from the first run remains.
			Call(manager, "SessionStart");
			Until(() => Chat(manager).Contains("[Room] started."));
			VoiceUser(manager, port);
			Assert.Equal(new[] { "Alice" }, Names(voice));
		}
	}
}
