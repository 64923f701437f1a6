namespace CoIP
{
	/// <summary>
	/// Message container containing data in unicode format.
	/// </summary>
	public class UnicodeMessage
	{
	

		/// <summary>
		/// Unicode formated data
		/// </summary>
		private string MessageString = string.Empty;
		/// <summary>
		/// Specifes the sender's identity
		/// </summary>
		private PlayerDescription PlayerInfo;


		/// <summary>
		/// Message constructor sets the player to null.
		/// </summary>
		public UnicodeMessage()
		{
		}

		/// <summary>
		/// Default message constructor
		/// </summary>
		/// <param name="message">The text the message should contain</param>
		/// <param name="playerInfo">The player who is sending the message.</param>
		public UnicodeMessage(string message, PlayerDescription playerInfo)
		{
			Message = message;
			Player = playerInfo;
		}

		/// <summary>
		/// Gets or sets the text of the message
		/// </summary>
		public string Message
		{
			get
            {
                return MessageString;
            }
			set
            {
                // Null is stored as an empty string, so Message is never null. GetPacket writes
                // Message without checking for null.
                if(value != null)
                {
                    MessageString = value;
                }
                else
                {
                    MessageString = string.Empty;
                }
            }
		}

		/// <summary>
		/// Gets or sets this message's sender.
		/// </summary>
		public PlayerDescription Player
		{
			get
            {
                return PlayerInfo;
            }
			set
			{
				PlayerInfo = value;
			}
		}
	}
}
