/*
 * Declares a parameterless void callback type, so handlers receive no event data.
 */
namespace CoIP
{
    public delegate void Session_TerminatedEventHandler();
}
