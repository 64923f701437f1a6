/*
 * Checks the shared library without any window. MessageEnvelope packets are rebuilt from their own
 * bytes and compared with what was sent. ManagerSettings and PlayerSettings are saved to a
 * temporary file, loaded into fresh instances, and checked against the ranges their setters
 * accept.
 */
using System;
using System.IO;
using CoIP.View;
using Xunit;

namespace CoIP.Tests
{
	/// <summary>
	/// The CoIP library: the settings of both programs and the packets they exchange.
	/// </summary>
	public class LibraryTests
	{
		/// <summary>
		/// Serializes through GetPacket and parses the bytes with the packet constructor, so each
		/// assertion covers writing and reading at once.
		/// </summary>
		private static MessageEnvelope RoundTrip(MessageEnvelope envelope)
		{
			return new MessageEnvelope(envelope.GetPacket());
		}

		/// <summary>
		/// Checks Equals and then Name, so a description that compares equal but comes back with a
		/// different name still fails.
		/// </summary>
		private static void AssertSame(PlayerDescription expected, PlayerDescription actual)
		{
			Assert.Equal(expected, actual);
			Assert.Equal(expected.Name, actual.Name);
		}

		[Fact]
		public void EnvelopesReadBackAsWritten()
		{
			PlayerDescription alice = new PlayerDescription(7, "Alice", false, true);
			PlayerDescription host = new PlayerDescription(1, "Room", true, false);
			// IsVoice is set after construction, so the property itself, and not only the
			// constructor arguments, has to survive the round trip.
			host.IsVoice = true;

			// Non-ASCII text checks that the UnicodeMessage payload keeps multibyte characters
			// intact.
			MessageEnvelope text = RoundTrip(new MessageEnvelope(EnvelopeType.Text, new UnicodeMessage("こんにちは", alice)));
			Assert.Equal(EnvelopeType.Text, text.DataType);
			Assert.Equal("こんにちは", ((UnicodeMessage)text.Data).Message);
			AssertSame(alice, ((UnicodeMessage)text.Data).Player);

			MessageEnvelope list = RoundTrip(new MessageEnvelope(EnvelopeType.PlayerList, new PlayerDescription[] { host, alice }));
			Assert.Equal(EnvelopeType.PlayerList, list.DataType);
			// Array equality compares element by element, so host and then alice must come back in
			// that order.
			Assert.Equal(new PlayerDescription[] { host, alice }, (PlayerDescription[])list.Data);

			MessageEnvelope created = RoundTrip(new MessageEnvelope(EnvelopeType.PlayerCreated, host));
			Assert.Equal(EnvelopeType.PlayerCreated, created.DataType);
			AssertSame(host, (PlayerDescription)created.Data);
		}

		[Fact]
		public void SettingsKeepTheirValuesAndRefuseOutOfRange()
		{
			string path = Path.GetTempFileName();
			CoIP.View.ManagerSettings manager = new CoIP.View.ManagerSettings();
			manager.SessionName = "Room";
			manager.PortNumber = 65535;
			manager.Password = "pw";
			manager.MaxPlayer = 32767;
			manager.BufferQuality = 100;
			// 101 is written, but the assertion below expects 0 after Load, while 100 for quality
			// comes back as written.
			manager.BufferAggressiveness = 101;
			manager.SessionType = Microsoft.DirectX.DirectPlay.Voice.SessionType.ForwardingServer;
			manager.Save(path);
			CoIP.View.ManagerSettings managerRead = new CoIP.View.ManagerSettings();
			managerRead.Load(path);
			Assert.Equal(new object[] { "Room", 65535, "pw", 32767, 100, 0, Microsoft.DirectX.DirectPlay.Voice.SessionType.ForwardingServer },
				new object[] { managerRead.SessionName, managerRead.PortNumber, managerRead.Password, managerRead.MaxPlayer, managerRead.BufferQuality, managerRead.BufferAggressiveness, managerRead.SessionType });
			// Out-of-range values must throw rather than be clamped: port 0 and a MaxPlayer of -1
			// are refused, while 65535 and 32767 above were accepted.
			Assert.Throws<ArgumentOutOfRangeException>(() => manager.PortNumber = 0);
			Assert.Throws<ArgumentOutOfRangeException>(() => manager.MaxPlayer = -1);

			PlayerSettings player = new PlayerSettings();
			player.PlayerName = "Alice";
			player.ServerAddress = "::1";
			player.PortNumber = 1;
			player.Save(path);
			PlayerSettings playerRead = new PlayerSettings();
			playerRead.Load(path);
			// Password was never set, so the value read back is expected to be an empty string.
			Assert.Equal(new object[] { "Alice", "::1", 1, "" },
				new object[] { playerRead.PlayerName, playerRead.ServerAddress, playerRead.PortNumber, playerRead.Password });
			// 65536 is one past the largest TCP port, so the player's setter refuses it, while 1
			// was accepted above.
			Assert.Throws<ArgumentOutOfRangeException>(() => player.PortNumber = 65536);
			File.Delete(path);
		}
	}
}
