/*
 * Chooses the first window at startup. If the current user's registry holds a stored key, a
 * hardware id is read through WMI and a web server is asked for a number for that key and id. That
 * number is compared with a local checksum of both strings: a match runs Form1, and anything else
 * runs Registration. A failed request shows a message and ends the program without a window.
 */
using PokerCalculator;
using System;
using System.Net.Http;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Management;

namespace App
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Only a server number equal to the checksum sets this to true.
            bool registered = false;

            RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Resources.StringTable.Text72());
            if (regKey != null)
            {
                string key = (string)regKey.GetValue(Resources.StringTable.Text73());

                if (key != null && key != Resources.StringTable.Text0())
                {
                    HardwareIdHolder holder = new HardwareIdHolder();

                    // The first returned object that has the named property supplies the id; if
                    // none has it, HardwareId stays null and SumChars counts it as 0.
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher(Resources.StringTable.Text74());
                    foreach (ManagementObject obj in searcher.Get())
                    {
                        if (obj[Resources.StringTable.Text75()] != null)
                        {
                            holder.HardwareId = obj[Resources.StringTable.Text75()].ToString();
                            break;
                        }
                    }

                    int serverValue;
                    try
                    {
                        HttpClient client = new HttpClient();
                        client.BaseAddress = new Uri(Resources.StringTable.Text76());
                        // Blocks on .Result until the reply arrives; a failed request, a
                        // non-success status or a non-numeric body all go to the catch.
                        HttpResponseMessage response = client.GetAsync(Resources.StringTable.Text77() + key + Resources.StringTable.Text78() + holder.HardwareId + Resources.StringTable.Text79()).Result;
                        response.EnsureSuccessStatusCode();
                        string content = response.Content.ReadAsStringAsync().Result;
                        serverValue = int.Parse(content);
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Resources.StringTable.Text80());
                        return;
                    }

                    if (ComputeChecksum(key, holder.HardwareId) == serverValue)
                    {
                        registered = true;
                    }
                }

                if(!registered)
                {
                    Application.Run(new Registration());
                }
                else
                {
                    Application.Run(new Form1());
                }              
            }
            else
            {
                Application.Run(new Registration());
            }
        }

        /// <summary>
        /// Bitwise AND, not a sum: character sums 294 and 300 give 292, because only bits set in
        /// both remain.
        /// </summary>
        static int ComputeChecksum(string first, string second)
        {
            int firstSum = SumChars(first);
            int secondSum = SumChars(second);
            return firstSum & secondSum;
        }

        /// <summary>
        /// Adds each character's UTF-16 code, e.g. "abc" gives 97+98+99 = 294; null gives 0.
        /// </summary>
        static int SumChars(string text)
        {
            if (text == null) return 0;

            int sum = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int code = (int)(text[i]);
                sum += code;
                if ((int.MaxValue - sum) < 1000) sum = sum - 1000;
            }
            return sum;
        }
    }
}
