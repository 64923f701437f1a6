// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectPlay.Voice), which no package registry serves:
// the data types, flags, exceptions and events that CoIP calls, written from CoIP's own calls.
using System;
using System.Windows.Forms;

namespace Microsoft.DirectX.DirectPlay.Voice
{
	/// <summary>
	/// A voice codec.
	/// </summary>
	public class CompressionInformation
	{
		/// <summary>
		/// The codec's name.
		/// </summary>
		private string name;

		/// <summary>
		/// The codec's ID.
		/// </summary>
		private Guid guidType;

		internal CompressionInformation(string name, Guid guidType)
		{
			this.name = name;
			this.guidType = guidType;
		}

		/// <summary>
		/// Gets the codec's name.
		/// </summary>
		public string Name
		{
			get
			{
				return name;
			}
		}

		/// <summary>
		/// Gets the codec's ID.
		/// </summary>
		public Guid GuidType
		{
			get
			{
				return guidType;
			}
		}
	}

	/// <summary>
	/// IDs of voice codecs.
	/// </summary>
	public class CompressionGuid
	{
		/// <summary>
		/// The default codec.
		/// </summary>
		public static readonly Guid Default = new Guid("0c6b2a6e-8f1d-4c3a-9b57-1e2d3c4b5a69");
	}

	/// <summary>
	/// Describes a voice session.
	/// </summary>
	public class SessionDescription
	{
		/// <summary>The codec.</summary>
		public Guid GuidCompressionType = CompressionGuid.Default;
		/// <summary>How voices travel.</summary>
		public SessionType SessionType = SessionType.Mixing;
		/// <summary>How quickly a mixing server's buffer adapts.</summary>
		public BufferAggressiveness BufferAggressiveness = BufferAggressiveness.Default;
		/// <summary>The size of a mixing server's buffer.</summary>
		public BufferQuality BufferQuality = BufferQuality.Default;
		/// <summary>The session's flags.</summary>
		public SessionFlags Flags = 0;
	}

	/// <summary>How voices travel.</summary>
	public enum SessionType
	{
		/// <summary>The server mixes the voices into one stream.</summary>
		Mixing = 1,
		/// <summary>The server forwards each voice as it is.</summary>
		ForwardingServer = 2,
	}

	/// <summary>How quickly a buffer adapts, from 1 to 100; Default leaves it as it is.</summary>
	public enum BufferAggressiveness
	{
		/// <summary>Leaves the value as it is.</summary>
		Default = 0,
	}

	/// <summary>The size of a buffer, from 1 to 100; Default leaves it as it is.</summary>
	public enum BufferQuality
	{
		/// <summary>Leaves the value as it is.</summary>
		Default = 0,
	}

	/// <summary>Flags of a voice session.</summary>
	[Flags]
	public enum SessionFlags
	{
		/// <summary>The session ends with its host.</summary>
		NoHostMigration = 1,
		/// <summary>The server sets each client's transmit targets.</summary>
		ServerControlTarget = 2,
	}

	/// <summary>Flags of StopSession.</summary>
	public enum StopSessionFlags
	{
		/// <summary>The session ends with its host.</summary>
		NoHostMigrate = 1,
	}

	/// <summary>Flags of Connect and Disconnect.</summary>
	public enum VoiceFlags
	{
		/// <summary>The call returns once done.</summary>
		Sync = 1,
	}

	/// <summary>Flags of a voice client.</summary>
	[Flags]
	public enum ClientConfigFlags
	{
		/// <summary>The recording volume follows the input.</summary>
		AutoRecordVolume = 1,
		/// <summary>Nothing is recorded.</summary>
		RecordMute = 2,
	}

	/// <summary>The input level above which recording sends.</summary>
	public enum Threshold
	{
		/// <summary>No threshold.</summary>
		Unused = 0,
	}

	/// <summary>
	/// The settings of a voice client.
	/// </summary>
	public struct ClientConfig
	{
		/// <summary>The flags.</summary>
		public ClientConfigFlags Flags;
		/// <summary>How quickly the buffer adapts.</summary>
		public BufferAggressiveness BufferAggressiveness;
		/// <summary>The size of the buffer.</summary>
		public BufferQuality BufferQuality;
		/// <summary>Milliseconds between two InputLevel events; 0 raises none.</summary>
		public int NotifyPeriod;
		/// <summary>The playback volume.</summary>
		public int PlaybackVolume;
		/// <summary>The recording volume, in hundredths of a decibel.</summary>
		public int RecordVolume;
		/// <summary>The threshold.</summary>
		public Threshold Threshold;
	}

	/// <summary>Flags of the sound devices.</summary>
	[Flags]
	public enum SoundConfigFlags
	{
		/// <summary>Converts the sound at a set quality.</summary>
		SetConversionQuality = 1,
		/// <summary>The recording volume can't be set.</summary>
		NoRecordVolumeAvailable = 2,
	}

	/// <summary>
	/// The sound devices of a voice client.
	/// </summary>
	public struct SoundDeviceConfig
	{
		/// <summary>The flags.</summary>
		public SoundConfigFlags Flags;
		/// <summary>The capture device.</summary>
		public Guid GuidCaptureDevice;
		/// <summary>The playback device.</summary>
		public Guid GuidPlaybackDevice;
		/// <summary>The window the devices belong to.</summary>
		public Control Window;
	}

