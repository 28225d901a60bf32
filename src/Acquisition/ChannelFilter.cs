/*
 * Holds channel filter settings: a range-checked alpha and bandwidth plus an unchecked shape. The
 * constructor starts at 1 MHz bandwidth, alpha 0 and no shape. A rejected value throws
 * ComErrorException with ParameterValidationError and leaves the old value in place.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    [ComVisible(false)]
    internal class ChannelFilter :
        IChannelFilter
    {
        #region Private Fields
        private double mAlpha;
        private double mBandwidth;
        #endregion
        #region Constructors
        public ChannelFilter()
        {
            Bandwidth = 1e6;
            Alpha = 0.0;
            Shape = ChannelFilterShapes.None;
        }
        #endregion
        #region Public Interface
        public double Alpha
        {
            get
            {
                return mAlpha;
            }
            set
            {
                // Both ends are inclusive, so 0.0 and 1.0 are stored, while 1.01 or -0.01 throws.
                if (value < 0.0 || value> 1.0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "The Channel Filter Alpha value must be between 0 and 1 inclusive.");
                }
                mAlpha = value;
            }
        }

        public double Bandwidth
        {
            get
            {
                return mBandwidth;
            }
            set
            {
                // Only the lower bound is enforced. For example, 0.5 Hz throws, and 1.0 Hz or any
                // larger value is accepted.
                if (value < 1.0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "The Channel Filter Bandwidth value must be greater than or equal to 1 Hz.");
                }
                mBandwidth = value;
            }
        }
        /// <summary>
        /// The FIR filter shape.
        /// </summary>
        public ChannelFilterShapes Shape { get; set; }
        #endregion
    }
}
