namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Specifies the type of address used for an SMS message
	/// </summary>
	public enum AddressType : byte
	{
		/// <summary>
		/// These values are written straight into the type-of-address byte of a packet.
		/// </summary>
		Generic = 0x81,
		International = 0x91,
		National = 0xA1,
		GSM = 0xD0
	}
}
