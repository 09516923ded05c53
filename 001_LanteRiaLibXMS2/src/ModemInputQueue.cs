using System;
using System.Threading;
using System.IO.Ports;
using System.Collections.Generic;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// ModemInputQueue is a class to capture incoming output from the modem. 
    /// This is used when low-level access to the modem is required.
    /// </summary>
    public class ModemInputQueue
        {

        #region Fields

        private Queue<String> q;
        private Boolean waiting;

        #endregion

        #region Constructor

        public ModemInputQueue()
            {
            q = new Queue<string>();
            }

        #endregion

        #region GetReply Methods

        public String GetReply()
            {
            return GetReply(false);
            }

        /// <summary>
        /// Unless immediate is set, chunks are joined until one chunk contains "OK" or "ERROR", and
        /// the call blocks until that happens. Each chunk is checked alone, so a marker split
        /// across two chunks is not seen. With immediate set, the first chunk is returned.
        /// </summary>
        public String GetReply(Boolean immediate)
            {
            String message = "";
            String temp = null;

            do
                {
                lock (o)
                    {
                    // The count is checked again after every wake-up, so the dequeue always finds
                    // an item.
                    while (q.Count == 0)
                        {
                        waiting = true;
                        Monitor.Wait(o);
                        waiting = false;
                        }

                    temp = q.Dequeue();
                    }
                message += temp;
                }
            while (!immediate && (temp.IndexOf("OK") < 0) && (temp.IndexOf("ERROR") < 0));

            return message;
            }

        #endregion

        /// <summary>
        /// Takes what the modem serial port has received (Kommunikator's reader calls it as data arrives).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void BytesRecieved(Object sender, SerialDataReceivedEventArgs args)
            {
            // The sender must be the SerialPort that raised the event.
            SerialPort p = sender as SerialPort;

            lock(o)
                {
                q.Enqueue(p.ReadExisting());

                // The flag is set and read under the same lock, so a reader that is about to wait
                // cannot miss this pulse.
                if (waiting)
                    Monitor.Pulse(o);
                }
            }

        private object o = new Object();
        }
    }
