// Stand-in for the poker client's table window. It shows the cards given on its command line,
// drawn from the program's own card images, inside the regions that TemplateCardScanner captures:
// the hole cards at window offset (420,425), the board left to right at (320,223).
// Usage: mono PokerTable.exe <title> <hole> <hole> [<flop> <flop> <flop> [<turn> [<river>]]]
// A card is named as the program names its images: rank 2 to 14, then suit 1 to 4 (141: ace of hearts).
// It prints its title once it is shown.
using System;
using System.Drawing;
using System.Windows.Forms;
using PokerCalculator;
using PokerCalculator.GraphicalRecon;

static class PokerTable
{
    [STAThread]
    static void Main(string[] args)
    {
        LoadCartas cards = new LoadCartas();
        Form table = new Form();
        table.Text = args[0];
        table.ClientSize = new Size(640, 520);
        table.StartPosition = FormStartPosition.Manual;
        table.Location = new Point(Screen.PrimaryScreen.Bounds.Width - 640, 0);
        Bitmap felt = new Bitmap(640, 520);
        using (Graphics graphics = Graphics.FromImage(felt))
        {
            graphics.Clear(Color.DarkGreen);
            for (int i = 1; i < args.Length; i++)
            {
                carta card = cards.listaCartasPokerstars.Find(c => c.id.ToString() + c.tipo.ToString() == args[i]);
                Point place = i <= 2 ? new Point(421 + (i - 1) * 44, 425) : new Point(325 + (i - 3) * 56, 223);
                graphics.DrawImage(card.Image, new Rectangle(place, card.Image.Size));
            }
        }
        table.BackgroundImage = felt;
        table.Shown += delegate
        {
            table.Refresh();
            Application.DoEvents();
            Console.WriteLine(table.Text);
        };
        Application.Run(table);
    }
}
