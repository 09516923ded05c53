/*
 * Exercises SmsSubmitPacket with NUnit: round trips of its flag, enum and address properties, how
 * MessageLength and MessageText follow MessageEncoding, and whole packets encoded and parsed
 * against hex strings. One packet, created once by the fixture setup and dropped at teardown, is
 * shared by the tests that build packets, so each test sets every property it later reads or
 * encodes. GetBytes output is turned into hex text with HexEncoding.HEX for comparison, and Parse
 * input is built from hex the same way. TestParse checks fresh packets returned by the static
 * Parse, not the shared one.
 */
using System;
using NUnit.Framework;
using LanteRia.LibXMS2;

namespace LanteRia.LibXMS2.NTests
{
	[TestFixture(Description="SMS SUBMIT Packet Test")]
	public class SmsSubmitPacketTest
	{
		/// <summary>
		/// Shared by every test in the fixture, so values written by one test are still there for
		/// the next.
		/// </summary>
		private SmsSubmitPacket pkt;

		[Test(Description="Tests WantsDeliveryReport property")]
		public void TestWantsDeliveryReport()
		{
			pkt.WantsDeliveryReport=true;
			Assert.AreEqual(true,pkt.WantsDeliveryReport);
			pkt.WantsDeliveryReport=false;
			Assert.AreEqual(false,pkt.WantsDeliveryReport);
		}

		[Test(Description="Tests ReplyPathExists property")]
		public void TestReplyPathExists()
		{
			pkt.ReplyPathExists=true;
			Assert.AreEqual(true,pkt.ReplyPathExists);
			pkt.ReplyPathExists=false;
			Assert.AreEqual(false,pkt.ReplyPathExists);
		}

		[Test(Description="Tests MessageEncoding property")]
		public void TestMessageEncoding()
		{
			pkt.MessageEncoding=EncodingType.GSM;
			Assert.AreEqual(EncodingType.GSM,pkt.MessageEncoding);
			pkt.MessageEncoding=EncodingType.OCTET;
			Assert.AreEqual(EncodingType.OCTET,pkt.MessageEncoding);
			pkt.MessageEncoding=EncodingType.UCS2;
			Assert.AreEqual(EncodingType.UCS2,pkt.MessageEncoding);
			// Leaves the shared packet in Reserved; TestMessageText and TestGetBytes set their
			// encoding before writing text, so they do not rely on this value.
			pkt.MessageEncoding=EncodingType.Reserved;
			Assert.AreEqual(EncodingType.Reserved,pkt.MessageEncoding);
		}

		[Test(Description="Tests MessageClass property")]
		public void TestMessageClass()
		{
			pkt.MessageClass=MessageClass.Class0;
			Assert.AreEqual(MessageClass.Class0,pkt.MessageClass);
			pkt.MessageClass=MessageClass.Class1;
			Assert.AreEqual(MessageClass.Class1,pkt.MessageClass);
			pkt.MessageClass=MessageClass.Class2;
			Assert.AreEqual(MessageClass.Class2,pkt.MessageClass);
			pkt.MessageClass=MessageClass.Class3;
			Assert.AreEqual(MessageClass.Class3,pkt.MessageClass);
		}

		[Test(Description="Tests RejectDuplicates property")]
		public void TestRejectDuplicates()
		{
			pkt.RejectDuplicates=true;
			Assert.AreEqual(true,pkt.RejectDuplicates);
			pkt.RejectDuplicates=false;
			Assert.AreEqual(false,pkt.RejectDuplicates);
		}

		[Test(Description="Tests UserDataHeaderExists property")]
		public void TestUserDataHeaderExists()
		{
			pkt.UserDataHeaderExists=true;
			Assert.AreEqual(true,pkt.UserDataHeaderExists);
			pkt.UserDataHeaderExists=false;
			Assert.AreEqual(false,pkt.UserDataHeaderExists);
		}

