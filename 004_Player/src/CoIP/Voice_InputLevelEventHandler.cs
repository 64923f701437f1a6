/*
 * Declares a void callback type that passes a single integer volume level.
 */
namespace CoIP
{
    public delegate void Voice_InputLevelEventHandler(int volumeLevel);
}
