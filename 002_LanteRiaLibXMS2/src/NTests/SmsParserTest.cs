using System;
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for SmsParser class.
    /// </summary>
    [TestFixture(Description = "SMS Parser Test")]
    public class SmsParserTest
    {
        /// <summary>
        /// Tests <see cref="SmsParser.Parse(byte[])"/>.
        /// </summary>
        [Test(Description = "Tests Parse method")]
        public void TestParse()
        {
            // One parser call is expected to return the right packet type for each kind: status
            // report, deliver, then submit.
            byte[] bytes = null;
            object obj = null;

            //SMS-STATUS-REPORT
            string packet2 = "0791198911009989067F0C91198919519401408010203355224080102043202200";
            bool delivered2 = true;
            string smsc2 = "+919811009998";
            string origin2 = "+919800000001";
            SmsStatusReportPacket srp = null;

            //SMS-DELIVER
            string packet4 = "0791198911009989240B914747030152F200004070920202242294CD703EEC5E83A669B7CE7CD7818C77B2AEEA141699C9A23528641615BCD82B16F3291A3EA3FCDDD68182EEF41C0D8286DDE4721EC40BBBD373340C8603E4C3E8F7DB357EB77D0D1FF5AD0335E569729D0D8286DDE4721EC46BCBD3E43A1B1E7693CB7940DA4D4E87E9E97679EE1ABFDB3E054F5A86B3F3A026C8FC9683DA6F79D907";
            string value4 = "Alex Bro:fw: Fwd:UNBELIEVABLE\n<1/11>\n\r>From: Sam Carter <sam.carter@mail.example>\r>To: Lee Morgan <lee.morgan@mail.example>\n<Reply M for more>";
            string origin4 = "+70000000002";
            string smsc4 = "+919811009998";
            SmsDeliverPacket sdp = null;

            //SMS-SUBMIT
            string packet6 = "00B1000C911989197268270019AA88092A094D09300923093E092E00200938094C0930092D002E004E00450054002C000D000A0053004D005300200069006E00200939093F0928094D0926094000200964000D000A0020091C0935093E092C00200926094B002009640020005300750063006300650073007300210021000D000A0935093E09390020004A006100760061002000210021";
            SmsSubmitPacket ssp = null;

            bytes = HexEncoding.HEX.GetBytes(packet2);
            obj = SmsParser.Parse(bytes);
            Assert.IsTrue(obj is SmsStatusReportPacket);
            srp = obj as SmsStatusReportPacket;
            Assert.AreEqual(delivered2, srp.Delivered);
            Assert.AreEqual(origin2, srp.OriginatingAddress);
            Assert.AreEqual(smsc2, srp.SMSC);

            bytes = HexEncoding.HEX.GetBytes(packet4);
            obj = SmsParser.Parse(bytes);
            Assert.IsTrue(obj is SmsDeliverPacket);
            sdp = obj as SmsDeliverPacket;
            Assert.AreEqual(value4, sdp.MessageText);
            Assert.AreEqual(origin4, sdp.OriginatingAddress);
            Assert.AreEqual(smsc4, sdp.SMSC);

            bytes = HexEncoding.HEX.GetBytes(packet6);
            obj = SmsParser.Parse(bytes);
            Assert.IsTrue(obj is SmsSubmitPacket);
            ssp = obj as SmsSubmitPacket;
            Assert.AreEqual(MessageClass.Phone, ssp.MessageClass);
            Assert.AreEqual(EncodingType.Unicode, ssp.MessageEncoding);
            Assert.AreEqual("+919800000003", ssp.DestinationAddress);
            // These flags come from the first octet after the empty service-centre field; the
            // first two octets must stay in line with all of them.
            Assert.AreEqual(true, ssp.WantsDeliveryReport);
            Assert.AreEqual(true, ssp.ReplyPathExists);
            Assert.AreEqual(false, ssp.RejectDuplicates);
            Assert.AreEqual(false, ssp.UserDataHeaderExists);
            Assert.AreEqual(ValidityType.Timespan, ssp.Validity);
            Assert.AreEqual(new TimeSpan(4, 0, 0, 0), ssp.Expires);
            Assert.AreEqual("प्रणाम मित्र.NET,\r\nSMS in हिन्दी ।\r\n जवाब दो । Success!!\r\nवाह Java !!", ssp.MessageText);
        }
    }
}
