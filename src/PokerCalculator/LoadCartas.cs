/*
 * Loads the 52 card images from embedded resources when constructed. For rank numbers 2 to 14 and
 * suit numbers 1 to 4, it builds two resource names from a prefix, the two numbers and a suffix.
 * It decodes one resource into a colour OpenCV matrix used as the matching template and opens the
 * other as a Bitmap.
 */
using PokerCalculator.GraphicalRecon;

namespace PokerCalculator
{
    public class LoadCartas
    {
        public System.Collections.Generic.List<carta> listaCartasPokerstars;

        public int NumColunasPS = 46;
        public int NumLinhasPS = 64;

        public LoadCartas()
        {           
            loadCartasPokerstars();
        }

        public void loadCartasPokerstars()
        {
            // Rebuilt on each call, so calling this again replaces the list instead of adding to
            // it.
            listaCartasPokerstars = new System.Collections.Generic.List<carta>();
            int id, tipo;
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            // The two numbers are joined without a separator, e.g. id 10 with tipo 3 gives "103"
            // between prefix and suffix.
            for (id = 2; id < 15; id++) 
            {
                for(tipo=1;tipo<5;tipo++)
                {
                    carta carta = new carta();
                    carta.id = id;
                    carta.tipo = tipo;
                    using (System.IO.Stream stream = assembly.GetManifestResourceStream(Resources.StringTable.Text69() + id.ToString() + tipo.ToString() + Resources.StringTable.Text70()))
                    using (System.IO.MemoryStream memStream = new System.IO.MemoryStream())
                    {
                        // A missing resource yields a null stream, so this call throws and
                        // construction fails.
                        stream.CopyTo(memStream);

                        byte[] data = memStream.ToArray();

                        carta.template = new Emgu.CV.Mat();
                        Emgu.CV.CvInvoke.Imdecode(data, Emgu.CV.CvEnum.ImreadModes.Color, carta.template);
                    }
                    // The bitmap reads its stream for as long as it lives, so the stream stays open.
                    carta.Image = new System.Drawing.Bitmap(assembly.GetManifestResourceStream(Resources.StringTable.Text71() + id.ToString() + tipo.ToString() + Resources.StringTable.Text70()));
                    listaCartasPokerstars.Add(carta);
                }
            }            
        }
    }
}