		[Test(Description="Tests Validity property")]
		public void TestValidity()
		{
			pkt.Validity=ValidityType.NotPresent;
			Assert.AreEqual(ValidityType.NotPresent,pkt.Validity);
			pkt.Validity=ValidityType.Enhanced;
			Assert.AreEqual(ValidityType.Enhanced,pkt.Validity);
			pkt.Validity=ValidityType.Absolute;
			Assert.AreEqual(ValidityType.Absolute,pkt.Validity);
			pkt.Validity=ValidityType.Relative;
			Assert.AreEqual(ValidityType.Relative,pkt.Validity);
		}

		[Test(Description="Tests DestinationAddress property")]
		public void TestDestinationAddress()
		{
			// Each address is written after its type-of-address value, and all three strings, with
			// or without a leading plus, must read back unchanged.
			pkt.DestinationAddress_ToA=145;
			pkt.DestinationAddress="+919000000034";
			Assert.AreEqual("+919000000034",pkt.DestinationAddress);
			pkt.DestinationAddress_ToA=208;
			pkt.DestinationAddress="Thales";
			Assert.AreEqual("Thales",pkt.DestinationAddress);
			pkt.DestinationAddress_ToA=161;
			pkt.DestinationAddress="900000000078";
			Assert.AreEqual("900000000078",pkt.DestinationAddress);
		}

		[Test(Description="Tests SMSC property")]
		public void TestSMSC()
		{
			// With this type-of-address the alphanumeric name reads back exactly as written.
			pkt.SMSC_ToA=208;
			pkt.SMSC="Hutch";
			Assert.AreEqual("Hutch",pkt.SMSC);
			pkt.SMSC_ToA=145;
			pkt.SMSC="919000000056";
			// The number was written without a plus, yet it reads back with one once the
			// type-of-address is 145.
			Assert.AreEqual("+919000000056",pkt.SMSC);
		}

		[Test(Description="Tests MessageText property")]
		public void TestMessageText()
		{
			// MessageLength follows the encoding: one unit per character for GSM and OCTET,
			// two bytes per character for UCS2. For example, "hellohello" gives 10, 10 and then
			// 20.
			pkt.MessageEncoding=EncodingType.GSM;
			pkt.MessageText="AlviTo !!";
			Assert.AreEqual("AlviTo !!",pkt.MessageText);
			// "AlviTo !!" has 9 characters, so GSM gives a length of 9.
			Assert.AreEqual(9,pkt.MessageLength);
			pkt.MessageEncoding=EncodingType.GSM;
			pkt.MessageText="hellohello";
			Assert.AreEqual("hellohello",pkt.MessageText);
			Assert.AreEqual(10,pkt.MessageLength);
			pkt.MessageEncoding=EncodingType.OCTET;
			Assert.AreEqual(10,pkt.MessageLength);
			pkt.MessageEncoding=EncodingType.UCS2;
			Assert.AreEqual(20,pkt.MessageLength);
			pkt.MessageEncoding=EncodingType.UCS2;
			// This string has 8 UTF-16 code units, so UCS2 gives 16.
			pkt.MessageText="सुप्रभात";
			Assert.AreEqual("सुप्रभात",pkt.MessageText);
			Assert.AreEqual(16,pkt.MessageLength);
			// Under Reserved the text reads back as null.
			pkt.MessageEncoding=EncodingType.Reserved;
			Assert.AreEqual(null,pkt.MessageText);
		}

