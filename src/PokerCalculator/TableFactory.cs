/*
 * Connects a target window and the main form to a TemplateCardScanner. nextTable passes the
 * current loadedCartas to the scanner on every call and returns the Table it builds, so a library
 * assigned later takes effect on the next scan.
 */
using PokerCalculator.GraphicalRecon;
using System;
using App;

namespace PokerCalculator
{
    public class TableFactory
    {
        private IntPtr hWindow;
        private Form1 form;
        public LoadCartas loadedCartas = null;

        TemplateCardScanner graphRec;

        public TableFactory(IntPtr hWnd, Form1 form)
        {
            this.form = form;
            hWindow = hWnd;

            graphRec = new TemplateCardScanner(hWindow, form);
        }

        public Table nextTable()
        {
            graphRec.CardLibrary = loadedCartas;
            return graphRec.ScanTable();
        }
    }
}
