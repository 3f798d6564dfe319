/*
 * Makes a JPEG thumbnail from one image file. Set the properties first, then call Make(). It
 * builds the input and output paths, works out the target size, redraws the image onto a new
 * bitmap with high-quality settings, and saves it with a JPEG quality setting. Failures are
 * written to the console and reported as false instead of being thrown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace ResizerLib
{
    public class Thumb
    {
        #region Constructor

        /// <summary>
        /// A value of -1 means Width or Height is unset. If both stay unset, Make() uses Size for a
        /// square output. If Size is also left at 0, creating the bitmap throws and Make() returns
        /// false.
        /// </summary>
        public Thumb()
        {
            Width = -1;
            Height = -1;
            Quality = CONST_IMG_QUALITY;
            AutoSize = false;
        }

        #endregion

        #region Properties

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

        #endregion

        #region Interface Methods

        public bool Make()
        {
            try
            {
                // With no InputPath, InputFile is used as the whole path.
                var input_file = string.IsNullOrEmpty(InputPath) ? InputFile : Path.Combine(InputPath, InputFile);
                // With UniqueName and an OutputPath, OutputFile is ignored and the file gets a
                // fresh GUID name ending in .jpg. With no OutputPath, OutputFile is the whole path
                // in both cases.
                var output_file = UniqueName
                                ? (string.IsNullOrEmpty(OutputPath) ? OutputFile : Path.Combine(OutputPath, Guid.NewGuid() + ".jpg"))
                                : (string.IsNullOrEmpty(OutputPath) ? OutputFile : Path.Combine(OutputPath, OutputFile));

                Console.WriteLine("input file : {0}", input_file);
                Console.WriteLine("output file : {0}", output_file);

                if (!File.Exists(input_file))
                {
                    Console.WriteLine("Input file does not exist");
                    return false;
                }

                using (var inputImg = Image.FromFile(input_file))
                {
                    // The sizes are worked out in locals, so Width and Height keep what the
                    // caller set and a second Make() on the same instance starts from them again.
                    int width = Width, height = Height;
                    if (Width == -1 && Height == -1)
                    {
                        width = Size;
                        height = Size;
                    }
                    else
                    {
                        // When both sizes are set, Width wins and the height is derived from the
                        // aspect ratio. Multiplying before dividing keeps integer truncation to
                        // one step. For example, Width 200 on a 1600x1200 image gives
                        // 200*1200/1600 = 150.
                        if (Width != -1)
                            height = Width * inputImg.Height / inputImg.Width;
                        else
                            width = Height * inputImg.Width / inputImg.Height;
                    }

                    using (var bitMap = new Bitmap(width, height))
                    {
                        using (var graphic = Graphics.FromImage(bitMap))
                        {
                            graphic.CompositingQuality = CompositingQuality.HighQuality;
                            graphic.InterpolationMode = InterpolationMode.HighQualityBicubic;
                            graphic.SmoothingMode = SmoothingMode.HighQuality;

                            graphic.DrawImage(inputImg, 0, 0, bitMap.Width, bitMap.Height);
                        }

                        // An out-of-range Quality is overwritten on the property itself, so the
                        // caller will see 80 afterwards.
                        if (Quality < 0 || Quality > 100)
                            Quality = CONST_IMG_QUALITY;

                        var qualityParam = new EncoderParameter(Encoder.Quality, Quality);

                        // Picks the encoder by its JPEG MIME type, so the output is JPEG whatever
                        // the file extension says.
                        var codecInfo = ImageCodecInfo.GetImageEncoders().Where(i => i.MimeType.Equals("image/jpeg")).FirstOrDefault();

                        // Disposing parameters also frees qualityParam, which it holds.
                        using (var parameters = new EncoderParameters(1))
                        {
                            parameters.Param[0] = qualityParam;

                            bitMap.Save(output_file, codecInfo, parameters);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception is printed with blank lines around it, and the call then reports
                // failure.
                Console.WriteLine("{0}{1}{0}", Environment.NewLine, e);
                return false;
            }
            return true;
        }

        #endregion

        #region Constants

        /// <summary>
        /// Default JPEG quality, on the encoder's 0–100 scale.
        /// </summary>
        private const int CONST_IMG_QUALITY = 80;

        #endregion
    }
}
