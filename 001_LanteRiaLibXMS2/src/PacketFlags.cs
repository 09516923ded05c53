using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Options applied when building an SMS packet.
	/// </summary>
	[Flags]
	public enum PacketFlags
	{
		/// <summary>
		/// This is zero, so it is always "set"; testing it with HasFlag is always true.
		/// </summary>
		UseSystemSMSC = 0x00,
		SetMsgRef = 0x01
	}
}
