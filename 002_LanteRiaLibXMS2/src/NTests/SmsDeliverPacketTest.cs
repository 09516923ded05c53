/*
 * Checks that SmsDeliverPacket.Parse reads raw SMS-DELIVER bytes into message text, originating
 * address and service centre number. Each sample is written as a hex PDU string, turned into bytes
 * by the shared hex encoder and parsed on its own. The first three samples have no user data
 * header; the last carries one, and for that sample only the text is checked.
 */
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for SmsDeliverPacket class.
    /// </summary>
    [TestFixture(Description = "SMS DELIVER Packet Test")]
    public class SmsDeliverPacketTest
    {
        /// <summary>
        /// Tests <see cref="SmsDeliverPacket.Parse(byte[])"/> method.
        /// </summary>
        [Test(Description = "Tests Parse method")]
        public void TestParse()
        {
            // Each sample is a triple of PDU, expected text and expected addresses; the expected
            // text includes line breaks and carriage returns, so the decoder must keep control
            // characters as they are.
            string packet0 = "0791198911009989240B910700000000F20000407092020224228E4176190F12CADF3AF35D0732DEC9BAAA535864268BD6A0905954F062AF58CCA768F88CF2775B079A86DBA061584E2FCB41BC79B8ED1A87E5F4B21CD00EA7D9AE323EDC86B3CBBE868FFAD68198E532A8F9969FC36E108F5D2EBBDA6FF939EC06B4C369B6AB8C0FB7E1ECB24FC19396E1EC3CA80932BFE5A0F65B5EF601";
            string value0 = "Alex Bro:fw: Fwd:UNBELIEVABLE\n<1/11>\n\r>From: Sam Carter <sam.carter@mail.example>\r>To: Lee Morgan <lee.morgan@mail.example>\n<Reply M for more>";
            string origin0 = "+70000000002";
            string smsc0 = "+919811009998";

            string packet1 = "0791198919300099040C911989000000300000408051005130220AD3BABC0C9AD3EB6417";
            string value1 = "Sure stud.";
            string origin1 = "+919800000003";
            string smsc1 = "+919891030099";

            string packet2 = "07911989939099990409D0C83A7D8C06000040601231821122A0C87408242D8FD161F9B90C72BFEF219035CC4E93D3F43CE86D06D5E5A071584E0695F1F0B4BC3C07A5DDA01A881CCECF5DA0A47BFC6EA7DD679009F4AED3CFEFB4FB0C1A87D9EC39C8FDA683C2F6709A1D16B3CBA0B41B749687C7659730CC0EBBC765D0382C97E741E6B7FC1E9693416933485E1EA3C3F27319949E83EE693A3AED06C56A2072383F07BDCD";
            string value2 = "Hi! Recharge now! Validity of ur card expires in 5 days. Incoming & outgoing calls not available in grace.Balance carry forward if recharge is within 15 days of";
            // The expected originator here is a name rather than a number, so the parser must also
            // handle text addresses.
            string origin2 = "Hutch";
            string smsc2 = "+919839099999";

            // asciiEncoding holds the shared HexEncoding.HEX instance, typed as
            // System.Text.Encoding, so GetBytes turns each pair of hex digits into one byte.
            System.Text.Encoding asciiEncoding = HexEncoding.HEX;

            //First packet, not UserDataHeader(UDH) enabled.
            byte[] bytes = asciiEncoding.GetBytes(packet0.ToCharArray());
            // Parse is static and returns a new packet for each byte array; the same sdp variable
            // is reused for every sample.
            SmsDeliverPacket sdp = SmsDeliverPacket.Parse(bytes);
            Assert.AreEqual(value0, sdp.MessageText);
            Assert.AreEqual(origin0, sdp.OriginatingAddress);
            Assert.AreEqual(smsc0, sdp.SMSC);

            //Second packet, not UDH enabled.
            bytes = asciiEncoding.GetBytes(packet1.ToCharArray());
            sdp = SmsDeliverPacket.Parse(bytes);
            Assert.AreEqual(value1, sdp.MessageText);
            Assert.AreEqual(origin1, sdp.OriginatingAddress);
            Assert.AreEqual(smsc1, sdp.SMSC);

            //Third packet, not UDH enabled.
            bytes = asciiEncoding.GetBytes(packet2.ToCharArray());
            sdp = SmsDeliverPacket.Parse(bytes);
            Assert.AreEqual(value2, sdp.MessageText);
            Assert.AreEqual(origin2, sdp.OriginatingAddress);
            Assert.AreEqual(smsc2, sdp.SMSC);

            //Fourth packet, UDH enabled: a part of a long message, its header and one fill bit before the text.
            bytes = asciiEncoding.GetBytes("00440C911989000000600000408051005130220F0500032A0201A061391D44BFBF01".ToCharArray());
            sdp = SmsDeliverPacket.Parse(bytes);
            // The header and fill bit must be skipped exactly for this text to come out; a
            // misaligned start would shift every septet.
            Assert.AreEqual("Part two", sdp.MessageText);
        }
    }
}
