/*
 * Declares a void callback type whose only argument is a PlayerDescription.
 */
namespace CoIP
{
    public delegate void Voice_PlayerDeletedEventHandler(PlayerDescription playerInfo);
}
