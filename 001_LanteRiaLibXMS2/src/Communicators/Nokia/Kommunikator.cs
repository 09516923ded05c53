/*
 * Drives a phone over a serial port with AT commands for phone book, SMS, battery and signal
 * requests. Initialize must run first. It starts a background thread that moves received bytes
 * into a ModemInputQueue, turns off echo and reads the phone's identity strings. It then probes
 * each listed phone book for its limits into a table and leaves the SIM book selected. Each later
 * method writes one command and waits on the queue through GetReply, and most of them throw
 * CrcException when the reply lacks "OK". The selected book's limits are shared state:
 * GetContacts, WriteContact and DeleteContact read them, and only Initialize and SetPhoneBook
 * change them.
 */
using System;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Management;
using LanteRia.LibXMS2.Communicators.Basic;
using System.Collections;
using System.Xml.Serialization;
using LanteRia.LibXMS2.Properties;
using System.Windows.Forms;

namespace LanteRia.LibXMS2.Communicators.Nokia
{
	public class Kommunikator : ICommunicator, IDisposable
	{
		/// <summary>
		/// Only builds the reply queue and the empty limits table; the port is not touched until
		/// Initialize.
		/// </summary>
		public Kommunikator()
		{
			queue = new ModemInputQueue();
			hashRanges = new Hashtable();
		}

		public string Vendor
		{
			get
			{
				return "Nokia";
			}
		}

		public string ModemID
		{
            get {
                return "Nokia";
            }
		}

        /// <summary>
        /// The flags are fixed and do not depend on anything Initialize learns from the phone.
        /// </summary>
        public Capabilities Capabilities {
            get {
                return Capabilities.SupportsPhoneBook |
                    Capabilities.SupportsBatteryStatus |
                    Capabilities.SupportsSignalStrength;
            }
        }

        /// <summary>
        /// Each of the four identity strings stays null until Initialize fills it, and stays null
        /// if the phone's reply lacks OK or its first line is itself OK.
        /// </summary>
        public string SerialNo {
            get {
                return gsn;
            }
        }

        public string Manufacturer {
            get {
                return gmi;
            }
        }

        public string Model {
            get {
                return gmm;
            }
        }

        public string Revision {
            get {
                return gmr;
            }
        }

