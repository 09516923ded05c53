using System;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class represents an SMS Status Report packet and does all parsing
    /// </summary>
    public class SmsStatusReportPacket
        {

        #region Fields

        private Byte len_smsc;
        private Byte toa_smsc;
        private Byte[] smsc_no;
        private Byte first_octet;
        private Byte mr;
        private Byte len_recipient;
        private Byte toa_recipient;
        private Byte[] recipient_no;
        private Byte[] scts;
        private Byte[] dt;
        private Byte status;

        #endregion

        #region Properties

        /// <summary>
        /// The status tells that the short message transaction completed.
        /// </summary>
        public bool Delivered
            {
            get
                {
                return status < 0x20;
                }
            }

        /// <summary>
        /// The recipient of the message that this report is about.
        /// </summary>
        public String OriginatingAddress
            {
            get
                {
                return Utility.BytesToPhone(toa_recipient, len_recipient, 0, recipient_no);
                }
            }

        public String SMSC
            {
            get
                {
                return Utility.BytesToPhone(toa_smsc, len_smsc, 1, smsc_no);
                }
            }

        /// <summary>
        /// When the service centre received the message.
        /// </summary>
        public DateTime Timestamp
            {
            get
                {
                return Utility.BytesToTimestamp(scts);
                }
            }

        /// <summary>
        /// When the message was delivered, or its delivery last tried.
        /// </summary>
        public DateTime DeliveryTimestamp
            {
            get
                {
                return Utility.BytesToTimestamp(dt);
                }
            }

        #endregion

        #region Constructor and Method

        protected SmsStatusReportPacket()
            {
            }

        public static SmsStatusReportPacket Parse(Byte[] bytes)
            {
            SmsStatusReportPacket packet = new SmsStatusReportPacket();
            Int32 s = 0;

            /* start SC stuff */
            packet.len_smsc = bytes[s];

            if (packet.len_smsc != 0)
                packet.smsc_no = Utility.ReadAddress(bytes, ref s, packet.len_smsc - 1, out packet.toa_smsc);
            /* end SC stuff */

            /* start PDU stuff */
            packet.first_octet = bytes[++s];
            packet.mr = bytes[++s];
            packet.len_recipient = bytes[++s];//number of digits of recipient number

            if (packet.len_recipient != 0)
                packet.recipient_no = Utility.ReadAddress(bytes, ref s, (packet.len_recipient + 1) / 2, out packet.toa_recipient);

            packet.scts = Utility.ReadSemiOctets(bytes, ref s, 7);
            packet.dt = Utility.ReadSemiOctets(bytes, ref s, 7);

            packet.status = bytes[++s];
            /* end PDU stuff */

            return packet;
            }

        #endregion

        }

    }
