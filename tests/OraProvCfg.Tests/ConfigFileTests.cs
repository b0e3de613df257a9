using System.IO;
using System.Xml;
using Xunit;

namespace OraProvCfg.Tests
{
    // odp and odpm entries in an app/web.config given with /configfile
    public class ConfigFileTests
    {
        /// <summary>
        /// The 'other' section and factory are controls: every unconfig test that uses this text
        /// expects them to survive.
        /// </summary>
        internal const string UnmanagedConfig =
@"<configuration>
  <configSections>
    <section name=""oracle.dataaccess.client"" type=""System.Data.Common.DbProviderConfigurationHandler, System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089"" />
    <section name=""oracle.unmanageddataaccess.client"" type=""OracleInternal.Common.CustomSectionHandler, Oracle.DataAccess, Version=4.122.19.1, Culture=neutral, PublicKeyToken=89b483f429c47342"" />
    <section name=""other"" type=""Other.Handler, Other"" />
  </configSections>
  <system.data>
    <DbProviderFactories>
      <add name=""ODP.NET, Unmanaged Driver"" invariant=""Oracle.DataAccess.Client"" description=""Oracle Data Provider for .NET, Unmanaged Driver"" type=""Oracle.DataAccess.Client.OracleClientFactory, Oracle.DataAccess, Version=4.122.19.1, Culture=neutral, PublicKeyToken=89b483f429c47342"" />
      <add name=""Other"" invariant=""Other.Client"" description=""Other"" type=""Other.Factory, Other"" />
    </DbProviderFactories>
  </system.data>
</configuration>";

        /// <summary>
        /// Returns a new array on each call, and box.Run takes it with the extra switches passed
        /// separately.
        /// </summary>
        private static string[] Odpm(string config)
        {
            return new[] { "/action:config", "/product:odpm", "/frameworkversion:v4.0.30319",
                           "/productversion:4.122.19.1", "/configfile:" + config };
        }

        [Fact]
        public void OdpmConfigWritesTheSectionTheFactoryAndTheSettingsAndUnsetRemovesOne()
        {
            using (Sandbox box = new Sandbox())
            {
                string config = box.Write("MyApp/App.config", "<configuration>\r\n</configuration>");

                // /set takes section\name:value; the value may itself hold colons and backslashes,
                // as the TNS_ADMIN path shows, and is stored whole.
                box.Run(Odpm(config), @"/set:distributedTransaction\omtsreco_port:2040",
                                        @"/set:settings\TNS_ADMIN:C:\oracle\network\admin");

                XmlDocument doc = box.Xml("MyApp/App.config");
                XmlElement section = (XmlElement)doc.SelectSingleNode("/configuration/configSections/section[@name='oracle.manageddataaccess.client']");
                Assert.Contains("ODPMSectionHandler, Oracle.ManagedDataAccess, Version=4.122.19.1", section.GetAttribute("type"));
                XmlElement factory = (XmlElement)doc.SelectSingleNode("/configuration/system.data/DbProviderFactories/add[@invariant='Oracle.ManagedDataAccess.Client']");
                Assert.Contains("Oracle.ManagedDataAccess.Client.OracleClientFactory, Oracle.ManagedDataAccess, Version=4.122.19.1", factory.GetAttribute("type"));
                // Settings go under a version element keyed by the product version, with one child
                // element per section named in /set.
                string version = "/configuration/oracle.manageddataaccess.client/version[@number='4.122.19.1']/";
                Assert.NotNull(doc.SelectSingleNode(version + "distributedTransaction/setting[@name='omtsreco_port' and @value='2040']"));
                Assert.NotNull(doc.SelectSingleNode(version + @"settings/setting[@name='TNS_ADMIN' and @value='C:\oracle\network\admin']"));

                // /unset takes section\name with no value and removes only that setting; TNS_ADMIN
                // in the other section stays.
                box.Run(Odpm(config), @"/unset:distributedTransaction\omtsreco_port");

                doc = box.Xml("MyApp/App.config");
                Assert.Null(doc.SelectSingleNode(version + "distributedTransaction/setting"));
                Assert.NotNull(doc.SelectSingleNode(version + "settings/setting[@name='TNS_ADMIN']"));
            }
        }

        [Fact]
        public void UpdateOnlyAloneChangesExistingSettingsAndAddsNone()
        {
            using (Sandbox box = new Sandbox())
            {
                string config = box.Write("App/App.config", "<configuration />");
                // The first run creates FetchSize, so the update-only run has an existing setting
                // to change.
                box.Run(Odpm(config), @"/set:settings\FetchSize:100");

                // /updateonly with no value is taken as on: FetchSize is changed, and
                // StatementCacheSize, not yet present, is skipped without an error.
                string output = box.Run(Odpm(config), "/updateonly", @"/set:settings\FetchSize:200", @"/set:settings\StatementCacheSize:10");

                XmlDocument doc = box.Xml("App/App.config");
                Assert.DoesNotContain("ERROR", output);
                Assert.NotNull(doc.SelectSingleNode("//settings/setting[@name='FetchSize' and @value='200']"));
                Assert.Null(doc.SelectSingleNode("//settings/setting[@name='StatementCacheSize']"));
            }
        }

        [Fact]
        public void OdpUnconfigRemovesTheOracleDataAccessEntriesAndKeepsTheOthers()
        {
            using (Sandbox box = new Sandbox())
            {
                string config = box.Write("Web/web.config", UnmanagedConfig);

                // Without /productversion, unconfig removes the Oracle.DataAccess entries of
                // whatever version they carry.
                box.Run("/action:unconfig", "/product:odp", "/frameworkversion:v4.0.30319", "/configfile:" + config);

                // Checked as raw text, so a leftover in any element or attribute fails the test.
                string text = File.ReadAllText(config);
                Assert.DoesNotContain("oracle.dataaccess.client", text);
                Assert.DoesNotContain("oracle.unmanageddataaccess.client", text);
                Assert.DoesNotContain("Oracle.DataAccess.Client", text);
                Assert.Contains("Other.Handler", text);
                Assert.Contains("Other.Factory", text);
            }
        }
    }
}
