/*
 * Drives one session through the M9420 driver in a fixed order. It writes source and receiver
 * settings and calls Apply once, then runs two armed acquisitions (I/Q, then power) and one
 * power-servo measurement, reading each result straight after it. The using block disposes the
 * module when Main ends.
 */
using System;
using Keysight.M9420;
using Keysight.M9420.Acquisition;
using Keysight.M9420.Modules;

// Opens a simulated session, or with a resource name a hardware session (on the stand-in instrument here),
// sets the source and receiver, acquires I/Q and power, runs a power servo and prints what came back.
internal static class Program
{
    private static void Main(string[] args)
    {
        // With no arguments the program simulates on a fixed PXI resource name; otherwise the
        // first argument is used as the hardware resource name and any others are ignored.
        bool simulate = args.Length == 0;
        using (IM9420 module = new M9420ModuleFactory().Create(simulate ? "PXI0::CHASSIS1::SLOT2::INSTR" : args[0], simulate, "AppStart=false"))
        {
            Console.WriteLine("{0} {1} {2}, options {3}", simulate ? "Simulated" : "Opened", module.M9420System.Model,
                module.M9420System.SerialNumber, module.M9420System.EffectiveOptions);
            module.M9420Source.Frequency = 2e9;
            module.M9420Source.PowerLevel = -10;
            module.M9420Source.OutputEnabled = true;
            module.M9420Receiver.Frequency = 2e9;
            module.Apply();

            bool overload = false;
            // iq starts null and goes by ref, so GetIQData supplies the array; the line below
            // prints its first two elements as the first sample.
            double[] iq = null;
            module.IQAcquisition.Samples = 1000;
            // Each acquisition sets its mode before Arm and calls WaitForData between Arm and the
            // read of the result.
            module.AcquisitionMode = AcquisitionMode.IQ;
            module.Arm();
            module.WaitForData(1000);
            module.GetIQData(0, 0, 4, ref iq, ref overload);
            Console.WriteLine("First I/Q sample: {0}, {1}", iq[0], iq[1]);

            double power = 0;
            module.AcquisitionMode = AcquisitionMode.Power;
            module.Arm();
            module.WaitForData(1000);
            module.GetPower(0, ref power, ref overload);
            Console.WriteLine("Power: {0} dBm, overload {1}", power, overload);

            double channelPower;
            bool pass;
            int count;
            // Assigning the int replaces any earlier set of enabled measurements, so only the
            // power servo is enabled here.
            module.EnabledMeasurements = (int)Measurements.PowerServo;
            module.PowerServo.InputPower = 0;
            module.PowerServo.OutputPower = -10;
            module.MeasureProcess();
            module.ReadPowerServo(out channelPower, out pass, out overload, out count);
            // PowerLevel is read again after the servo, so the printed value can be compared with
            // the -10 dBm set before Apply.
            Console.WriteLine("Power servo: {0} dBm after {1} steps, pass {2}, source at {3} dBm", channelPower, count, pass, module.M9420Source.PowerLevel);
        }
    }
}
