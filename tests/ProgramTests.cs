/*
 * Runs each resizer executable under mono in a fresh temporary folder and checks its console
 * output and the images it writes. The constructor creates the folder and a blank 160x120 PNG, and
 * Dispose deletes the folder, so each test gets its own files. Run builds the command line, waits
 * for the process to exit and returns its standard output; SizeOf reads back the size of an image
 * it wrote. Every theory runs once for each executable name in Exes.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts each program as users do, "mono EXE ARGS", in a new folder that holds a 160x120 pic.png.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        public static TheoryData<string> Exes => new TheoryData<string> { "rszr.exe", "ResizerCmd.exe" };

        /// <summary>
        /// The field initializer runs before the constructor body, so the folder exists before
        /// pic.png is saved into it, and the Guid name keeps test instances apart.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

        public ProgramTests()
        {
            using (var pic = new Bitmap(160, 120))
            {
                pic.Save(Path.Combine(dir, "pic.png"));
            }
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Run(string exe, params string[] args)
        {
            // Only the executable path is quoted. The arguments are joined with single spaces, and
            // none used here contain spaces.
            var start = new ProcessStartInfo("mono", string.Format("\"{0}\" {1}", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe), string.Join(" ", args)))
            {
                WorkingDirectory = dir,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit so the child cannot block
                // on a full pipe. Standard error is not redirected, so the tests see only stdout.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        Size SizeOf(string file)
        {
            // Image.FromFile keeps the file open until the image is disposed, and the folder
            // cannot be deleted while it is open.
            using (var image = Image.FromFile(Path.Combine(dir, file)))
            {
                return image.Size;
            }
        }

        [Theory, MemberData(nameof(Exes))]
        public void FewerThanTwoArgumentsPrintUsage(string exe)
        {
            // One argument is fewer than two, so the usage text is expected, and both executables
            // print the same program name.
            Assert.Contains("Usage: ResizerCmd.exe", Run(exe, "-input=pic.png"));
        }

        [Theory, MemberData(nameof(Exes))]
        public void WritesThumbnailOfTheSizeAskedFor(string exe)
        {
            Assert.DoesNotContain("Usage:", Run(exe, "-width=80", "-input=pic.png", "-output=w.jpg"));
            // The aspect ratio is kept: a width of 80 gives 120*80/160 = 60.
            Assert.Equal(new Size(80, 60), SizeOf("w.jpg"));

            Run(exe, "-height=30", "-input=pic.png", "-output=h.jpg");
            // A height of 30 gives 160*30/120 = 40.
            Assert.Equal(new Size(40, 30), SizeOf("h.jpg"));

            Run(exe, "-size=50", "-input=pic.png", "-output=s.jpg");
            // The size option gives a square, 50x50.
            Assert.Equal(new Size(50, 50), SizeOf("s.jpg"));
        }

        [Theory, MemberData(nameof(Exes))]
        public void MissingInputPrintsErrorAndUsage(string exe)
        {
            string output = Run(exe, "-width=80", "-input=none.png", "-output=t.jpg");
            Assert.Contains("Input file does not exist", output);
            Assert.Contains("Usage:", output);
            Assert.False(File.Exists(Path.Combine(dir, "t.jpg")));
        }

        [Theory, MemberData(nameof(Exes))]
        public void QualityAndWidthRules(string exe)
        {
            foreach (string quality in new[] { "80", "101", "-1", "10" })
            {
                Run(exe, "-width=80", "-input=pic.png", "-quality=" + quality, "-output=q" + quality + ".jpg");
            }
            // The file written at quality 80 is the baseline. Out-of-range values 101 and -1 must
            // give byte-identical output, and quality 10 must differ.
            byte[] defaultQuality = File.ReadAllBytes(Path.Combine(dir, "q80.jpg"));
            Assert.Equal(defaultQuality, File.ReadAllBytes(Path.Combine(dir, "q101.jpg")));
            Assert.Equal(defaultQuality, File.ReadAllBytes(Path.Combine(dir, "q-1.jpg")));
            Assert.NotEqual(defaultQuality, File.ReadAllBytes(Path.Combine(dir, "q10.jpg")));

            Assert.Contains("Usage:", Run(exe, "-width=abc", "-input=pic.png", "-output=bad.jpg"));
            Assert.False(File.Exists(Path.Combine(dir, "bad.jpg")));
        }

        [Theory, MemberData(nameof(Exes))]
        public void PathsJoinFolderAndFile(string exe)
        {
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            Directory.CreateDirectory(Path.Combine(dir, "out"));
            // After the move the input exists only under in, so success requires ipath to be
            // joined with input.
            File.Move(Path.Combine(dir, "pic.png"), Path.Combine(dir, "in", "pic.png"));

            Run(exe, "-width=40", "-ipath=in", "-input=pic.png", "-opath=out", "-output=t.jpg");
            Assert.Equal(new Size(40, 30), SizeOf(Path.Combine("out", "t.jpg")));

            Run(exe, "-width=40", "-ipath=in", "-input=pic.png", "-opath=out", "-output=u.jpg", "-unique=true");
            Run(exe, "-width=40", "-ipath=in", "-input=pic.png", "-opath=out", "-output=u.jpg", "-unique=true");
            // Leaving out t.jpg, the two unique runs must leave two distinct files in out. Each
            // must be named by a Guid with .jpg rather than u.jpg.
            string[] unique = Directory.GetFiles(Path.Combine(dir, "out")).Select(Path.GetFileName).Where(name => name != "t.jpg").ToArray();
            Assert.Equal(2, unique.Length);
            Assert.All(unique, name => Assert.True(name.EndsWith(".jpg") && Guid.TryParse(Path.GetFileNameWithoutExtension(name), out _)));
            Assert.False(File.Exists(Path.Combine(dir, "u.jpg")));
        }
    }
}
