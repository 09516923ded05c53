namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Details how a SMS message will be displayed.
	/// Class0 is a flash message.
	/// Class1 is an unsolicited ME specific message.
	/// Class2 is a SIM specific message.
	/// Class3 is a direct note to the TE.
	/// </summary>
	public enum MessageClass : byte
	{
		/// <summary>
		/// Values are the two-bit class code, so they must stay within 0 to 3.
		/// </summary>
		Class0 = 0x00,
		Class1 = 0x01,
		Class2 = 0x02,
		Class3 = 0x03
	}
}
