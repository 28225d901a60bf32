using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420
{
    #region IQUnits
    /// <summary>
    /// Units as IQ data as they are returned from <see cref="IM9420.GetIQData"/>.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public enum IQUnits
    {
        #region Members
        /// <summary>
        /// The values in the array are scaled using the corresponding instantaneous
        /// ScaleFactor and OffsetFactor values.  The instantaneous ScaleFactor = ((ADC volts / Maximum ADC volts) * Sqrt(0.1mW)).
        /// </summary>
        [Description("SquareRootMilliWatts")]
        SquareRootMilliWatts = 0,

        /// <summary>
        /// Returns the IQ values as peak volts.
        /// </summary>
        [Description("VoltsPeak")]
        VoltsPeak = 1,

        /// <summary>
        /// Returns IQ values as volts.   
        /// </summary>
        [Description("Volts")]
        Volts = 2
        #endregion
    }
    #endregion
}
