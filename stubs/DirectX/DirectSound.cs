// Stand-in for Managed DirectX 9 (Microsoft.DirectX.DirectSound), which no package registry serves:
// the IDs of the default voice devices, which the stand-in's voice client treats as silent devices.
using System;

namespace Microsoft.DirectX.DirectSound
{
	/// <summary>
	/// IDs of the default sound devices.
	/// </summary>
	public class DSoundHelper
	{
		/// <summary>
		/// The default voice capture device.
		/// </summary>
		public static readonly Guid DefaultVoiceCaptureDevice = new Guid("3f0d6b52-91c4-4a7e-8d2b-7c1e5a9f0b36");

		/// <summary>
		/// The default voice playback device.
		/// </summary>
		public static readonly Guid DefaultVoicePlaybackDevice = new Guid("9b47e1c8-2d5a-4f63-b0e9-4a8c7d1f6e25");
	}
}
