// Stand-in for WMI's System.Management, which exists only on Windows: a WMI class's instances are
// the files in $WMI_STUB_DIR/<class name>/ (default /tmp/wmi-stub), one instance a file, one
// "Property=Value" a line. Each stand-in phone (stubs/phone.py) writes its Win32_POTSModem entry there.
using System;
using System.Collections;
using System.IO;

namespace System.Management
{
    public class ManagementClass
    {
        private string className;

        public ManagementClass(string className)
        {
            this.className = className;
        }

        public ManagementObjectCollection GetInstances()
        {
            string root = Environment.GetEnvironmentVariable("WMI_STUB_DIR");
            string folder = Path.Combine(string.IsNullOrEmpty(root) ? "/tmp/wmi-stub" : root, className);
            ArrayList instances = new ArrayList();
            if (Directory.Exists(folder))
            {
                string[] files = Directory.GetFiles(folder);
                Array.Sort(files);
                foreach (string file in files)
                {
                    Hashtable properties = new Hashtable();
                    foreach (string line in File.ReadAllLines(file))
                    {
                        int eq = line.IndexOf('=');
                        if (eq > 0)
                            properties[line.Substring(0, eq)] = line.Substring(eq + 1);
                    }
                    instances.Add(new ManagementObject(properties));
                }
            }
            return new ManagementObjectCollection(instances);
        }
    }

    public class ManagementObject
    {
        private Hashtable properties;

        internal ManagementObject(Hashtable properties)
        {
            this.properties = properties;
        }

        /// <summary>
        /// A property missing from the file gives null in this stub, unlike System.Management,
        /// which throws a ManagementException, and each value found here is a string, where WMI
        /// gives typed values such as numbers.
        /// </summary>
        public object this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private ArrayList instances;

        internal ManagementObjectCollection(ArrayList instances)
        {
            this.instances = instances;
        }

        public IEnumerator GetEnumerator()
        {
            return instances.GetEnumerator();
        }
    }
}
