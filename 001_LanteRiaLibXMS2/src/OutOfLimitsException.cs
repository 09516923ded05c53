using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// A field is longer than the phone book allows.
	/// </summary>
	public class OutOfLimitsException : Exception
	{
		public OutOfLimitsException(string field, int limit, int actual)
			: base(field + " is " + actual + " long, the limit is " + limit)
		{
		}
	}
}
