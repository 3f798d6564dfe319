/*
 * Loads one image, works out the target dimensions, redraws it into a new bitmap with high-quality
 * scaling, and saves it as JPEG at a chosen quality. Callers set the properties, then call Make.
 * Make reports each failure by printing a message and returning false instead of throwing. Make
 * may rewrite Quality.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace rszr
{
    public class Thumb
    {
        const int CONST_IMG_QUALITY = 80;

        /// <summary>
        /// Size stays 0 here, so with no Width, Height or Size, Make builds a 0 by 0 bitmap, which
        /// fails.
        /// </summary>
        public Thumb()
        {
            Width = -1;
            Height = -1;
            Quality = CONST_IMG_QUALITY;
            AutoSize = false;
        }

        public int Width { get; set; }
        public int Height { get; set; }
        public int Size { get; set; }
        public int Quality { get; set; }
        public bool AutoSize { get; set; }
        public bool UniqueName { get; set; }

        public string InputFile { get; set; }
        public string InputPath { get; set; }
        public string OutputFile { get; set; }
        public string OutputPath { get; set; }

        public bool Make()
        {
            try
            {
                string targetFile;
                // Paths are joined only when the directory is non-empty. Otherwise the file name
                // is used as given.
                string inputFile = string.IsNullOrEmpty(InputPath) ? InputFile : Path.Combine(InputPath, InputFile);
                if (UniqueName)
                {
                    // A unique name is a new GUID plus ".jpg" inside OutputPath. Without
                    // OutputPath the flag has no effect and OutputFile is used.
                    targetFile = string.IsNullOrEmpty(OutputPath) ? OutputFile : Path.Combine(OutputPath, Guid.NewGuid() + ".jpg");
                }
                else
                {
                    targetFile = string.IsNullOrEmpty(OutputPath) ? OutputFile : Path.Combine(OutputPath, OutputFile);
                }

                Console.WriteLine("input file : {0}", inputFile);
                Console.WriteLine("output file : {0}", targetFile);

                if (!File.Exists(inputFile))
                {
                    Console.WriteLine("Input file does not exist");
                    return false;
                }

                Image image = Image.FromFile(inputFile);

                // With neither dimension given, a square of Size by Size is made and aspect ratio
                // is ignored. The sizes go to locals, so the properties keep what the caller set.
                int width = Width, height = Height;
                if (Width == -1 && Height == -1)
                {
                    width = Size;
                    height = Size;
                }
                else if (Width != -1)
                {
                    // The aspect ratio is kept with integer division: Width 100 on a 400 by 300
                    // image gives 100*300/400 = 75. A Height that was also set is ignored here.
                    height = ((Width * image.Height) / image.Width);
                }
                else
                {
                    width = ((Height * image.Width) / image.Height);
                }

                // The new Bitmap throws for a zero or negative dimension, which the catch below
                // turns into a false result. The loaded image is disposed either way.
                using (image)
                using (var output = new Bitmap(width, height))
                {
                    using(Graphics graphics = Graphics.FromImage(output))
                    {
                        graphics.CompositingQuality = CompositingQuality.HighQuality;
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.DrawImage(image, 0, 0, output.Width, output.Height);
                    }

                    if (this.Quality < 0 || this.Quality > 100)
                    {
                        // An out-of-range quality falls back to 80, and the fallback is stored in
                        // the Quality property.
                        this.Quality = CONST_IMG_QUALITY;
                    }

                    var qualityParam = new EncoderParameter(Encoder.Quality, Quality);
                    ImageCodecInfo imageCodec = null;

                    // The first installed encoder whose MIME type is image/jpeg is used, so the
                    // file is JPEG whatever the target's extension.
                    foreach (ImageCodecInfo imageCodecInfo in ImageCodecInfo.GetImageEncoders())
                    {
                        if (imageCodecInfo.MimeType.Equals("image/jpeg"))
                        {
                            imageCodec = imageCodecInfo;
                            break;
                        }
                    }

                    // Disposing parameters also frees qualityParam, which it holds.
                    using (EncoderParameters parameters = new EncoderParameters(1))
                    {
                        parameters.Param[0] = qualityParam;                        

                        output.Save(targetFile, imageCodec, parameters);                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from loading, sizing or saving is reduced to its message, and Make
                // returns false.
                Console.WriteLine("{0}{1}{0}", Environment.NewLine, ex.Message);
                return false;
            }

            return true;
        }
    }
}
