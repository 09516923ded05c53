using System;
using System.Collections.Generic;
using System.Collections;

using LanteRia.LibXMS2.Internals;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class represents a Modem and connects the system with the modem properties.
    /// </summary>
    public class Modem
        {
        #region Fields

        String name;
        String port;
        Boolean status;
        Int32 maxBaud;

        #endregion

        #region Properties

        public String Name
            {
            get { return name; }
            }

        public String CommPort
            {
            get { return port; }
            }

        public bool Status
            {
            get
                {
                return status;
                }
            }

        public Int32 MaxBaudRate
            {
            get
                {
                return maxBaud;
                }
            }

        #endregion
        #region Constructor

        /// <summary>
        /// A null argument leaves every field at its default; CreateModem relies on this and fills
        /// the fields afterwards.
        /// </summary>
        internal Modem(POTSModem modem)
            {
            if (modem != null)
                {
                name = modem.Caption;
                port = modem.AttachedTo;
                // Status is true only when the device reports exactly "OK".
                status = modem.Status.Equals("OK");
                maxBaud = (Int32)(modem.MaxBaudRateToSerialPort);
                }
            }
        #endregion
        #region Static Methods

        /// <summary>
        /// This method discovers all the modem devices connected to the system
        /// </summary>
        /// <returns>returns an ICollection object containing all discovered modem devices.</returns>
        public static ICollection GetModems()
            {
            ICollection colInstances = POTSModem.GetInstances();
            ArrayList lst = new ArrayList();

            // convert ManagementObjectCollection to Modem[] (if resides on serial port for now)
            foreach (POTSModem modem in colInstances)
                {
                // The double quotes are part of the compared string, so the value must match with
                // its quotes.
                if (modem.PortSubClass.Equals("\"02\""))
                    {
                    lst.Add(new Modem(modem));
                    }
                }

            return lst;
            }

        /// <summary>
        /// Builds a modem without discovery; the name is the port, and the status is set to true
        /// without checking the port.
        /// </summary>
        public static Modem CreateModem(String port, Int32 maxBaud)
            {
            Modem modem = new Modem(null);
            modem.maxBaud = maxBaud;
            modem.port = port;
            modem.name = port;
            modem.status = true;
            return modem;
            }

        #endregion
        #region Methods

        public override string ToString()
            {
            return name;
            }
        #endregion


        }
    }
