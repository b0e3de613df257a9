/*
 * Checks that OraProvCfg, when started with /product:ode from an unrelated working directory,
 * writes binding redirects for Oracle.DataAccess and Oracle.Database.Extensions into
 * extproc.exe.config. It also checks that unconfig removes those redirects, or reports when the
 * file is absent. Each test builds an Oracle home layout inside a Sandbox through OracleHome. It
 * then runs the copied exe with Sandbox.RunIn and inspects the XML or the printed output that
 * results.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace OraProvCfg.Tests
{
    // ODE's binding redirects in <Oracle home>/bin/extproc.exe.config, OraProvCfg.exe being in <Oracle home>/odp.net/bin/4
    public class OdeTests
    {
        private static string OracleHome(Sandbox box)
        {
            string exe = box.PathOf("home/odp.net/bin/4/OraProvCfg.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(exe));
            // The exe is copied into the home rather than run from the build output, so the tool
            // finds the home relative to its own location.
            File.Copy(Sandbox.Exe, exe);
            foreach (string[] assembly in new[] { new[] { "ODP.NET", "Oracle.DataAccess" }, new[] { "ODE.NET", "Oracle.Database.Extensions" } })
            {
                string target = box.PathOf("home/" + assembly[0] + "/bin/4/" + assembly[1] + ".dll");
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(GacTests.StandIn(assembly[1], "4.122.19.1"), target);
            }
            // home/bin starts empty so that config has to create extproc.exe.config there, and so
            // that unconfig finds no such file.
            Directory.CreateDirectory(box.PathOf("home/bin"));
            // elsewhere serves as the working directory and stays empty, which lets the test check
            // that nothing was written into it.
            Directory.CreateDirectory(box.PathOf("elsewhere"));
            return exe;
        }

        [Fact]
        public void ConfigWritesTheRedirectsAndUnconfigRemovesThem()
        {
            using (Sandbox box = new Sandbox())
            {
                string exe = OracleHome(box);
                string extproc = box.PathOf("home/bin/extproc.exe.config");

                // a second run replaces the entries of the first
                box.RunIn(box.PathOf("elsewhere"), exe, "/action:config", "/product:ode");
                box.RunIn(box.PathOf("elsewhere"), exe, "/action:config", "/product:ode");

                XmlDocument doc = box.Xml(extproc);
                XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
                ns.AddNamespace("asm", "urn:schemas-microsoft-com:asm.v1");
                foreach (string[] assembly in new[] { new[] { "ODP.NET", "Oracle.DataAccess" }, new[] { "ODE.NET", "Oracle.Database.Extensions" } })
                {
                    XmlNodeList entries = doc.SelectNodes("/configuration/runtime/asm:assemblyBinding/asm:dependentAssembly[asm:assemblyIdentity/@name='" + assembly[1] + "']", ns);
                    // The count is exact, so duplicates left over from the first run fail it. Only
                    // the third entry's identity, codeBase and redirect are checked.
                    Assert.Equal(3, entries.Count);
                    XmlElement identity = (XmlElement)entries[2].SelectSingleNode("asm:assemblyIdentity", ns);
                    // The token must be exactly 16 uppercase hex digits.
                    Assert.Matches("^[0-9A-F]{16}$", identity.GetAttribute("publicKeyToken"));
                    Assert.Equal(box.PathOf("home/" + assembly[0] + "/bin/4/" + assembly[1] + ".dll"),
                                 ((XmlElement)entries[2].SelectSingleNode("asm:codeBase", ns)).GetAttribute("href"));
                    XmlElement redirect = (XmlElement)entries[2].SelectSingleNode("asm:bindingRedirect", ns);
                    Assert.Equal("4.122.0.0-4.122.19.1", redirect.GetAttribute("oldVersion"));
                    Assert.Equal("4.122.19.1", redirect.GetAttribute("newVersion"));
                }
                Assert.Empty(Directory.GetFileSystemEntries(box.PathOf("elsewhere")));

                box.RunIn(box.PathOf("elsewhere"), exe, "/action:unconfig", "/product:ode");

                // local-name() ignores the asm namespace, so a dependentAssembly left anywhere
                // fails. The file itself must still exist, because Xml loads it.
                Assert.Null(box.Xml(extproc).SelectSingleNode("//*[local-name() = 'dependentAssembly']"));
            }
        }

        [Fact]
        public void UnconfigWithoutExtprocConfigSaysSo()
        {
            using (Sandbox box = new Sandbox())
            {
                string exe = OracleHome(box);

                // RunIn returns stdout followed by stderr, so the message may come from either
                // stream.
                Assert.Contains("ERROR: File extproc.exe.config doesn't exist!",
                                box.RunIn(box.PathOf("elsewhere"), exe, "/action:unconfig", "/product:ode"));
            }
        }
    }
}
