// Stand-in for the SWF-to-image COM renderer, which is not rebuilt here: Execute only checks
// that the input SWF file is there, and SaveToFile writes a blank page of the set size and type.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SWFToImage
{
    public class SWFToImageObject
    {
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public TImageOutputType ImageOutputType { get; set; }
        public string InputSWFFileName { get; set; }

        public void Execute()
        {
            if (!File.Exists(InputSWFFileName))
                throw new FileNotFoundException("SWF file not found", InputSWFFileName);
        }

        public void SaveToFile(string fileName)
        {
            ImageFormat[] formats = { ImageFormat.Bmp, ImageFormat.Jpeg, ImageFormat.Gif, ImageFormat.Png };
            using (Bitmap page = new Bitmap(ImageWidth, ImageHeight))
            {
                using (Graphics g = Graphics.FromImage(page))
                    g.Clear(Color.White);
                page.Save(fileName, formats[(int)ImageOutputType]);
            }
        }
    }
}
