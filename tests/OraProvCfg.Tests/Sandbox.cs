/*
 * Gives each test its own temp directory and runs the built OraProvCfg.exe under mono. Environment
 * variables point mono's GAC prefix, its registry and, optionally, its config directory into that
 * directory. PathOf, Write and Xml resolve paths against the folder. Framework prepares a
 * framework install, a registry value and mono config files, and must be called before a run that
 * needs them, because RunIn sets MONO_CFG_DIR only when cfg exists. Dispose deletes the whole
 * tree, so tests hold a Sandbox in a using block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace OraProvCfg.Tests
{
    // A temp folder of its own, in which the built OraProvCfg.exe runs as a child mono process
    internal sealed class Sandbox : IDisposable
    {
        public static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OraProvCfg.exe");

        /// <summary>
        /// A fresh GUID in "N" format, 32 hex digits without dashes, keeps every instance's folder
        /// separate.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "OraProvCfg.Tests." + Guid.NewGuid().ToString("N"));

        public Sandbox()
        {
            Directory.CreateDirectory(Dir);
        }

        /// <summary>
        /// Path.Combine returns the second argument unchanged when it is rooted, so absolute paths,
        /// such as those OdeTests passes to Xml, pass through as is.
        /// </summary>
        public string PathOf(string relative)
        {
            return Path.Combine(Dir, relative);
        }

        public string Write(string relative, string text)
        {
            string path = PathOf(relative);
            // Creates any missing parent folders, and overwrites a file that already exists.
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

        // Lays a copy of stubs/framework where the registry names the .NET Framework install, and a copy of the
        // runtime's own config files where MONO_CFG_DIR points; returns the framework version's folder
        public string Framework()
        {
            // The trailing slash lets InstallRoot and the returned path be joined by plain
            // concatenation.
            string root = PathOf("framework") + "/";
            string stubs = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "framework");
            foreach (string file in Directory.GetFiles(stubs, "*", SearchOption.AllDirectories))
                Write("framework" + file.Substring(stubs.Length), File.ReadAllText(file));
            // Lands under the registry folder that RunIn passes as MONO_REGISTRY_PATH.
            Write("registry/LocalMachine/software/microsoft/.netframework/values.xml",
                  "<values><value name=\"InstallRoot\" type=\"string\">" + root + "</value></values>");

            string machineConfig = RuntimeEnvironment.SystemConfigurationFile;
            Write("cfg/mono/4.5/machine.config", File.ReadAllText(machineConfig));
            // Mono's config sits two levels above machine.config, for example
            // /etc/mono/4.5/machine.config gives /etc/mono/config.
            Write("cfg/mono/config", File.ReadAllText(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(machineConfig)), "config")));
            return root + "v4.0.30319/";
        }

        // Runs OraProvCfg with these arguments and returns what it printed
        public string Run(params string[] args)
        {
            return RunIn(Dir, Exe, args);
        }

        // Runs a job's arguments followed by more
        public string Run(string[] job, params string[] more)
        {
            return Run(job.Concat(more).ToArray());
        }

        /// <summary>
        /// Each argument is quoted separately. The working directory and the exe may differ from
        /// Dir and Exe, while the environment still points into this sandbox.
        /// </summary>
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
            if (Directory.Exists(PathOf("cfg")))
                start.EnvironmentVariables["MONO_CFG_DIR"] = PathOf("cfg");

            using (Process process = Process.Start(start))
            {
                // stderr is drained asynchronously while stdout is read, because reading both one
                // after the other can block once the child fills the stderr pipe.
                var stderr = process.StandardError.ReadToEndAsync();
                string stdout = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // The two streams are concatenated rather than interleaved.
                return stdout + stderr.Result;
            }
        }

        private static string Quote(string arg)
        {
            // Wraps the argument in double quotes and escapes any embedded double quotes with a
            // backslash.
            return "\"" + arg.Replace("\"", "\\\"") + "\"";
        }

        public void Dispose()
        {
            // The delete is recursive, removing everything the tests and the child runs wrote.
            Directory.Delete(Dir, true);
        }
    }
}
