/*
 * Holds the fields of an SMS-SUBMIT PDU and turns them into bytes, or reads them back from bytes.
 * Addresses are kept in reading order; GetBytes swaps them into PDU nibble order, and Parse gets
 * them already in reading order from Utility.ReadAddress. Flag and enum properties edit bits of
 * first_octet and dcs in place. The address setters encode with the type of address that is
 * current when they run, so a ToA must be set before its address. Parse walks the PDU with an
 * index that points at the last byte consumed.
 */
using System;
using System.IO;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// This class represents an SMS Submit packet: it builds the PDU to send or save, and parses one read back
    /// </summary>
    public class SmsSubmitPacket
        {

        #region Fields

        /// <summary>
        /// Octets of the service-centre field, counting its type byte; 0 means no type or address
        /// follows.
        /// </summary>
        private Byte len_smsc;
        private Byte toa_smsc;
        private Byte[] smsc_no;
        private Byte first_octet;
        private Byte mr;
        /// <summary>
        /// Counts semi-octets (digits) of the destination, not octets.
        /// </summary>
        private Byte len_dest;
        private Byte toa_dest;
        private Byte[] dest_no;
        private Byte pid;
        private Byte dcs;
        /// <summary>
        /// Read by GetBytes under Relative and Enhanced validity, and added to the clock under
        /// Absolute; Parse fills it only from a relative period.
        /// </summary>
        private TimeSpan expires;

        private String text;

        #endregion

        #region Properties

        public bool ReplyPathExists
            {
            get { return GetFlag(0x80); }
            set { SetFlag(0x80, value); }
            }

        public bool UserDataHeaderExists
            {
            get { return GetFlag(0x40); }
            set { SetFlag(0x40, value); }
            }

        public bool WantsDeliveryReport
            {
            get { return GetFlag(0x20); }
            set { SetFlag(0x20, value); }
            }

        public bool RejectDuplicates
            {
            get { return GetFlag(0x04); }
            set { SetFlag(0x04, value); }
            }

        public ValidityType Validity
            {
            get
                {
                // Bits 3 and 4 of the first octet hold the validity format. The setter clears them
                // with ~0x18 before writing the new two bits.
                return (ValidityType)((first_octet >> 3) & 0x03);
                }
            set
                {
                first_octet = (Byte)((first_octet & ~0x18) | (((Byte)value & 0x03) << 3));
                }
            }

        /// <summary>
        /// Validity period, counted from when the service centre receives the message.
        /// </summary>
        public TimeSpan Expires
            {
            get { return expires; }
            set { expires = value; }
            }

        public MessageClass MessageClass
            {
            get
                {
                return Utility.GetMessageClass(dcs);
                }
            set
                {
                // Clears the class bits, sets 0x10 so that the class bits count, and writes the
                // class. The other bits, including the encoding, are kept.
                dcs = (Byte)((dcs & ~0x03) | 0x10 | ((Byte)value & 0x03));
                }
            }

        public EncodingType MessageEncoding
            {
            get
                {
                return Utility.GetEncoding(dcs);
                }
            set
                {
                // Writes the alphabet into bits 2 and 3, where Utility.GetEncoding reads it back
                // as long as dcs stays below 0x80, as it does when only these setters write it.
                dcs = (Byte)((dcs & ~0x0C) | (((Int32)value & 0x03) << 2));
                }
            }

        /// <summary>
        /// The text; null under the reserved encoding.
        /// </summary>
        public String MessageText
            {
            get
                {
                return MessageEncoding == EncodingType.Reserved ? null : text;
                }
            set
                {
                text = value;
                }
            }

        /// <summary>
        /// Length of the user data: septets under GSM, octets otherwise.
        /// </summary>
        public Int32 MessageLength
            {
            get
                {
                if (text == null) return 0;
                switch (MessageEncoding)
                    {
                    // Each escaped extension character takes two septets: "Hello {all}" has 11
                    // characters but 13 septets.
                    case EncodingType.GSM: return GsmHelper.Escape(text).Length;
                    case EncodingType.OCTET: return text.Length;
                    // Two octets per UTF-16 code unit.
                    case EncodingType.UCS2: return text.Length * 2;
                    default: return 0;
                    }
                }
            }

        public Byte DestinationAddress_ToA
            {
            get { return toa_dest; }
            set { toa_dest = value; }
            }

        public String DestinationAddress
            {
            get
                {
                return Utility.BytesToPhone(toa_dest, len_dest, 0, dest_no);
                }
            set
                {
                // Encodes with toa_dest as it is now, so DestinationAddress_ToA has to be set
                // first. "919800000003" gives a length of 12 and six bytes.
                len_dest = value == null ? (Byte)0 : Utility.PhoneLength(value, toa_dest);
                dest_no = value == null ? null : Utility.PhoneToBytes(value, toa_dest, 0);
                }
            }

        public Byte SMSC_ToA
            {
            get { return toa_smsc; }
            set { toa_smsc = value; }
            }

        /// <summary>
        /// The service centre; null leaves it to the phone.
        /// </summary>
        public String SMSC
            {
            get
                {
                return len_smsc == 0 ? null : Utility.BytesToPhone(toa_smsc, len_smsc, 1, smsc_no);
                }
            set
                {
                smsc_no = value == null ? null : Utility.PhoneToBytes(value, toa_smsc, 0);
                // Counts the octets plus the type byte: "+919811009998" packs into 6 octets, so
                // the length is 7.
                len_smsc = value == null ? (Byte)0 : (Byte)(smsc_no.Length + 1);
                }
            }

        #endregion

        #region Constructor and Method

        public SmsSubmitPacket()
            {
            // 0x01 marks the PDU as SMS-SUBMIT; every other first-octet flag and the validity
            // format start cleared.
            first_octet = 0x01;
            toa_dest = (Byte)AddressType.International;
            toa_smsc = (Byte)AddressType.International;
            }

        private bool GetFlag(Int32 mask)
            {
            return (first_octet & mask) == mask;
            }

        private void SetFlag(Int32 mask, bool value)
            {
            first_octet = (Byte)(value ? first_octet | mask : first_octet & ~mask);
            }

        private Byte[] GetUserData()
            {
            switch (MessageEncoding)
                {
                // GsmEncoding.GetBytes escapes extension characters itself, which matches the
                // septet count that MessageLength reports.
                case EncodingType.GSM: return GsmEncoding.GSM.GetBytes(text);
                case EncodingType.OCTET: return Encoding.ASCII.GetBytes(text);
                case EncodingType.UCS2: return Encoding.BigEndianUnicode.GetBytes(text);
                default: return new Byte[0];
                }
            }

        /// <summary>
        /// The PDU, starting with the service centre's length.
        /// </summary>
        public Byte[] GetBytes()
            {
            MemoryStream pdu = new MemoryStream();
            Byte[] address;

            pdu.WriteByte(len_smsc);
            if (len_smsc != 0)
                {
                pdu.WriteByte(toa_smsc);
                // Clones before swapping, so smsc_no stays in reading order and GetBytes can be
                // called again.
                address = (Byte[])smsc_no.Clone();
                Utility.Swap(address, 0, address.Length);
                pdu.Write(address, 0, address.Length);
                }

            pdu.WriteByte(first_octet);
            pdu.WriteByte(mr);
            pdu.WriteByte(len_dest);
            pdu.WriteByte(toa_dest);
            // A packet with no destination still writes a length of 0 and its type byte.
            address = dest_no == null ? new Byte[0] : (Byte[])dest_no.Clone();
            Utility.Swap(address, 0, address.Length);
            pdu.Write(address, 0, address.Length);
            pdu.WriteByte(pid);
            pdu.WriteByte(dcs);

            switch (Validity)
                {
                case ValidityType.Relative:
                    // Twenty days, as the tests use, becomes 186 (20 + 166).
                    pdu.WriteByte(Utility.TimespanToByte(expires));
                    break;
                case ValidityType.Absolute:
                    // Taken from the clock at the time of the call, so two calls can give
                    // different bytes.
                    Byte[] until = Utility.TimestampToBytes(DateTime.Now.Add(expires));
                    Utility.Swap(until, 0, until.Length);
                    pdu.Write(until, 0, until.Length);
                    break;
                case ValidityType.Enhanced:
                    // functionality indicator 01: a relative period in the next octet
                    pdu.Write(new Byte[] { 0x01, Utility.TimespanToByte(expires), 0, 0, 0, 0, 0 }, 0, 7);
                    break;
                }

            Byte[] ud = GetUserData();
            // The length octet counts septets under GSM and octets otherwise, so it comes from
            // MessageLength rather than from ud.Length.
            pdu.WriteByte((Byte)MessageLength);
            pdu.Write(ud, 0, ud.Length);

            return pdu.ToArray();
            }

        public static SmsSubmitPacket Parse(Byte[] bytes)
            {
            SmsSubmitPacket packet = new SmsSubmitPacket();
            Int32 s = 0;

            /* start SC stuff */
            packet.len_smsc = bytes[s];

            if (packet.len_smsc != 0)
                packet.smsc_no = Utility.ReadAddress(bytes, ref s, packet.len_smsc - 1, out packet.toa_smsc);
            /* end SC stuff */

            /* start PDU stuff */
            packet.first_octet = bytes[++s];
            packet.mr = bytes[++s];
            packet.len_dest = bytes[++s];//number of semi-octets of destination

            // Twelve semi-octets take six octets; eleven also take six, with the last nibble
            // padded with F.
            packet.dest_no = Utility.ReadAddress(bytes, ref s, (packet.len_dest + 1) / 2, out packet.toa_dest);

            packet.pid = bytes[++s];
            packet.dcs = bytes[++s];

            switch (packet.Validity)
                {
                case ValidityType.Relative:
                    packet.expires = Utility.ByteToTimespan(bytes[++s]);
                    break;
                case ValidityType.Absolute:
                case ValidityType.Enhanced:
                    // Absolute and Enhanced periods both take seven octets, which are skipped;
                    // Expires stays zero for them.
                    s += 7;
                    break;
                }

            Byte udl = bytes[++s];
            // A GSM length counts septets, so the octets to copy are rounded up from it: 13
            // septets need 12 octets.
            Byte[] ud = new Byte[packet.MessageEncoding == EncodingType.GSM ? GsmEncoding.GSM.GetByteCount(udl) : udl];
            Array.Copy(bytes, ++s, ud, 0, ud.Length);
            /* end PDU stuff */

            // octets of the user data header, which the text follows; in GSM it takes whole septets
            Int32 udh = packet.UserDataHeaderExists ? ud[0] + 1 : 0;

            switch (packet.MessageEncoding)
                {
                case EncodingType.GSM:
                    // The header, with its fill bits, takes whole septets. A 6-octet header is 48
                    // bits, and (48+6)/7 = 7 septets, so the text is septets 7 up to udl. Cutting
                    // at udl also drops the extra character that GetString decodes from the fill
                    // bits at the end.
                    packet.text = GsmHelper.Unescape(GsmEncoding.GSM.GetString(ud).Substring((udh * 8 + 6) / 7, udl - (udh * 8 + 6) / 7));
                    break;
                case EncodingType.OCTET:
                    packet.text = Encoding.ASCII.GetString(ud, udh, ud.Length - udh);
                    break;
                case EncodingType.UCS2:
                    packet.text = Encoding.BigEndianUnicode.GetString(ud, udh, ud.Length - udh);
                    break;
                }

            // Under the reserved encoding no case matches, so text stays null.
            return packet;
            }

        #endregion

        }

    }
