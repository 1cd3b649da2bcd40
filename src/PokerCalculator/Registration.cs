/*
 * Lets the user enter a key and repeats the startup check on it: hardware id from WMI, server
 * number for key and id, and a local checksum of both. When they match, the key is written under
 * the current user's registry and the application restarts, so Program.Main reads it back;
 * otherwise a message is shown and the form stays open.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.Management;
using System.Net.Http;
using Microsoft.Win32;

namespace PokerCalculator
{
    public class Registration : Form
    {
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.ComponentModel.IContainer components = null;

        public Registration()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string key = textBox1.Text;

            App.HardwareIdHolder holder = new App.HardwareIdHolder();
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
                // Same request as in Program.Main; any failure shows a message and returns before
                // the registry is touched.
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

            bool registered = false;

            if (ComputeChecksum(key, holder.HardwareId) == serverValue)
            {
                registered = true;

                // Opened writable because the stored value is replaced; when the subkey is absent,
                // it is created instead.
                RegistryKey regKey = Registry.CurrentUser.OpenSubKey(Resources.StringTable.Text72(), true);
                if (regKey == null)
                {
                    RegistryKey newKey = Registry.CurrentUser.CreateSubKey(Resources.StringTable.Text72(), true);
                    newKey.SetValue(Resources.StringTable.Text73(), key);
                    newKey.Close();
                }
                else
                {
                    try
                    {
                        // If the subkey exists without this value, GetValue returns null and
                        // ToString throws. The catch then shows a message and skips the write,
                        // while the restart below still runs because registered is already true.
                        string oldKey = regKey.GetValue(Resources.StringTable.Text73()).ToString();

                        regKey.SetValue(Resources.StringTable.Text73(), key);
                        regKey.Close();
                    }
                    catch (Exception)
                    {
                        MessageBox.Show(Resources.StringTable.Text81());
                    }
                }                
            }

            if (registered)
            {
                // Restart reruns Program.Main, which reads the stored key and checks it with the
                // server again.
                Application.Restart();
            }
            else
            {
                MessageBox.Show(Resources.StringTable.Text82());
            }
        }

        /// <summary>
        /// Same AND of two character sums as Program.ComputeChecksum; the two must stay identical
        /// so a key accepted here also passes at startup.
        /// </summary>
        int ComputeChecksum(string first, string second)
        {
            int firstSum = SumChars(first);
            int secondSum = SumChars(second);
            return firstSum & secondSum;
        }

        /// <summary>
        /// Sums character codes, with null counted as 0, e.g. "ab" gives 97+98 = 195.
        /// </summary>
        int SumChars(string text)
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

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed-size, non-maximizable window holding a heading label, a red bold label,
        /// the key text box and a button wired to button1_Click, with texts and names taken from
        /// the string table.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Registration));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(12, 77);
            this.textBox1.Name = Resources.StringTable.Text83();
            this.textBox1.Size = new System.Drawing.Size(437, 20);
            this.textBox1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(374, 103);
            this.button1.Name = Resources.StringTable.Text84();
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = Resources.StringTable.Text85();
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font(Resources.StringTable.Text46(), 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(192, 0, 0);
            this.label1.Location = new System.Drawing.Point(12, 59);
            this.label1.Name = Resources.StringTable.Text86();
            this.label1.Size = new System.Drawing.Size(415, 15);
            this.label1.TabIndex = 2;
            this.label1.Text = Resources.StringTable.Text87();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font(Resources.StringTable.Text46(), 16F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(15, 13);
            this.label2.Name = Resources.StringTable.Text88();
            this.label2.Size = new System.Drawing.Size(183, 26);
            this.label2.TabIndex = 3;
            this.label2.Text = Resources.StringTable.Text89();
            // 
            // Registration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(465, 140);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.textBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(Resources.StringTable.Text66())));
            this.MaximizeBox = false;
            this.Name = Resources.StringTable.Text90();
            this.Text = Resources.StringTable.Text90();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
