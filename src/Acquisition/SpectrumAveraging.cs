/*
 * Holds spectrum averaging settings. The constructor starts the type at Off and the count at 10.
 * Count rejects non-positive values, while Duration and Overlap are stored without any check.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    [ComVisible(false)]
    internal sealed class SpectrumAveraging :
        ISpectrumAveraging
    {
        private int mCount;
        #region Constructors
        public SpectrumAveraging()
        {
            AveragingType = SpectrumAveragingTypes.Off;
            Count = 10;
        }
        #endregion

        #region Public Interface
        public SpectrumAveragingTypes AveragingType { get; set; }

        public int Count {
            get
            {
                return mCount;
            }
            set
            {
                // Zero and negative counts throw before the field changes, and 1 is the smallest
                // count accepted.
                if(value <= 0)
                {
                    throw new ComErrorException((int)M9420ErrorEnums.ParameterValidationError,
                        "The spectrum averaging Count must be greater than 0.");
                }
                mCount = value;
            }
        }

        public double Duration { get; set; }

        public double Overlap { get; set; }
        #endregion
    }
}
