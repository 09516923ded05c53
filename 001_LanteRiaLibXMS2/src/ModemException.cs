using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// A modem could not be reached or used; the inner exception tells why.
	/// </summary>
	public class ModemException : Exception
	{
		private ModemErrorType errorType;

		public ModemErrorType ErrorType
		{
			get
			{
				return errorType;
			}
		}

		public ModemException(ModemErrorType errorType, Exception inner)
			: base(errorType.ToString() + ": " + inner.Message, inner)
		{
			this.errorType = errorType;
		}
	}
}
