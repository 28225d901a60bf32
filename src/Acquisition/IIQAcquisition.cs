using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    #region IqAcquisition
    /// <summary>
    /// Interface that exposes IQAcquisition functions in the M9420 module.
    /// </summary>
    //--------------------------------------------------------------------------
    [Obfuscation(Exclude = true)]                 //!< Obfusication exclusion
    [ComVisible(true)]                            //!< COM visibility
    public interface IIQAcquisition
    {
        #region Members
        /// <summary>
        /// Gets or sets the number of averges to perform during an acquisition.
        /// </summary>
        IIQAveraging Averaging { get; }

        /// <summary>
        /// Gets and sets the frequency of the carrier with respect to the center IF during acquisition.
        /// Units: Hz
        /// Range: -80 MHz to + 80 MHz, center IF is 300 MHz
        /// Default: 0Hz
        /// </summary>
        double BasebandFrequency { get; set; }

        /// <summary>
        /// Gets configuration for the channel filter performed Digital Down Conversion.
        /// </summary>
        IChannelFilter ChannelFilter { get; }

        /// <summary>
        /// Gets or sets the IQ sampling rate. 
        /// </summary>
        double SampleRate { get; set; }

        /// <summary>
        /// Gets or sets the number of samples to collect in identifier arrays: magnitude, phase, i-data and q-data.
        /// </summary>
        int Samples { get; set; }

        /// <summary>
        /// Gets or sets units for the raw IQ data(sqrt mw, V, V^2) used to scale the array.
        /// </summary>
        IQUnits Units { get; set; }

        /// <summary>
        /// Returns the minimum and maximum allowable sampling rates.
        /// </summary>
        void SampleRateLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Returns the minimum and maximum allowable sizes for an arb IQ data array in the current VSA state.
        /// </summary>
        void SampleLimits(out int Minimum, out int Maximum);

        /// <summary>
        /// Sets and gets the sample size (bytes per sample).
        /// </summary>
        SampleWordSize SampleSize { get; }

        /// <summary>
        /// Returns the minimum and maximum baseband frequencies.
        /// </summary>
        void BasebandFrequencyLimits(out double Minimum, out double Maximum);

        /// <summary>
        /// Validates all acquisition settings together before committing them to the instrument.
        /// </summary>
        [ComVisible(false)]
        void Validate();

        /// <summary>
        /// Resets all acquisition settings to their default values.
        /// </summary>
        [ComVisible(false)]
        void DefaultSettings();
        #endregion
    }
    #endregion
}
