/*
 * Declares a void callback type handing handlers a single PlayerDescription value.
 */
namespace CoIP
{
    public delegate void Voice_PlayerCreatedEventHandler(PlayerDescription playerInfo);
}
