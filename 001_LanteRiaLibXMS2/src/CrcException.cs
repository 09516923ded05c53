using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// The phone did not answer a command with OK.
	/// </summary>
	public class CrcException : Exception
	{
		public CrcException(string reply)
			: base("Unexpected reply from the phone: " + reply)
		{
		}
	}
}
