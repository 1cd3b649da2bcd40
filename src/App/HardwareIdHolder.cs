/*
 * Carries three nullable strings through plain get/set properties, all starting as null. Program
 * and Registration set only HardwareId, taking it from a WMI query, and read it back for the
 * checksum and the server request.
 */
using System.Windows.Forms;
using System.Management;

using Microsoft.Win32;

namespace App
{
    class HardwareIdHolder
    {
        private string registeredKey = null;
        public string RegisteredKey
        {
            get { return registeredKey; }
            set { registeredKey = value; }
        }

        private string pendingKey = null;
        public string PendingKey
        {
            get { return pendingKey; }
            set { pendingKey = value; }
        }

        private string hardwareId = null;
        public string HardwareId
        {
            get { return hardwareId; }
            set { hardwareId = value; }
        }
    }
}
