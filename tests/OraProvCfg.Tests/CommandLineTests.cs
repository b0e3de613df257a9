/*
 * Checks argument parsing through box.Run: help on no or unknown arguments, the /log copy of the
 * console output, and the messages for missing, illegal, ill-formed or conflicting switches. Each
 * check matches a fragment of the returned text. Where a config file is involved, the test also
 * reads it back to show that a refused run did not write to it.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace OraProvCfg.Tests
{
    public class CommandLineTests
    {
        [Fact]
        public void NoArgumentsAndAnInvalidParameterPrintTheHelp()
        {
            using (Sandbox box = new Sandbox())
            {
                // With no arguments the returned text holds both the banner and the usage line.
                string help = box.Run();
                Assert.Contains("Configuration Utility for .NET Framework 4 : Release 4.", help);
                Assert.Contains("OraProvCfg  /action:<action>", help);

                // An unknown switch is named first and the usage text follows.
                string invalid = box.Run("/action:config", "/bogus:1");
                Assert.StartsWith("Invalid parameter: bogus", invalid);
                Assert.Contains("OraProvCfg  /action:<action>", invalid);
            }
        }

        [Fact]
        public void LogWritesTheLinesThatTheConsoleShows()
        {
            using (Sandbox box = new Sandbox())
            {
                // The unmanaged config gives unconfig a factory entry to remove, so an INFO line
                // is printed.
                string config = box.Write("App/Web.config", ConfigFileTests.UnmanagedConfig);
                string log = box.PathOf("Logs/Run.txt");
                // The directory is created first because Logger opens the file with a
                // StreamWriter, which does not create missing directories.
                Directory.CreateDirectory(Path.GetDirectoryName(log));

                string console = box.Run("/action:unconfig", "/product:odp", "/frameworkversion:v4.0.30319",
                                         "/configfile:" + config, "/log:" + log);

                // Both texts are split on newlines, trimmed and stripped of blank lines, so line
                // endings and spacing do not count; the log must then hold the same lines in the
                // same order.
                string[] shown = console.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                string[] logged = File.ReadAllText(log).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                Assert.Contains("INFO: Oracle.DataAccess.Dll Provider Factory entry removed!", shown);
                Assert.Equal(shown, logged);
            }
        }

        [Fact]
        public void MissingOrIllegalParametersAreRefused()
        {
            using (Sandbox box = new Sandbox())
            {
                // Each case hits a different check: no action, an action without its required
                // switch, a switch that ungac does not allow, and a framework version below 2.
                Assert.StartsWith("ERROR: Parameter <action> missing.", box.Run("/product:odp"));
                Assert.StartsWith("ERROR: Not all parameters provided.", box.Run("/action:ungac"));
                Assert.StartsWith("ERROR: Illegal parameter(s) specified", box.Run("/action:ungac", "/providerpath:Oracle.DataAccess", "/product:odp"));
                Assert.Contains("ERROR: This OraProvCfg supports .NET framework version 2 or higher",
                                box.Run("/action:config", "/product:odp", "/frameworkversion:v1.1.4322", "/productversion:4.122.19.1"));
            }
        }

        [Fact]
        public void AProviderPathMustBeAnAbsolutePathOfAnExistingFile()
        {
            using (Sandbox box = new Sandbox())
            {
                string standIn = GacTests.StandIn("Oracle.DataAccess", "4.122.19.1");
                string relative = "standin.dll";
                // The copy in the sandbox gives a relative name that does exist.
                File.Copy(standIn, box.PathOf(relative));

                // A relative path is refused outright; with /allowRelativePath:true it gets past
                // that check and is then refused by the assembly validation.
                Assert.StartsWith("ERROR: providerpath must be an absolute file path.", box.Run("/action:gac", "/providerpath:" + relative));
                Assert.StartsWith("ERROR: Invalid provider assembly specified.",
                                  box.Run("/action:gac", "/providerpath:" + relative, "/allowRelativePath:true"));
                Assert.StartsWith("ERROR: File not found: " + box.PathOf("missing.dll"), box.Run("/action:gac", "/providerpath:" + box.PathOf("missing.dll")));
            }
        }

        [Fact]
        public void CheckedValuesAreRefusedWithTheirMessage()
        {
            using (Sandbox box = new Sandbox())
            {
                string config = box.Write("App/App.config", "<configuration />");
                // A valid odpm config job; each case below adds one faulty switch to it.
                string[] job = { "/action:config", "/product:odpm", "/frameworkversion:v4.0.30319",
                                 "/productversion:4.122.19.1", "/configfile:" + config };

                Assert.Contains("ERROR: <updateonly> can have only 'true' or 'false' value.",
                                box.Run(job, "/updateonly:maybe"));
                Assert.Contains("ERROR: <allowUNCPath> can have only 'true' or 'false' value.",
                                box.Run(job, "/allowUNCPath:sometimes"));
                // /productversion in job and /providerpath conflict, and this message comes even
                // though the providerpath file does not exist.
                Assert.Contains("ERROR: Provide either <productversion> or <providerpath>.",
                                box.Run(job, "/providerpath:/nowhere/Oracle.DataAccess.dll"));
                // None of the refused runs wrote to the file.
                Assert.Equal("<configuration />", File.ReadAllText(config));
            }
        }
    }
}
