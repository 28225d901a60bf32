namespace Keysight.M9420.Util
{
    /// <summary>
    /// Only FrontPanelTrigger is numbered explicitly; later members follow declaration order.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Reflection.Obfuscation(Exclude = true)]
    public enum TriggersEnum
    {
        /// <summary>
        /// Trigger is usually on the rear panel of the instrument.
        /// </summary>
        [Description("Front Panel Trigger")]
        FrontPanelTrigger = 0,

        /// <summary>
        /// The proper name is "AXIe Internal Trigger", however it is uses a PXI trigger internally.  Like the trigger on the back of the
        /// rear chassis, which are also though to be AXIe in mainframes, internal triggers use PXI lines internally to the rear panel.
        /// No external cabling is needed to connect to the rear panel.
        /// </summary>
        [Description("Internal Trigger")]
        InternalTrigger,

        /// <summary>
        /// PXITrigger0 to PXITrigger7 are 2 to 9 here, not 5 to 12 as in
        /// TriggerRouterDestinationEnum; convert by name, not by cast.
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
        PXITrigger7,

        /// <summary>
        /// PXIAutoTrigger is 10, after all fixed backplane lines.
        /// </summary>
        [Description("Backplane Auto Assigned Trigger")]
        PXIAutoTrigger
    }
}
