using System;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class is actually responsible for reading SmsDeliver, SmsStatusReport and SmsSumbit PDUs from their byte array representations.
    /// </summary>
    public class SmsParser
        {

        private SmsParser()
            {

            }

        public static Object Parse(Byte[] bytes)
            {
            // bytes[0] is the SMSC length, so bytes[0] + 1 is the first PDU octet, and its low two
            // bits choose the type; 3 gives null.
            switch (bytes[bytes[0] + 1] & 0x03)
                {
                case 0: return SmsDeliverPacket.Parse(bytes);
                case 1: return SmsSubmitPacket.Parse(bytes);
                case 2: return SmsStatusReportPacket.Parse(bytes);
                default: return null;
                }
            }

        }

    }
