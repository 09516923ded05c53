using System;
using System.IO.Ports;

using System.Collections;
using System.Collections.Generic;

namespace LanteRia.LibXMS2.Communicators.Basic
{
	/// <summary>
	/// Specifies that a message's storage location is either the SIM or the base
	/// phone.
	/// </summary>
	public enum MessageStore
	{
		/// <summary>
		/// Values follow declaration order and are used as the store to select on the device.
		/// </summary>
		Phone = 0x00,
		SIM = 0x01
	}

	/// <summary>
	/// Specifies available folders for storing messages in.
	/// </summary>
	public enum MessageFolder
	{
		/// <summary>
		/// All is last, so adding a folder after it changes no existing value.
		/// </summary>
		Unread = 0x00,
		Read = 0x01,
		Sent = 0x02,
		Unsent = 0x03,
		/// <summary>
		/// All covers every other folder rather than naming its own storage.
		/// </summary>
		All = 0x04
	}

	/// <summary>
	/// Specifies indicator of a serial device's operation
	/// </summary>
	public interface ICommunicator : IDisposable
	{
		/// <summary>
		/// The company who manufactures the modem.
		/// </summary>
		string Vendor { get; }

		/// <summary>
		/// Return's the modem's Model Identification Number.
		/// </summary>
		string ModemID { get; }

		/// <summary>
		/// Return's the device's International Mobile Equipment Identifier (IMEI).
		/// </summary>
		string SerialNo { get; }

		/// <summary>
		/// Return's the device's manufacturer.
		/// </summary>
		string Manufacturer { get; }

		/// <summary>
		/// Return's the device's model.
		/// </summary>
		string Model { get; }

		/// <summary>
		/// Gets the revision number of the device. (i.e. firmware date)
		/// </summary>
		string Revision { get; }

		/// <summary>
		/// Gets the capabilities supported by the communicator. Such as the ability
		/// to read and write the SIM's phone book, query's signal strength, and 
		/// get the battery's charge.
		/// </summary>
		Capabilities Capabilities { get; }

		/// <summary>
		/// Initizlizes the communication modem.
		/// </summary>
		void Initialize(ref SerialPort port);


		/// <summary>
		/// Sends an SmsPacket.
		/// </summary>
		/// <param name="packet">SmsPacket to transmit.</param>
		void Send(SmsSubmitPacket packet);

		/// <summary>
		/// Saves a packet to the communication passed from the previous initialize.
		/// </summary>
		/// <param name="packet">SmsPacket to save.</param>
		void Save(SmsSubmitPacket packet);

		/// <summary>
		/// Sets the message store of the messages to the string.
		/// Recognized values are: SM = SIM, ME = Mobile Equipment.
		/// </summary>
		/// <param name="store">A MessageStore instance.</param>
		void SetMessageStore(MessageStore store);

		/// <summary>
		/// Sets the message center on the modem to the string.
		/// </summary>
		/// <param name="msgCenter">Address of the message center.</param>
		/// <param name="toa">Type of address of the message center.</param>
		void SetMessageCenter(string msgCenter, byte toa);

		/// <summary>
		/// Gets the message center of the modem.
		/// </summary>
		/// <returns>A string containing the message center of the modem.</returns>
		string GetMessageCenter();

		/// <summary>
		/// Gets the percentage of the battery charge.
		/// </summary>
		int GetBatteryCharge();

		/// <summary>
		/// Gets the strenght of the signal in a percentage.
		/// </summary>
		int GetSignalStrength();

		/// <summary>
		/// Gets the contacts from the current phone book on the mobile equipment.
		/// </summary>
		/// <returns>A PhoneBook containing the contacts.</returns>
		PhoneBook GetContacts();

		/// <summary>
		/// Sets the the phoen book storage location.
		/// Values recognized are: SM = SIM, ME = Mobile Equipment
		/// </summary>
		/// <param name="phoneBook">A string containing ME or SM to store to.</param>
		void SetPhoneBook(string phoneBook);

		/// <summary>
		/// Writes a contact to the device's phone book.
		/// </summary>
		/// <param name="entry">PhoneBookEntry object.</param>
		void WriteContact(PhoneBookEntry entry);

		/// <summary>
		/// Deletes an entry from the phone book.
		/// </summary>
		/// <param name="id">ID of the entry to delete.</param>
		void DeleteContact(int id);

		/// <summary>
		/// Removes a message from one of the message buffers.
		/// </summary>
		/// <param name="id">ID of the message to delete.</param>
		void DeleteMessage(int id);

		/// <summary>
		/// Retrieves messages from a specific folder.
		/// </summary>
		/// <param name="folder">Folder to retrieve from.</param>
		/// <returns>Generic ICollection.</returns>
		ICollection GetMessages(MessageFolder folder);
	}
}
