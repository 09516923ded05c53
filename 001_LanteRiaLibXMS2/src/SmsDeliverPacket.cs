/*
 * Decodes an SMS-DELIVER PDU into sender, service centre, timestamp and message text, starting
 * from raw bytes that begin with the service-centre field. Parse walks the bytes with one cursor
 * and copies each field into the raw fields. It then calls Process, which turns those fields into
 * readable values through Utility, GsmEncoding and the .NET encodings. The flag properties read
 * bits of the first PDU octet, and the class and encoding properties are recomputed from the
 * coding byte on each read.
 */
using System;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class represents an SMS Deliver packet and does all parsing
    /// </summary>
    public class SmsDeliverPacket
        {

        #region Enums

        /// <summary>
        /// Bit positions inside the first PDU octet; the flag properties test the matching masks
        /// 0x04, 0x20, 0x40 and 0x80.
        /// </summary>
        private const Int32 TP_MMS = 2;	// Starting bit position
        private const Int32 TP_SRI = 5;	// Starting bit position
        private const Int32 TP_UDHI = 6;	// Starting bit position
        private const Int32 TP_RP = 7;	// Starting bit position

        #endregion

        #region Fields

        /// <summary>
        /// Counts the service-centre octets including the type-of-address byte, so the number
        /// itself is one octet shorter.
        /// </summary>
        private Byte len_smsc;
        private Byte toa_smsc;
        private Byte[] smsc_no;
        private Byte first_octet;
        private Byte len_sender;
        private Byte toa_sender;
        private Byte[] sender_no;
        private Byte pid;
        private Byte dcs;
        private Byte[] scts;
        private Byte udl;
        private Byte[] msg;

        private String text;
        private String sender;
        private String smsc;
        private DateTime timestamp;
        private Byte msg_len;

        #endregion

        #region Properties

        public bool ReplyPathExists
            {
            get
                {
                if ((first_octet & 0x80) != 0x80) return false;
                else return true;
                }
            }

        public bool UserDataHeaderExists
            {
            get
                {
                if ((first_octet & 0x40) != 0x40) return false;
                else return true;
                }
            }

        public bool WantsDeliveryReport
            {
            get
                {
                if ((first_octet & 0x20) != 0x20) return false;
                else return true;
                }
            }

        public bool MoreMessages
            {
            get
                {
                // TP-MMS is inverted: a clear bit means more messages are waiting, so this returns
                // true when 0x04 is not set.
                if ((first_octet & 0x04) != 0x04) return true;
                else return false;
                }
            }

        public DateTime Timestamp
            {
            get
                {
                return timestamp;
                }
            }

        public TimeSpan TimeZone
            {
            get
                {
                // Reads the last of the seven timestamp octets, as they stand after Parse passed
                // them through Utility.Swap.
                return Utility.QuartersBcdToUtc(scts[6]);
                }
            }

        public String MessageText
            {
            get
                {
                return text;
                }
            }

        public String OriginatingAddress
            {
            get
                {
                return sender;
                }
            }

        public Byte SMSC_ToA
            {
            get
                {
                return toa_smsc;
                }
            }

        public Byte OriginatingAddress_ToA
            {
            get
                {
                return toa_sender;
                }
            }

        public String SMSC
            {
            get
                {
                return smsc;
                }
            }

        public MessageClass MessageClass
            {
            get
                {
                return Utility.GetMessageClass(dcs);
                }
            }

        public EncodingType MessageEncoding
            {
            get
                {
                return Utility.GetEncoding(dcs);
                }
            }
        #endregion

        #region Constructor and Method

        /// <summary>
        /// Protected, so outside code gets instances only from Parse; raw fields start at zero and
        /// arrays at null until Parse fills them.
        /// </summary>
        protected SmsDeliverPacket()
            {
            len_smsc = 0;
            toa_smsc = 0;
            first_octet = 0;
            pid = 0;
            dcs = 0;
            udl = 0;
            toa_sender = 0;
            len_sender = 0;
            }

        /// <summary>
        /// Must run after Parse has read every raw field, because it needs the timestamp, both
        /// addresses, the coding byte and the user data.
        /// </summary>
        private void Process()
            {
            timestamp = Utility.BytesToTimestamp(scts);
            sender = Utility.BytesToPhone(toa_sender, len_sender, 0, sender_no);
            smsc = Utility.BytesToPhone(toa_smsc, len_smsc, 1, smsc_no);

            // octets of the user data header (e.g. of a part of a long message), which the text follows
            Int32 udh = UserDataHeaderExists ? msg[0] + 1 : 0;

            switch (Utility.GetEncoding(dcs))
                {
                case EncodingType.GSM:
                    {
                    // Example: a header length octet of 5 gives udh 6, which is 48 bits rounded up
                    // to 7 septets. The text then starts at character 7 and keeps udl - 7
                    // characters, since udl counts the header septets too.
                    text = GsmEncoding.GSM.GetString(msg);
                    // the header with its fill bits takes whole septets
                    text = text.Substring((udh * 8 + 6) / 7, udl - (udh * 8 + 6) / 7);
                    text = GsmHelper.Unescape(text);
                    }
                    break;

                case EncodingType.OCTET:
                    {
                    // Here udl counts octets and msg holds exactly udl bytes, so skipping udh
                    // octets leaves only the body.
                    text = System.Text.Encoding.ASCII.GetString(msg, udh, msg.Length - udh);
                    }
                    break;
                case EncodingType.UCS2:
                    {
                    text = System.Text.Encoding.BigEndianUnicode.GetString(msg, udh, msg.Length - udh);
                    }
                    break;
                // Any other coding leaves text null.
                default:
                    break;
                }
            }

        /// <summary>
        /// The cursor s always points at the last byte consumed, so each field is read with ++s,
        /// and each copied array moves s onto its own last byte.
        /// </summary>
        public static SmsDeliverPacket Parse(Byte[] bytes)
            {
            SmsDeliverPacket packet = new SmsDeliverPacket();
            Int32 s = 0;

            /* start SC stuff */
            packet.len_smsc = bytes[s];

            // Example: a length of 7 puts the type-of-address at index 1 and six number octets at
            // 2 to 7, leaving s at 7. A length of 0 means no centre is given, and the first octet
            // is read at index 1.
            if (packet.len_smsc != 0)
                {
                packet.toa_smsc = bytes[++s];

                packet.smsc_no = new Byte[packet.len_smsc - 1];
                Array.Copy(bytes, ++s, packet.smsc_no, 0, packet.smsc_no.Length);
                s += packet.smsc_no.Length - 1;

                Utility.Swap(packet.smsc_no, 0, packet.smsc_no.Length);
                }
            /* end SC stuff */

            /* start PDU stuff */
            packet.first_octet = bytes[++s];
            packet.len_sender = bytes[++s];//number of digits of sender number

            if (packet.len_sender != 0)
                {
                packet.toa_sender = bytes[++s];
                // The length counts digits, two per octet, so an odd count rounds up: 11 digits
                // need 6 octets and 10 digits need 5.
                packet.sender_no = new Byte[(packet.len_sender % 2) != 0 ? (packet.len_sender + 1) / 2 : packet.len_sender / 2];
                Array.Copy(bytes, ++s, packet.sender_no, 0, packet.sender_no.Length);
                s += packet.sender_no.Length - 1;

                Utility.Swap(packet.sender_no, 0, packet.sender_no.Length);
                }

            packet.pid = bytes[++s];
            packet.dcs = bytes[++s];
            packet.scts = new Byte[7];
            // Read as a fixed seven octets; the last one is the time-zone byte that TimeZone uses.
            Array.Copy(bytes, ++s, packet.scts, 0, packet.scts.Length);
            Utility.Swap(packet.scts, 0, packet.scts.Length);
            s += packet.scts.Length - 1;

            packet.udl = bytes[++s];
            // For GSM 7-bit data udl counts septets, so GsmEncoding converts that count to octets
            // for the buffer size and the copy length; otherwise udl is already the octet count.
            packet.msg = new Byte[packet.MessageEncoding == EncodingType.GSM ? GsmEncoding.GSM.GetMaxByteCount(packet.udl) : packet.udl];
            Array.Copy(bytes, ++s, packet.msg, 0, packet.MessageEncoding == EncodingType.GSM ? GsmEncoding.GSM.GetByteCount(packet.udl) : packet.udl);
            /* end PDU stuff */

            packet.Process();

            return packet;
            }


        #endregion

        }

    }
