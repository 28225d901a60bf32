namespace Keysight.M9420.Util
{
    /// <summary>
    /// Enumeration of the M9420 internal FPGA logical triggers.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public enum LogicalTriggersEnum
    {
        /// <summary>
        /// Zero-based: FPGATrigger1 is 0, so each value is one less than its number.
        /// </summary>
        [Description("FPGA Trigger 1")]
        FPGATrigger1,
        [Description("FPGA Trigger 2")]
        FPGATrigger2,
        [Description("FPGA Trigger 3")]
        FPGATrigger3,
        [Description("FPGA Trigger 4")]
        FPGATrigger4
    }
}
