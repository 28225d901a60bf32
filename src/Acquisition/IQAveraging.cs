/*
 * Holds the I/Q averaging settings: the type, a count of at least 1 and a period of at least 0.
 * The constructor sets only the type, to Off. Count and Period keep their zero defaults until
 * written, so Count reads 0 even though its setter would refuse that value.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    [ComVisible(false)]
    internal class IQAveraging :
        IIQAveraging
    {
        private int mCount;
        private int mPeriod;
        #region Constructors
        public IQAveraging()
        {
            AveragingType = IQAveragingType.Off;
        }
        #endregion
        #region Public Interface
        public IQAveragingType AveragingType { get; set; }

        public int Count {
            get
            {
                return mCount;
            }
            set
            {
                // Zero and negative counts throw, and 1 is the smallest accepted count.
                if (value < 1)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "The Averaging Count value must be greater than or equal to 1");
                }
                mCount = value;
            }
        }

        public int Period
        {
            get
            {
                return mPeriod;
            }
            set
            {
                // A zero period is accepted, and only negative periods throw.
                if (value < 0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "The Averaging Period value must be greater than or equal to 0");
                }
                mPeriod = value;
            }
        }
        #endregion
    }
}
