using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel;
using System.Windows.Forms;
using Microsoft.Win32;
using PokerCalculator;
using PokerCalculator.ServiceReference1;
using Xunit;

namespace App.Tests
{
    /// <summary>The licence check at the start, registering a key, and the SerialKey client.</summary>
    public class LicenceTests
    {
        /// <summary>
        /// Runs the action while a timer closes every window that it opens; names each window, or for
        /// a message box its text (Mono's message box keeps it in msgbox_text).
        /// </summary>
        static List<string> Opened(Action action)
        {
            List<string> opened = new List<string>();
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            using (Timer timer = new Timer())
            {
                timer.Interval = 200;
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToArray())
                    {
                        FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        opened.Add(text != null ? (string)text.GetValue(form) : form.GetType().Name);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return opened;
        }

        [Fact]
        public void StartOpensRegistrationWithoutAKeyAndChecksAStoredOne()
        {
            MethodInfo main = typeof(Form1).Assembly.GetType("App.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            Registry.CurrentUser.DeleteSubKeyTree(Resources.StringTable.Text72(), false);
            Assert.Equal(new string[] { "Registration" }, Opened(() => main.Invoke(null, null)));

            using (RegistryKey stored = Registry.CurrentUser.CreateSubKey(Resources.StringTable.Text72()))
            {
                stored.SetValue(Resources.StringTable.Text73(), "ABCD-1234");
            }
            try
            {
                Assert.Equal(new string[] { Resources.StringTable.Text80() }, Opened(() => main.Invoke(null, null)));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(Resources.StringTable.Text72(), false);
            }
        }

        [Fact]
        public void RegisteringAKeyOrNoneEndsInTheProgramsMessage()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Resources.StringTable.Text72(), false);
            using (Registration registration = new Registration())
            {
                registration.Show();
                foreach (string key in new string[] { "ABCD-1234", "" })
                {
                    registration.Controls.Find(Resources.StringTable.Text83(), true)[0].Text = key;
                    Button register = (Button)registration.Controls.Find(Resources.StringTable.Text84(), true)[0];
                    Assert.Equal(new string[] { Resources.StringTable.Text80() }, Opened(() => register.PerformClick()));
                }
            }
            Assert.Null(Registry.CurrentUser.OpenSubKey(Resources.StringTable.Text72()));
        }

        [Fact]
        public void TheLicenceServiceRefusesBothCalls()
        {
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string port = ((IPEndPoint)free.LocalEndpoint).Port.ToString();
            free.Stop();
            using (StandIn service = new StandIn("SerialKeyService.exe", port))
            {
                SerialKeySoapClient client = new SerialKeySoapClient(new BasicHttpBinding(), new EndpointAddress(service.Line));
                Assert.Equal(-1, client.authenticate("ABCD-1234", "machine", 1));
                Assert.Equal(-1, client.isRegistered("ABCD-1234", "machine", 1));
            }
        }
    }
}
