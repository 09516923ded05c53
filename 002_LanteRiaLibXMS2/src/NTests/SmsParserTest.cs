/*
 * Checks that SmsParser.Parse inspects a raw PDU and returns the matching packet type: a status
 * report, a deliver or a submit packet. The result comes back as object, so each case asserts the
 * runtime type before casting and reading fields. The status report and deliver samples are the
 * same ones used by the packet-specific tests, so the parser must give the same values as the
 * direct Parse methods.
 */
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
            // Both variables are reused for each of the three packets below.
            byte[] bytes = null;
            object obj = null;

            //SMS-STATUS-REPORT
            string packet2 = "0791198911009989067F0C91198900000010408010203355224080102043202200";
            bool delivered2 = true;
            string smsc2 = "+919811009998";
            string origin2 = "+919800000001";
            SmsStatusReportPacket srp = null;

            //SMS-DELIVER
            string packet4 = "0791198911009989240B910700000000F20000407092020224228E4176190F12CADF3AF35D0732DEC9BAAA535864268BD6A0905954F062AF58CCA768F88CF2775B079A86DBA061584E2FCB41BC79B8ED1A87E5F4B21CD00EA7D9AE323EDC86B3CBBE868FFAD68198E532A8F9969FC36E108F5D2EBBDA6FF939EC06B4C369B6AB8C0FB7E1ECB24FC19396E1EC3CA80932BFE5A0F65B5EF601";
            string value4 = "Alex Bro:fw: Fwd:UNBELIEVABLE\n<1/11>\n\r>From: Sam Carter <sam.carter@mail.example>\r>To: Lee Morgan <lee.morgan@mail.example>\n<Reply M for more>";
            string origin4 = "+70000000002";
            string smsc4 = "+919811009998";
            SmsDeliverPacket sdp = null;

            //SMS-SUBMIT
            string packet6 = "00B1000C911989000000300019AA8A092A094D09300923093E092E0020092E093F0924094D0930002E004E00450054002C000D000A0053004D005300200069006E00200939093F0928094D0926094000200964000D000A0020091C0935093E092C00200926094B002009640020005300750063006300650073007300210021000D000A0935093E09390020004A006100760061002000210021";
            SmsSubmitPacket ssp = null;

            bytes = HexEncoding.HEX.GetBytes(packet2);
            obj = SmsParser.Parse(bytes);
            // The type is asserted before the as cast, which would give null on a wrong type, so a
            // mismatch fails here and not with a null reference on the next line.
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
            // The submit sample is the only one whose header fields are checked: class, UCS2
            // encoding, destination, flags and relative validity.
            Assert.AreEqual(MessageClass.Class1, ssp.MessageClass);
            Assert.AreEqual(EncodingType.UCS2, ssp.MessageEncoding);
            Assert.AreEqual("+919800000003", ssp.DestinationAddress);
            Assert.AreEqual(true, ssp.WantsDeliveryReport);
            Assert.AreEqual(true, ssp.ReplyPathExists);
            Assert.AreEqual(false, ssp.RejectDuplicates);
            Assert.AreEqual(false, ssp.UserDataHeaderExists);
            Assert.AreEqual(ValidityType.Relative, ssp.Validity);
            // With relative validity, Expires is a duration, here four days, and not a point in
            // time.
            Assert.AreEqual(new TimeSpan(4, 0, 0, 0), ssp.Expires);
            // The expected text mixes Devanagari and Latin characters, which only a UCS2 decode
            // can reproduce.
            Assert.AreEqual("प्रणाम मित्र.NET,\r\nSMS in हिन्दी ।\r\n जवाब दो । Success!!\r\nवाह Java !!", ssp.MessageText);
        }
    }
}
