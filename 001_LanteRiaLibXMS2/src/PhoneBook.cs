using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// A collection of phone book entries that can be looked up by name,
	/// phone number or storage location.
	/// </summary>
	[Serializable]
	public class PhoneBook
	{
		/// <summary>
		/// Each of the three tables maps one key to one entry, so a later entry with the same name,
		/// phone or location replaces the earlier one in that table.
		/// </summary>
		private Hashtable hashName;
		private Hashtable hashPhone;
		private Hashtable hashOrd;
		/// <summary>
		/// The list keeps every added entry in insertion order, including those whose keys were
		/// overwritten in the tables.
		/// </summary>
		private IList<PhoneBookEntry> list;

		/// <summary>
		/// Gets a copy of all entries in the phone book.
		/// </summary>
		[XmlElement("Entries", Namespace = "urn:LanteRia:XMS:PhoneBook")]
		public PhoneBookEntry[] Entries
		{
			get
			{
				// The copy is sized from the list, so it includes entries no longer reachable by
				// name, phone or location.
				PhoneBookEntry[] entries = new PhoneBookEntry[list.Count];
				list.CopyTo(entries, 0);
				return entries;
			}
		}

		public PhoneBook()
		{
			hashName = new Hashtable();
			hashPhone = new Hashtable();
			hashOrd = new Hashtable();
			list = new List<PhoneBookEntry>();
		}

		/// <summary>
		/// Adds an entry to the phone book.
		/// </summary>
		/// <param name="entry">Entry to add.</param>
		public void Add(PhoneBookEntry entry)
		{
			// The indexer overwrites rather than throwing, so adding a duplicate key never fails;
			// a null key throws from Hashtable.
			hashName[entry.Name] = entry;
			hashPhone[entry.Phone] = entry;
			hashOrd[entry.Location] = entry;
			list.Add(entry);
		}

		/// <summary>
		/// Removes the entry with the given name.
		/// </summary>
		/// <param name="name">Name of the entry to remove.</param>
		public void Remove(string name)
		{
			// Lookup is by name only; if another entry later took the same phone or location,
			// removing this entry also drops that entry from those tables.
			PhoneBookEntry entry = (PhoneBookEntry)hashName[name];
			if (entry != null)
			{
				hashName.Remove(entry.Name);
				hashPhone.Remove(entry.Phone);
				hashOrd.Remove(entry.Location);
				list.Remove(entry);
			}
		}

		public PhoneBookEntry FindByName(string name)
		{
			return hashName[name] as PhoneBookEntry;
		}

		public PhoneBookEntry FindByPhone(string phone)
		{
			return hashPhone[phone] as PhoneBookEntry;
		}

		public PhoneBookEntry FindByLocation(int ord)
		{
			return hashOrd[ord] as PhoneBookEntry;
		}
	}
}
