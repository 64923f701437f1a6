using System;

using Microsoft.DirectX.DirectPlay;

namespace CoIP
{
	/// <summary>
	/// Holds the application GUID shared by the client and the server.
	/// </summary>
	public struct ApplicationGuid
	{
		/// <summary>
		/// Contains the unique application ID used to identify DirectPlay sessions.
		/// </summary>
		public static readonly Guid ID = new Guid("a6fa446a-3184-4633-a677-f3d8fe901a64");
	}
}
