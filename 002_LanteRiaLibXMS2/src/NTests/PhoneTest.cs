/*
 * Tests the program end to end against a StandInPhone. The main fixture connects once in its setup
 * and keeps the XMS and the communicator it hands out in fields. Every test calls through those
 * fields, first selecting the message store or phone book it depends on. Because the store and
 * book stay selected on the shared communicator, no test can rely on another's choice. A second
 * fixture checks that a failed connect raises a ModemException and gives the port back.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using NUnit.Framework;
using LanteRia.LibXMS2.Communicators.Basic;
using LanteRia.LibXMS2.Communicators.Nokia;

namespace LanteRia.LibXMS2.NTests
{
    /// <summary>
    /// The program's jobs against the stand-in phone, through XMS and the communicator it hands out.
    /// The tests share the phone; each works on messages and contacts that the others do not read.
    /// </summary>
    [TestFixture(Description = "Phone jobs")]
    public class PhoneTest
    {
        private StandInPhone phone;
        private XMS xms;
        private ICommunicator comm;

        [TestFixtureSetUp]
        public void SetUp()
        {
            phone = new StandInPhone(null);
            // Connect returns an XMS from which the communicator is taken; that communicator is
            // shared by all the tests.
            xms = phone.Connect();
            comm = xms.GetCommunicator();
        }

        [TestFixtureTearDown]
        public void TearDown()
        {
            // Disposes whichever XMS the field holds at the end, which after TestGetContacts is
            // the one that test opened.
            xms.Dispose();
            phone.Dispose();
        }

        [Test(Description = "Modem discovery lists the phone")]
        public void TestGetModems()
        {
            Modem modem = phone.FindModem();
            Assert.IsNotNull(modem);
            Assert.IsTrue(modem.Status);
            Assert.AreEqual("Nokia 6230", modem.Name);
        }

        [Test(Description = "Connect and phone information")]
        public void TestPhoneInformation()
        {
            // Expects the vendor the phone reports to select the Kommunikator type through the
            // factory.
            Assert.IsInstanceOf<Kommunikator>(comm);
            Assert.AreEqual("Nokia", comm.Manufacturer);
            Assert.AreEqual("Nokia 6230", comm.Model);
            Assert.AreEqual("V 05.50\r\n24-03-05\r\nRM-72\r\n", comm.Revision);
            Assert.AreEqual("350000000000001", comm.SerialNo);
            Assert.AreEqual(80, comm.GetBatteryCharge());
            Assert.AreEqual(17, comm.GetSignalStrength());
            Assert.AreEqual("+919811009998", comm.GetMessageCenter());
            // Masks out one flag and compares it with 0, so the test passes whatever other
            // capabilities are set.
            Assert.AreNotEqual(0, (int)(comm.Capabilities & Capabilities.SupportsPhoneBook));
        }

        [Test(Description = "Lists read and unread messages of the SIM")]
        public void TestGetMessages()
        {
            // The store stays selected on the shared communicator, so each test that reads
            // messages sets the store itself.
            comm.SetMessageStore(MessageStore.SIM);
            SMS[] read = Messages(MessageFolder.Read);
            Assert.AreEqual(2, read.Length);
            Assert.AreEqual(1, read[0].ID);
            Assert.AreEqual("Sure stud.", ((SmsDeliverPacket)read[0].Packet).MessageText);
            Assert.AreEqual(3, read[1].ID);
            // A folder can hold packets of different kinds, so each is cast to the type its PDU
            // parsed as. For a status report, OriginatingAddress is the recipient of the reported
            // message.
            Assert.AreEqual("+919800000001", ((SmsStatusReportPacket)read[1].Packet).OriginatingAddress);
            SMS[] unread = Messages(MessageFolder.Unread);
            Assert.AreEqual(2, unread.Length);
            Assert.AreEqual(2, unread[0].ID);
            Assert.AreEqual("+70000000002", ((SmsDeliverPacket)unread[0].Packet).OriginatingAddress);
            Assert.AreEqual("Hutch", ((SmsDeliverPacket)unread[1].Packet).OriginatingAddress);
            // a PDU of no known type (2) is left out, and the one after it keeps its own index
            comm.SetMessageStore(MessageStore.Phone);
            read = Messages(MessageFolder.Read);
            Assert.AreEqual(1, read.Length);
            Assert.AreEqual(3, read[0].ID);
        }

        [Test(Description = "Deletes a message")]
        public void TestDeleteMessage()
        {
            comm.SetMessageStore(MessageStore.Phone);
            Assert.AreEqual(1, Messages(MessageFolder.Sent).Length);
            // The index is the one the message is listed with; after the delete, the Sent folder
            // of the phone store is empty.
            comm.DeleteMessage(1);
            Assert.AreEqual(0, Messages(MessageFolder.Sent).Length);
        }

        [Test(Description = "Lists the contacts of the SIM, the book chosen on connecting, and the phone")]
        public void TestGetContacts()
        {
            // Reconnects so that the active book is the one chosen on connecting, not one an
            // earlier test selected. The old XMS is disposed first.
            xms.Dispose();
            xms = phone.Connect();
            comm = xms.GetCommunicator();
            PhoneBookEntry entry = comm.GetContacts().FindByLocation(1);
            Assert.AreEqual("Alex Bro", entry.Name);
            Assert.AreEqual("+919800000001", entry.Phone);
            comm.SetPhoneBook(PhoneBookType.Phone);
            Assert.AreEqual("Lee Morgan", comm.GetContacts().FindByLocation(1).Name);
        }

        [Test(Description = "Adds a contact")]
        public void TestWriteContact()
        {
            comm.SetPhoneBook(PhoneBookType.Phone);
            // 0x91 is the international type of number; the 'ë' in the name has to survive the
            // round trip.
            comm.WriteContact(new PhoneBookEntry(7, "Zoë Hart", "+919800000007", 0x91, PhoneBookType.Phone));
            PhoneBookEntry entry = comm.GetContacts().FindByLocation(7);
            Assert.AreEqual("Zoë Hart", entry.Name);
            Assert.AreEqual("+919800000007", entry.Phone);
        }

        [Test(Description = "Deletes a contact")]
        public void TestDeleteContact()
        {
            comm.SetPhoneBook(PhoneBookType.SIM);
            Assert.IsNotNull(comm.GetContacts().FindByLocation(2));
            comm.DeleteContact(2);
            Assert.IsNull(comm.GetContacts().FindByLocation(2));
        }

        [Test(Description = "Sends a message")]
        public void TestSend()
        {
            comm.Send(Packet("919800000003", "Hello {all}"));
            string[] sent = phone.Sent();
            // Hex-decodes and parses the last PDU the phone received, so the assertions check what
            // was actually sent rather than the packet object.
            SmsSubmitPacket received = (SmsSubmitPacket)SmsParser.Parse(HexEncoding.HEX.GetBytes(sent[sent.Length - 1]));
            // Packet set ToA 0x81. The address reads back without '+', which BytesToPhone adds
            // only for the international type.
            Assert.AreEqual("919800000003", received.DestinationAddress);
            // The braces are escaped to two septets each when sending and unescaped when parsing.
            Assert.AreEqual("Hello {all}", received.MessageText);
        }

        [Test(Description = "Saves a message, which then lists as unsent")]
        public void TestSave()
        {
            comm.SetMessageStore(MessageStore.SIM);
            comm.Save(Packet("919800000004", "Draft"));
            // A saved message is listed under Unsent in the store selected before Save.
            SMS[] unsent = Messages(MessageFolder.Unsent);
            Assert.AreEqual(1, unsent.Length);
            Assert.AreEqual("Draft", ((SmsSubmitPacket)unsent[0].Packet).MessageText);
        }

        [Test(Description = "Errors: unknown book, name over the limit, text over 160")]
        public void TestErrors()
        {
            // "XX" names no book the phone reports.
            Assert.Throws<NoSuchPhoneBookException>(delegate { comm.SetPhoneBook("XX"); });
            comm.SetPhoneBook(PhoneBookType.SIM);
            // The name is over the SIM book's limit, so WriteContact refuses it before anything is
            // written.
            Assert.Throws<OutOfLimitsException>(delegate { comm.WriteContact(new PhoneBookEntry(9, "Alexandra Carter-Morgan", "+919800000009", 0x91, PhoneBookType.SIM)); });
            // 161 GSM characters is one more than a single message holds.
            Assert.Throws<MessageTooLongException>(delegate { comm.Save(Packet("919800000004", new string('a', 161))); });
        }

        private SMS[] Messages(MessageFolder folder)
        {
            // Copied into an array so the tests can index messages in the order the communicator
            // lists them.
            ICollection messages = comm.GetMessages(folder);
            SMS[] list = new SMS[messages.Count];
            messages.CopyTo(list, 0);
            return list;
        }

        // as MainForm's composer builds it
        private static SmsSubmitPacket Packet(string to, string text)
        {
            SmsSubmitPacket packet = new SmsSubmitPacket();
            // The ToA goes in before the address, because the DestinationAddress setter encodes
            // with the ToA current at that moment.
            packet.DestinationAddress_ToA = 0x81;
            packet.DestinationAddress = to;
            packet.MessageClass = MessageClass.Class1;
            packet.MessageEncoding = EncodingType.GSM;
            packet.MessageText = text;
            packet.Validity = ValidityType.Relative;
            // Twenty days encodes as relative validity byte 186.
            packet.Expires = new TimeSpan(20, 0, 0, 0);
            return packet;
        }
    }

    /// <summary>
    /// Connecting fails with a ModemException where the port is missing or the phone is of another vendor.
    /// </summary>
    [TestFixture(Description = "Connection errors")]
    public class ConnectionErrorTest
    {
        [Test(Description = "A modem whose port does not exist")]
        public void TestMissingPort()
        {
            XMS xms = new XMS();
            // Creating the modem for a path that does not exist is expected to succeed; the
            // failure is expected from Initialize.
            xms.Modem = Modem.CreateModem("/nonexistent/ttyPhone", 115200);
            Assert.Throws<ModemException>(delegate { xms.Initialize(); });
        }

        [Test(Description = "A phone of a vendor with no communicator")]
        public void TestOtherVendor()
        {
            // No registered communicator's vendor occurs in this name, so the factory lookup
            // returns null.
            using (StandInPhone phone = new StandInPhone("Siemens"))
            {
                // Counts the process's open file descriptors through /proc, which exists on Linux;
                // a failed Connect must not leave more of them open.
                int open = Directory.GetFiles("/proc/self/fd").Length;
                ModemException e = Assert.Throws<ModemException>(delegate { phone.Connect(); });
                Assert.AreEqual(ModemErrorType.NoCommunicatorFound, e.ErrorType);
                // the port is closed again
                Assert.LessOrEqual(Directory.GetFiles("/proc/self/fd").Length, open);
            }
        }
    }
}
