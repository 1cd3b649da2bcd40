using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using PokerCalculator;
using PokerCalculator.GraphicalRecon;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>Reading the stand-in table window, as TableWorker and Form1 do.</summary>
    public class TableTests
    {
        /// <summary>
        /// With null as the class name, the window is matched by its title alone.
        /// </summary>
        [DllImport("user32.dll")]
        static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Shared by every test so that Card returns the very Image objects TableFactory puts into
        /// the picture boxes, which lets Assert.Same compare them.
        /// </summary>
        static LoadCartas cards = new LoadCartas();

        // Cards as the stand-in table takes them: rank 2 to 14, then suit 1 to 4 (HandKey's order).
        static Table Read(Form1 form, params string[] onTable)
        {
            // The window title goes first and the cards follow; for example "134" is rank 13, suit
            // 4, which is HandKey.ComputeKey(13, 4).
            string[] args = new string[onTable.Length + 1];
            args[0] = "Table read";
            onTable.CopyTo(args, 1);
            using (new StandIn("PokerTable.exe", args))
            {
                TableFactory factory = new TableFactory(FindWindow(null, args[0]), form);
                factory.loadedCartas = cards;
                return factory.nextTable();
            }
        }

        static Image Card(int id, int tipo)
        {
            return cards.listaCartasPokerstars.Find(c => c.id == id && c.tipo == tipo).Image;
        }

        static Control Find(Form form, string name)
        {
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ReadsTheHoleCardsAndEveryStreetInOrder()
        {
            Form1 form = new Form1();
            // Two hole cards, three flop cards, the turn and the river. tableCardsIndex is 7 here
            // and 2 when only the hole cards are given.
            Table table = Read(form, "141", "134", "73", "72", "21", "102", "94");

            int[] expected = { HandKey.ComputeKey(14, 1), HandKey.ComputeKey(13, 4), HandKey.ComputeKey(7, 3), HandKey.ComputeKey(7, 2), HandKey.ComputeKey(2, 1), HandKey.ComputeKey(10, 2), HandKey.ComputeKey(9, 4) };
            Assert.Equal(expected, table.myHand);
            Assert.Equal(7, table.tableCardsIndex);
            Assert.Same(Card(14, 1), form.pictureBoxHoleCard1.Image);
            Assert.Same(Card(7, 2), form.pictureBoxFlopCard2.Image);
            Assert.Same(Card(9, 4), form.pictureBoxRiverCard.Image);
        }

        [Fact]
        public void BlanksWhatIsNotOnTheTable()
        {
            Form1 form = new Form1();
            Table holeOnly = Read(form, "141", "134");

            Assert.Equal(2, holeOnly.tableCardsIndex);
            // Each board box is compared with a freshly loaded blank bitmap at the single pixel
            // (23, 32), so the check is on content, not on object identity.
            Bitmap blank = new Bitmap(typeof(Form1).Assembly.GetManifestResourceStream(Resources.StringTable.Text92()));
            Image[] board = { form.pictureBoxFlopCard1.Image, form.pictureBoxFlopCard2.Image, form.pictureBoxFlopCard3.Image, form.pictureBoxTurnCard.Image, form.pictureBoxRiverCard.Image };
            foreach (Image image in board)
            {
                Assert.Equal(blank.GetPixel(23, 32), ((Bitmap)image).GetPixel(23, 32));
            }

            // With no cards, nextTable gives null, and both hole boxes then hold the same image as
            // the first flop box, which the loop above found blank.
            Assert.Null(Read(form));
            Assert.Same(form.pictureBoxFlopCard1.Image, form.pictureBoxHoleCard1.Image);
            Assert.Same(form.pictureBoxFlopCard1.Image, form.pictureBoxHoleCard2.Image);
        }

        [Fact]
        public void StartShowsTheCardsAndTheOddsOfTheNamedTable()
        {
            using (new StandIn("PokerTable.exe", "Table odds", "141", "134", "73", "72", "21", "102", "94"))
            using (Form1 form = new Form1())
            {
                form.Show();
                // The title is typed into the control named by Text3, and the NumericUpDown named
                // by Text6 is set to 2 before the click.
                Find(form, Resources.StringTable.Text3()).Text = "Table odds";
                ((NumericUpDown)Find(form, Resources.StringTable.Text6())).Value = 2;
                ((Button)Find(form, Resources.StringTable.Text7())).PerformClick();
                Assert.NotNull(form.getTF());

                Control simulations = Find(form, Resources.StringTable.Text24());
                string done = Resources.StringTable.Text25() + 200000;
                // Polls every 20 ms for at most two minutes, pumping the message loop with
                // DoEvents so the form can update, until the count reads 200000.
                for (DateTime end = DateTime.Now.AddMinutes(2); simulations.Text != done && DateTime.Now < end; Thread.Sleep(20))
                {
                    Application.DoEvents();
                }

                Assert.Equal(done, simulations.Text);
                foreach (PictureBox box in new PictureBox[] { form.pictureBoxHoleCard1, form.pictureBoxHoleCard2, form.pictureBoxFlopCard1, form.pictureBoxFlopCard2, form.pictureBoxFlopCard3, form.pictureBoxTurnCard, form.pictureBoxRiverCard })
                {
                    Assert.NotNull(box.Image);
                }
                double shares = Share(form, Resources.StringTable.Text18(), Resources.StringTable.Text19()) + Share(form, Resources.StringTable.Text20(), Resources.StringTable.Text21()) + Share(form, Resources.StringTable.Text22(), Resources.StringTable.Text23());
                // The tolerance of 0.03 on either side allows for rounding in the three displayed
                // shares.
                Assert.InRange(shares, 99.97, 100.03);
                form.Close();
            }
        }

        static double Share(Form form, string name, string caption)
        {
            // Each label holds its caption followed by a number, and only the number is parsed.
            return double.Parse(Find(form, name).Text.Substring(caption.Length));
        }

        [Fact]
        public void WithoutATableWindowTheWorkerReturnsAtOnce()
        {
            using (Form1 form = new Form1())
            {
                form.Show();
                Find(form, Resources.StringTable.Text3()).Text = "No table has this title";
                ((Button)Find(form, Resources.StringTable.Text7())).PerformClick();
                // No window has this title, so getTF stays null, and ProcessTables below returns
                // at once with IsRunning false.
                Assert.Null(form.getTF());

                TableWorker worker = new TableWorker(form);
                worker.ProcessTables();
                Assert.False(worker.IsRunning);
            }
        }
    }
}
