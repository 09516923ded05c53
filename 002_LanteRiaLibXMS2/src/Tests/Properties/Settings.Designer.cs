namespace LanteRia.LibXMS2.Tests.Properties
{
    /// <summary>
    /// Class for accessing application settings.
    /// Auto-generated class.
    /// </summary>
    /// <remarks>
    /// This is singleton class. Use <see cref="Value"/> property to access settings.
    /// </remarks>
    internal sealed class Settings : System.Configuration.ApplicationSettingsBase
    {
        #region Singleton Implementation

        /// <summary>
        /// Object used while synchronizing threads on singleton implementation.
        /// </summary>
        private static object m_SyncObject = new object();

        /// <summary>
        /// Singleton storage.
        /// </summary>
        private static Settings m_Value;

        #endregion Singleton Implementation

        /// <summary>
        /// Returns the only instance of the <see cref="Settings"/> class.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public static Settings Value
        {
            get
            {
                if (ReferenceEquals(m_Value, null))
                {
                    System.Threading.Monitor.Enter(m_SyncObject);
                    try
                    {
                        if (ReferenceEquals(m_Value, null))
                        {
                            m_Value = new Settings();
                        }
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(m_SyncObject);
                    }
                }
                return m_Value;
            }
        }
    }
}
