/*
 * Tests the GAC jobs on a per-sandbox GAC by loading the tool's assembly and calling ODPReg's
 * internal RegUtility, GacEnumerator and Fusion members through reflection, as the tool's own gac
 * action refuses these test assemblies. Install and List set MONO_GAC_PREFIX to the sandbox
 * directory and make their fusion calls under one lock, so the variable and the GAC it names match
 * for the whole operation. The tests then run ungac and unconfig through box.Run and compare the
 * GAC contents through List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using Xunit;

namespace OraProvCfg.Tests
{
    // The GAC jobs, on a GAC of the sandbox's own (MONO_GAC_PREFIX)
    public class GacTests
    {
        /// <summary>
        /// Finds the assembly of the given name and version under
        /// standins/&lt;name&gt;/&lt;version&gt; beside the test binaries.
        /// </summary>
        internal static string StandIn(string name, string version)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standins", name, version, name + ".dll");
        }

        /// <summary>
        /// Loaded once, when GacTests is first used; reflection on it reaches the tool's internal
        /// types.
        /// </summary>
        private static readonly Assembly Tool = Assembly.LoadFrom(Sandbox.Exe);

        /// <summary>
        /// Invokes a static non-public method; RegFile and GetDisplayName are internal, which
        /// NonPublic binding covers. Assembly.GetType returns null for an unknown name, so a
        /// mistyped type name shows up as a NullReferenceException.
        /// </summary>
        private static object Call(string type, string method, params object[] args)
        {
            return Tool.GetType(type).GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, args);
        }

        // ODPReg reads MONO_GAC_PREFIX of this process, which tests of other classes may run beside
        private static readonly object GacPrefix = new object();

        // Installs through ODPReg, behind the publisher check that OraProvCfg /action:gac applies
        internal static void Install(Sandbox box, string name, params string[] versions)
        {
            lock (GacPrefix)
            {
                // Set inside the lock so no other test can switch the prefix between here and
                // RegFile.
                Environment.SetEnvironmentVariable("MONO_GAC_PREFIX", box.Dir);
                // RegFile returns the HRESULT, so 0 means installed and any other value fails the
                // assert.
                foreach (string version in versions)
                    Assert.Equal(0, Call("ODPReg.RegUtility", "RegFile", StandIn(name, version)));
            }
        }

        private static List<string> List(Sandbox box, string name)
        {
            lock (GacPrefix)
            {
                Environment.SetEnvironmentVariable("MONO_GAC_PREFIX", box.Dir);
                // GacEnumerator is internal, hence Activator with explicit binding flags; the name
                // is parsed as a display name, so a name without a version matches every version.
                IEnumerator gac = (IEnumerator)Activator.CreateInstance(Tool.GetType("ODPReg.GacEnumerator"),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { name }, null);
                // Enum.Parse yields ALL boxed as the tool's own enum type, which the reflected
                // GetDisplayName parameter requires.
                object all = Enum.Parse(Tool.GetType("ODPReg.AssemblyNameDisplayFlags"), "ALL");
                List<string> names = new List<string>();
                while (gac.MoveNext())
                    names.Add((string)Call("ODPReg.Fusion", "GetDisplayName", gac.Current, all));
                names.Sort();
                return names;
            }
        }

        [Fact]
        public void ThePublisherCheckRefusesTheStandIns()
        {
            using (Sandbox box = new Sandbox())
            {
                string standIn = StandIn("Oracle.DataAccess", "4.122.19.1");

                // Both gac and register with a providerpath check the assembly, and neither
                // installs it, as the empty list shows.
                Assert.Contains("ERROR: Invalid provider assembly specified.", box.Run("/action:gac", "/providerpath:" + standIn));
                Assert.Contains("ERROR: Invalid provider assembly specified.",
                                box.Run("/action:register", "/product:odp", "/component:perfcounter", "/providerpath:" + standIn));
                Assert.Empty(List(box, "Oracle.DataAccess"));
            }
        }

        [Fact]
        public void RegFileInstallsAndUngacRemovesOneVersion()
        {
            using (Sandbox box = new Sandbox())
            {
                Install(box, "Oracle.DataAccess", "4.121.2.0", "4.122.19.1");
                // The lower-case query still finds both entries, so the name match ignores case.
                List<string> both = List(box, "oracle.dataaccess");
                Assert.Equal(2, both.Count);
                Assert.StartsWith("Oracle.DataAccess, Version=4.121.2.0, Culture=neutral, PublicKeyToken=", both[0]);
                Assert.StartsWith("Oracle.DataAccess, Version=4.122.19.1, Culture=neutral, PublicKeyToken=", both[1]);

                // A partial display name with a version selects just that version for UnRegFile to
                // pass to UninstallAssembly.
                string removed = box.Run("/action:ungac", "/providerpath:Oracle.DataAccess, Version=4.122.19.1");
                Assert.Contains("INFO: Oracle.DataAccess, Version=4.122.19.1 is un-registered successfully from GAC.", removed);
                Assert.Equal(new[] { both[0] }, List(box, "Oracle.DataAccess"));

                // On the second removal UninstallAssembly returns S_FALSE with the
                // already-uninstalled disposition, which UnRegFile maps to the file-not-found
                // HRESULT; the tool reports an error without the usage text.
                string again = box.Run("/action:ungac", "/providerpath:Oracle.DataAccess, Version=4.122.19.1");
                Assert.StartsWith("ERROR: ", again);
                Assert.DoesNotContain("Usage:", again);

                // the path of an assembly file stands for that file's assembly
                box.Run("/action:ungac", "/providerpath:" + StandIn("Oracle.DataAccess", "4.121.2.0"));
                Assert.Empty(List(box, "Oracle.DataAccess"));
            }
        }

        [Fact]
        public void UnconfigOfAVersionFallsBackToTheHighestOtherVersionInTheGac()
        {
            using (Sandbox box = new Sandbox())
            {
                Install(box, "Oracle.DataAccess", "4.121.2.0", "4.122.19.1");
                string config = box.Write("App/Web.config", ConfigFileTests.UnmanagedConfig);
                string[] unconfig = { "/action:unconfig", "/product:odp", "/frameworkversion:v4.0.30319", "/configfile:" + config };

                box.Run(unconfig, "/productversion:4.122.19.1");

                XmlDocument doc = box.Xml("App/Web.config");
                string text = doc.OuterXml;
                Assert.DoesNotContain("Version=4.122.19.1", text);
                XmlElement factory = (XmlElement)doc.SelectSingleNode("//DbProviderFactories/add[@invariant='Oracle.DataAccess.Client']");
                Assert.Contains("Oracle.DataAccess, Version=4.121.2.0,", factory.GetAttribute("type"));
                XmlElement custom = (XmlElement)doc.SelectSingleNode("//configSections/section[@name='oracle.unmanageddataaccess.client']");
                Assert.Contains("Oracle.DataAccess, Version=4.121.2.0,", custom.GetAttribute("type"));
                Assert.NotNull(doc.SelectSingleNode("//configSections/section[@name='oracle.dataaccess.client']"));

                // a version that was never configured leaves the file as it was
                text = File.ReadAllText(config);
                box.Run(unconfig, "/productversion:4.112.3.0");
                Assert.Equal(text, File.ReadAllText(config));

                // a name alone removes every version; then nothing is left to fall back to
                box.Run("/action:ungac", "/providerpath:Oracle.DataAccess");
                Assert.Empty(List(box, "Oracle.DataAccess"));
                // With the GAC empty, unconfig of the configured version removes every
                // Oracle.DataAccess entry and leaves only the other factory.
                box.Run(unconfig, "/productversion:4.121.2.0");

                text = File.ReadAllText(config);
                Assert.DoesNotContain("Oracle.DataAccess", text);
                Assert.Contains("Other.Factory", text);
            }
        }
    }
}
