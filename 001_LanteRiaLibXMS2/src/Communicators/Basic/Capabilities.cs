using System;

namespace LanteRia.LibXMS2.Communicators.Basic
{
	/// <summary>
	/// Defines capabilities that a communicator may implement.
	/// </summary>
	[Flags]
	public enum Capabilities
	{
		SupportsPhoneBook = 0x04,
		SupportsBatteryStatus = 0x01,
		SupportsSignalStrength = 0x02
	}
}
