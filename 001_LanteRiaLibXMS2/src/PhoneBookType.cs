/*
 * Names the phone book storage codes, such as ME and SM, used when selecting books; the private
 * constructor keeps the class from being instantiated.
 */
namespace LanteRia.LibXMS2 {
    public class PhoneBookType {
        public const string Phone = "ME";
        public const string SIM = "SM";
        public const string DialledCalls = "DC";
        public const string MissedCalls = "MC";
        public const string ReceivedCalls = "RC";
        public const string FixedDialing = "FD";

        private PhoneBookType() {
        }
    }
}
