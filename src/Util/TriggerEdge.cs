/*
 * Selects whether a trigger fires on the rising or the falling signal edge.
 */
namespace Keysight.M9420.Util
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerEdge
    {
        [Description("Rising")]
        Rising,
        [Description("Falling")]
        Falling
    }
}
