/*
 * Turns command-line flags into settings for a ResizerLib Thumb and asks it to make the resized
 * image. Main reads each "-name=value" argument into local variables, copies them into a new
 * Thumb, then calls Make. Usage help is printed when there are too few arguments or when Make
 * reports failure.
 */
using System; 
using ResizerLib; 
 
namespace ResizerCmd 
{ 
    class Program 
    { 
        int width; 
        public int Width 
        { 
            get { return width; } 
            set { width = value; } 
        } 

        int height; 
        public int Height 
        { 
            get { return height; } 
            set { height = value; } 
        } 

        int size; 
        public int Size 
        { 
            get { return size; } 
            set { size = value; } 
        } 

        int quality; 
        public int Quality 
        { 
            get { return quality; } 
            set { quality = value; } 
        } 

        bool autoSize; 
        public bool AutoSize 
        { 
            get { return autoSize; } 
            set { autoSize = value; } 
        } 

        bool uniqueName; 
        public bool UniqueName 
        { 
            get { return uniqueName; } 
            set { uniqueName = value; } 
        } 

        string inputFile; 
        public string InputFile 
        { 
            get { return inputFile; } 
            set { inputFile = value; } 
        } 

        string inputPath; 
        public string InputPath 
        { 
            get { return inputPath; } 
            set { inputPath = value; } 
        } 

        string outputFile; 
        public string OutputFile 
        { 
            get { return outputFile; } 
            set { outputFile = value; } 
        } 

        string outputPath; 
        public string OutputPath 
        { 
            get { return outputPath; } 
            set { outputPath = value; } 
        } 

        /// <summary>
        /// Draws a dash rule ten columns narrower than the console buffer above and below the
        /// banner, then prints the accepted flags and an example call.
        /// </summary>
        static void PrintHelp() 
        { 
            System.Console.WriteLine(); 
            for (int i = 0; i < System.Console.BufferWidth - 10; i++) 
            { 
                System.Console.Write("-"); 
            } 
            System.Console.WriteLine("{0}FABRIKAM IMAGE RESIZER Ver: 1.0", System.Environment.NewLine); 
            for (int i = 0; i < System.Console.BufferWidth - 10; i++) 
            { 
                System.Console.Write("-"); 
            } 
            System.Console.WriteLine("{0}Usage: ResizerCmd.exe\r\n-width=WIDTH\r\n-input=INPUT_FILE\r\n-output=OUTPUT_FILE\r\n-[height=HEIGHT]\r\n-[size=SIZE]\r\n-[quality=QUALITY]\r\n-[unique=true/false]\r\n-[ipath=INPUT_PATH]\r\n-[opath=OUTPUT_PATH]", 
                System.Environment.NewLine); 
            System.Console.WriteLine("{0}Example : ResizerCmd.exe -width=100 -input=\"c:\\pic.jpg\" -output=thumb.jpg -opath=\"d:\\\" -quality=80", 
                System.Environment.NewLine); 
        } 
        static void Main(string[] args) 
        { 

            // Fewer than two arguments prints help and exits before any Thumb is built, so a lone
            // "-width=100" does nothing else.
            if (args.Length < 2) 
            { 
                PrintHelp(); 
                return; 
            } 
            bool uniqueName = false; 
            // Width and height start at -1 when their flags are absent, while size and quality
            // fall back to 100 and 80.
            int width = -1, height = -1, size = 100, quality = 80; 
            string inputFile = String.Empty, outputFile = String.Empty, inputPath = String.Empty, outputPath = String.Empty; 
            foreach (string arg in args) 
            { 
                // When the argument has no '=', IndexOf returns -1 and the substring starts at 0,
                // so val is the whole argument; "-width" gives "-width", which then fails to
                // parse.
                string val = arg.Substring(arg.IndexOf("=") + 1); 
                // Flags match by case-insensitive prefix under the current culture, and only the
                // first matching branch runs. Unrecognised arguments are ignored, and a repeated
                // flag keeps its last value. A failed TryParse stores 0 or false, so
                // "-quality=high" sets quality to 0 rather than keeping 80.
                if (arg.StartsWith("-width", true, null)) 
                    int.TryParse(val, out width); 
                else if (arg.StartsWith("-height", true, null)) 
                    int.TryParse(val, out height); 
                else if (arg.StartsWith("-size", true, null)) 
                    int.TryParse(val, out size); 
                else if (arg.StartsWith("-quality", true, null)) 
                    int.TryParse(val, out quality); 
                else if (arg.StartsWith("-unique", true, null)) 
                    bool.TryParse(val, out uniqueName); 
                else if (arg.StartsWith("-input", true, null)) 
                    inputFile = val; 
                else if (arg.StartsWith("-output", true, null)) 
                    outputFile = val; 
                else if (arg.StartsWith("-ipath", true, null)) 
                    inputPath = val; 
                else if (arg.StartsWith("-opath", true, null)) 
                    outputPath = val; 
            } 
            // The Thumb receives exactly the parsed locals, with the defaults above for any flag
            // that was not given.
            Thumb thumb = new Thumb 
                { 
                    Height = height, 
                    InputFile = inputFile, 
                    InputPath = inputPath, 
                    OutputFile = outputFile, 
                    OutputPath = outputPath, 
                    Quality = quality, 
                    Size = size, 
                    UniqueName = uniqueName, 
                    Width = width 
                }; 
            // Make's boolean is the only failure signal; a false result just prints the usage text
            // again.
            if (!thumb.Make()) 
                PrintHelp(); 
        } 
    } 
}
