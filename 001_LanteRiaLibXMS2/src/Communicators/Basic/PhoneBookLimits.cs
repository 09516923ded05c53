/*
 * Holds the limits of one phone book as reported by the phone: its storage type code, its first
 * and last entry ordinals, and the longest name and number it accepts. Only code inside the
 * library can create one, and outside code can only read it.
 */
using System;

namespace LanteRia.LibXMS2.Communicators.Basic {
    public class PhoneBookLimits {
        public string Type {
            get {
                return name;
            }
        }

        public int From {
            get {
                return from;
            }
        }

        public int To {
            get {
                return to;
            }
        }

        public int NameLength {
            get {
                return namelen;
            }
        }

        public int PhoneLength {
            get {
                return fonelen;
            }
        }

		internal PhoneBookLimits(string nm, int f, int t, int nl, int pl) {
			name= nm;
			from= f;
			to= t;
			namelen= nl;
			fonelen= pl;
        }

		public override string ToString() {
			return name + " [" + from + " - " + to + "] Name Length: " + namelen + ", Phone Length: " + fonelen;
        }

        private string name;
        private int from;
        private int to;
        private int namelen;
        private int fonelen;
    }
}
