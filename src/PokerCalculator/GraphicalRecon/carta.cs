/*
 * Holds one card's rank and suit numbers from the loader, along with its bitmap, bitmap data and
 * OpenCV template matrix.
 */
using Emgu.CV;
using System.Drawing;

namespace PokerCalculator.GraphicalRecon
{
    public class carta
    {
        public int id;
        public int tipo;
        public Bitmap Image;
        public System.Drawing.Imaging.BitmapData ImageData;
        public Mat template;
    }
}
