/*
 * Follows a table window found by its title and shows simulated win, tie and lose percentages plus
 * hand-rank frequency bars for it. The Start button looks up the window, builds a TableFactory for
 * it and starts a background thread running TableWorker.ProcessTables. That loop polls the factory
 * for the current table and uses CompareTables to skip tables that match the last one. For a
 * changed table, SimulationRunner runs four batches of 50000 simulations, and after each batch
 * Form1.updateStats redraws the labels and chart on the UI thread. HandKey packs a card's rank and
 * suit into one int.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using ZedGraph;
using PokerCalculator;


namespace App
{
    class SimulationRunner
    {
        Form1 form;
        Table table;
        public SimulationRunner()
        {

        }
        public SimulationRunner( Table table, Form1 form)
        {
            this.form = form;
            this.table = table;

        }

        /// <summary>
        /// Every batch fills the same Statistics object, so each updateStats call after the first
        /// shows the totals of all batches so far. The whole run is four times 50000, or 200000
        /// simulations.
        /// </summary>
        public void RunBatches()
        {
            Statistics statistics = new Statistics();
            table.stats = statistics;
            for(int i = 0; i < 4;i++)
            {
                table.runSimulations(50000);
                form.updateStats( statistics);
            }
        }
    }
    class TableWorker
    {
        private Form1 form;
        private bool exitFlag;
        public bool IsRunning = false;
        public TableWorker(Form1 form)
        {
            this.form = form;
        }
        /// <summary>
        /// Returns at once with IsRunning false when no window matched the title. Otherwise it
        /// polls until Stop is called. exitFlag is only checked between iterations, so a stop
        /// request waits for any RunBatches call in progress to finish its four batches.
        /// </summary>
        public void ProcessTables()
        {
            Table lastTable = null;
            LoadCartas loadedCartas = new LoadCartas();
            SimulationRunner runner;
            TableFactory tableFactory = form.getTF();
            if (tableFactory == null)
            {
                IsRunning = false;
                return;
            }
            tableFactory.loadedCartas = loadedCartas;
            IsRunning = true;
            while (!exitFlag)
            {
                try
                {
                    // lastTable only moves forward when CompareTables reports a change, so each
                    // new table is compared against the last table that was simulated.
                    Table currTable = CompareTables(lastTable, tableFactory.nextTable());
                    if (currTable != null)
                        { lastTable = currTable; }
                    if (currTable != null)
                    {

                        runner = new SimulationRunner( currTable, form);
                        runner.RunBatches();
                    }
                    else
                    {
                        // An unchanged or missing table waits half a second before polling again.
                        // Any exception thrown by the factory or the simulation is swallowed the
                        // same way and the loop continues.
                        GC.Collect();
                        System.Threading.Thread.Sleep(500);
                    }
                }
                catch (Exception) { System.Threading.Thread.Sleep(500); }
            }
            IsRunning = false;
        }
        /// <summary>
        /// Returns currTable when it should be simulated and null when it counts as unchanged. A
        /// null currTable also yields null. Only the hand slot that matches the current
        /// tableCardsIndex is compared. For example, when tableCardsIndex is 6, only myHand[5] is
        /// checked among slots 2 to 6.
        /// </summary>
        private Table CompareTables(Table lastTable, Table currTable)
        {
            if (lastTable == null) { return currTable; }
            if (currTable == null) { return currTable; }
            if (lastTable.tableCardsIndex != currTable.tableCardsIndex) { return currTable;}
            bool opponentsChanged = false;
            if (lastTable.myHand[0] != currTable.myHand[0]) { return currTable; }
            if (lastTable.myHand[1] != currTable.myHand[1]) { return currTable; }
            if (lastTable.myHand[2] != currTable.myHand[2] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[3] != currTable.myHand[3] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[4] != currTable.myHand[4] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[5] != currTable.myHand[5] && currTable.tableCardsIndex == 6) { return currTable; }
            if (lastTable.myHand[6] != currTable.myHand[6] && currTable.tableCardsIndex == 7) { return currTable; }
            if (lastTable.numOpponents != currTable.numOpponents)
            { opponentsChanged = true; }
            if (opponentsChanged) { return currTable; }
            return null;
        }

        public void Stop() { exitFlag = true; }

    }
    class HandKey
    {
        /// <summary>
        /// cardIndex must be 2 to 14, giving a rank of 0 to 12. Other values make the prime lookup
        /// throw. Suits other than 1, 2 and 3 all get 0x4000.
        /// </summary>
        public static int ComputeKey(int cardIndex, int suit)
        {
            int cardRank = cardIndex - 2;
            int suitMask;
            if (suit == 1)
            {
                suitMask = 0x2000;
            }
            else if (suit == 2)
            {
                suitMask = 0x1000;
            }
            else if (suit == 3)
            {
                suitMask = 0x8000;
            }
            else
            {
                suitMask = 0x4000;
            }
            int[] cardPrimes = {
        2,
        3,
        5,
        7,
        11,
        13,
        17,
        19,
        23,
        29,
        31,
        37,
        41
    };
            // Shift binds tighter than |. The result packs the prime into bits 0 to 7, the rank
            // into bits 8 to 11, the suit mask into bits 12 to 15 and a single rank bit at 16 plus
            // rank. For example, cardIndex 14 with suit 1 gives 41, 0xC00, 0x2000 and 1<<28, which
            // is 0x10002C29.
            return cardPrimes[cardRank] | cardRank << 8 | suitMask | 1 << (16 + cardRank);
        }
    }

}

namespace PokerCalculator
{
    public class Form1 : Form
    {
        /// <summary>
        /// Field order matches the Win32 RECT layout that GetWindowRect fills.
        /// </summary>
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public System.Windows.Forms.PictureBox pictureBoxHoleCard1;
        public System.Windows.Forms.PictureBox pictureBoxHoleCard2;
        public System.Windows.Forms.PictureBox pictureBoxFlopCard1;
        public System.Windows.Forms.PictureBox pictureBoxFlopCard2;
        public System.Windows.Forms.PictureBox pictureBoxFlopCard3;
        public System.Windows.Forms.PictureBox pictureBoxTurnCard;
        public System.Windows.Forms.PictureBox pictureBoxRiverCard;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.Label labelOpponents;
        private System.Windows.Forms.NumericUpDown numericUpDownOpponents;
        private System.Windows.Forms.Button buttonStart;
        private System.Windows.Forms.Button buttonStop;
        private System.Windows.Forms.Label labelWin;
        private System.Windows.Forms.Label labelTie;
        private System.Windows.Forms.Label labelLose;
        private System.Windows.Forms.Label labelSimulations;
        private ZedGraphControl zedGraphControl1;
        private System.ComponentModel.IContainer components = null;

        private TableFactory tableFactory;
        private App.TableWorker worker;

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The factory for the table window named in the title field, null while no window has
        /// that title.
        /// </summary>
        public TableFactory getTF()
        {
            return tableFactory;
        }

        public int getNumOpponents()
        {
            return (int)numericUpDownOpponents.Value;
        }

        /// <summary>
        /// Stopping first signals any earlier worker before a new one starts, so two loops don't
        /// keep running. FindWindow with a null class matches by title alone. If no window has that
        /// title, tableFactory is null and the new worker exits immediately.
        /// </summary>
        private void buttonStart_Click(object sender, EventArgs e)
        {
            buttonStop_Click(sender, e);
            IntPtr hWnd = FindWindow(null, textBoxTitle.Text);
            tableFactory = hWnd == IntPtr.Zero ? null : new TableFactory(hWnd, this);
            worker = new App.TableWorker(this);
            Thread thread = new Thread(worker.ProcessTables);
            // A background thread doesn't keep the process alive after the form closes.
            thread.IsBackground = true;
            thread.Start();
        }

        private void buttonStop_Click(object sender, EventArgs e)
        {
            if (worker != null)
            {
                worker.Stop();
            }
        }

        /// <summary>
        /// Called on the worker's thread after each batch; the controls are updated on the UI
        /// thread.
        /// </summary>
        public void updateStats(Statistics stats)
        {
            // Invoke blocks the worker until the UI thread has finished redrawing. This keeps the
            // next batch from running while the display is still being updated.
            if (InvokeRequired)
            {
                Invoke(new Action<Statistics>(updateStats), stats);
                return;
            }
            // Percentages are rounded to two places, so 30000 wins out of 50000 shows as 60. If
            // numSimulations is zero, the double division gives NaN.
            labelWin.Text = Resources.StringTable.Text19() + Math.Round(100.0 * stats.winCounter / stats.numSimulations, 2);
            labelTie.Text = Resources.StringTable.Text21() + Math.Round(100.0 * stats.tieCounter / stats.numSimulations, 2);
            labelLose.Text = Resources.StringTable.Text23() + Math.Round(100.0 * stats.loseCounter / stats.numSimulations, 2);
            labelSimulations.Text = Resources.StringTable.Text25() + stats.numSimulations;

            double[] ranks = new double[9];
            double[] myFrequences = new double[9];
            double[] opponentsFrequences = new double[9];
            // Only frequency slots 1 to 9 are plotted, at x positions 1 to 9. Slot 0 is skipped.
            for (int i = 0; i < 9; i++)
            {
                ranks[i] = i + 1;
                myFrequences[i] = stats.myHandRanksFrequences[i + 1];
                opponentsFrequences[i] = stats.opponentsHandRankFrequences[i + 1];
            }
            GraphPane pane = zedGraphControl1.GraphPane;
            // The old bars are cleared so each update replaces the curves rather than adding to
            // them.
            pane.CurveList.Clear();
            pane.AddBar(Resources.StringTable.Text30(), ranks, myFrequences, System.Drawing.Color.SteelBlue);
            pane.AddBar(Resources.StringTable.Text31(), ranks, opponentsFrequences, System.Drawing.Color.IndianRed);
            zedGraphControl1.AxisChange();
            zedGraphControl1.Invalidate();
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
        /// Wires the Start and Stop buttons and the form's FormClosed event. Closing the form
        /// reuses buttonStop_Click, which fits the handler because FormClosedEventArgs derives from
        /// EventArgs. The opponent count is limited to 1 to 9.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelTitle = new System.Windows.Forms.Label();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.labelOpponents = new System.Windows.Forms.Label();
            this.numericUpDownOpponents = new System.Windows.Forms.NumericUpDown();
            this.buttonStart = new System.Windows.Forms.Button();
            this.buttonStop = new System.Windows.Forms.Button();
            this.pictureBoxHoleCard1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxHoleCard2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxFlopCard1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxFlopCard2 = new System.Windows.Forms.PictureBox();
            this.pictureBoxFlopCard3 = new System.Windows.Forms.PictureBox();
            this.pictureBoxTurnCard = new System.Windows.Forms.PictureBox();
            this.pictureBoxRiverCard = new System.Windows.Forms.PictureBox();
            this.labelWin = new System.Windows.Forms.Label();
            this.labelTie = new System.Windows.Forms.Label();
            this.labelLose = new System.Windows.Forms.Label();
            this.labelSimulations = new System.Windows.Forms.Label();
            this.zedGraphControl1 = new ZedGraphControl();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpponents)).BeginInit();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Location = new System.Drawing.Point(12, 15);
            this.labelTitle.Name = Resources.StringTable.Text1();
            this.labelTitle.Size = new System.Drawing.Size(95, 15);
            this.labelTitle.Text = Resources.StringTable.Text2();
            // 
            // textBoxTitle
            // 
            this.textBoxTitle.Location = new System.Drawing.Point(110, 12);
            this.textBoxTitle.Name = Resources.StringTable.Text3();
            this.textBoxTitle.Size = new System.Drawing.Size(250, 20);
            this.textBoxTitle.TabIndex = 0;
            // 
            // labelOpponents
            // 
            this.labelOpponents.Location = new System.Drawing.Point(12, 41);
            this.labelOpponents.Name = Resources.StringTable.Text4();
            this.labelOpponents.Size = new System.Drawing.Size(95, 15);
            this.labelOpponents.Text = Resources.StringTable.Text5();
            // 
            // numericUpDownOpponents
            // 
            this.numericUpDownOpponents.Location = new System.Drawing.Point(110, 39);
            this.numericUpDownOpponents.Minimum = 1;
            this.numericUpDownOpponents.Maximum = 9;
            this.numericUpDownOpponents.Name = Resources.StringTable.Text6();
            this.numericUpDownOpponents.Size = new System.Drawing.Size(50, 20);
            this.numericUpDownOpponents.TabIndex = 1;
            this.numericUpDownOpponents.Value = 1;
            // 
            // buttonStart
            // 
            this.buttonStart.Location = new System.Drawing.Point(380, 10);
            this.buttonStart.Name = Resources.StringTable.Text7();
            this.buttonStart.Size = new System.Drawing.Size(75, 23);
            this.buttonStart.TabIndex = 2;
            this.buttonStart.Text = Resources.StringTable.Text8();
            this.buttonStart.UseVisualStyleBackColor = true;
            this.buttonStart.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStop
            // 
            this.buttonStop.Location = new System.Drawing.Point(380, 37);
            this.buttonStop.Name = Resources.StringTable.Text9();
            this.buttonStop.Size = new System.Drawing.Size(75, 23);
            this.buttonStop.TabIndex = 3;
            this.buttonStop.Text = Resources.StringTable.Text10();
            this.buttonStop.UseVisualStyleBackColor = true;
            this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // pictureBoxHoleCard1, pictureBoxHoleCard2, pictureBoxFlopCard1 to 3, pictureBoxTurnCard, pictureBoxRiverCard
            // 
            this.pictureBoxHoleCard1.Location = new System.Drawing.Point(12, 75);
            this.pictureBoxHoleCard1.Name = Resources.StringTable.Text11();
            this.pictureBoxHoleCard2.Location = new System.Drawing.Point(62, 75);
            this.pictureBoxHoleCard2.Name = Resources.StringTable.Text12();
            this.pictureBoxFlopCard1.Location = new System.Drawing.Point(140, 75);
            this.pictureBoxFlopCard1.Name = Resources.StringTable.Text13();
            this.pictureBoxFlopCard2.Location = new System.Drawing.Point(190, 75);
            this.pictureBoxFlopCard2.Name = Resources.StringTable.Text14();
            this.pictureBoxFlopCard3.Location = new System.Drawing.Point(240, 75);
            this.pictureBoxFlopCard3.Name = Resources.StringTable.Text15();
            this.pictureBoxTurnCard.Location = new System.Drawing.Point(300, 75);
            this.pictureBoxTurnCard.Name = Resources.StringTable.Text16();
            this.pictureBoxRiverCard.Location = new System.Drawing.Point(360, 75);
            this.pictureBoxRiverCard.Name = Resources.StringTable.Text17();
            foreach (System.Windows.Forms.PictureBox pictureBox in new System.Windows.Forms.PictureBox[] { this.pictureBoxHoleCard1, this.pictureBoxHoleCard2, this.pictureBoxFlopCard1, this.pictureBoxFlopCard2, this.pictureBoxFlopCard3, this.pictureBoxTurnCard, this.pictureBoxRiverCard })
            {
                pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
                pictureBox.Size = new System.Drawing.Size(48, 66);
                this.Controls.Add(pictureBox);
            }
            // 
            // labelWin, labelTie, labelLose, labelSimulations
            // 
            this.labelWin.Location = new System.Drawing.Point(12, 152);
            this.labelWin.Name = Resources.StringTable.Text18();
            this.labelWin.Size = new System.Drawing.Size(120, 15);
            this.labelWin.Text = Resources.StringTable.Text19();
            this.labelTie.Location = new System.Drawing.Point(140, 152);
            this.labelTie.Name = Resources.StringTable.Text20();
            this.labelTie.Size = new System.Drawing.Size(120, 15);
            this.labelTie.Text = Resources.StringTable.Text21();
            this.labelLose.Location = new System.Drawing.Point(268, 152);
            this.labelLose.Name = Resources.StringTable.Text22();
            this.labelLose.Size = new System.Drawing.Size(120, 15);
            this.labelLose.Text = Resources.StringTable.Text23();
            this.labelSimulations.Location = new System.Drawing.Point(396, 152);
            this.labelSimulations.Name = Resources.StringTable.Text24();
            this.labelSimulations.Size = new System.Drawing.Size(137, 15);
            this.labelSimulations.Text = Resources.StringTable.Text25();
            // 
            // zedGraphControl1
            // 
            this.zedGraphControl1.Location = new System.Drawing.Point(12, 180);
            this.zedGraphControl1.Name = Resources.StringTable.Text26();
            this.zedGraphControl1.Size = new System.Drawing.Size(521, 300);
            this.zedGraphControl1.GraphPane.Title.Text = Resources.StringTable.Text27();
            this.zedGraphControl1.GraphPane.XAxis.Title.Text = Resources.StringTable.Text28();
            this.zedGraphControl1.GraphPane.YAxis.Title.Text = Resources.StringTable.Text29();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(545, 492);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.textBoxTitle);
            this.Controls.Add(this.labelOpponents);
            this.Controls.Add(this.numericUpDownOpponents);
            this.Controls.Add(this.buttonStart);
            this.Controls.Add(this.buttonStop);
            this.Controls.Add(this.labelWin);
            this.Controls.Add(this.labelTie);
            this.Controls.Add(this.labelLose);
            this.Controls.Add(this.labelSimulations);
            this.Controls.Add(this.zedGraphControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = Resources.StringTable.Text32();
            this.Text = Resources.StringTable.Text32();
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.buttonStop_Click);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownOpponents)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
