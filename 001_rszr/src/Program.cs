/*
 * Reads command-line switches into local settings, copies them into a Thumb and calls its Make to
 * write one resized JPEG. Main is the only path through the code. Too few arguments, or a false
 * result from Make, both end in the usage text from PrintHelp.
 */
using System;

namespace rszr
{
    class Program
    {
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

        static void PrintHelp()
        {
            Console.WriteLine();
            // The rule lines span the console buffer width less ten columns, so a buffer ten
            // columns wide or narrower gets no dashes.
            for (int i = 0; i < (Console.BufferWidth - 10); i++)
            {
                Console.Write("-");
            }

            Console.WriteLine("{0}EXAMPLE CORP IMAGE RESIZER Ver: 1.0", Environment.NewLine);

            for (int i = 0; i < (Console.BufferWidth - 10); i++)
            {
                Console.Write("-");
            }

            Console.WriteLine("{0}Usage: ResizerCmd.exe\r\n-width=WIDTH\r\n" +
                              "-input=INPUT_FILE\r\n-output=OUTPUT_FILE\r\n" +
                              "-[height=HEIGHT]\r\n-[size=SIZE]\r\n" +
                              "-[quality=QUALITY]\r\n-[unique=true/false]\r\n" +
                              "-[ipath=INPUT_PATH]\r\n-[opath=OUTPUT_PATH]", Environment.NewLine);
            Console.WriteLine("{0}Example : ResizerCmd.exe -width=100 -input=\"c:\\pic.jpg\"" +
                              " -output=thumb.jpg -opath=\"d:\\\" -quality=80", Environment.NewLine);
        }

        static void Main(string[] args)
        {
            // With fewer than two arguments nothing is attempted, so a lone -input never reaches
            // Make.
            if(args.Length < 2)
            {
                PrintHelp();
                return;
            }

            bool unique = false;
            // A width or height of -1 means the dimension was not given, and Thumb.Make checks for
            // exactly -1. Size 100 matters only when both stay -1.
            int width = -1;
            int height = -1;
            int size = 100;
            int quality = 80;

            string inFile = string.Empty;
            string outFile = string.Empty;
            string inPath = string.Empty;
            string outPath = string.Empty;
            string value;

            foreach(string arg in args)
            {
                // The value is everything after the first '='. Without an '=', IndexOf gives -1,
                // so the value is the whole argument: a bare "-width" fails to parse.
                value = arg.Substring(arg.IndexOf("=") + 1);

                // Switches match by case-insensitive prefix, so "-WIDTH=5" and "-widthx=5" both
                // set width. Unmatched arguments are ignored, and a repeated switch keeps its last
                // value.
                if (arg.StartsWith("-width", true, null))
                {
                    // A failed TryParse sets width to 0, not -1. So "-width=abc" gives a zero
                    // width, the Bitmap in Make throws, and the help is printed.
                    int.TryParse(value, out width);
                }
                else if (arg.StartsWith("-height", true, null))
                {
                    int.TryParse(value, out height);
                }
                else if (arg.StartsWith("-size", true, null))
                {
                    int.TryParse(value, out size);
                }
                else if (arg.StartsWith("-quality", true, null))
                {
                    int.TryParse(value, out quality);
                }
                else if (arg.StartsWith("-unique", true, null))
                {
                    bool.TryParse(value, out unique);
                }
                else if (arg.StartsWith("-input", true, null))
                {
                    inFile = value;
                }
                else if (arg.StartsWith("-output", true, null))
                {
                    outFile = value;
                }
                else if (arg.StartsWith("-ipath", true, null))
                {
                    inPath = value;
                }
                else if (arg.StartsWith("-opath", true, null))
                {
                    outPath = value;
                }
            }

            Thumb thumb = new Thumb
            {
                Height = height,
                InputFile = inFile,
                InputPath = inPath,
                OutputFile = outFile,
                OutputPath = outPath,
                Quality = quality,
                Size = size,
                UniqueName = unique,
                Width = width
            };

            // Make also returns false for a missing input file, so the usage text follows Make's
            // own message.
            if (thumb.Make() == false) {
                PrintHelp();
            }
        }
    }
}
