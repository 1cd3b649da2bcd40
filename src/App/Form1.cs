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

        public void RunBatches()
        {
            Statistics statistics = new Statistics();
            // Statistics is attached before the batches, so all four batches of 50000 accumulate
            // into it. The form sees running totals up to 200000.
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
        public void ProcessTables()
        {
            Table lastTable = null;
            LoadCartas loadedCartas = new LoadCartas();
            SimulationRunner ss;
            TableFactory tableFactory = form.getTF();
            // Without a factory the worker returns at once with IsRunning false.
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
                    Table currTable = CompareTables(lastTable, tableFactory.nextTable());
                    if (currTable != null)
                        { lastTable = currTable; }
                    if (currTable != null)
                    {

                        ss = new SimulationRunner( currTable, form);
                        ss.RunBatches();
                    }
                    else
                    {
                        GC.Collect();
                        System.Threading.Thread.Sleep(500);
                    }
                }
                catch (Exception) { }
            }
            IsRunning = false;
        }
        private Table CompareTables(Table lastTable, Table currTable)
        {
            // The first table read always counts as a change. A null return means nothing changed.
            if (lastTable == null) { return currTable; }
            if (currTable == null) { return currTable; }
            if (lastTable.tableCardsIndex != currTable.tableCardsIndex) { return currTable;}
            bool sameOpponents = false;
            if (lastTable.myHand[0] != currTable.myHand[0]) { return currTable; }
            if (lastTable.myHand[1] != currTable.myHand[1]) { return currTable; }
            // Flop slots count only while tableCardsIndex is 5, the turn slot only at 6, and the
            // river slot only at 7.
            if (lastTable.myHand[2] != currTable.myHand[2] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[3] != currTable.myHand[3] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[4] != currTable.myHand[4] && currTable.tableCardsIndex == 5) { return currTable; }
            if (lastTable.myHand[5] != currTable.myHand[5] && currTable.tableCardsIndex == 6) { return currTable; }
            if (lastTable.myHand[6] != currTable.myHand[6] && currTable.tableCardsIndex == 7) { return currTable; }
            if (lastTable.numOpponents != currTable.numOpponents)
            { sameOpponents = true; }
            if (sameOpponents) { return currTable; }
            return null;
        }

        public void Stop() { exitFlag = true; }

    }
    class HandKey
    {
        public static int ComputeKey(int cardIndex, int suit)
        {
            int cardMask;
            // cardIndex must be 2..14, giving rank 0..12; anything else throws
            // IndexOutOfRangeException at cardPrimes.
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
                // Any suit value other than 1, 2 or 3 gets this flag.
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
            // Key layout: bits 0-7 hold the rank's prime, bits 8-11 the rank, bits 12-15 the suit
            // flag, and bit 16+rank a one-hot rank bit. For ace (14) with suit 1: 41 | 0xC00 |
            // 0x2000 | 1<<28 = 0x10002C29.
            cardMask = cardPrimes[cardRank] | cardRank << 8 | suitMask | 1 << (16 + cardRank);
            return cardMask;
        }
    }

}
