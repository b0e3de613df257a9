/*
 * Runs the odp product against machine.config and the web trust files under the framework
 * directory that box.Framework() sets up, then inspects them by XPath or raw text. Three XPaths
 * pick the factory entry and the two configSections entries, and TypeOf reads their type
 * attribute, giving null when the element is absent. Some tests first overwrite machine.config
 * with hand-written XML to set up existing, older or pre-4 entries before the run.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace OraProvCfg.Tests
{
    // The .NET Framework install's files, from a copy of stubs/framework that the sandbox's registry names
    public class MachineConfigTests
    {
        private const string Factory = "//DbProviderFactories/add[@invariant='Oracle.DataAccess.Client']";
        private const string Section = "//configSections/section[@name='oracle.dataaccess.client']";
        private const string Custom = "//configSections/section[@name='oracle.unmanageddataaccess.client']";

        /// <summary>
        /// Fixed odp switches with framework v4.0.30319; version, component and flags come in more.
        /// </summary>
        private static string Odp(Sandbox box, string action, params string[] more)
        {
            return box.Run(new[] { "/action:" + action, "/product:odp", "/frameworkversion:v4.0.30319" }, more);
        }

        private static string TypeOf(XmlDocument doc, string xpath)
        {
            XmlElement element = (XmlElement)doc.SelectSingleNode(xpath);
            return element == null ? null : element.GetAttribute("type");
        }

        [Fact]
        public void OdpConfigWritesMachineConfigAndUnconfigRemovesIt()
        {
            using (Sandbox box = new Sandbox())
            {
                string machineConfig = box.Framework() + "CONFIG/machine.config";

                // Without /configfile, config writes machine.config: the dataaccess section with
                // the System.Data handler, and the custom section and factory with the product
                // version.
                Odp(box, "config", "/productversion:4.122.19.1");

                XmlDocument doc = box.Xml(machineConfig);
                Assert.Contains("System.Data.Common.DbProviderConfigurationHandler, System.Data, Version=4.0.0.0", TypeOf(doc, Section));
                Assert.Contains("CustomSectionHandler, Oracle.DataAccess, Version=4.122.19.1", TypeOf(doc, Custom));
                Assert.Contains("OracleClientFactory, Oracle.DataAccess, Version=4.122.19.1", TypeOf(doc, Factory));

                // unconfig with no version removes every Oracle entry; checked as raw text, so no
                // element or attribute mentioning Oracle may remain.
                Odp(box, "unconfig");

                Assert.DoesNotContain("Oracle", File.ReadAllText(machineConfig));
            }
        }

        [Fact]
        public void ALowerVersionNeedsForceAndAComponentTouchesOnlyItsPart()
        {
            using (Sandbox box = new Sandbox())
            {
                string machineConfig = box.Framework() + "CONFIG/machine.config";
                Odp(box, "config", "/productversion:4.122.19.1");
                // Snapshot to show that the refused downgrade below leaves the file untouched.
                string configured = File.ReadAllText(machineConfig);

                Assert.Contains("INFO: Oracle.DataAccess.Dll Factory entry with higher version exists! Please use force option if it has to be replaced",
                                Odp(box, "config", "/productversion:4.121.2.0"));
                Assert.Equal(configured, File.ReadAllText(machineConfig));

                Odp(box, "config", "/productversion:4.121.2.0", "/force");
                XmlDocument doc = box.Xml(machineConfig);
                Assert.Contains("Version=4.121.2.0", TypeOf(doc, Factory));
                Assert.Contains("Version=4.121.2.0", TypeOf(doc, Custom));
                Assert.DoesNotContain("4.122.19.1", doc.OuterXml);

                // /component:dbproviderfactory limits unconfig to the factory entry; both section
                // entries stay.
                Odp(box, "unconfig", "/component:dbproviderfactory");
                doc = box.Xml(machineConfig);
                Assert.Null(doc.SelectSingleNode(Factory));
                Assert.NotNull(doc.SelectSingleNode(Section));
                Assert.NotNull(doc.SelectSingleNode(Custom));
            }
        }

        [Fact]
        public void UpdateOnlyRewritesJustTheEntriesThatAreThere()
        {
            using (Sandbox box = new Sandbox())
            {
                string machineConfig = box.Framework() + "CONFIG/machine.config";
                File.WriteAllText(machineConfig,
                    "<configuration><configSections>" +
                    "<section name=\"oracle.dataaccess.client\" type=\"System.Data.Common.DbProviderConfigurationHandler, System.Data, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089\" />" +
                    "</configSections><system.data><DbProviderFactories>" +
                    "<add name=\"ODP.NET\" invariant=\"Oracle.DataAccess.Client\" description=\"ODP.NET\" type=\"Oracle.DataAccess.Client.OracleClientFactory, Oracle.DataAccess, Version=4.121.2.0, Culture=neutral, PublicKeyToken=89b483f429c47342\" />" +
                    "</DbProviderFactories></system.data></configuration>");

                Odp(box, "config", "/productversion:4.122.19.1", "/updateonly:true");

                XmlDocument doc = box.Xml(machineConfig);
                Assert.NotNull(doc.SelectSingleNode(Section));
                Assert.Null(doc.SelectSingleNode(Custom));
                Assert.Contains("Version=4.122.19.1", TypeOf(doc, Factory));
            }
        }

        [Fact]
        public void InternalCleanUpRemovesThePre4EntriesAndKeepsThe4Ones()
        {
            using (Sandbox box = new Sandbox())
            {
                string machineConfig = box.Framework() + "CONFIG/machine.config";
                string token = ", Culture=neutral, PublicKeyToken=89b483f429c47342";
                File.WriteAllText(machineConfig,
                    "<configuration><configSections>" +
                    "<section name=\"oracle.unmanageddataaccess.client\" type=\"OracleInternal.Common.CustomSectionHandler, Oracle.DataAccess, Version=2.112.3.0" + token + "\" />" +
                    "<section name=\"oracle.unmanageddataaccess.client\" type=\"OracleInternal.Common.CustomSectionHandler, Oracle.DataAccess, Version=4.122.19.1" + token + "\" />" +
                    "</configSections><system.data><DbProviderFactories>" +
                    "<add name=\"ODP.NET\" invariant=\"Oracle.DataAccess.Client\" description=\"ODP.NET\" type=\"Oracle.DataAccess.Client.OracleClientFactory, Oracle.DataAccess, Version=2.112.3.0" + token + "\" />" +
                    "<add name=\"ODP.NET\" invariant=\"Oracle.DataAccess.Client\" description=\"ODP.NET\" type=\"Oracle.DataAccess.Client.OracleClientFactory, Oracle.DataAccess, Version=4.122.19.1" + token + "\" />" +
                    "</DbProviderFactories></system.data></configuration>");

                // internal_clean_up is passed as a bare argument, with no slash and no value.
                box.Run("internal_clean_up");

                string text = File.ReadAllText(machineConfig);
                Assert.DoesNotContain("Version=2.", text);
                Assert.Contains("CustomSectionHandler, Oracle.DataAccess, Version=4.122.19.1", text);
                Assert.Contains("OracleClientFactory, Oracle.DataAccess, Version=4.122.19.1", text);
            }
        }

        [Fact]
        public void OraclePermissionGoesIntoBothTrustFilesAndUnconfigRemovesEveryVersion()
        {
            using (Sandbox box = new Sandbox())
            {
                string config = box.Framework() + "CONFIG/";
                // {0} takes the version; the permission is looked up inside the ASP.Net permission
                // set.
                string permission = "//PermissionSet[@Name='ASP.Net']/IPermission[@class='Oracle.DataAccess.Client.OraclePermission, Oracle.DataAccess, Version={0}, Culture=neutral, PublicKeyToken=89b483f429c47342']";

                // The two odp versions and the odpm permission are configured in turn; each adds
                // an entry rather than replacing the last, as both odp versions are found below.
                Odp(box, "config", "/component:oraclepermission", "/productversion:4.121.2.0");
                Odp(box, "config", "/component:oraclepermission", "/productversion:4.122.19.1");
                box.Run("/action:config", "/product:odpm", "/component:oraclepermission", "/frameworkversion:v4.0.30319", "/productversion:4.122.19.1");

                foreach (string level in new[] { "high", "medium" })
                {
                    XmlDocument doc = box.Xml(config + "web_" + level + "trust.config");
                    Assert.NotNull(doc.SelectSingleNode(string.Format(permission, "4.121.2.0")));
                    Assert.NotNull(doc.SelectSingleNode(string.Format(permission, "4.122.19.1")));
                }

                // unconfig with no version removes every Oracle.DataAccess permission in both
                // files but keeps the ManagedDataAccess one.
                Odp(box, "unconfig", "/component:oraclepermission");

                foreach (string level in new[] { "high", "medium" })
                {
                    string text = File.ReadAllText(config + "web_" + level + "trust.config");
                    Assert.DoesNotContain("Oracle.DataAccess.Client.OraclePermission", text);
                    Assert.Contains("Oracle.ManagedDataAccess.Client.OraclePermission", text);
                }
            }
        }
    }
}
