/*
 * Checks HexEncoding, which the test data shows turning each pair of hex digit characters into one
 * byte and each byte back into two digits. One encoder is made in the fixture setup and shared by
 * every test, and each count, conversion and maximum-size method is checked against fixed samples.
 */
using System;
using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for HexEncoding class.
    /// </summary>
    [TestFixture(Description = "HEX Encoding Test")]
    public class HexTest
    {
        /// <summary>
        /// Created once by the [TestFixtureSetUp] method and shared by all tests in this fixture.
        /// </summary>
        private HexEncoding hex;

        /// <summary>
        /// Instantiate class.
        /// </summary>
        [TestFixtureSetUp]
        public void SetUp()
        {
            hex = new HexEncoding();
        }

        /// <summary>
        /// Destroys object.
        /// </summary>
        [TestFixtureTearDown()]
        public void TearDown()
        {
            hex = null;
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetByteCount(char[], int, int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetByteCount method")]
        public void TestGetByteCount()
        {
            char[] array = "9A10C9A0B9A000".ToCharArray();
            char[] array2 = "9A10FFC279A0B9A000".ToCharArray();
            // Two characters per byte: 14 characters give 7 bytes and 18 give 9.
            Assert.AreEqual(7, hex.GetByteCount(array, 0, array.Length));
            Assert.AreEqual(9, hex.GetByteCount(array2, 0, array2.Length));
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetBytes(char[])"/> method.
        /// </summary>
        [Test(Description = "Tests GetBytes method")]
        public void TestGetBytes()
        {
            char[] array = "9A10C9A0B9A00090".ToCharArray();
            byte[] array2 = { 0x9a, 0x10, 0xc9, 0xa0, 0xb9, 0xa0, 0x00, 0x90 };
            byte[] temp;

            temp = hex.GetBytes(array);
            // The length check comes first so that the element loop cannot run past the end of a
            // short result; the loop message names the failing index.
            Assert.AreEqual(array2.Length, temp.Length);
            for (int i = 0; i < temp.Length; i++)
            {
                Assert.AreEqual(array2[i], temp[i], "at index: " + i);
            }
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetCharCount(byte[], int, int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetCharCount method")]
        public void TestGetCharCount()
        {
            byte[] array = { 0x9a, 0x10, 0xc9, 0xa0, 0xb9, 0xa0, 0x00 };
            byte[] array2 = { 0x9c, 0x10, 0xc9, 0xa0, 0xb9, 0xa0 };
            // Each byte becomes two characters, so 7 bytes give 14 and 6 give 12.
            Assert.AreEqual(14, hex.GetCharCount(array));
            Assert.AreEqual(12, hex.GetCharCount(array2));
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetChars(byte[], int, int, char[], int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetChars method")]
        public void TestGetChars()
        {
            byte[] array = { 0x9a, 0x10, 0xc9, 0xa0, 0xb9, 0xa0, 0x00 };
            // The buffer is sized from GetCharCount, so GetChars must write exactly that many
            // characters starting at index 0.
            char[] temp = new char[hex.GetCharCount(array)];

            hex.GetChars(array, 0, array.Length, temp, 0);
            string str = new string(temp);
            // Both sides are lowered because the test does not fix whether the encoder writes the
            // digits A–F in upper or lower case.
            Assert.AreEqual("9A10C9A0B9A000".ToLower(), str.ToLower());
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetMaxByteCount(int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetMaxByteCount method")]
        public void TestGetMaxByteCount()
        {
            // Halving the character count: 10 gives 5, 20 gives 10 and 22 gives 11.
            Assert.AreEqual(5, hex.GetMaxByteCount(10));
            Assert.AreEqual(10, hex.GetMaxByteCount(20));
            Assert.AreEqual(11, hex.GetMaxByteCount(22));
        }

        /// <summary>
        /// Tests <see cref="HexEncoding.GetMaxCharCount(int)"/> method.
        /// </summary>
        [Test(Description = "Tests GetMaxCharCount method")]
        public void TestGetMaxCharCount()
        {
            // Doubling the byte count: 11 gives 22, 5 gives 10 and 10 gives 20.
            Assert.AreEqual(22, hex.GetMaxCharCount(11));
            Assert.AreEqual(10, hex.GetMaxCharCount(5));
            Assert.AreEqual(20, hex.GetMaxCharCount(10));
        }
    }
}
