/*
 * Declares a void callback type receiving a single PlayerDescription parameter only.
 */
namespace CoIP
{
    public delegate void Voice_PlayerStoppedEventHandler(PlayerDescription playerInfo);
}
