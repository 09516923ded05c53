using System;
using System.Configuration;
using System.Diagnostics;

namespace AlviTo.MyExams.Properties {
	internal sealed class Settings : ApplicationSettingsBase {
		static object m_SyncObject = new Object();
		
		private static Settings m_Value;
		
		public Settings() {
		}
		
		[DebuggerNonUserCode]
		public static Settings Value {
			get {
				if (m_Value == null) {
					lock (m_SyncObject) {
						if (m_Value == null)
							m_Value = new Settings();
					}
				}
				return m_Value;
			}
		}
	}
}
