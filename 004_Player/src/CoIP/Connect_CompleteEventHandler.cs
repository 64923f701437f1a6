/*
 * Declares a void callback type that receives one PlayerDescription argument.
 */
namespace CoIP
{
    public delegate void Connect_CompleteEventHandler(PlayerDescription playerInfo);
}
