// Stand-in for the bundled encoders. It is embedded three times, as cjpeg-mod.exe, pngquant-mod.exe
// and cwebp.exe, and by the name it runs under hands its arguments on to the tools of that name
// (Debian's pngquant, libjpeg-turbo-progs and webp), ending with their exit code.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace YoToPng.Tool
{
    static class Program
    {
        static int Main(string[] args)
        {
            switch (Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location))
            {
                case "pngquant-mod":
                    return Run(Start("pngquant", args, false));
                case "cwebp":
                    return Run(Start("cwebp", args, false));
                case "cjpeg-mod":
                    // cjpeg reads no JPEG: djpeg decodes the last argument and cjpeg encodes what it
                    // writes, with the arguments before it.
                    Process djpeg = Start("djpeg", args.Skip(args.Length - 1), true);
                    Process cjpeg = Start("cjpeg", args.Take(args.Length - 1), false, true);
                    djpeg.StandardOutput.BaseStream.CopyTo(cjpeg.StandardInput.BaseStream);
                    cjpeg.StandardInput.Close();
                    int decoded = Run(djpeg);
                    int encoded = Run(cjpeg);
                    return decoded != 0 ? decoded : encoded;
                default:
                    Console.Error.WriteLine("Run this as cjpeg-mod.exe, pngquant-mod.exe or cwebp.exe.");
                    return 1;
            }
        }

        static Process Start(string tool, System.Collections.Generic.IEnumerable<string> args, bool output, bool input = false)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, string.Join(" ", args.Select(a => "\"" + a.Replace("\"", "\\\"") + "\"")));
            info.UseShellExecute = false;
            info.RedirectStandardOutput = output;
            info.RedirectStandardInput = input;
            return Process.Start(info);
        }

        static int Run(Process process)
        {
            process.WaitForExit();
            return process.ExitCode;
        }
    }
}
