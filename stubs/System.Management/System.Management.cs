// Stand-in for System.Management (WMI), which Mono leaves unimplemented. Any query gives one
// object for this machine, and each of its properties reads this machine's id.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        public IEnumerable<ManagementObject> Get()
        {
            return new ManagementObject[] { new ManagementObject() };
        }
    }

    public class ManagementObject
    {
        public object this[string propertyName]
        {
            get
            {
                return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : null;
            }
        }
    }
}
