/*
 * Stores input trigger settings as plain properties with no checks. The constructor applies
 * DefaultSetting, so a new instance starts disabled, with a rising edge, high-impedance
 * termination, the front panel as source and Level mode.
 */
using Keysight.M9420.Util;

namespace Keysight.M9420.Trigger
{
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed class InputTrigger : IInputTrigger
    {
        public InputTrigger()
        {
            DefaultSetting();
        }

        public bool Enabled
        {
            get;
            set;
        }

        public TriggerEdge Edge
        {
            get;
            set;
        }

        public TriggerTermination Termination
        {
            get;
            set;
        }

        public double Threshold
        {
            get;
            set;
        }

        public double Duration
        {
            get;
            set;
        }

        public TriggerTimeoutMode TimeoutMode
        {
            get;
            set;
        }

        public int Timeout
        {
            get;
            set;
        }

        public TriggersEnum Source
        {
            get;
            set;
        }

        public TriggerMode Mode
        {
            get;
            set;
        }

        public double TriggerDelay
        {
            get;
            set;
        }

        public double PulseWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Can be called again later to restore these values. M9420Source.DefaultSettings overrides
        /// only Mode, TriggerDelay, Threshold and PulseWidth, so its other fields keep the values
        /// set here or by callers.
        /// </summary>
        public void DefaultSetting()
        {
            Enabled = false;
            Edge = TriggerEdge.Rising;
            Termination = TriggerTermination.HighImpedance;
            Threshold = 0.5;
            Duration = 1e-06;
            TimeoutMode = TriggerTimeoutMode.TimeoutAbort;
            Timeout = 1;
            Source = TriggersEnum.FrontPanelTrigger;
            Mode = TriggerMode.Level;
            TriggerDelay = 0;
            PulseWidth = 4e-9;
        }
    }

}
