using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Starts the stand-in phone (stubs/phone.py, copied beside the tests) in a folder of its own,
    /// where it also records its WMI entry, and finds it as the program does, through Modem.GetModems.
    /// </summary>
    internal class StandInPhone : IDisposable
    {
        private Process process;
        private string folder;

        public string Device { get; private set; }

        public StandInPhone(string vendor)
        {
            folder = Path.Combine(Path.GetTempPath(), "xms-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Device = Path.Combine(folder, "ttyPhone");
            // Read by Modem.GetModems here and by the phone, which inherits it.
            Environment.SetEnvironmentVariable("WMI_STUB_DIR", Path.Combine(folder, "wmi"));
            string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "phone.py");
            ProcessStartInfo start = new ProcessStartInfo("python3", "\"" + script + "\" --watch-stdin \"" + Device + "\"" + (vendor == null ? "" : " --vendor " + vendor));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            // The phone stops when this input closes, also when the tests end without Dispose.
            start.RedirectStandardInput = true;
            process = Process.Start(start);
            // The phone prints one line when its device and WMI entry are in place.
            process.StandardOutput.ReadLine();
        }

        public string[] Sent()
        {
            return File.ReadAllLines(Device + ".sent");
        }

        public Modem FindModem()
        {
            foreach (Modem modem in Modem.GetModems())
                if (modem.CommPort == Device)
                    return modem;
            return null;
        }

        public XMS Connect()
        {
            XMS xms = new XMS();
            xms.Modem = FindModem();
            xms.Initialize();
            return xms;
        }

        public void Dispose()
        {
            process.StandardInput.Close();
            process.WaitForExit();
            Directory.Delete(folder, true);
        }
    }
}
