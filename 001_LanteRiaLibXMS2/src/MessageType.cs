namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Direction of an SMS message.
	/// </summary>
	public enum MessageType : byte
	{
		/// <summary>
		/// Only three directions exist; values fit in the low bits of a byte.
		/// </summary>
		Deliver = 0x00,
		Submit = 0x01,
		StatusReport = 0x02
	};
}
