/*
 * Runs the aspnet product through box.Run and reads back the XML it leaves: a Web.config given
 * with /configfile, or machine.config under the framework directory when no file is given, plus
 * the Oracle group in GroupedProviders.xml. Each test makes its own Sandbox and disposes it at the
 * end of its using block. AspNet fixes the action, product, component and framework version, and
 * passes any further switches alongside.
 */
using System.IO;
using System.Xml;
using Xunit;

namespace OraProvCfg.Tests
{
    // The ASP.NET providers in system.web, GroupedProviders.xml and the OraAspNetConString connection string
    public class AspNetTests
    {
        /// <summary>
        /// Joined to the path from box.Framework() by plain concatenation, so that path has to end
        /// with a separator.
        /// </summary>
        private const string Grouped = "ASP.NETWebAdminFiles/App_Data/GroupedProviders.xml";
        /// <summary>
        /// Selects the whole provider group, so a null result after unconfig shows the group itself
        /// was removed and not just its members.
        /// </summary>
        private const string OracleGroup = "/Root/GroupedProviders/GroupedProvider[@name='OracleAspNetProviders']";

        /// <summary>
        /// The fixed switches go in one array and the extra ones in more, matching the two-part
        /// form of box.Run that other tests also use.
        /// </summary>
        private static string AspNet(Sandbox box, string action, string component, params string[] more)
        {
            return box.Run(new[] { "/action:" + action, "/product:aspnet", "/component:" + component,
                                   "/frameworkversion:v4.0.30319" }, more);
        }

        [Fact]
        public void ProvidersGoIntoAWebConfigAndComeOutAgain()
        {
            using (Sandbox box = new Sandbox())
            {
                string framework = box.Framework();
                string webConfig = box.Write("Site/Web.config", "<?xml version=\"1.0\"?>\r\n<configuration>\r\n</configuration>");

                // The '|' list configures membership and profile only, which the null roleManager
                // check below confirms.
                AspNet(box, "config", "membership|profile", "/productversion:4.122.19.1", "/configfile:" + webConfig);

                XmlDocument doc = box.Xml(webConfig);
                XmlElement membership = (XmlElement)doc.SelectSingleNode("/configuration/system.web/membership/providers/add[@name='OracleMembershipProvider']");
                // The assembly version inside the type string is the one given with
                // /productversion.
                Assert.Equal("Oracle.Web.Security.OracleMembershipProvider, Oracle.Web, Version=4.122.19.1, Culture=neutral, PublicKeyToken=89b483f429c47342",
                             membership.GetAttribute("type"));
                Assert.Equal("OraAspNetConString", membership.GetAttribute("connectionStringName"));
                Assert.NotNull(doc.SelectSingleNode("/configuration/system.web/profile/providers/add[@name='OracleProfileProvider']"));
                Assert.Null(doc.SelectSingleNode("//roleManager"));
                Assert.NotNull(doc.SelectSingleNode("/configuration/connectionStrings/add[@name='OraAspNetConString']"));
                Assert.NotNull(box.Xml(framework + Grouped).SelectSingleNode(OracleGroup + "/MembershipProvider[@name='OracleMembershipProvider']"));

                // Running the same config a second time must not add a second connection string:
                // the count stays at one.
                AspNet(box, "config", "membership|profile", "/productversion:4.122.19.1", "/configfile:" + webConfig);
                Assert.Equal(1, box.Xml(webConfig).SelectNodes("/configuration/connectionStrings/add[@name='OraAspNetConString']").Count);

                // unconfig with component all takes no /productversion; afterwards no provider, no
                // empty membership element, no connection string and no Oracle group remain.
                AspNet(box, "unconfig", "all", "/configfile:" + webConfig);

                doc = box.Xml(webConfig);
                Assert.Null(doc.SelectSingleNode("//providers/add"));
                Assert.Null(doc.SelectSingleNode("//membership"));
                Assert.Null(doc.SelectSingleNode("//connectionStrings/add"));
                Assert.Null(box.Xml(framework + Grouped).SelectSingleNode(OracleGroup));
            }
        }

        [Fact]
        public void UnconfigOfAVersionPutsBackTheHighestOtherOracleWebInTheGac()
        {
            using (Sandbox box = new Sandbox())
            {
                box.Framework();
                GacTests.Install(box, "Oracle.Web", "4.121.2.0", "4.122.19.1");
                string webConfig = box.Write("Site/Web.config", "<configuration></configuration>");
                string oracle = "//membership/providers/add[@name='OracleMembershipProvider']";

                AspNet(box, "config", "membership", "/productversion:4.122.19.1", "/configfile:" + webConfig);
                Assert.Contains("Oracle.Web, Version=4.122.19.1,", ((XmlElement)box.Xml(webConfig).SelectSingleNode(oracle)).GetAttribute("type"));

                AspNet(box, "unconfig", "membership", "/productversion:4.122.19.1", "/configfile:" + webConfig);

                XmlDocument doc = box.Xml(webConfig);
                Assert.Contains("Oracle.Web, Version=4.121.2.0,", ((XmlElement)doc.SelectSingleNode(oracle)).GetAttribute("type"));
            }
        }

        [Fact]
        public void AllSixGoIntoMachineConfigAndARepeatedOrUnknownFeatureIsRefused()
        {
            using (Sandbox box = new Sandbox())
            {
                string framework = box.Framework();
                string machineConfig = framework + "CONFIG/machine.config";

                // With no /configfile the target is the framework's CONFIG/machine.config.
                AspNet(box, "config", "all", "/productversion:4.122.19.1");

                XmlDocument doc = box.Xml(machineConfig);
                // personalization sits under webParts, while the other five features sit directly
                // under system.web.
                foreach (string provider in new[] { "membership/providers/add[@name='OracleMembershipProvider']",
                                                    "profile/providers/add[@name='OracleProfileProvider']",
                                                    "roleManager/providers/add[@name='OracleRoleProvider']",
                                                    "siteMap/providers/add[@name='OracleSiteMapProvider']",
                                                    "webParts/personalization/providers/add[@name='OraclePersonalizationProvider']",
                                                    "healthMonitoring/providers/add[@name='OracleWebEventProvider']" })
                    Assert.NotNull(doc.SelectSingleNode("/configuration/system.web/" + provider));
                Assert.NotNull(box.Xml(framework + Grouped).SelectSingleNode(OracleGroup));

                // Snapshot so the two refused runs below can be shown to leave machine.config
                // exactly as it was.
                string configured = File.ReadAllText(machineConfig);
                Assert.Contains("Error: Repeated feature", AspNet(box, "config", "membership|membership", "/productversion:4.122.19.1"));
                Assert.Contains("Error: Invalid feature:", AspNet(box, "config", "foo", "/productversion:4.122.19.1"));
                Assert.Equal(configured, File.ReadAllText(machineConfig));
            }
        }
    }
}
