/*
 * Declares a void callback type that passes handlers one PlayerDescription instance.
 */
namespace CoIP
{
    public delegate void Voice_PlayerStartedEventHandler(PlayerDescription playerInfo);
}
