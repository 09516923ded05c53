using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// The phone did not report the phone book asked for.
	/// </summary>
	public class NoSuchPhoneBookException : Exception
	{
		public NoSuchPhoneBookException(string bookType)
			: base("No such phone book: " + bookType)
		{
		}
	}
}
