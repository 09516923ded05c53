/*
 * Checks that SmsStatusReportPacket.Parse reads a raw status report into its delivery flag,
 * originating address and service centre number, using a hex PDU sample that SmsParserTest also
 * uses.
 */
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for SmsStatusReportPacket class.
    /// </summary>
    [TestFixture(Description = "SMS STATUS REPORT Packet Test")]
    public class SmsStatusReportPacketTest
    {
        /// <summary>
        /// Tests <see cref="SmsStatusReportPacket.Parse(byte[])"/> method.
        /// </summary>
        [Test(Description = "Tests Parse method")]
        public void TestParse()
        {
            string packet = "0791198911009989067F0C91198900000010408010203355224080102043202200";
            bool delivered = true;
            string smsc = "+919811009998";
            string origin = "+919800000001";
            // The hex text is turned into raw bytes first, because Parse takes bytes, not digits.
            byte[] bytes = HexEncoding.HEX.GetBytes(packet);
            SmsStatusReportPacket srp = SmsStatusReportPacket.Parse(bytes);
            Assert.AreEqual(delivered, srp.Delivered);
            Assert.AreEqual(origin, srp.OriginatingAddress);
            Assert.AreEqual(smsc, srp.SMSC);
        }
    }
}
