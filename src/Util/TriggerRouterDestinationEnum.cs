/*
 * Lists trigger router destinations: none, four front panel triggers, or eight backplane PXI
 * triggers. The receiver and source interfaces both expose it as TriggerRouterDestination.
 */
namespace Keysight.M9420.Util
{
    /// <summary>
    /// Trigger Router Destintion Enum
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggerRouterDestinationEnum
    {
        /// <summary>
        /// Zero, so an unset destination means no routing.
        /// </summary>
        [Description("No Route")]
        None,
        [Description("Front Panel Trigger 1")]
        FrontPanelTrigger1,
        [Description("Front Panel Trigger 2")]
        FrontPanelTrigger2,
        [Description("Front Panel Trigger 3")]
        FrontPanelTrigger3,
        [Description("Front Panel Trigger 4")]
        FrontPanelTrigger4,
        /// <summary>
        /// Backplane lines count from 0, and PXITrigger0 has enum value 5, after None and the four
        /// front panel entries.
        /// </summary>
        [Description("Backplane Trigger 0")]
        PXITrigger0,
        [Description("Backplane Trigger 1")]
        PXITrigger1,
        [Description("Backplane Trigger 2")]
        PXITrigger2,
        [Description("Backplane Trigger 3")]
        PXITrigger3,
        [Description("Backplane Trigger 4")]
        PXITrigger4,
        [Description("Backplane Trigger 5")]
        PXITrigger5,
        [Description("Backplane Trigger 6")]
        PXITrigger6,
        [Description("Backplane Trigger 7")]
        PXITrigger7
    }
}
