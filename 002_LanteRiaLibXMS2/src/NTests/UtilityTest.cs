/*
 * Checks the static Utility helpers that convert between SMS field encodings and .NET values: BCD
 * digits, nibble-swapped bytes, phone numbers, time zone quarters, timestamps, data coding bytes
 * and validity periods. Most conversions are tested in both directions with the same pairs of
 * values, so each pair doubles as a round-trip check. Two tests add a negative case: a
 * deliberately wrong expectation that must fail.
 */
using System;
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for Utility class.
    /// </summary>
    [TestFixture(Description = "Utility Class Test")]
    public class UtilityTest
    {
        /// <summary>
        /// Tests <see cref="Utility.BcdToDecimal(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests BcdToDecimal method")]
        public void TestBcdToDecimal()
        {
            // Each nibble is one decimal digit, the high nibble giving the tens: 0x10 gives 10, 32
            // = 0x20 gives 20 and 144 = 0x90 gives 90.
            Assert.AreEqual(10, Utility.BcdToDecimal(0x10));
            Assert.AreEqual(20, Utility.BcdToDecimal(32));
            Assert.AreEqual(90, Utility.BcdToDecimal(144));
            Assert.AreEqual(16, Utility.BcdToDecimal(0x16));
            // A low nibble of F adds nothing: 0x5F gives 50, not an error.
            Assert.AreEqual(50, Utility.BcdToDecimal(0x5F));
            // 0x18 decodes to 18, so this assertion fails on purpose and the catch returns;
            // Assert.Fail is reached only if the conversion wrongly gave 17.
            try
            {
                Assert.AreEqual(17, Utility.BcdToDecimal(0x18));
            }
            catch (AssertionException)
            {
                return;
            }
            Assert.Fail();
        }

        /// <summary>
        /// Tests <see cref="Utility.DecimalToBcd(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests DecimalToBcd method")]
        public void TestDecimalToBcd()
        {
            Assert.AreEqual(0x10, Utility.DecimalToBcd(10));
            Assert.AreEqual(0x99, Utility.DecimalToBcd(99));
            Assert.AreEqual(0x35, Utility.DecimalToBcd(35));
            Assert.AreEqual(0x49, Utility.DecimalToBcd(49));
            Assert.AreEqual(0x09, Utility.DecimalToBcd(9));
            // 18 encodes to 0x18 = 24, so expecting 23 must throw and return through the catch.
            try
            {
                Assert.AreEqual(23, Utility.DecimalToBcd(18));
            }
            catch (AssertionException)
            {
                return;
            }
            Assert.Fail();
        }

        /// <summary>
        /// Tests <see cref="Utility.Swap(byte[], int, int)"/> method.
        /// </summary>
        [Test(Description = "Tests Swap method")]
        public void TestSwap()
        {
            byte[] numbers = new byte[18] { 0x10, 0x15, 0x8c, 0xb9, 0x1b, 0x2c, 0x32, 0x13, 0x31, 0x45, 0x85, 0x45, 0x88, 0x09, 0x78, 0x04, 0x00, 0x01 };
            byte[] result = new byte[18] { 0x01, 0x51, 0xc8, 0x9b, 0xb1, 0xc2, 0x23, 0x31, 0x13, 0x54, 0x58, 0x54, 0x88, 0x90, 0x87, 0x40, 0x00, 0x10 };
            // Every byte from index 0 for the full length has its two nibbles exchanged: 0x10
            // becomes 0x01 and 0x8c becomes 0xc8, while 0x88 and 0x00 stay the same.
            Utility.Swap(numbers, 0, numbers.Length);
            Assert.AreEqual(result.Length, numbers.Length);
            for (int i = 0; i < numbers.Length; i++)
            {
                Assert.AreEqual(result[i], numbers[i]);
            }
        }

        /// <summary>
        /// Tests <see cref="Utility.BytesToPhone(byte, byte, byte, byte[])"/> method.
        /// </summary>
        [Test(Description = "Tests BytesToPhone method")]
        public void TestBytesToPhone()
        {
            byte[] origin = { 0x8c, 0xa3, 0xd7, 0xc8, 0x60 };
            byte type1 = 0xd0;
            byte ol1 = 10;
            byte[] service = { 0x91, 0x98, 0x91, 0x03, 0x00, 0x99 };
            byte type2 = 0x91;
            byte ol2 = 7;
            byte[] smsc = { 0x01, 0x10, 0x00, 0x00, 0x00, 0x5f };
            byte type3 = 0x81;
            byte ol3 = 11;
            // The expected results tie the form to the type byte: 0xd0 yields text, 0x91 a number
            // with a leading plus.
            Assert.AreEqual("Hutch", Utility.BytesToPhone(type1, ol1, 1, origin));
            Assert.AreEqual("+919891030099", Utility.BytesToPhone(type2, ol2, 1, service));
            // Type 0x81 gives no prefix; eleven digits fill six bytes, the last padded with 0xF,
            // seen as 0x5f.
            Assert.AreEqual("01100000005", Utility.BytesToPhone(type3, ol3, 0, smsc));
        }

        /// <summary>
        /// Tests <see cref="Utility.PhoneToBytes(string, byte, byte)"/> method.
        /// </summary>
        [Test(Description = "Tests PhoneToBytes method")]
        public void TestPhoneToBytes()
        {
            byte[] origin = { 0x8c, 0xa3, 0xd7, 0xc8, 0x60 };
            string type1 = "Hutch";
            byte ot1 = 0xd0;
            byte[] service = null;

            byte[] smsc = { 0x01, 0x10, 0x00, 0x00, 0x00, 0x5f };
            string type2 = "01100000005";
            byte ot2 = 0x81;
            byte[] service2 = null;

            byte[] service3 = { 0x91, 0x98, 0x00, 0x00, 0x00, 0x04 };
            string type3 = "+919800000004";
            byte ot3 = 0x91;
            byte[] service4 = null;

            // The inputs and type bytes mirror TestBytesToPhone, so these arrays are the reverse
            // of that test's conversions.
            service = Utility.PhoneToBytes(type1, ot1, 0);
            service2 = Utility.PhoneToBytes(type2, ot2, 0);
            // "+919800000004" has 12 digits, which pack two per byte into the six bytes of
            // service3; the plus is carried by type 0x91 and not by a digit.
            service4 = Utility.PhoneToBytes(type3, ot3, 0);

            // Each length is checked before its element loop so a shorter result fails cleanly
            // instead of throwing an index error.
            Assert.AreEqual(origin.Length, service.Length);
            for (int i = 0; i < origin.Length; i++)
            {
                Assert.AreEqual(origin[i], service[i]);
            }

            Assert.AreEqual(smsc.Length, service2.Length);
            for (int i = 0; i < smsc.Length; i++)
            {
                Assert.AreEqual(smsc[i], service2[i]);
            }

            Assert.AreEqual(service3.Length, service4.Length);
            for (int i = 0; i < service3.Length; i++)
            {
                Assert.AreEqual(service3[i], service4[i]);
            }
        }

        /// <summary>
        /// Tests <see cref="Utility.UtcToQuartersBcd(TimeSpan)"/> method.
        /// </summary>
        [Test(Description = "Tests UtcToQuartersBcd method")]
        public void TestUtcToQuartersBcd()
        {
            TimeSpan ts1 = new TimeSpan(5, 30, 0);
            TimeSpan ts2 = new TimeSpan(-5, -30, 0);
            // 5:30 is 22 quarter hours, written as BCD 0x22 = 34; the negative offset sets the
            // high bit as well, 0x80 + 0x22 = 162.
            byte q1 = 34;
            byte q2 = 162;
            Assert.AreEqual(q1, Utility.UtcToQuartersBcd(ts1));
            Assert.AreEqual(q2, Utility.UtcToQuartersBcd(ts2));
        }

        /// <summary>
        /// Tests <see cref="Utility.QuartersBcdToUtc(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests QuartersBcdToUtc method")]
        public void TestQuartersBcdToUtc()
        {
            TimeSpan ts1 = new TimeSpan(5, 30, 0);
            TimeSpan ts2 = new TimeSpan(-5, -30, 0);
            byte q1 = 34;
            byte q2 = 162;
            Assert.AreEqual(ts1, Utility.QuartersBcdToUtc(q1));
            Assert.AreEqual(ts2, Utility.QuartersBcdToUtc(q2));
        }

        /// <summary>
        /// Tests <see cref="Utility.BytesToTimestamp(byte[])"/> method.
        /// </summary>
        [Test(Description = "Tests BytesToTimestamp method")]
        public void TestBytesToTimestamp()
        {
            // Six BCD bytes give year (two digits, read as 20xx), month, day, hour, minute and
            // second; the seventh, 34, is the +5:30 quarter-hour zone byte from the test above.
            // DateTime equality compares ticks only, so the Kind of the result does not matter.
            byte[] array = { 0x04, 0x07, 0x27, 0x12, 0x33, 0x17, 34 };
            DateTime dt1 = new DateTime(2004, 7, 27, 12, 33, 17);
            byte[] array2 = { 0x04, 0x07, 0x28, 0x17, 0x14, 0x43, 34 };
            DateTime dt2 = new DateTime(2004, 7, 28, 17, 14, 43);
            Assert.AreEqual(dt1, Utility.BytesToTimestamp(array));
            Assert.AreEqual(dt2, Utility.BytesToTimestamp(array2));
        }

        /// <summary>
        /// Test <see cref="Utility.TimestampToBytes(DateTime)"/> method.
        /// </summary>
        [Test(Description = "Test TimestampToBytes method")]
        public void TestTimestampToBytes()
        {
            // A UTC time gets a zone byte of 0.
            byte[] result1 = { 0x04, 0x07, 0x27, 0x12, 0x33, 0x17, 0x00 };
            DateTime ts1 = new DateTime(2004, 7, 27, 12, 33, 17, DateTimeKind.Utc);
            byte[] array = Utility.TimestampToBytes(ts1);

            byte[] result2 = { 0x04, 0x07, 0x28, 0x17, 0x14, 0x43, 34 };
            // A local time gets the machine's offset in quarters, so the expected 34 (+5:30) holds
            // only when the local offset is +05:30.
            DateTime ts2 = new DateTime(2004, 7, 28, 17, 14, 43, DateTimeKind.Local);
            byte[] array2 = Utility.TimestampToBytes(ts2);

            Assert.AreEqual(result1.Length, array.Length);
            for (int i = 0; i < array.Length; i++)
            {
                Assert.AreEqual(result1[i], array[i]);
            }

            Assert.AreEqual(result2.Length, array2.Length);
            for (int i = 0; i < array2.Length; i++)
            {
                Assert.AreEqual(result2[i], array2[i]);
            }
        }

        /// <summary>
        /// Tests <see cref="Utility.GetEncoding(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests GetEncoding method")]
        public void TestGetEncoding()
        {
            // The expected types follow the standard data coding scheme layout: 24 = 0x18 has bits
            // 3–2 set to 10 (UCS2), 17 = 0x11 has 00 (GSM 7-bit), and 245 = 0xF5 is in the F group
            // with bit 2 set (8-bit).
            byte data1 = 24;
            EncodingType et1 = EncodingType.UCS2;
            byte data2 = 17;
            EncodingType et2 = EncodingType.GSM;
            byte data3 = 245;
            EncodingType et3 = EncodingType.OCTET;
            Assert.AreEqual(et1, Utility.GetEncoding(data1));
            Assert.AreEqual(et2, Utility.GetEncoding(data2));
            Assert.AreEqual(et3, Utility.GetEncoding(data3));
        }

        /// <summary>
        /// Tests <see cref="Utility.GetMessageClass(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests GetMessageClass method")]
        public void TestGetMessageClass()
        {
            // The class comes from the two lowest bits: 0x18 ends in 00 (class 0), 0x11 in 01
            // (class 1) and 0xF6 in 10 (class 2).
            byte data1 = 24;
            MessageClass et1 = MessageClass.Class0;
            byte data2 = 17;
            MessageClass et2 = MessageClass.Class1;
            byte data3 = 246;
            MessageClass et3 = MessageClass.Class2;
            Assert.AreEqual(et1, Utility.GetMessageClass(data1));
            Assert.AreEqual(et2, Utility.GetMessageClass(data2));
            Assert.AreEqual(et3, Utility.GetMessageClass(data3));
        }

        /// <summary>
        /// Tests <see cref="Utility.ByteToTimespan(byte)"/> method.
        /// </summary>
        [Test(Description = "Tests ByteToTimespan method")]
        public void TestByteToTimespan()
        {
            TimeSpan ts = new TimeSpan(4, 0, 0, 0);
            // The byte follows the relative validity ranges: 170 falls in 168–196, days = 170 −
            // 166 = 4; 121 falls in 0–143, (121 + 1) × 5 = 610 minutes = 10:10; 186 gives 186 −
            // 166 = 20 days; 197 falls in 197–255, weeks = 197 − 192 = 5, which is 35 days.
            Assert.AreEqual(ts, Utility.ByteToTimespan(170));
            ts = new TimeSpan(0, 10, 10, 0);
            Assert.AreEqual(ts, Utility.ByteToTimespan(121));
            ts = new TimeSpan(20, 0, 0, 0);
            Assert.AreEqual(ts, Utility.ByteToTimespan(186));
            ts = new TimeSpan(35, 0, 0, 0);
            Assert.AreEqual(ts, Utility.ByteToTimespan(197));
        }

        /// <summary>
        /// Tests <see cref="Utility.TimespanToByte(TimeSpan)"/> method.
        /// </summary>
        [Test(Description = "Tests TimespanToByte method")]
        public void TestTimespanToByte()
        {
            // The same four pairs as above, run in reverse, so the two methods must agree on every
            // range boundary used.
            TimeSpan ts = new TimeSpan(4, 0, 0, 0);
            Assert.AreEqual(170, Utility.TimespanToByte(ts));
            ts = new TimeSpan(0, 10, 10, 0);
            Assert.AreEqual(121, Utility.TimespanToByte(ts));
            ts = new TimeSpan(20, 0, 0, 0);
            Assert.AreEqual(186, Utility.TimespanToByte(ts));
            ts = new TimeSpan(35, 0, 0, 0);
            Assert.AreEqual(197, Utility.TimespanToByte(ts));
        }

        /// <summary>
        /// Tests <see cref="Utility.IsStringUnicode(string)"/> method.
        /// </summary>
        [Test(Description = "Tests IsStringUnicode method")]
        public void TestIsStringUnicode()
        {
            string test1 = "घरघर";
            bool test1value = true;
            string test2 = "Home";
            bool test2value = false;

            // Devanagari characters must report true, and plain Latin letters false.
            Assert.AreEqual(test1value, Utility.IsStringUnicode(test1));
            Assert.AreEqual(test2value, Utility.IsStringUnicode(test2));
        }
    }
}
