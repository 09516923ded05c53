namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Expiry interval for an SMS message
	/// </summary>
	public enum ValidityType : byte
	{
		/// <summary>
		/// Values stay within two bits, 0 to 3.
		/// </summary>
		NotPresent = 0x00,
		Enhanced = 0x01,
		Relative =  0x02,
		Absolute = 0x03
	}

}
