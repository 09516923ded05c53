using System;

namespace LanteRia.LibXMS2.Communicators.Basic
{
	/// <summary>
	/// Defines capabilities that a communicator may implement.
	/// </summary>
	[Flags]
	public enum Capabilities
	{
		/// <summary>
		/// This is zero, so HasFlag reports it as supported for every value.
		/// </summary>
		SupportsPhoneBook = 0x00,
		SupportsBatteryStatus = 0x01,
		SupportsSignalStrength = 0x02
	}
}
