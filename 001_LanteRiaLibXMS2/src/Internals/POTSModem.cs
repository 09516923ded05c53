/*
 * Lists the modems that WMI reports in the Win32_POTSModem class, one wrapper per instance. Each
 * property reads its value by name from the wrapped ManagementObject when asked for and converts
 * it to a .NET type.
 */
using System;
using System.Collections;
using System.Management;

namespace LanteRia.LibXMS2.Internals
    {
    /// <summary>
    /// Wraps an instance of WMI's Win32_POTSModem class.
    /// </summary>
    internal class POTSModem
        {
        private ManagementObject modem;

        private POTSModem(ManagementObject modem)
            {
            this.modem = modem;
            }

        public static ICollection GetInstances()
            {
            ArrayList modems = new ArrayList();
            // Each instance the class enumeration returns becomes one wrapper; with no modems the
            // list is empty.
            foreach (ManagementObject modem in new ManagementClass("Win32_POTSModem").GetInstances())
                modems.Add(new POTSModem(modem));
            return modems;
            }

        public String Caption
            {
            // Convert.ToString gives an empty string when WMI leaves the property null.
            get { return Convert.ToString(modem["Caption"]); }
            }

        public String AttachedTo
            {
            get { return Convert.ToString(modem["AttachedTo"]); }
            }

        public String Status
            {
            get { return Convert.ToString(modem["Status"]); }
            }

        public UInt32 MaxBaudRateToSerialPort
            {
            // Convert.ToUInt32 gives 0 for a null property.
            get { return Convert.ToUInt32(modem["MaxBaudRateToSerialPort"]); }
            }

        public String PortSubClass
            {
            get { return Convert.ToString(modem["PortSubClass"]); }
            }
        }
    }
