using System;
using System.Collections;

namespace LanteRia.LibXMS2.Communicators.Basic
{
	/// <summary>
	/// Keeps the known communicators and hands out a new one for the provider that a modem names.
	/// </summary>
	public class CommunicatorFactory
	{
		private static CommunicatorFactory factory = new CommunicatorFactory();
		private ArrayList communicators = new ArrayList();

		public static CommunicatorFactory Default
		{
			get
			{
				return factory;
			}
		}

		public void Register(ICommunicator communicator)
		{
			communicators.Add(communicator);
		}

		/// <summary>
		/// A new communicator of the registered kind whose vendor the provider's name holds; null
		/// when there is none.
		/// </summary>
		public ICommunicator this[string provider]
		{
			get
			{
				foreach (ICommunicator communicator in communicators)
				{
					if (provider.IndexOf(communicator.Vendor, StringComparison.OrdinalIgnoreCase) >= 0)
						return (ICommunicator)Activator.CreateInstance(communicator.GetType());
				}
				return null;
			}
		}
	}
}