        /// <summary>
        /// The port must already be open, because the reader thread leaves its loop as soon as it
        /// sees the port closed, and no reply would ever reach the queue.
        /// </summary>
        public void Initialize(ref SerialPort port) {
            this.port= port;
            string reply= null;

            // The reader starts before the first command so no reply bytes are missed;
            // GetReply only sees what the queue has collected.
            Thread reader = new Thread(ReadPort);
            reader.IsBackground = true;
            reader.Start(this.port);

            /* Disable Echo */
            this.port.Write("ATE0\r\n");
            // The echo reply is read only to clear it from the queue, so it is not mistaken for
            // the answer to the next command.
            reply= GetReply();

            /* Disable code errors */
            this.port.Write("AT+CMEE=0\r\n");
            reply= GetReply();

            // Of the first two commands only the AT+CMEE reply is checked, and a failure there
            // aborts setup before any identity is read.
            if (reply.IndexOf("OK") < 0)
                throw new CrcException(reply);

            /* Request manufacturer */
            this.port.Write("AT+CGMI\r\n");
            reply= GetReply();
            if (reply.IndexOf("OK") >= 0) {
                // Splitting on both CR and LF with empty entries removed turns
                // "\r\n<value>\r\n\r\nOK\r\n" into ["<value>", "OK"], so the value is the first
                // line.
                string[] lines= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (!lines[0].StartsWith("OK"))
                    gmi = lines[0];
            }

            /* Request serial */
            this.port.Write("AT+GSN\r\n");
            reply= GetReply();
            if (reply.IndexOf("OK") >= 0) {
                string[] lines= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (!lines[0].StartsWith("OK"))
                    gsn = lines[0];
            }

            /* Request product type */
            this.port.Write("AT+GMM\r\n");
            reply = GetReply();
            if (reply.IndexOf("OK") >= 0) {
                string[] lines = reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (!lines[0].StartsWith("OK"))
                    gmm = lines[0];
            }

            /* Request firmware revision */
            this.port.Write("AT+GMR\r\n");
            reply = GetReply();
            if (reply.IndexOf("OK") >= 0) {
                string[] lines = reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                // The revision may span several lines, so each line before OK is appended with
                // CRLF; gmr starts null, and concatenating onto null in C# starts from an empty
                // string.
                foreach (string line in lines) {
                    if (line.StartsWith("OK"))
                        break;
                    gmr += line + "\r\n";
                }
            }

            /* Request phone book types */
            this.port.Write("AT+CPBS=?\r\n");
            reply= GetReply();

            if (reply.IndexOf("OK") < 0)
                throw new CrcException(reply);

			string[] lines1= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			string[] typeslist= null;

			// The first line has the form +CPBS: ("SM","ME",...); the text from the opening
			// parenthesis is kept and the outer parentheses are trimmed, leaving "SM","ME" to
			// split on commas.
			lines1[0]= lines1[0].Substring(lines1[0].Trim().IndexOf("(")).TrimStart('(').TrimEnd(')');
			typeslist= lines1[0].Split(',');

            // Each type is selected in turn and asked for its range, and a book the phone refuses
            // to select or describe is skipped, so it gets no entry in hashRanges.
            for (int i = 0; i < typeslist.Length; i++) {
				typeslist[i]= typeslist[i].Trim('"');

				port.Write("AT+CPBS=\"" + typeslist[i] + "\"\r\n");
				reply= GetReply();

				if (reply.IndexOf("OK") < 0)
					continue;

				port.Write("AT+CPBR=?\r\n");
				reply= GetReply();

				if (reply.IndexOf("OK") < 0)
					continue;

                lines1 = reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                Match match = rex_CPBR.Match(lines1[0]);
                GroupCollection groups = match.Groups;

				if (groups.Count < 5)
					continue;

				// For +CPBR: (1-250),40,18 the groups give from=1, to=250, phonelen=40,
				// contactlen=18, which become the limits of the book currently selected.
				int conlen= int.Parse(groups["contactlen"].Value);
				int phonlen= int.Parse(groups["phonelen"].Value);
				int r= int.Parse(groups["to"].Value);
				int l= int.Parse(groups["from"].Value);

                // Hashtable.Add throws on a duplicate key, so a type listed twice by the phone
                // makes Initialize fail here.
                hashRanges.Add(typeslist[i], new PhoneBookLimits(typeslist[i], l, r, conlen, phonlen));
			}

			// UCS2 makes the phone exchange names as hex of 16-bit code units, which is what
			// WriteContact sends and ParseEntry decodes as big-endian Unicode.
			this.port.Write("AT+CSCS=\"UCS2\"\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);

			// The probing above leaves the last listed book selected, so "SM" is selected again to
			// match the limits below.
			port.Write("AT+CPBS=\"SM\"\r\n");
			reply= GetReply();

			// If the phone described no SM book, phoneBook becomes null, and GetContacts,
			// WriteContact and DeleteContact then throw NullReferenceException until SetPhoneBook
			// succeeds.
			phoneBook= (PhoneBookLimits) hashRanges["SM"];
        }

        /// <summary>
        /// Return the PhoneBook for the currently selected phone book
        /// </summary>
        /// <returns>The Phone Book</returns>
		public PhoneBook GetContacts() {
			string reply= null;
			PhoneBook pb= null;
			string[] lines;

            string phoneBookType= phoneBook.Type;

            // The character set is set again before every read, so ParseEntry can always decode
            // the names as UCS2 hex.
            port.Write("AT+CSCS=\"UCS2\"\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);

			// The whole range of the selected book is requested at once, for example
			// AT+CPBR=1,250.
			port.Write("AT+CPBR=" + phoneBook.From + "," + phoneBook.To + "\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);

			lines= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

			pb= new PhoneBook();

			// Lines are read until the first one starting with OK, and each earlier line is taken
			// as one +CPBR entry tagged with the current book type.
			foreach(string line in lines) {
				if (line.StartsWith("OK"))
					break;
				// ParseEntry returns null for a line it cannot parse; such a line is left out.
				PhoneBookEntry entry= ParseEntry(line, phoneBookType);
				if (entry != null)
					pb.Add(entry);
			}

			return pb;
        }

		/// <summary>
		/// Only types recorded by Initialize are accepted. The stored limits change only after the
		/// phone confirms the selection, so a refused CPBS leaves the previous book and its limits
		/// in force.
		/// </summary>
		public void SetPhoneBook(string bookType) {
            PhoneBookLimits bk = hashRanges[bookType] as PhoneBookLimits;
            string reply = null;

            if (bk == null) {
                throw new NoSuchPhoneBookException(bookType);
            }

			port.Write("AT+CPBS=\"" + bookType + "\"\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);

            phoneBook = bk;
        }

        /// <summary>
        /// Write a contact on the currently selected phonebook
        /// </summary>
        /// <param name="entry">Entry to Write</param>
		public void WriteContact(PhoneBookEntry entry) {
			string name= entry.Name;
			string phone= entry.Phone;
			byte typeToA= entry.ToA;
			int loc= entry.Location;
			string reply= null;
			byte[] nameb= null;

			// The name limit depends on the book. ME compares the character count with NameLength.
			// SM allows three fewer characters when Utility.IsStringUnicode is true, so NameLength
			// 18 allows 15 such characters but 18 others. Other book types skip the name check.
			if (phoneBook.Type.Equals("ME")) {
				if (entry.Name.Length > phoneBook.NameLength)
					throw new OutOfLimitsException("Name", phoneBook.NameLength, entry.Name.Length);
			}
			else if (phoneBook.Type.Equals("SM")) {
				if (Utility.IsStringUnicode(entry.Name)) {
					if (entry.Name.Length > phoneBook.NameLength - 3)
						throw new OutOfLimitsException("Name", phoneBook.NameLength, entry.Name.Length);
				}
				else {
					if (entry.Name.Length > phoneBook.NameLength)
						throw new OutOfLimitsException("Name", phoneBook.NameLength, entry.Name.Length);
				}
			}

			// The number's raw length is checked, before Sanitize strips any characters from it.
			if (entry.Phone.Length > phoneBook.PhoneLength)
				throw new OutOfLimitsException("Phone", phoneBook.PhoneLength, entry.Phone.Length);

			// The name is turned into big-endian UTF-16 bytes, so "AB" becomes 00 41 00 42, and
			// then into hex text to match the UCS2 character set.
			nameb= Encoding.BigEndianUnicode.GetBytes(name);
			name= HexEncoding.HEX.GetString(nameb);

			// The location is sent as given and is not checked against From and To here, unlike in
			// DeleteContact.
			port.Write("AT+CPBW=" + loc + ",\"" + Sanitize(phone) + "\"," + typeToA + ",\"" + name + "\"\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }

        /// <summary>
        /// Delete a contact by it's ordinal in the currently selected phonebook.
        /// </summary>
        /// <param name="id">Contact Ordinal</param>
		public void DeleteContact(int id) {
			string reply= null;

			// Ordinals outside From..To of the selected book are refused before anything is sent;
			// with a range of 1-250, an id of 0 or 251 throws.
			if (phoneBook.From > id || id > phoneBook.To)
				throw new IndexOutOfRangeException();

			// AT+CPBW with a location and no number clears that entry.
			port.Write("AT+CPBW=" + id + "\r\n");
			reply= GetReply();

            if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }

        /// <summary>
        /// Delete a message from selected Message Store
        /// </summary>
        /// <param name="id">Message Ordinal</param>
		public void DeleteMessage(int id) {
			string reply= null;

			port.Write("AT+CMGD=" + id + "\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }
        
        public System.Collections.ICollection GetMessages(MessageFolder folder) {
            ArrayList messages = new ArrayList();
            string reply = null;

            // GetMessageFolder gives a status from 0 to 4, and an unknown folder puts -1 into the
            // command.
            port.Write("AT+CMGL=" + GetMessageFolder(folder) + "\r\n");
            reply = GetReply();

            string[] lines = reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
            // The counter pairs lines: odd lines are +CMGL headers whose first field after the
            // colon is the message ordinal, and the next even line is the hex PDU. For example,
            // "+CMGL: 3,1,,25" followed by a PDU line gives an SMS with ordinal 3.
            int i = 1;
            int ord = 0;
            Encoding ascii = HexEncoding.HEX;
            foreach (string line in lines) {
                if (line.StartsWith("OK"))
                    break;
                // Any failure on a line is swallowed, so a bad header or PDU drops only that
                // message, and i still advances.
                try {
                    if (i % 2 == 0) {
                        Object p = SmsParser.Parse(ascii.GetBytes(line));
                        // A PDU of no known type is left out; i++ still runs, so the pairing holds.
                        if (p != null)
                            messages.Add(new SMS(ord, p));
                    }
                    else {
                        string[] split = line.Substring(line.IndexOf(":") + 1).Split(',');
                        ord = int.Parse(split[0]);
                    }
                }
                catch (Exception) {
                    /* Suppress errors */
                }
                i++;
            }
            return messages;
		}

		public void SetMessageStore(MessageStore stor) {
			string memType= GetMessageStore(stor);
			string reply= null;

			// The chosen store is used for both the first and the second memory and MT for the
			// third; GetMessageStore returns null for other stores, which leaves the first two
			// fields empty.
			port.Write("AT+CPMS=" + memType + "," + memType + ",\"MT\"\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }

        /// <summary>
        /// Gets the battery charge of the phone.
        /// </summary>
        /// <returns>The charge</returns>
        public int GetBatteryCharge() {
			string reply= null;
            string[] lines, split;
            int charge;
            string l;

			port.Write("AT+CBC\r\n");
			reply= GetReply();

			// The reply has the form +CBC: a,b, and the number after the comma is returned, so
			// +CBC: 0,80 gives 80. The value before the comma is parsed but not kept. An OK at
			// index 0, with no data line before it, counts as failure.
			if (reply.IndexOf("OK") > 0) {
				lines= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                l = lines[0];
				l = l.Substring(l.IndexOf(":")+1).Trim();
                int.Parse(l.Substring(0, l.IndexOf(',')));
                charge = int.Parse(l.Substring(l.IndexOf(',') + 1).Trim());

                return charge;
            }

            throw new CrcException(reply); 
        }
        /// <summary>
        /// Gets the signal strength
        /// </summary>
        /// <returns>The signal strength value reported by the phone.</returns>
        public int GetSignalStrength() {
            string reply = null;
            string[] lines;
            int dbm;
            string l;

            port.Write("AT+CSQ\r\n");
            reply = GetReply();

            // From +CSQ: 15,99 the text between the colon and the comma is parsed and 15 is
            // returned; the value after the comma is ignored.
            if (reply.IndexOf("OK") > 0) {
                lines = reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                l = lines[0];
                dbm = int.Parse(l.Substring(l.IndexOf(':') + 1, l.IndexOf(',') - l.IndexOf(':') - 1).Trim());
                return dbm;
            }

            throw new CrcException(reply); 
        }
        
        /// <summary>
        /// Sets the phone's message center.
        /// </summary>
        /// <param name="msgCenter">The message center.</param>
        /// <param name="toa">The type (International/National).</param>
		public void SetMessageCenter(string msgCenter, byte toa) {
			string reply= null;

			// Sanitize strips quotes, CR, LF and Ctrl-Z from the number, characters that would
			// otherwise close the quoted field or end the command line.
			port.Write("AT+CSCA=\"" + Sanitize(msgCenter) + "\"," + toa + "\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }
        /// <summary>
        /// Gets the message center.
        /// </summary>
        /// <returns>The message center</returns>
		public string GetMessageCenter() {
			string reply= null;
			string[] lines, split;
			char[] comma= {','};
			char[] quote= {'"'};

			port.Write("AT+CSCA?\r\n");
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);

			lines= reply.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			// From +CSCA: "+123",145 the text after the colon is split on commas, and the first
			// field is returned without its quotes as +123.
			lines[0]= lines[0].Substring(lines[0].IndexOf(":") + 1);
			split= lines[0].Trim().Split(comma);

			return split[0].Trim(quote);
        }
        
        /// <summary>
        /// Send the specified packet.
        /// </summary>
        /// <param name="packet">The Packet</param>
        public void Send(SmsSubmitPacket packet) {
            byte[] buffer= packet.GetBytes();
            string message= HexEncoding.HEX.GetString(buffer) + (char)26;
            string reply= null;

            // The count given to AT+CMGS is the packet's byte length minus one. The first reply is
            // read with GetReply(true) before the hex body and the Ctrl-Z (char 26) that ends it
            // are written.
            port.Write("AT+CMGS=" + (buffer.Length - 1) + "\r\n");
            reply= GetReply(true);

			port.Write(message);
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }
        /// <summary>
        /// Save the specified packet.
        /// </summary>
        /// <param name="packet">The Packet</param>
		public void Save(SmsSubmitPacket packet) {
			// Unlike Send, Save refuses a packet whose MessageLength exceeds 160 before anything
			// is written to the port.
			if (packet.MessageLength > 160)
				throw new MessageTooLongException("Message Length: " + packet.MessageLength + ", Recommended: 160");

			byte[] buffer= packet.GetBytes();
			string message= HexEncoding.HEX.GetString(buffer) + (char)26;
			string reply= null;

			port.Write("AT+CMGW=" + (buffer.Length - 1) + "\r\n");
			reply= GetReply(true);

			port.Write(message);
			reply= GetReply();

			if (reply.IndexOf("OK") < 0)
				throw new CrcException(reply);
        }

        /// <summary>
        /// Closing the port also ends ReadPort's loop, and since port is then null, any later call
        /// on this object fails.
        /// </summary>
        public void Dispose() {
            if (port.IsOpen) {
                port.Close();
            }
            port.Dispose();
            port = null;
        }

        /// <summary>
        /// Hands what the port receives to the queue while the port is open; Dispose ends it by
        /// closing the port. A reply is handed on once no more of it arrives, so that it comes whole.
        /// </summary>
        private void ReadPort(object state) {
            // Every 10 ms the pending byte count is compared with the count from the previous
            // poll, and the queue is called only once that count is non-zero and unchanged. For
            // example, counts of 12, 30, 30 hand over at the third poll. After a handover the
            // count is reset to 0, so the next handover needs two equal non-zero reads.
            SerialPort p = (SerialPort)state;
            int seen = 0;
            try {
                while (p.IsOpen) {
                    Thread.Sleep(10);
                    int n = p.BytesToRead;
                    if (n > 0 && n == seen) {
                        queue.BytesRecieved(p, null);
                        n = 0;
                    }
                    seen = n;
                }
            }
            catch (Exception) {
                /* the port was closed */
            }
        }

        private string GetReply(bool i) {
            return queue.GetReply(i);
        }

        private string GetReply() {
            return queue.GetReply();
        }

        private static string Sanitize(string value) {
            if (string.IsNullOrEmpty(value))
                return value;
            return value.Replace("\"", "").Replace("\r", "").Replace("\n", "").Replace("\u001A", "");
        }

        private static string GetMessageStore(MessageStore store) {
            switch (store) {
                case MessageStore.Phone:
                    return "\"ME\"";

                case MessageStore.SIM:
                    return "\"SM\"";
					
				default:
					return null;
            }
        }

        /// <summary>
        /// The numbers are the AT+CMGL status values used in PDU mode, where 4 lists every message.
        /// </summary>
        private static int GetMessageFolder(MessageFolder folder) {
            switch (folder) {
                case MessageFolder.Unread:
                    return 0;

                case MessageFolder.Read:
                    return 1;

                case MessageFolder.Unsent:
                    return 2;

                case MessageFolder.Sent:
                    return 3;

                case MessageFolder.All:
                    return 4;

                default:
                    return -1;
            }
        }

        /// <summary>
        /// The line is cut after its first colon and split on commas, so +CPBR:
        /// 5,"123",129,"&lt;hex&gt;" gives ordinal 5, number 123, type 129, and a name decoded from
        /// hex as big-endian UTF-16. An empty type field becomes 0 and an empty name field becomes
        /// an empty string. A short or malformed line shows a message box and returns null.
        /// </summary>
        private static PhoneBookEntry ParseEntry(String reply, String pb) {
            PhoneBookEntry entry;
			int ord;
			string name, phone;
			byte type;
			string[] entryinfo;
			byte[] nameb= null;
			Encoding nameenc= System.Text.Encoding.BigEndianUnicode;

			reply= reply.Substring(reply.IndexOf(':') + 1);
			entryinfo= reply.Split(',');

			try {
				ord= int.Parse(entryinfo[0].Trim());
				phone= entryinfo[1].Trim().Trim('"');

				if (entryinfo[2].Trim().Length > 0)
					type= byte.Parse(entryinfo[2].Trim());
				else
					type= 0;

				if (entryinfo[3].Trim().Length > 0) {
					name= entryinfo[3].Trim().Trim('"');
					nameb= HexEncoding.HEX.GetBytes(name);
					name= nameenc.GetString(nameb);
				}
				else {
					name= "";
				}

				entry= new PhoneBookEntry(ord, name, phone, type, pb);
			}
			catch (Exception eex) {
				MessageBox.Show("Exception: " + eex.Message);
				entry= null;
			}
            return entry;
        }

        private static Regex rex_CPBR = null;
        private ModemInputQueue queue;
        // limits of the currently selected phone book
        private PhoneBookLimits phoneBook;
        private SerialPort port;
        /// <summary>
        /// Maps each book type code to its PhoneBookLimits; Initialize is the only method that
        /// fills it.
        /// </summary>
        private Hashtable hashRanges;
        private string gmi, gmr, gmm, gsn;

        static Kommunikator() {
			// The pattern is anchored at both ends, so it matches only the exact form +CPBR:
			// (from-to),phonelen,contactlen, with no spaces or extra fields.
			rex_CPBR= new Regex("^" + Regex.Escape("+CPBR: (") + "(?<from>[0-9]+)" + Regex.Escape("-") + "(?<to>[0-9]+)" + Regex.Escape("),") + "(?<phonelen>[0-9]+)" + Regex.Escape(",") + "(?<contactlen>[0-9]+)$", RegexOptions.Compiled);
        }

	}
}
