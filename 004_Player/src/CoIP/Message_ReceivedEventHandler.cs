/*
 * Declares a void callback type taking a PlayerDescription and a string message.
 */
namespace CoIP
{
    public delegate void Message_ReceivedEventHandler(PlayerDescription playerInfo, string message);
}
