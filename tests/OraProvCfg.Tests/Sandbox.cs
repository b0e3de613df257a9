using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace OraProvCfg.Tests
{
    // A temp folder of its own, in which the built OraProvCfg.exe runs as a child mono process
    internal sealed class Sandbox : IDisposable
    {
        public static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OraProvCfg.exe");

        public readonly string Dir = Path.Combine(Path.GetTempPath(), "OraProvCfg.Tests." + Guid.NewGuid().ToString("N"));

        public Sandbox()
        {
            Directory.CreateDirectory(Dir);
        }

        public string PathOf(string relative)
        {
            return Path.Combine(Dir, relative);
        }

        public string Write(string relative, string text)
        {
            string path = PathOf(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public XmlDocument Xml(string relative)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(PathOf(relative));
            return doc;
        }

        // Runs OraProvCfg with these arguments and returns what it printed
        public string Run(params string[] args)
        {
            return RunIn(Dir, Exe, args);
        }

        public string RunIn(string workingDir, string exe, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono");
            start.Arguments = Quote(exe);
            foreach (string arg in args)
                start.Arguments += " " + Quote(arg);
            start.WorkingDirectory = workingDir;
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.RedirectStandardError = true;
            start.EnvironmentVariables["MONO_GAC_PREFIX"] = Dir;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = PathOf("registry");

            using (Process process = Process.Start(start))
            {
                var stderr = process.StandardError.ReadToEndAsync();
                string stdout = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return stdout + stderr.Result;
            }
        }

        private static string Quote(string arg)
        {
            return "\"" + arg.Replace("\"", "\\\"") + "\"";
        }

        public void Dispose()
        {
            Directory.Delete(Dir, true);
        }
    }
}
