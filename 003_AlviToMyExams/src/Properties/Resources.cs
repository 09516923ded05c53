/*
 * Exposes the assembly's embedded resources through a ResourceManager created on first use, with a
 * settable culture that the Phone bitmap lookup passes on.
 */
using System.Reflection;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Drawing;

namespace AlviTo.MyExams.Properties {
	internal class Resources {
		internal Resources() { }
		private static ResourceManager _resMgr;
		private static CultureInfo _resCulture;
		
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager {
			// The manager is built once and reused, and the name must match the embedded
			// resource's full name or lookups fail.
			get { return (_resMgr ?? (_resMgr = new ResourceManager("AlviTo.MyExams.Properties.Resources", typeof(Resources).Assembly))); }
		}
		[EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture { get => _resCulture; set => _resCulture = value; }
		/// <summary>
		/// While Culture is null, the lookup falls back to the current UI culture.
		/// </summary>
		public static Bitmap Phone => (Bitmap)ResourceManager.GetObject("Phone", _resCulture);
	}
}
