using System;
using System.Xml.Serialization;

namespace LanteRia.LibXMS2 {
    /// <summary>
    /// An entry in a phonebook
    /// </summary>
    [Serializable]
    public class PhoneBookEntry {

        /// <summary>
        /// The name
        /// </summary>
        [XmlAttribute("Name", Namespace = "urn:LanteRia:XMS:PhoneBook")]
        public string Name  {
            get {
                return name;
            }
            set {
                name= value;
            }
        }

        /// <summary>
        /// The phone number
        /// </summary>
        [XmlAttribute("Phone", Namespace = "urn:LanteRia:XMS:PhoneBook")]
        public string Phone  {
            get {
                return phone;
            }
            set {
                phone= value;
            }
        }

        /// <summary>
        /// The phone numbering type (National/International)
        /// </summary>
        [XmlAttribute("ToA", Namespace = "urn:LanteRia:XMS:PhoneBook")]
        public byte ToA  {
            get {
                return toa;
            }
            set {
                toa= value;
            }
        }

        /// <summary>
        /// The phone book ordinal.
        /// </summary>
        [XmlAttribute("Location", Namespace = "urn:LanteRia:XMS:PhoneBook")]
        public int Location {
            get {
                return ord;
            }
        }

        /// <summary>
        /// The type of the phone book
        /// </summary>
        [XmlAttribute("PhoneBook", Namespace = "urn:LanteRia:XMS:PhoneBook")]
        public string PhoneBook {
            get {
                return bookType;
            }
        }

		/// <summary>
		/// ord is the location in the book and pb the book type it was read from.
		/// </summary>
		public PhoneBookEntry(int ord, string name, string phone, byte at, string pb) {
			this.name= name;
			this.phone= phone;
			this.toa= at;
			this.bookType= pb;
			this.ord= ord;
		}

		private string name;
		private string phone;
		private byte toa;
		private int ord;
		private string bookType;
    }
}