		[Test(Description="Tests GetBytes method")]
		public void TestGetBytes()
		{
			// The expected packet is split over several literals only for line length; the
			// comparison is against their joined, uppercase hex text.
			string expectedRH="00B1000C911909000000210018AA"+
				"8C092A094D09300923093E092E00200928093509400928002E004E0045005400200076002E0032002E0030002E00340030003600300037002C000D000A"+
				"0048006F0077002700730020095B093F09280"+"94D09260917094000200067006F0069006E0067000D000A0935093E09390020004A0061007600610020"+
				"0021002100200076002E0031002E0035002E0030";
			// Every property that affects the bytes is set here, SMSC included, so values left on
			// the shared packet by earlier tests cannot leak into the output.
			pkt.SMSC=null;
			pkt.ReplyPathExists=true;
			pkt.WantsDeliveryReport=true;
			pkt.UserDataHeaderExists=false;
			pkt.RejectDuplicates=false;
			pkt.DestinationAddress_ToA=145;
			pkt.DestinationAddress="919000000012";
			pkt.Validity=ValidityType.Relative; //B1
			// Four days under relative validity; TestParse reads the same four days back from its
			// bytes.
			pkt.Expires=new TimeSpan(4,0,0,0);
			pkt.MessageClass=MessageClass.Class0;
			pkt.MessageEncoding=EncodingType.UCS2;
			pkt.MessageText="प्रणाम नवीन.NET v.2.0.40607,\r\n" +
							"How's \u095Bिन्दगी going\r\nवाह Java !! v.1.5.0";
			byte[] txBuf=pkt.GetBytes();
			// The string comparison is case-sensitive, so this also requires GetString to produce
			// uppercase hex.
			Assert.AreEqual(expectedRH,HexEncoding.HEX.GetString(txBuf));
		}

		[Test(Description="Tests Parse Method")]
		public void TestParse()
		{
			string expectedRH="00B1000C911909000000210019AA"+
				"88092A094D09300923093E092E00200928093509400928002E004E00450054002C000D000A"+
				"0053004D005300200069006E00200939093"+"F0928094D0926094000200964000D000A0020091C0935093E092C00200926094B00200964002000530075"+
				"006300630065007300730021002100"+"0D000A0935093E09390020004A006100760061002000210021";
			byte[] buf=HexEncoding.HEX.GetBytes(expectedRH);
			// Parse is static and returns a new packet, so nothing here depends on the shared
			// field.
			SmsSubmitPacket smsPkt=SmsSubmitPacket.Parse(buf);
			// The parsed class is Class1, not the Class0 used in TestGetBytes, so these bytes
			// differ from that test in more than the text.
			Assert.AreEqual(MessageClass.Class1,smsPkt.MessageClass);
			Assert.AreEqual(EncodingType.UCS2,smsPkt.MessageEncoding);
			Assert.AreEqual("+919000000012",smsPkt.DestinationAddress);
			Assert.AreEqual(true,smsPkt.WantsDeliveryReport);
			Assert.AreEqual(true,smsPkt.ReplyPathExists);
			Assert.AreEqual(false,smsPkt.RejectDuplicates);
			Assert.AreEqual(false,smsPkt.UserDataHeaderExists);
			Assert.AreEqual(ValidityType.Relative,smsPkt.Validity);
			// Expires is decoded from the relative validity byte back into a TimeSpan equal to
			// four days.
			Assert.AreEqual(new TimeSpan(4,0,0,0),smsPkt.Expires);
			Assert.AreEqual("प्रणाम नवीन.NET,\r\nSMS in हिन्दी ।\r\n जवाब दो । Success!!\r\nवाह Java !!",smsPkt.MessageText);
			// A part of a long message: its user data header comes before the text.
			smsPkt=SmsSubmitPacket.Parse(HexEncoding.HEX.GetBytes("0041000C911989000000700008160500032A02010050006100720074002000740077006F"));
			// Only the text after the header is returned; the header bytes do not appear in
			// MessageText.
			Assert.AreEqual("Part two",smsPkt.MessageText);
		}

        
		#region Setup And Teardown
		/// <summary>
		/// Runs once before all tests rather than before each one, which is why the packet's state
		/// is shared.
		/// </summary>
		[TestFixtureSetUp]
		public void SetUp()
		{
            pkt = new SmsSubmitPacket();
		}

		[TestFixtureTearDown]
		public void TearDown()
		{
            // Runs once after all tests and only drops the reference to the shared packet.
            pkt = null;
		}
		#endregion
	}
}