	/// <summary>Flags of CheckAudioSetup.</summary>
	public enum TestFlags
	{
		/// <summary>Runs the setup wizard.</summary>
		None = 0,
		/// <summary>Only asks whether the setup is needed.</summary>
		QueryOnly = 1,
	}

	/// <summary>
	/// The audio setup; the stand-in's silent devices need none.
	/// </summary>
	public class Test
	{
		/// <summary>
		/// Checks, or runs, the audio setup of two devices.
		/// </summary>
		public void CheckAudioSetup(Guid guidPlaybackDevice, Guid guidCaptureDevice, Control window, TestFlags flags)
		{
		}
	}

	/// <summary>The audio setup must be run.</summary>
	public class RunSetupException : Exception
	{
	}

	/// <summary>The session's codec is not installed.</summary>
	public class CompressionNotSupportedException : Exception
	{
	}

	/// <summary>A sound device is not valid.</summary>
	public class InvalidDeviceException : Exception
	{
	}

	/// <summary>A sound device can't be initialized.</summary>
	public class SoundInitializeFailureException : Exception
	{
	}

	/// <summary>The versions differ.</summary>
	public class IncompatibleVersionException : Exception
	{
	}

	/// <summary>The user cancelled the audio setup.</summary>
	public class UserCancelException : Exception
	{
	}

	/// <summary>
	/// A voice player that was created or deleted.
	/// </summary>
	public class VoicePlayerMessage
	{
		/// <summary>The player's ID.</summary>
		public readonly int PlayerID;
		/// <summary>The player's context; null for the stand-in's players.</summary>
		public readonly object PlayerContext;

		internal VoicePlayerMessage(int playerID)
		{
			PlayerID = playerID;
			PlayerContext = null;
		}
	}

	/// <summary>
	/// A voice player whose playback started or stopped.
	/// </summary>
	public class SourcePlayerMessage
	{
		/// <summary>The player's ID.</summary>
		public readonly int SourcePlayerID = 0;
	}

	/// <summary>
	/// The input level.
	/// </summary>
	public class InputLevelMessage
	{
		/// <summary>The recording volume.</summary>
		public readonly int RecordVolume;

		internal InputLevelMessage(int recordVolume)
		{
			RecordVolume = recordVolume;
		}
	}

	/// <summary>Arguments of PlayerCreated.</summary>
	public class VoicePlayerCreatedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly VoicePlayerMessage Message;

		internal VoicePlayerCreatedEventArgs(int playerID)
		{
			Message = new VoicePlayerMessage(playerID);
		}
	}

	/// <summary>Arguments of PlayerDeleted.</summary>
	public class VoicePlayerDeletedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly VoicePlayerMessage Message;

		internal VoicePlayerDeletedEventArgs(int playerID)
		{
			Message = new VoicePlayerMessage(playerID);
		}
	}

	/// <summary>Arguments of PlayerStarted.</summary>
	public class PlayerStartedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly SourcePlayerMessage Message = new SourcePlayerMessage();
	}

	/// <summary>Arguments of PlayerStopped.</summary>
	public class PlayerStoppedEventArgs : EventArgs
	{
		/// <summary>The player.</summary>
		public readonly SourcePlayerMessage Message = new SourcePlayerMessage();
	}

	/// <summary>Arguments of RecordStarted.</summary>
	public class RecordStartedEventArgs : EventArgs
	{
	}

	/// <summary>Arguments of RecordStopped.</summary>
	public class RecordStoppedEventArgs : EventArgs
	{
	}

	/// <summary>Arguments of InputLevel.</summary>
	public class InputLevelEventArgs : EventArgs
	{
		/// <summary>The input level.</summary>
		public readonly InputLevelMessage Message;

		internal InputLevelEventArgs(int recordVolume)
		{
			Message = new InputLevelMessage(recordVolume);
		}
	}

	/// <summary>Arguments of SessionLost.</summary>
	public class SessionLostEventArgs : EventArgs
	{
	}

	/// <summary>Handles PlayerCreated.</summary>
	public delegate void VoicePlayerCreatedEventHandler(object sender, VoicePlayerCreatedEventArgs e);

	/// <summary>Handles PlayerDeleted.</summary>
	public delegate void VoicePlayerDeletedEventHandler(object sender, VoicePlayerDeletedEventArgs e);

	/// <summary>Handles PlayerStarted.</summary>
	public delegate void PlayerStartedEventHandler(object sender, PlayerStartedEventArgs e);

	/// <summary>Handles PlayerStopped.</summary>
	public delegate void PlayerStoppedEventHandler(object sender, PlayerStoppedEventArgs e);

	/// <summary>Handles RecordStarted.</summary>
	public delegate void RecordStartedEventHandler(object sender, RecordStartedEventArgs e);

	/// <summary>Handles RecordStopped.</summary>
	public delegate void RecordStoppedEventHandler(object sender, RecordStoppedEventArgs e);

	/// <summary>Handles InputLevel.</summary>
	public delegate void InputLevelEventHandler(object sender, InputLevelEventArgs e);

	/// <summary>Handles SessionLost.</summary>
	public delegate void SessionLostEventHandler(object sender, SessionLostEventArgs e);
}
