/*
 * Holds the trigger settings for one acquisition: the triggering mode, the external source and
 * mode, the delay, the period, the timeout mode and the timeout. Both constructors end by calling
 * DefaultSettings. As a result, a new instance starts in immediate mode on the front-panel source,
 * with zero delay and period and a timeout of 1 using the abort mode. Period and Timeout reject
 * negative values in different ways. Period reports through the session's error queue, while
 * Timeout throws a ComErrorException itself.
 */
using System.Runtime.InteropServices;
using Keysight.M9420.Trigger;
using Keysight.M9420.Util;

namespace Keysight.M9420.Acquisition
{
    /// <summary>
    /// Defines trigger settings for a given trace analysis.
    /// </summary>
    [ComVisible(false)]
    internal sealed class AcquisitionTrigger :
        IAcquisitionTrigger
    {

        #region Private Fields
        /// <summary>
        /// Retrieve the session
        /// </summary>
        private ApiSession Session { get; set; }
        /// <summary>
        /// The period.
        /// </summary>
        private int mPeriod;
        /// <summary>
        /// The delay.
        /// </summary>
        private double mDelay;
        /// <summary>
        /// The timeout value.
        /// </summary>
        private int mTimeout;
        /// <summary>
        /// External acquisition trigger source
        /// </summary>
        private TriggersEnum mExternalTriggerSource;
        #endregion
        #region Constructors
        internal AcquisitionTrigger(ApiSession session)
        {
            // The session is stored before DefaultSettings runs, so the Period setter can already
            // reach Session.ErrorQueue when the defaults are written through it.
            Session = session;
            DefaultSettings();
        }
        internal AcquisitionTrigger()
        {
            DefaultSettings();
        }
        #endregion
        #region Public Interface

        /// <summary>
        /// Every default goes through the public setters. The values 0 and 1 pass the non-negative
        /// checks of Period and Timeout, so resetting never reports an error.
        /// </summary>
        public void DefaultSettings()
        {
            Mode = AcquisitionTriggeringModes.Immediate;
            ExternalTriggerSource = TriggersEnum.FrontPanelTrigger;
            ExternalTriggerMode = ExternalTriggerModes.Precise;
            Delay = 0.0;
            Period = 0;
            TimeoutMode = AcquisitionTriggerTimeoutModes.TimeoutAbort;
            Timeout = 1;
        }
        /// <summary>
        /// The acquisition triggering mode.
        /// </summary>
        public AcquisitionTriggeringModes Mode { get; set; }
        /// <summary>
        /// The External Trigger Mode (NORMAL, PRECISE).
        /// </summary>
        public ExternalTriggerModes ExternalTriggerMode { get; set; }
        /// <summary>
        /// The External acquisition triggger source (FPTrig, Aux Trigger...)
        /// </summary>
        public TriggersEnum ExternalTriggerSource
        {
            get { return mExternalTriggerSource; }
            set
            {
                mExternalTriggerSource = value;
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
                // Zero is accepted. Negative values go to Session.ErrorQueue.NewErrorAndThrow with
                // ParameterValidationError instead of a direct throw.
                if (value < 0)
                {
                    Session.ErrorQueue.NewErrorAndThrow((int)M9420ErrorEnums.ParameterValidationError, "Trigger Period must be greater than or equal to 0 samples.");
                }
                mPeriod = value;
            }
        }
        public double Delay
        {
            get
            {
                return mDelay;
            }
            set
            {
                // Delay has no range check here, so any double, including a negative one, is
                // stored.
                mDelay = value;
            }
        }
        public AcquisitionTriggerTimeoutModes TimeoutMode { get; set; }

        public int Timeout
        {
            get
            {
                return mTimeout;
            }
            set
            {
                // Zero is accepted, and any negative value throws before the field changes, so the
                // previous timeout stays.
                if (value < 0)
                {
                    throw new ComErrorException(
                        (int)M9420ErrorEnums.ParameterValidationError,
                        "The Trigger Timeout value must be greater than equal to 0.0 seconds. ");
                }
                mTimeout = value;
            }
        }
        #endregion
    }
}
