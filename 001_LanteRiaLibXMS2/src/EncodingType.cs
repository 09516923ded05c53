namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Specifies the encoding schema used to represent an SMS message.
	/// </summary>
	public enum EncodingType
	{
		/// <summary>
		/// Member order fixes the underlying values, starting at zero, so reordering changes stored
		/// values.
		/// </summary>
		GSM,
		OCTET,
		UCS2,
		Reserved
	}

}
