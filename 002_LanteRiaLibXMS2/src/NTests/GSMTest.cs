/*
 * Checks the GSM 7-bit GsmEncoding class against fixed pairs of text and packed bytes, in both
 * directions, through its count, conversion and maximum-size methods. A single encoder is built
 * once for the fixture and shared by every test. The same packed byte samples are used by the
 * encoding and decoding tests, so together they act as round trips. The decoding test sizes each
 * output buffer with GetCharCount before filling it with GetChars.
 */
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for GsmEncoding class.
    /// </summary>
    [TestFixture(Description = "GSM Encoding Test")]
    public class GSMTest
    {
        /// <summary>
        /// Created once by the [TestFixtureSetUp] method and cleared by the teardown, so every test
        /// uses the same instance and none may rely on a fresh encoder.
        /// </summary>
        private GsmEncoding gsm;

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetByteCount(char[], int, int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetByteCount method")]
        public void TestGetByteCount()
        {
            char[] array1 = "hellohello".ToCharArray();
            char[] array2 = "bye".ToCharArray();
            // The expectations follow from seven bits per character: 10 characters give 70 bits,
            // rounded up to 9 bytes, and "bye" gives 21 bits, rounded up to 3 bytes.
            Assert.AreEqual(9, gsm.GetByteCount(array1, 0, array1.Length));
            Assert.AreEqual(3, gsm.GetByteCount(array2, 0, array2.Length));
        }

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetBytes(char[])"/> method.
        /// </summary>
        [Test(Description = "Tests GetBytes method")]
        public void TestGetBytes()
        {
            char[] array1 = "hellohello".ToCharArray();
            byte[] array2 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0x37 };
            // The braces and tilde each take two septets (an escape plus a code, as GsmHelperTest
            // shows), so 10 + 3×2 = 16 septets = 112 bits, which is exactly the 14 bytes of
            // array4.
            char[] array3 = "hellohello{~}".ToCharArray();
            byte[] array4 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0xf7, 0x06, 0xb5, 0xe9, 0x6d, 0x52 };

            byte[] array5 = gsm.GetBytes(array1);
            // The lengths are compared before the loop so that a short result fails here instead
            // of throwing an index error inside the loop.
            Assert.AreEqual(array2.Length, array5.Length);
            for (int i = 0; i < array5.Length; i++)
            {
                Assert.AreEqual(array2[i], array5[i]);
            }

            array5 = gsm.GetBytes(array3);
            Assert.AreEqual(array4.Length, array5.Length);
            for (int i = 0; i < array4.Length; i++)
            {
                Assert.AreEqual(array4[i], array5[i]);
            }
        }

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetCharCount(byte[], int, int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetCharCount method")]
        public void TestGetCharCount()
        {
            byte[] array1 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0x37 };
            byte[] array2 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0xf7, 0x06, 0xb5, 0xe9, 0x6d, 0x52 };
            // The counts divide the bits by seven and drop the remainder: 9 bytes = 72 bits give
            // 10 characters, and 14 bytes = 112 bits give 16.
            Assert.AreEqual(10, gsm.GetCharCount(array1));
            Assert.AreEqual(16, gsm.GetCharCount(array2));
        }

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetChars(byte[], int, int, char[], int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetChars method")]
        public void TestGetChars()
        {
            byte[] array1 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0x37 };
            byte[] array2 = { 0xc8, 0x3a, 0x7d, 0x8c, 0x06 };
            byte[] array3 = { 0xe8, 0x32, 0x9b, 0xfd, 0x46, 0x97, 0xd9, 0xec, 0xf7, 0x06, 0xb5, 0xe9, 0x6d, 0x52 };
            byte[] array4 = { 0xe8, 0x34 };
            char[] tempArray;
            string tempString;

            tempArray = new char[gsm.GetCharCount(array1)];
            gsm.GetChars(array1, 0, array1.Length, tempArray, 0);
            tempString = new string(tempArray);
            Assert.AreEqual("hellohello", tempString);

            // Five bytes hold 40 bits, which is 5 whole septets, matching the five letters
            // expected.
            tempArray = new char[gsm.GetCharCount(array2)];
            gsm.GetChars(array2, 0, array2.Length, tempArray, 0);
            tempString = new string(tempArray);
            Assert.AreEqual("Hutch", tempString);

            tempArray = new char[gsm.GetCharCount(array3)];
            gsm.GetChars(array3, 0, array3.Length, tempArray, 0);
            tempString = new string(tempArray);
            // Decoding yields the raw escape sequences, not the braces and tilde, so the text is
            // passed through GsmHelper.Unescape before it is compared.
            Assert.AreEqual("hellohello{~}", GsmHelper.Unescape(tempString));

            // Two bytes hold 16 bits, which is only 2 whole septets, so the leftover bits do not
            // produce a third character.
            tempArray = new char[gsm.GetCharCount(array4)];
            gsm.GetChars(array4, 0, array4.Length, tempArray, 0);
            tempString = new string(tempArray);
            Assert.AreEqual("hi", tempString);
        }

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetMaxByteCount(int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetMaxByteCount method")]
        public void TestGetMaxByteCount()
        {
            // Ten characters need 70 bits, which rounds up to 9 bytes; GetMaxCharCount below
            // expects the reverse, 9 bytes giving 10 characters.
            Assert.AreEqual(9, gsm.GetMaxByteCount(10));
        }

        /// <summary>
        /// Tests <see cref="GsmEncoding.GetMaxCharCount(int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetMaxCharCount method")]
        public void TestGetMaxCharCount()
        {
            Assert.AreEqual(10, gsm.GetMaxCharCount(9));
        }

        /// <summary>
        /// Instantiate class.
        /// </summary>
        [TestFixtureSetUp]
        public void SetUp()
        {
            gsm = new GsmEncoding();
        }

        /// <summary>
        /// Destroys object.
        /// </summary>
        [TestFixtureTearDown()]
        public void TearDown()
        {
            gsm = null;
        }
    }
}
