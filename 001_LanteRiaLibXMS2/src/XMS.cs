using System;

using System.IO;
using System.IO.Ports;
using System.Threading;

using LanteRia.LibXMS2.Communicators.Basic;
using LanteRia.LibXMS2.Communicators.Nokia;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This is the main class where initialization takes place. You have to create an object of this class and set the modem to communicate with through the 'Modem' property.
    /// </summary>
    public sealed class XMS : IDisposable
        {

        #region Fields....Properties

        // modem to use for communication
        private Modem modem;
        /// <summary>
        /// This stays null until Initialize finds a communicator, and again after Dispose.
        /// </summary>
        private ICommunicator communikator;

        public Modem Modem
            {
            get
                {
                return modem;
                }
            set
                {
                // Rejecting null here means the check in Initialize only catches a modem that was
                // never set.
                if (value == null) throw new ArgumentNullException();
                modem = value;
                }
            }

        public ICommunicator GetCommunicator()
            {
            return communikator;
            }
        #endregion

        #region Constructor

        /// <summary>
        /// Runs once, before any instance exists, so the factory can resolve "Kommunikator"
        /// providers in Initialize.
        /// </summary>
        static XMS()
            {
            // register known communicators
            CommunicatorFactory factory = CommunicatorFactory.Default;
            factory.Register(new Kommunikator());
            }

        public XMS()
            {
            }

        #endregion

        #region Method

        /// <summary>
        /// This method should be called after setting the modem.
        /// If this is not called then any call of the other methods will fail with NullReferenceException.
        /// </summary>
        /// <exception cref="LanteRia.LibXMS2.ModemException"/>
        public void Initialize()
            {
            SerialPort port = null;
            Boolean connected = false;

            if (modem == null)
                throw new ModemException(ModemErrorType.NoModem, new ArgumentNullException());

            try
                {
                // initialize port
                port = new SerialPort(modem.CommPort, modem.MaxBaudRate);
                port.ReadTimeout = 1000;
                port.WriteTimeout = 1000;
                port.ReadBufferSize = 16384;
                port.Open();

                // write command
                port.Write("ATI\r\n");
                // The wait is a fixed second before ReadExisting, so a slower modem gives only
                // part of the reply.
                Thread.Sleep(1000);
                String message = port.ReadExisting();

                // get modem identification
                String provider = Utility.GetProvider(message, "\r\n");
                // the port is closed in finally
                if (provider == null)
                    return;

                CommunicatorFactory factory = CommunicatorFactory.Default;
                communikator = factory[provider];

                if (communikator == null) throw new ModemException(ModemErrorType.NoCommunicatorFound, new Exception("No communicator found for \"" + provider + "\" modem"));
                // The port is passed by ref and may be replaced. Once connected is set, the
                // communicator owns the port and the finally block leaves it open.
                communikator.Initialize(ref port);
                connected = true;
                }
            catch (InvalidOperationException ex)
                {
                //modem in use
                throw new ModemException(ModemErrorType.AlreadyInUse, ex);
                }
            catch (IOException ex)
                {
                //modem not responding
                throw new ModemException(ModemErrorType.InvalidState, ex);
                }
            catch (UnauthorizedAccessException ex)
                {
                //not enough rights
                throw new ModemException(ModemErrorType.AccessDenied, ex);
                }
            catch (ArgumentException ex)
                {
                //shouldnt happen
                throw ex;
                }
            finally
                {
                // a port that no communicator took into use is closed, so that it can be opened again
                if (!connected && port != null)
                    port.Close();
                }
            }


        #endregion
        #region IDisposable Members

        /// <summary>
        /// Only the communicator is released, and the field is cleared, so a second Dispose does
        /// nothing.
        /// </summary>
        public void Dispose()
            {
            if (communikator != null)
                {
                communikator.Dispose();
                communikator = null;
                }
            }

        #endregion
        }
    }
