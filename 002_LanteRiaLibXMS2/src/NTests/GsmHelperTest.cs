using NUnit.Framework;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// Unit Test for GsmHelper class.
    /// </summary>
    [TestFixture(Description = "GSM Helper Test")]
    public class GsmHelperTest
    {
        /// <summary>
        /// Tests <see cref="GsmHelper.Escape(string)"/> method.
        /// </summary>
        [Test(Description = "Tests Escape method")]
        public void TestEscape()
        {
            string test1 = "{~}";
            // Each of these characters is a two-septet sequence: escape 0x1B, then the character
            // that stands for it in the basic table.
            string result1 = "\u001b(\u001b=\u001b)";
            Assert.AreEqual(result1, GsmHelper.Escape(test1));
        }

        /// <summary>
        /// Tests <see cref="GsmHelper.Unescape(string)"/> method.
        /// </summary>
        [Test(Description = "Tests Unescape method")]
        public void TestUnescape()
        {
            string test1 = "{~}";
            string result1 = "\u001b(\u001b=\u001b)";
            // Unescape must be the exact inverse of Escape, or GsmEncoding round trips break.
            Assert.AreEqual(test1, GsmHelper.Unescape(result1));
        }
    }
}
