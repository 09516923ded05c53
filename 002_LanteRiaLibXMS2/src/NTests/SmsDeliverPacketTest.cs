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
            string packet0 = "0791198911009989240B914747030152F200004070920202242294CD703EEC5E83A669B7CE7CD7818C77B2AEEA141699C9A23528641615BCD82B16F3291A3EA3FCDDD68182EEF41C0D8286DDE4721EC40BBBD373340C8603E4C3E8F7DB357EB77D0D1FF5AD0335E569729D0D8286DDE4721EC46BCBD3E43A1B1E7693CB7940DA4D4E87E9E97679EE1ABFDB3E054F5A86B3F3A026C8FC9683DA6F79D907";
            string value0 = "Alex Bro:fw: Fwd:UNBELIEVABLE\n<1/11>\n\r>From: Sam Carter <sam.carter@mail.example>\r>To: Lee Morgan <lee.morgan@mail.example>\n<Reply M for more>";
            string origin0 = "+70000000002";
            string smsc0 = "+919811009998";

            string packet1 = "0791198919300099040C911989197268270000408051005130220AD3BABC0C9AD3EB6417";
            string value1 = "Sure stud.";
            string origin1 = "+919800000003";
            string smsc1 = "+919891030099";

            // The originator here is alphanumeric, not a number, which exercises the 0xD0 address
            // path inside a full packet.
            string packet2 = "07911989939099990409D0C83A7D8C06000040601231821122A0C87408242D8FD161F9B90C72BFEF219035CC4E93D3F43CE86D06D5E5A071584E0695F1F0B4BC3C07A5DDA01A881CCECF5DA0A47BFC6EA7DD679009F4AED3CFEFB4FB0C1A87D9EC39C8FDA683C2F6709A1D16B3CBA0B41B749687C7659730CC0EBBC765D0382C97E741E6B7FC1E9693416933485E1EA3C3F27319949E83EE693A3AED06C56A2072383F07BDCD";
            string value2 = "Hi! Recharge now! Validity of ur card expires in 5 days. Incoming & outgoing calls not available in grace.Balance carry forward if recharge is within 15 days of";
            string origin2 = "Hutch";
            string smsc2 = "+919839099999";

            // Despite its name this is the hex encoding, turning each two-character pair into one
            // byte.
            System.Text.Encoding asciiEncoding = HexEncoding.HEX;

            //First packet, not UserDataHeader(UDH) enabled.
            byte[] bytes = asciiEncoding.GetBytes(packet0.ToCharArray());
            // The septets are unpacked from the user data and the escape codes removed, so line
            // breaks in the text must match exactly.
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
            // The expected text ends mid-word because the message stops at the 160-character limit
            // of one segment.
            Assert.AreEqual(value2, sdp.MessageText);
            Assert.AreEqual(origin2, sdp.OriginatingAddress);
            Assert.AreEqual(smsc2, sdp.SMSC);
        }
    }
}
