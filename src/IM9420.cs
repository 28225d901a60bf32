using Keysight.M9420.Acquisition;
using Keysight.M9420.Measurement;
using Keysight.M9420.Receiver;
using Keysight.M9420.Source;
using Keysight.M9420.Util;
using System;

namespace Keysight.M9420
{
    /// <summary>
    ///<list type="defn">
    ///<item><term>Driver Interface:</term></item>
    ///<item><description>Provides direct access to the M9420 panel functionality in the Software instrument.</description></item>
    /// </list> 
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisibleAttribute(true)]          //!< COM visibility
    [global::System.Reflection.Obfuscation(Exclude = true)]

    //--------------------------------------------------------------------------
    public interface IM9420 : global::System.IDisposable
    {
        /// <summary>
        /// Releases resources.
        /// </summary>
        new void ReleaseResources();

        #region Simulation and system
        /// <summary>
        /// Gets or sets whether the instrument operates in simulation mode.
        /// </summary>
        bool Simulated { get; set; }

        /// <summary>
        ///<include file="../../Help/Core_help_descriptions.xml" path="doc/M9420/IM9420/M9420System/*" />
        ///</summary>
        IM9420System M9420System { get; }
        #endregion

        #region Subsystems
        /// <summary>
        ///<include file="../../Help/Core_help_descriptions.xml" path="doc/M9420/IM9420/M9420Receiver/*" />
        ///</summary>
        IM9420Receiver M9420Receiver { get; }

        /// <summary>
        ///<include file="../../Help/Core_help_descriptions.xml" path="doc/M9420/IM9420/M9420Source/*" />
        ///</summary>
        IM9420Souce M9420Source { get; }
        #endregion

        #region Core functions
        /// <summary>
        /// See Standard COM Documentation - Source IVI_Driver_Spec_2p3.pdf
        /// </summary>
        void ErrorQuery(out int code, out string message);

        /// <summary>
        /// See Standard COM Documentation - Source IVI_Driver_Spec_2p3.pdf
        /// </summary>
        void SelfTest(out int Result, out string message);

        /// <summary>
        /// See Standard COM Documentation - Source IVI_Driver_Spec_2p3.pdf
        /// </summary>
        void Reset();

        /// <summary>
        /// Sends the IVI Apply command to apply software changes to the instrument.
        /// </summary>
        void Apply();

        /// <summary>
        /// Sets and gets a time, in milliseconds, that the M9420 module should wait before
        /// returning with a timeout error.
        /// </summary>
        int SystemTimeout { get; set; }
        #endregion

        #region Acquisition
        /// <summary>
        /// Aborts an acquisition.
        /// </summary>
        void Abort();

        /// <summary>
        /// Arms the acquisition system to begin an acquisition.  A valid acquisition mode must be assigned a -
        /// [IQAcquisition](455.htm), [SpectrumAcquisition](458.htm), [PowerAcquisition](456.htm) or [FFTAcquisition](454.htm) -
        /// or the acquisition mode must be set to one of those in the session. Use the commands listed in the
        /// [On Sync](363.htm) command table to obtain information about the various data points after acquiring the data.
        /// </summary>
        void Arm();

        /// <summary>
        /// Waits for an acquisition to generate data or the specified time in milliseconds elapses, whichever occurs first.
        /// </summary>
        /// <param name="Timeout">The time, in milliseconds, to wait for data.</param>
        bool WaitForData(int Timeout);

        /// <summary>
        /// Waits until an acquisition is armed or the specified time in milliseconds elapses, whichever occurs first.
        /// </summary>
        /// <param name="Timeout">The time, in milliseconds, to wait for data.</param>
        bool WaitUntilArmed(int Timeout);

        /// <summary>
        /// Waits until an acquisition is triggered or the specified time in milliseconds elapses, whichever occurs first.
        /// </summary>
        /// <param name="Timeout">The time, in milliseconds, to wait for data.</param>
        bool WaitUntilTriggered(int Timeout);
        #endregion

        #region Source
        /// <summary>
        /// Creates an arbitrary waveform segment using the file specified in the FilePath and FileName
        /// parameters.
        /// </summary>
        /// <param name="FilePath">The path of the file containing the waveform segment data.</param>
        /// <param name="FileName">The name of the file containing the waveform segment data.</param>
        void LoadWaveform(string FilePath, string FileName);

        /// <summary>
        /// <para>
        /// Allows loading a segment of a waveform rather than loading an entire waveform. This function
        /// is useful for waveforms that are several GBs in size and will ease memory requirement. When
        /// used on a waveform that is &lt; 1GB, there is the benefit of shorter download times.
        /// </para>
        /// Supported waveform formats:
        /// <list type="bullet">
        /// <item>
        /// <description>
        /// M9415A, M9410A, M9420A: Multi-tone signal (.mts) files generated using the Multi-tone Generator and (.tdms) files that have been pre-saved using the M9470A PathWaveAnallizer.
        /// </description>
        /// </item>
        /// <item>
        /// <description>
        /// M9420A: Extension-X-app specific waveform files with .wvbin extension must be used.
        /// </description>
        /// </item>
        /// </list>
        /// <para>
        /// Some acceptable waveforms for the M9420A are listed below:
        /// </para>
        /// WLAN, W-CDMA/HSDPA, cdma2000, TD-SCDMA, GSM/EDGE/EDGE-EVO, LTE, LTE-A, MC-GSM, Bluetooth® Low Energy, USB, OFDM 5G, NB-IoT, and 802.11acax.
        /// <para>
        /// You can find the format of the wvbin file in the Extension-X-app User's Guide.
        /// </para>
        /// <para>
        /// Appropriate file path and waveform name must be specified to access this function.
        /// </para>
        /// StartTime indicates a point in the entire waveform from which this function starts loading the
        /// waveform data (in seconds). The StartTime should be within the duration of the entire waveform.
        /// <para>
        /// TimeToLoad specifies the duration of the sub-waveform (in seconds). The TimeToLoad should
        /// be within the duration of the waveform. By default,the function loads the waveform from
        /// StartTime to the end of the waveform.
        /// </para>
        /// </summary>
        /// <param name="FilePath">The waveform file containing path that has to be loaded</param>
        /// <param name="FileName">Name of the waveform file</param>
        /// <param name="StartTime">Start time for the loaded segment of the waveform</param>
        /// <param name="TimeToLoad">Duration of the segmental waveform</param>
        void LoadShortWaveform(string FilePath, string FileName, double StartTime, double TimeToLoad);

        /// <summary>
        /// Generates an arbitrary waveform segment with the given reference name based on the following
        /// input parameters and burst count.
        /// </summary>
        /// <param name="RefName">Unique reference name; only available after this call.</param>
        /// <param name="LeadTime">Quiet time before burst starts. You can set the parameter to zero, in which case,
        /// no quiet time occurs before the burst.</param>
        /// <param name="DutyCycle">Burst ON time/(ON time + OFF time). Duty Cycle does not include the LeadTime value.  You can set the parameter to 100 (%), in which case, no quiet time occurs in the resulting burst pulse.</param>
        /// <param name="Align10MHz">If True, neither the LeadTime nor the WaveformOff parameters are affected by the trigger delay.</param>
        void GeneratePulseArbSequence(string RefName, double LeadTime, double DutyCycle, bool Align10MHz);

        /// <summary>
        /// Generates an arb wave segment based on the input parameters minimum and maximum power,
        /// power duration, and sample rate for the power ramp and stores it in the instrument with the given file
        /// name.
        /// </summary>
        /// <param name="RefName">Reference name for the signal.</param>
        /// <param name="MinPower">Minimum power for the power ramp.</param>
        /// <param name="MaxPower">Maximum power for the power ramp.</param>
        /// <param name="Duration">Duration of the power ramp.</param>
        /// <param name="SampleRate">Sampling rate for power ramp.</param>
        void GeneratePowerRampArb(string RefName, double MinPower, double MaxPower, double Duration, double SampleRate);
        #endregion

        #region Measurements
        /// <summary>
        /// Performs all enabled measurements.
        /// </summary>
        void MeasureProcess();
        #endregion

        #region Power servo
        /// <summary>
        /// Returns the power-servo state, the channel power, and whether an overload condition caused the test
        /// failure.
        /// </summary>
        void ReadPowerServo(out double ChannelPower, out bool ServoPass, out bool Overload, out int ServoCount);

        /// <summary>
        /// Returns magnitude data[i].Time, FetchedPulse[i].Power,
        /// where i = from 0 to TotalDataCount, for power servoing.
        /// </summary>
        void ReadPowerServoManitudeData(ref double[] Data);
        #endregion

        #region Acpr
        /// <summary>
        /// Returns the ACPR and whether an overload condition caused the test
        /// failure.
        /// </summary>
        void ReadAcpr(out double[] Acpr, out bool[] Overload);
        #endregion

        #region Harmonics
        /// <summary>
        /// Returns the harmonics and whether an overload condition caused the test
        /// failure.
        /// </summary>
        void ReadHarmonics(out double[] harmonics, out bool Overload);
        #endregion
        /// <summary>
        /// Returns the total duration of the measurement as well as the duration for each measurement.
        /// </summary>
        void ReadMeasureTime(out double[] measureTime);

        /// <summary>
        /// Sets and gets the enabled measurements. Use Power to increase the accuracy of the main power reading when using ACPR, Harmonics, or Power Servo measurements.
        /// </summary>
        int EnabledMeasurements { get; set; }
        /// <summary>
        /// Settings for the power servo measurement; its results are read back through
        /// ReadPowerServo and ReadPowerServoManitudeData, not through this object.
        /// </summary>
        IPowerServo PowerServo { get; }
        /// <summary>
        /// Settings for the ACPR measurement; results come from ReadAcpr, which returns one
        /// overload flag per value.
        /// </summary>
        IAcpr Acpr { get; }
        /// <summary>
        /// Settings for the harmonics measurement; results come from ReadHarmonics, which returns
        /// one overload flag for the whole array.
        /// </summary>
        IHarmonics Harmonics { get; }

        /// <summary>
        /// For capture segment identifier CaptureID, returns the IQ data starting at StartSample.
        /// </summary>
        /// <param name="CaptureID">Capture segment identifier.</param>
        /// <param name="StartSample">First sample to return.</param>
        /// <param name="Samples">Number of samples to return.</param>
        /// <param name="Data">[out] IQ data.</param>
        /// <param name="Overload">True if an overload condition occurred during an acquisition.</param>
        void GetIQData(int CaptureID, int StartSample, int Samples, ref double[] Data, ref bool Overload);

        /// <summary>
        /// For capture segment ID CaptureID, returns the power level Power.
        /// </summary>
        /// <param name="CaptureID">Capture identifier</param>
        /// <param name="Power">Power data</param>
        /// <param name="Overload">True if the underlying acquisition ran into an overload condition.</param>
        void GetPower(int CaptureID, ref double Power, ref bool Overload);

        /// <summary>
        /// For capture identifier CaptureID, queries the root mean square (RMS) fast Fourier transform
        /// (FFT) power of the acquired waveform.
        /// </summary>
        /// <param name="CaptureID">Capture segment number to get power for.</param>
        /// <param name="power">[out] Fetches the FFT power.</param>
        /// <param name="Overload">True if an overload condition occurred during the acquisition.</param>
        void GetFFTPower(int CaptureID, ref double power, ref bool Overload);

        /// <summary>
        /// For capture segment identifier CaptureID, returns the magnitude data Data.
        /// </summary>
        /// <param name="CaptureID">Capture segment number to get power for.</param>
        /// <param name="Data">[out] Array of square root milli-watts.</param>
        /// <param name="Overload">True if an overload condition occurred during an acquisition.</param>
        /// <remarks>
        /// You can retrieve the magnitude data either by specifying fetch magnitude for MagnitudeData
        /// in the QueryInstrStatus command or by syncing to the OPC event register of the SCPI queue.
        /// </remarks>
        /// <see cref="ISourceProcessorDebug.MagnitudeData"/>
        void GetManitudeData(int CaptureID, ref double[] Data, ref bool Overload);

        /// <summary>
        /// For capture segment identifier CaptureID, returns the power spectrum data, where the power
        /// levels are stored in Data, the overload is stored in Overload, the start frequency of the data
        /// is stored in fStart, and the delta frequency between the data values is stored in fDelta.
        /// </summary>
        /// <param name="CaptureID">Capture segment number to get power for.</param>
        /// <param name="Data">[out]Power level for capture segment identifier</param>
        /// <param name="Overload">[out]True if an overload condition occurred during an acquisition.</param>
        /// <param name="fStart">[out]Power start.</param>
        /// <param name="fDelta">[out]Delta frequency between the data values.</param>
        void GetPowerSpectrum(int CaptureID, ref double[] Data, ref bool Overload, ref double fStart, ref double fDelta);

        /// <include file="../Help/Core_help_descriptions.xml" path="doc/M9415/IM9410/AcquisitionMode/*" />
        AcquisitionMode AcquisitionMode { get; set; }

        /// <summary>
        /// Gets the IQAcquisition interface.
        /// </summary>
        IIQAcquisition IQAcquisition { get; }

        /// <summary>
        /// Gets the ISpectrumAcquisition.
        /// </summary>
        ISpectrumAcquisition SpectrumAcquisition { get; }


        /// <summary>
        /// Gets the IPowerAcquisition.
        /// </summary>
        IPowerAcquisition PowerAcquisition { get; }

        /// <summary>
        /// Gets the IFFTAcquisition.
        /// </summary>
        IFFTAcquisition FFTAcquisition { get; }

        #region Status and data
        /// <summary>
        /// Read-only status flag, like IsArmed and IsTriggered; there is no setter, so callers can
        /// only poll it.
        /// </summary>
        bool IsSettled { get; }

        /// <include file="../../../Help/Core_help_descriptions.xml" path="doc/M9415/IM9410/IsArmed/*" />
        bool IsArmed { get; }

        /// <summary>
        /// Indicates whether an acquisition trigger occurred.
        /// </summary>
        bool IsTriggered { get; }

        /// <summary>
        /// Indicates whether the driver currently has acquired data available for processing.
        /// </summary>
        bool HasData { get; }

        /// <summary>
        /// Reads to gets the Standard Event Register.
        /// </summary>
        long StatusEventRegister { get; set; }

        /// <summary>
        /// Clears a status event bit in the status condition register.
        /// </summary>
        /// <param name="Value">Value of the status condition register whose bit is to be cleared.</param>
        void ClearStatusEvent(StatusEventEnum Value);

        /// <summary>
        /// Sets the bit in the status condition register that corresponds to the value of the enum <paramref name="Value"/>.
        /// </summary>
        /// <param name="Value"> enum that gets returned by <see cref="StatusEventEnum"/></param>
        void SetStatusEvent(StatusEventEnum Value);

        /// <summary>
        /// Checks whether the given status condition has been set in the status condition register.
        /// </summary>
        bool GetStatusEventState(StatusEventEnum Value);
        #endregion

        #region Other
        /// <summary>
        /// Causes the module to align the main amplitude correction table. To align the module,
        /// connect 50-Ohm termination to RFIO FULL DUPLEX connector.
        /// </summary>
        void Align();

        /// <summary>
        /// Returns the Extension-X instrument and the Application.
        /// </summary>
        void LoadXApp();

        #endregion

        #region Value get and set
        /// <summary>
        /// Gets the current setting associated with the key <paramref name="key"/>.
        /// </summary>
        void GetValue(string key, out string value);
        
        /// <summary>
        /// Sets the current setting associated with the key <paramref name="key"/>.
        /// </summary>
        void SetValue(string key, string value);
        #endregion

        #region GroupRight properties
        /// <summary>
        /// Read-only access to IDiagnositics. The type name is public and COM-visible, so renaming
        /// it breaks existing callers.
        /// </summary>
        IDiagnositics Diagnostics { get; }
        /// <summary>
        /// Only queries the alignment status; running an alignment goes through Align instead.
        /// </summary>
        ICalibration Calibration { get; }
        #endregion



        /// <summary>
        /// Takes OptimizationMode (None, NoiseFigure, IM3). This is a different enum from
        /// OptimizeMode, which selects Speed or Performance.
        /// </summary>
        OptimizationMode OptimizationMode { get; set; }

        /// <summary>
        /// Resets the receiver without resetting the source. Useful in case of an overload to reset the
        /// receiver IF and display NRP power levels for both a source and a receiver.
        /// </summary>
        void ReceiverReset();

        /// <summary>
        /// Names returned by GetName are the ones Open and Close accept. Both report their result
        /// as a string.
        /// </summary>
        INoiseSorce NoiseSource { get; }
    }
}
