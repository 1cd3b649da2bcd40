using PokerCalculator.GraphicalRecon;
using System;
using App;

namespace PokerCalculator
{
    public class TableFactory
    {
        private IntPtr hWindow;
        private Form1 App;
        public LoadCartas loadedCartas = null;

        TemplateCardScanner graphRec;

        public TableFactory(IntPtr hWnd, Form1 app)
        {
            App = app;
            hWindow = hWnd;

            graphRec = new TemplateCardScanner(hWindow, App);
        }

        public Table nextTable()
        {
            graphRec.CardLibrary = loadedCartas;
            return graphRec.ScanTable();
        }
    }
}
