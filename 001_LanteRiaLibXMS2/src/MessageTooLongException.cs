using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// A message is longer than one SMS holds.
	/// </summary>
	public class MessageTooLongException : Exception
	{
		public MessageTooLongException(string message)
			: base(message)
		{
		}
	}
}
