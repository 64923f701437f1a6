/*
 * Declares a parameterless void callback type; subscribers get no arguments with it.
 */
namespace CoIP
{
    public delegate void Voice_GainFocusEventHandler();
}
