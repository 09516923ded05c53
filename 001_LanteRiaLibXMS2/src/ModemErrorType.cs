using System;

namespace LanteRia.LibXMS2
{
	/// <summary>
	/// Specifies the type of modem error that occured during on attempted operation.
	/// </summary>
	[Serializable]
	public enum ModemErrorType
	{
		/// <summary>
		/// NoError is zero, so an unset or default value reads as success.
		/// </summary>
		NoError,
		NoModem,
		AlreadyInUse,
		TimeoutOccured,
		InvalidState,
		AccessDenied,
		UnknownCommandSet,
		NoCommunicatorFound
	}
}
