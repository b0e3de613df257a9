/*
 * Edits ASP.NET configuration XML to register or remove the provider entries of the provider
 * assembly. GetOracleAspNetFeatures turns a feature string into OraAspNetFeatures flags.
 * RegisterConfig handles one feature per call: it finds or builds that feature's providers element
 * under system.web, then adds, updates or deletes the add entry whose name comes from
 * GetProviderName and whose attributes come from GetProviderAttributes. SetupConnectionStringEntry
 * creates or deletes the connection string those entries name. RegisterConfig and the
 * GroupedProviders methods change their XmlDocument only in memory, while
 * SetupConnectionStringEntry saves the file itself.
 */
using System;
using System.Configuration;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.Reflection;

namespace odp.net.config
{
    /// <summary>
    /// All members are static, so the output switches and the connection string name are shared by
    /// every caller in the process.
    /// </summary>
    internal class AspNetUtil
    {
        /// <summary>
        /// Shared name that links two things: GetProviderAttributes writes it as
        /// connectionStringName on every provider entry it builds, and SetupConnectionStringEntry
        /// uses it as the name of the connection string add entry.
        /// </summary>
        private static string aspnetConnectionStringName = "OraAspNetConString";
        /// <summary>
        /// Off by default; when set, messages are also written through Logger.
        /// </summary>
        private static bool m_bLogEnabled = false;
        /// <summary>
        /// On by default, so messages go to the console unless this is turned off.
        /// </summary>
        private static bool m_bVerbose = true;

        /// <summary>
        /// Has no setter, so the name can only change from inside this class.
        /// </summary>
        public static string AspnetConnectionStringName
        {
            get
            {
                return aspnetConnectionStringName;
            }
        }

        public static bool LogEnabled
        {
            get { return m_bLogEnabled; }
            set { m_bLogEnabled = value; }
        }
        public static bool Verbose
        {
            get { return m_bVerbose; }
            set { m_bVerbose = value; }
        }

        /// <summary>
        /// Parses a free-form feature list into combined flags and throws on any unknown word or
        /// any feature named twice.
        /// </summary>
        internal static OraAspNetFeatures GetOracleAspNetFeatures(string aspnetFeature)
        {
            OraAspNetFeatures oraAspNetFeatures = OraAspNetFeatures.None;
            // Each named group matches one feature word, ignoring case. undef matches any single
            // other character except backslash, '|' and '*', so those three act as separators that
            // no group consumes. A space is not excluded from undef, so "membership profile" is
            // rejected.
            System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex(
@"((?<all>all)|(?<membership>membership)|(?<profile>profile)|(?<roleManager>roleManager)|(?<personalization>personalization)|(?<webEvent>webEvent)|(?<siteMap>siteMap)|(?<undef>[^\\|*]))+",
                System.Text.RegularExpressions.RegexOptions.Compiled |
                System.Text.RegularExpressions.RegexOptions.CultureInvariant |
                System.Text.RegularExpressions.RegexOptions.IgnoreCase |
                System.Text.RegularExpressions.RegexOptions.IgnorePatternWhitespace);
            // A match runs until the next separator. "membership|profile" yields two matches,
            // "membershipprofile" yields one match in which both groups captured once, and an
            // empty string yields no match, leaving the result at None.
            foreach (System.Text.RegularExpressions.Match m in re.Matches(aspnetFeature))
            {
                System.Text.RegularExpressions.GroupCollection gc = m.Groups;
                // m.Value is the whole run up to the next separator, so for "membership|foo" the
                // message names "foo".
                if (gc["undef"].Captures.Count > 0) // undefined capture group found!
                {
                    throw new Exception("Invalid feature:" + m.Value);
                }
                else
                {
                    // Every group is checked on every match, so one match can set several flags.
                    LookForFeature(ref oraAspNetFeatures, gc["all"], OraAspNetFeatures.All);
                    LookForFeature(ref oraAspNetFeatures, gc["membership"], OraAspNetFeatures.membership);
                    LookForFeature(ref oraAspNetFeatures, gc["profile"], OraAspNetFeatures.profile);
                    LookForFeature(ref oraAspNetFeatures, gc["roleManager"], OraAspNetFeatures.roleManager);
                    LookForFeature(ref oraAspNetFeatures, gc["personalization"], OraAspNetFeatures.personalization);
                    // The input word is webEvent, but it sets healthMonitoring, whose enum name
                    // RegisterConfig later uses as the element name.
                    LookForFeature(ref oraAspNetFeatures, gc["webEvent"], OraAspNetFeatures.healthMonitoring);
                    LookForFeature(ref oraAspNetFeatures, gc["siteMap"], OraAspNetFeatures.siteMap);
                }
            }
            return oraAspNetFeatures;
        }

        /// <summary>
        /// Merges one named group's result into existing and throws when that feature was already
        /// seen.
        /// </summary>
        internal static void LookForFeature(ref OraAspNetFeatures existing, System.Text.RegularExpressions.Group group, OraAspNetFeatures newone)
        {
            if (group != null)
            {
                if (group.Captures.Count > 0)
                {
                    // Two cases count as repeats. One is the same word twice inside one match:
                    // "membershipmembership" gives this group two captures. The other is the same
                    // word in separate matches: for "membership|membership", the second match
                    // finds the bit already set in existing.
                    if (group.Captures.Count > 1)
                    {
                        throw new Exception("Repeated feature");
                    }
                    else if ((existing & newone) != OraAspNetFeatures.None)
                    {
                        throw new Exception("Repeated feature");
                    }
                    else
                    {
                        // Bitwise OR keeps the earlier features, so "membership|profile" ends as
                        // membership | profile.
                        existing |= newone;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the assembly-qualified type name of the provider class for one feature at a given
        /// assembly version; version must not be null.
        /// </summary>
        internal static string GetProviderAssemblyStrongName(OraAspNetFeatures feature, Version version)
        {
            string assembly_full_name = "";
            string name = "";
            // This is the assembly's display name. Putting a class name in front gives the "Class,
            // Assembly, Version=..., Culture=neutral, PublicKeyToken=..." form that .NET resolves
            // from a type attribute.
            name += "Oracle.Web, " + "Version=" + version.ToString() + ", Culture=neutral" + ", PublicKeyToken=89b483f429c47342";

            // Only the first set flag in this order counts: membership, profile, roleManager,
            // personalization, siteMap, healthMonitoring. A combined value such as membership |
            // profile therefore resolves to the membership provider, and a value with none of
            // these flags returns an empty string.
            if ((feature & OraAspNetFeatures.membership) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.Security.OracleMembershipProvider, " + name;
            else if ((feature & OraAspNetFeatures.profile) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.Profile.OracleProfileProvider, " + name;
            else if ((feature & OraAspNetFeatures.roleManager) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.Security.OracleRoleProvider, " + name;
            else if ((feature & OraAspNetFeatures.personalization) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.Personalization.OraclePersonalizationProvider, " + name;
            else if ((feature & OraAspNetFeatures.siteMap) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.SiteMap.OracleSiteMapProvider, " + name;
            else if ((feature & OraAspNetFeatures.healthMonitoring) != OraAspNetFeatures.None)
                assembly_full_name = "Oracle.Web.Management.OracleWebEventProvider, " + name;

            return assembly_full_name;
        }

        /// <summary>
        /// Checks the flags in the same order as GetProviderAssemblyStrongName, so the name and the
        /// type chosen for one value refer to the same provider.
        /// </summary>
        internal static string GetProviderName(OraAspNetFeatures feature)
        {
            string name = string.Empty;
            if ((feature & OraAspNetFeatures.membership) != OraAspNetFeatures.None)
                name = "OracleMembershipProvider";
            else if ((feature & OraAspNetFeatures.profile) != OraAspNetFeatures.None)
                name = "OracleProfileProvider";
            else if ((feature & OraAspNetFeatures.roleManager) != OraAspNetFeatures.None)
                name = "OracleRoleProvider";
            else if ((feature & OraAspNetFeatures.personalization) != OraAspNetFeatures.None)
                name = "OraclePersonalizationProvider";
            else if ((feature & OraAspNetFeatures.siteMap) != OraAspNetFeatures.None)
                name = "OracleSiteMapProvider";
            else if ((feature & OraAspNetFeatures.healthMonitoring) != OraAspNetFeatures.None)
                name = "OracleWebEventProvider";
            return name;
        }

        /// <summary>
        /// Builds the attribute set for one provider add element. When version is given, the type
        /// attribute is composed from the fixed assembly name and that version. Otherwise the
        /// assembly at providerpath is loaded for inspection, and both the type and the version are
        /// read from it, with the version written back through the ref parameter.
        /// </summary>
        internal static Dictionary<string, string> GetProviderAttributes(OraAspNetFeatures feature, ref Version version, string providerpath, bool bForce)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            string providerTypeName;
            string strongname = string.Empty;
            Assembly assembly = null;
            if (version != null)
            {
                strongname = GetProviderAssemblyStrongName(feature, version);
            }
            else
            {
                // ReflectionOnlyLoadFrom loads metadata only, so the provider type can be looked
                // up without running code from the assembly.
                assembly = System.Reflection.Assembly.ReflectionOnlyLoadFrom(providerpath);
                if (assembly == null)
                {
                    if (m_bVerbose)
                        Console.WriteLine("Unable to load assembly " + providerpath);
                    if (m_bLogEnabled)
                        Logger.Log("Unable to load assembly " + providerpath + "\r\n");
                    // A null result carries no attributes at all. A missing type is different: it
                    // still yields the remaining attributes.
                    return null;
                }
            }

            attributes.Clear();
            attributes.Add("name", GetProviderName(feature));
            // In version mode type is added here, right after name. In assembly mode it is added
            // at the end from the loaded type. Only one of the two paths adds it, so the key is
            // never added twice.
            if (!string.IsNullOrEmpty(strongname) && version != null)
                attributes.Add("type", strongname);
            // Ties every provider entry to the connection string entry managed by
            // SetupConnectionStringEntry.
            attributes.Add("connectionStringName", aspnetConnectionStringName);
            providerTypeName = string.Empty;
            // Each branch stores the class name for the assembly lookup and adds that feature's
            // default attributes. The branches follow the same flag order as GetProviderName.
            if ((feature & OraAspNetFeatures.membership) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.Security.OracleMembershipProvider";
                // These defaults reach the file only when RegisterConfig creates a new add
                // element; for an existing entry it copies just the type attribute.
                attributes.Add("applicationName", "");
                attributes.Add("enablePasswordRetrieval", "false");
                attributes.Add("enablePasswordReset", "true");
                attributes.Add("requiresQuestionAndAnswer", "true");
                attributes.Add("requiresUniqueEmail", "false");
                attributes.Add("passwordFormat", "Hashed");
                attributes.Add("maxInvalidPasswordAttempts", "5");
                attributes.Add("minRequiredPasswordLength", "7");
                attributes.Add("minRequiredNonalphanumericCharacters", "1");
                attributes.Add("passwordAttemptWindow", "10");
                attributes.Add("passwordStrengthRegularExpression", "");
            }
            else if ((feature & OraAspNetFeatures.profile) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.Profile.OracleProfileProvider";
                attributes.Add("applicationName", "");
            }
            else if ((feature & OraAspNetFeatures.roleManager) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.Security.OracleRoleProvider";
                attributes.Add("applicationName", "");
            }
            else if ((feature & OraAspNetFeatures.personalization) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.Personalization.OraclePersonalizationProvider";
                attributes.Add("applicationName", "");
            }
            else if ((feature & OraAspNetFeatures.siteMap) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.SiteMap.OracleSiteMapProvider";
                attributes.Add("applicationName", "");
                // The site map provider is the only one that also gets securityTrimmingEnabled.
                attributes.Add("securityTrimmingEnabled", "true");
            }

            else if ((feature & OraAspNetFeatures.healthMonitoring) != OraAspNetFeatures.None)
            {
                if (assembly != null)
                    providerTypeName = "Oracle.Web.Management.OracleWebEventProvider";

                // The web event provider gets buffering settings and, unlike the other features,
                // no applicationName.
                attributes.Add("buffer", "true");
                attributes.Add("bufferMode", "OracleNotification");
            }

            if (assembly != null)
            {
                AssemblyName asmblyName = assembly.GetName();
                // Passed back through ref, so RegisterConfig can compare and report the loaded
                // assembly's version even when it was called without one.
                version = asmblyName.Version;
                // The false argument makes a missing type return null instead of throwing.
                Type type = assembly.GetType(providerTypeName, false);
                if (type != null)
                {
                    // AssemblyQualifiedName carries the loaded assembly's full name, so the entry
                    // names the exact version found at providerpath.
                    attributes.Add("type", type.AssemblyQualifiedName);
                }
                else
                {
                    // Without a matching type the dictionary has no type key. RegisterConfig then
                    // leaves an existing entry's type as it is, and a newly created entry has no
                    // type attribute.
                    if (Verbose)
                    {
                        Console.WriteLine("Type not found: " + providerTypeName);
                    }
                    if (LogEnabled)
                    {
                        Logger.Log("Type not found: " + providerTypeName + "\r\n");
                    }
                }
            }
            return (attributes);
        }

        /// <summary>
        /// Deletes the GroupedProvider element named OracleAspNetProviders from GroupedProviders
        /// under Root. When either element is missing, the document is left unchanged and nothing
        /// is reported.
        /// </summary>
        internal static void RemoveOracleProvidersFromGroupedProviderXml(XmlDocument docGroupedProvider)
        {
            // The leading // finds Root at any depth, not only as the document element.
            XmlNode GroupedProvidersnode = docGroupedProvider.SelectSingleNode("//Root/GroupedProviders");
            if (GroupedProvidersnode != null)
            {
                string oacelementpath = "GroupedProvider[@name=\"OracleAspNetProviders\"]";
                XmlElement oracleaspnetproviders = (XmlElement)GroupedProvidersnode.SelectSingleNode(oacelementpath);
                if (oracleaspnetproviders != null)
                {
                    GroupedProvidersnode.RemoveChild(oracleaspnetproviders);
                    if (Verbose)
                    {
                        Console.WriteLine("INFO: Entry for Oracle ASP.NET providers is successfully deleted from GroupedProviders.xml.\r\n");
                    }
                    if (LogEnabled)
                    {
                        Logger.Log("INFO: Entry for Oracle ASP.NET providers is successfully deleted from GroupedProviders.xml.\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// Writes a fresh OracleAspNetProviders group that pairs the membership and role provider
        /// names. Any earlier group is replaced, so repeated runs keep a single copy.
        /// </summary>
        internal static void AddOracleProvidersInGroupedProviderXml(XmlDocument docGroupedProvider)
        {
            XmlNode GroupedProvidersnode = docGroupedProvider.SelectSingleNode("//Root/GroupedProviders");
            if (GroupedProvidersnode != null)
            {
                string oacelementpath = "GroupedProvider[@name=\"OracleAspNetProviders\"]";
                XmlElement oracleaspnetproviders = (XmlElement)GroupedProvidersnode.SelectSingleNode(oacelementpath);
                // The old group is removed first so that the append below does not produce a
                // duplicate.
                if (oracleaspnetproviders != null)
                {
                    GroupedProvidersnode.RemoveChild(oracleaspnetproviders);
                }
            }
            else
            {
                // With no GroupedProviders element, one is created under Root. Without Root there
                // is nowhere to attach it, so the method reports an error and returns with the
                // document unchanged.
                XmlNode rootnode = docGroupedProvider.SelectSingleNode("//Root");
                if (rootnode != null)
                {
                    XmlElement GroupedProvidersnode1 = docGroupedProvider.CreateElement("GroupedProviders");
                    rootnode.AppendChild(GroupedProvidersnode1);
                    GroupedProvidersnode = GroupedProvidersnode1;
                }
                else
                {
                    if (Verbose)
                    {
                        Console.WriteLine("ERROR: Root node not found in GroupedProviders.xml file.\r\n");
                    }
                    if (LogEnabled)
                    {
                        Logger.Log("ERROR: Root node not found in GroupedProviders.xml file.\r\n");
                    }
                    return;
                }
            }

            // The child name attributes match the names GetProviderName gives the membership and
            // role provider add elements in the configuration file.
            XmlElement oracleGroupedProv = docGroupedProvider.CreateElement("GroupedProvider");
            oracleGroupedProv.SetAttribute("name", "OracleAspNetProviders");
            XmlElement membershipProviderNode = docGroupedProvider.CreateElement("MembershipProvider");
            membershipProviderNode.SetAttribute("name", "OracleMembershipProvider");
            XmlElement roleProviderNode = docGroupedProvider.CreateElement("RoleProvider");
            roleProviderNode.SetAttribute("name", "OracleRoleProvider");
            oracleGroupedProv.AppendChild(membershipProviderNode);
            oracleGroupedProv.AppendChild(roleProviderNode);            
            GroupedProvidersnode.AppendChild(oracleGroupedProv);
            if (Verbose)
            {
                Console.WriteLine("INFO: Following entries added in GroupedProviders.xml file.\r\n" + oracleGroupedProv.InnerXml + "\r");
            }
            if (LogEnabled)
            {
                Logger.Log("INFO: Following entries added in GroupedProviders.xml file.\r\n" + oracleGroupedProv.InnerXml + "\r\n");
            }
        }

        /// <summary>
        /// Adds, updates or removes the add element for one feature inside a configuration
        /// document, creating any missing container elements first. aspnetFeatures must be a single
        /// feature value: All, None or a combined value matches none of the branches below and
        /// leaves providersNode null. The document is changed in memory only; the caller saves it.
        /// </summary>
        internal static void RegisterConfig(ref XmlDocument docMachineConfig, OraAspNetFeatures aspnetFeatures, Version aspnetVersion, string providerpath, bool install, bool bForce)
        {
            XmlElement newAddElement;
            string providerName = string.Empty;
            string strFeature;
            string strOraWebPath;
            XmlNode providersNode = null;
            XmlNode webServer = null;
            // The enum name doubles as the element name: roleManager gives <roleManager> and
            // healthMonitoring gives <healthMonitoring>.
            strFeature = aspnetFeatures.ToString();
            // local-name() matches the elements whether or not the document declares a default
            // namespace, which a plain name test would not.
            strOraWebPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.web']";
            webServer = docMachineConfig.SelectSingleNode(strOraWebPath);
            // Only chooses between machine.config and .config wording in the messages; no other
            // step depends on it.
            bool bmachineconfig = Path.GetFileName(docMachineConfig.BaseURI).Equals("machine.config", StringComparison.InvariantCultureIgnoreCase);

            // Containers are created even when uninstalling. They stay in the document unless a
            // removal below empties them and prunes them.
            if ((aspnetFeatures == OraAspNetFeatures.membership) || (aspnetFeatures == OraAspNetFeatures.profile) ||
                (aspnetFeatures == OraAspNetFeatures.siteMap) || (aspnetFeatures == OraAspNetFeatures.healthMonitoring) ||
                (aspnetFeatures == OraAspNetFeatures.roleManager))
            {
                // The path starts with //, so the search covers the whole document rather than
                // only system.web, and it takes the first providers element under any element with
                // the feature's name.
                providersNode = webServer.SelectSingleNode("//*[local-name() = '" + strFeature + "']/*[local-name() = 'providers']");
                if (providersNode == null)
                {
                    // An existing feature element is reused so that its attributes and other
                    // children survive; otherwise a new one is appended to system.web.
                    XmlNode featureNode = webServer.SelectSingleNode(string.Format("//*[local-name() = '" + strFeature + "']"));
                    XmlElement provsNode = docMachineConfig.CreateElement("providers");
                    if (featureNode == null)
                    {
                        XmlElement featuresNode = docMachineConfig.CreateElement(strFeature);
                        featuresNode.AppendChild(provsNode);
                        webServer.AppendChild(featuresNode);
                    }
                    else
                    {
                        featureNode.AppendChild(provsNode);
                    }
                    providersNode = webServer.SelectSingleNode(string.Format("//{0}/providers", strFeature));
                }
            }
            else if (aspnetFeatures == OraAspNetFeatures.personalization)
            {
                // Personalization sits one level deeper, under webParts, so up to three levels
                // (webParts, personalization, providers) may need to be created.
                providersNode = webServer.SelectSingleNode(string.Format("//webParts/{0}/providers", strFeature));
                if (providersNode == null)
                {
                    XmlNode featureNode = webServer.SelectSingleNode(string.Format("//webParts/{0}", strFeature));
                    if (featureNode == null)
                    {
                        // An existing webParts element is reused so that its other settings stay
                        // in place.
                        XmlNode webparts = webServer.SelectSingleNode("//webParts");
                        if (webparts == null)
                        {
                            XmlElement wbparts = docMachineConfig.CreateElement("webParts");
                            XmlElement featuresNode = docMachineConfig.CreateElement(strFeature);
                            XmlElement provsNode = docMachineConfig.CreateElement("providers");
                            wbparts.AppendChild(featuresNode);
                            featuresNode.AppendChild(provsNode);
                            webServer.AppendChild(wbparts);
                            providersNode = webServer.SelectSingleNode(string.Format("//webParts/{0}/providers", strFeature));
                        }
                        else
                        {
                            XmlElement featuresNode = docMachineConfig.CreateElement(strFeature);
                            XmlElement provsNode = docMachineConfig.CreateElement("providers");
                            featuresNode.AppendChild(provsNode);
                            webparts.AppendChild(featuresNode);
                            providersNode = webServer.SelectSingleNode(string.Format("//webParts/{0}/providers", strFeature));
                        }

                    }
                    else
                    {
                        XmlElement provsNode = docMachineConfig.CreateElement("providers");
                        featureNode.AppendChild(provsNode);
                    }
                    // Runs after any of the three building branches, so providersNode is set for
                    // the steps below.
                    providersNode = webServer.SelectSingleNode(string.Format("//webParts/{0}/providers", strFeature));
                }
            }
            providerName = GetProviderName(aspnetFeatures);
            // Entries are matched by their name attribute; for membership this selects
            // add[@name="OracleMembershipProvider"].
            string elementpath = string.Format("add[@name=\"{0}\"]", providerName);
            if (install)
            {
                // An entry that already has the provider's name is updated in place instead of a
                // second one being added.
                newAddElement = (XmlElement)providersNode.SelectSingleNode(elementpath);
                // aspnetVersion is passed by ref. After a load from providerpath it holds the
                // loaded assembly's version, which the comparison below relies on.
                Dictionary<string, string> attribs = GetProviderAttributes(aspnetFeatures, ref aspnetVersion, providerpath, bForce);
                if (newAddElement != null)
                {
                    string sVTypeAttr = attribs.ContainsKey("type") ? attribs["type"] : null;
                    if (!String.IsNullOrEmpty(sVTypeAttr))
                    {
                        // When bForce is not set and the existing entry's type version compares as
                        // Lesser against aspnetVersion, the entry is kept and the method returns
                        // before any success message. Otherwise only the type attribute is
                        // replaced, and the entry's other attributes stay as they are.
                        if (!bForce && (ODPUtil.CompareNewVersionWithExistingVersion(ODPUtil.ExtractVersionFromFullName(newAddElement.GetAttribute("type")),aspnetVersion.ToString()) == VersionCompare.Lesser) )
                        {
                            if (m_bVerbose)
                                Console.WriteLine("INFO: Oracle.Web.Dll Provider entry with higher version exists! Please use force option if it has to be replaced");
                            if (m_bLogEnabled)
                                Logger.Log("INFO: Oracle.Web.Dll Provider entry with higher version exists! Please use force option if it has to be replaced. \r\n");
                            return;
                        }
                        else
                            newAddElement.SetAttribute("type", sVTypeAttr);
                    }
                }
                else
                {
                    // A new entry receives every attribute from GetProviderAttributes and is
                    // prepended, so it comes before any entries already in the providers list.
                    newAddElement = docMachineConfig.CreateElement("add");
                    foreach (string S in attribs.Keys)
                    {
                        newAddElement.SetAttribute(S, attribs[S]);
                    }
                    providersNode.PrependChild(newAddElement);
                }
                // Reported after both the update path and the create path, which is why the
                // wording says added/updated.
                if (LogEnabled)
                {
                    if (bmachineconfig)
                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully added/updated to machine.config \r\n");
                    else
                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully added/updated to .config \r\n");
                    Logger.Log(newAddElement.OuterXml + "\r\n");
                }
                if (Verbose)
                {
                    Console.WriteLine();
                    if (bmachineconfig)
                        Console.WriteLine("INFO: Following entry added to machine.config file.");
                    else
                        Console.WriteLine("INFO: Following entry added to .config file.");
                    Console.WriteLine(newAddElement.OuterXml);
                }
            }
            else // Uninstall
            {
                // With a version, only an entry whose type names that version is removed, and a
                // replacement may be written for another installed version. Without a version, the
                // first entry with the provider's name is removed.
                if (aspnetVersion != null)
                {
                    // The result decides what follows a removal. Null lets the loop below prune
                    // emptied parents and ends the work there. A version string causes a
                    // replacement entry for that version to be written.
                    string strmaxoraWebversion = ODPUtil.GetTheHighestInstalledVersionFromGAC("Oracle.Web", aspnetVersion.ToString());
                    XmlNodeList webProvidersNodeCollection = providersNode.SelectNodes(elementpath);
                    if (webProvidersNodeCollection.Count > 0)
                    {
                        // user/version/path specified. Uninstall that version
                        string strOraWebVersionRegEx = ".*Version\\s*=\\s*" + aspnetVersion?.ToString() + ".*";

                        // Several entries may share the provider name; they are tested in document
                        // order.
                        foreach (XmlNode tempNode in webProvidersNodeCollection)
                        {
                            newAddElement = (XmlElement)tempNode;
                            // The type attribute is tested for Version= followed by aspnetVersion,
                            // with spaces allowed around the equals sign. For version V, a type
                            // ending in "Oracle.Web, Version=V, Culture=neutral, ..." matches.
                            if (System.Text.RegularExpressions.Regex.IsMatch(newAddElement.Attributes["type"].Value, strOraWebVersionRegEx))
                            {
                                providersNode.RemoveChild(newAddElement);

                                //remove parent nodes if empty
                                XmlNode sNode = providersNode;
                                XmlNode pnode;
                                // Walks upward and removes each element left with no inner
                                // content, such as providers and then membership, stopping at
                                // system.web. It runs only when no replacement follows, because
                                // the replacement needs the providers element to remain.
                                while (strmaxoraWebversion == null && string.IsNullOrEmpty(sNode.InnerXml) && sNode != webServer)
                                {
                                    pnode = sNode.ParentNode;
                                    pnode.RemoveChild(sNode);
                                    sNode = pnode;
                                }
                                if (Verbose)
                                {
                                    if (bmachineconfig)
                                        Console.WriteLine("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " Version =" + aspnetVersion?.ToString() + " is successfully deleted from machine.config\r\n");
                                    else
                                        Console.WriteLine("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " Version =" + aspnetVersion?.ToString() + " is successfully deleted from .config\r\n");
                                }
                                if (LogEnabled)
                                {
                                    if (bmachineconfig)
                                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " Version =" + aspnetVersion?.ToString() + " is successfully deleted from machine.config\r\n");
                                    else
                                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " Version =" + aspnetVersion?.ToString() + " is successfully deleted from .config\r\n");
                                }

                                // With no version to fall back to, the work ends after the removal
                                // and the cleanup.
                                if (strmaxoraWebversion == null)
                                    break;

                                // The replacement is built in version mode, so its type names
                                // strmaxoraWebversion and nothing is loaded from providerpath.
                                Version maxoWebversion = new Version(strmaxoraWebversion);
                                Dictionary<string, string> attribs = GetProviderAttributes(aspnetFeatures, ref maxoWebversion, providerpath, bForce);
                                newAddElement = docMachineConfig.CreateElement("add");
                                foreach (string S in attribs.Keys)
                                {
                                    newAddElement.SetAttribute(S, attribs[S]);
                                }
                                // Prepended like a freshly installed entry, so the replacement
                                // takes the place the removed entry held at the top of the list.
                                providersNode.PrependChild(newAddElement);
                                if (LogEnabled)
                                {
                                    if (bmachineconfig)
                                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully added/updated to machine.config \r\n");
                                    else
                                        Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully added/updated to .config \r\n");
                                    Logger.Log(newAddElement.OuterXml + "\r\n");
                                }

                                if (Verbose)
                                {
                                    Console.WriteLine();
                                    if (bmachineconfig)
                                        Console.WriteLine("INFO: Following entry added to machine.config file.");
                                    else
                                        Console.WriteLine("INFO: Following entry added to .config file.");
                                    Console.WriteLine(newAddElement.OuterXml + "\r\n");
                                }
                                // At most one matching entry is handled per call, whether or not a
                                // replacement was written.
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Removes only the first entry with the provider's name, whatever version its
                    // type names.
                    newAddElement = (XmlElement)providersNode.SelectSingleNode(elementpath);
                    if (newAddElement != null)
                    {
                        providersNode.RemoveChild(newAddElement);
                        //remove parent nodes if empty
                        XmlNode sNode = providersNode;
                        XmlNode pnode;
                        // Here the cleanup runs unconditionally. InnerXml is empty only when an
                        // element has no child nodes, so a parent that still holds other providers
                        // or any other child node stays.
                        while (string.IsNullOrEmpty(sNode.InnerXml) && sNode != webServer)
                        {
                            pnode = sNode.ParentNode;
                            pnode.RemoveChild(sNode);
                            sNode = pnode;
                        }
                        if (Verbose)
                        {
                            if (bmachineconfig)
                                Console.WriteLine("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully deleted from machine.config\r\n");
                            else
                                Console.WriteLine("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully deleted from .config\r\n");
                        }

                        if (LogEnabled)
                        {   
                            if (bmachineconfig)
                                Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully deleted from machine.config\r\n");
                            else
                                Logger.Log("INFO: Entry for " + ((aspnetFeatures == OraAspNetFeatures.All) ? "all ASP.NET providers" : aspnetFeatures.ToString() + " ASP.NET provider") + " is successfully deleted from .config\r\n");
                        }
                    }
                }
            }
        }

        // Used to create or delete the connection string name that will be used by Asp.Net Membership Related Stored
        // Procedures When fileLocation == null current machine.config confiuration file gets modified else
        // the current config file gets modified.
        // Syntax for Defining connection string name :
        // <connectionStrings>
        //      <add name="OraAspNetConString" connectionString=" " />
        // </connectionStrings>
        internal static void SetupConnectionStringEntry(bool install, object fileLocation, XmlDocument docData)
        {
            // Every failure inside this block, including a fileLocation that is not a string, is
            // caught below and only reported. Callers therefore cannot tell whether the entry was
            // written.
            try
            {
                if (fileLocation == null)
                {
                    //Get machine.config
                    Configuration machineConfig = ConfigurationManager.OpenMachineConfiguration();
                    // The section is read through the configuration API, so a machine.config edit
                    // goes through SetRawXml and Save instead of saving docData to a path.
                    ConnectionStringsSection conStringsSection = machineConfig.ConnectionStrings;
                    if (conStringsSection != null)
                    {
                        // The section's raw XML replaces docData's content, so the XmlDocument
                        // passed in is overwritten in this branch.
                        string rawXml = conStringsSection.SectionInformation.GetRawXml();
                        docData.LoadXml(rawXml);
                        string strexpath = string.Format("add[@name=\"{0}\"]", aspnetConnectionStringName);
                        // The first child is taken as the connectionStrings element that add
                        // entries are looked up under and inserted into.
                        XmlNode sessStateNode = docData.ChildNodes[0];
                        XmlElement conStringsElement = (XmlElement)sessStateNode.SelectSingleNode(strexpath);
                        if (install)
                        {
                            // An entry that already exists is left untouched, so install can be
                            // repeated without adding duplicates or changing its connection
                            // string.
                            if (conStringsElement == null)
                            {
                                conStringsElement = docData.CreateElement("add");
                                conStringsElement.SetAttribute("name", aspnetConnectionStringName);
                                // Both name and connectionString are written, with
                                // connectionString holding a single space.
                                conStringsElement.SetAttribute("connectionString", " ");
                                sessStateNode.AppendChild(conStringsElement);
                                // The edited XML must be put back through SetRawXml before Save,
                                // because Save writes the Configuration object, not docData.
                                conStringsSection.SectionInformation.SetRawXml(docData.OuterXml);

                                //Save changes made to machine.config
                                machineConfig.Save();
                                if (Verbose)
                                {
                                    Console.WriteLine(string.Format("Connection string name {0} is set successfully \r\n", aspnetConnectionStringName));
                                }
                                if (LogEnabled)
                                {
                                    Logger.Log(string.Format("Connection string name {0} is set successfully \r\n", aspnetConnectionStringName));
                                }
                            }
                        }
                        else if (conStringsElement != null)
                        {
                            sessStateNode.RemoveChild(conStringsElement);
                            conStringsSection.SectionInformation.SetRawXml(docData.OuterXml);
                            machineConfig.Save();
                            if (Verbose)
                            {
                                Console.WriteLine(string.Format("Connection string name {0} is removed successfully \r\n", aspnetConnectionStringName));
                            }
                            if (LogEnabled)
                            {
                                Logger.Log(string.Format("Connection string name {0} is removed successfully \r\n", aspnetConnectionStringName));
                            }
                        }
                    }
                }
                else //web.config update
                {
                    // In this branch docData must already hold the file at configPath, because the
                    // edits are made to docData and then saved over that path.
                    string configPath = (string)fileLocation;
                    XmlNode conStrNode1 = docData.SelectSingleNode("/*[local-name() = 'configuration']/*[local-name() = 'connectionStrings']");
                    // A missing connectionStrings section is appended to the root element and
                    // saved right away, before any entry is added.
                    if (conStrNode1 == null)
                    {
                        XmlElement conStrNode = docData.CreateElement("connectionStrings");
                        docData.DocumentElement.AppendChild(conStrNode);
                        docData.Save(configPath);
                    }
                    string strexpath = string.Format("add[@name=\"{0}\"]", aspnetConnectionStringName);
                    XmlNode sessStateNode = docData.DocumentElement;
                    // The // search finds the entry under any connectionStrings element in the
                    // document.
                    XmlElement conStringsElement = (XmlElement)sessStateNode.SelectSingleNode("//*[local-name() = 'connectionStrings']/" + strexpath);

                    if (install)
                    {
                        if (conStringsElement == null)
                        {
                            conStringsElement = docData.CreateElement("add");
                            conStringsElement.SetAttribute("name", aspnetConnectionStringName);
                            conStringsElement.SetAttribute("connectionString", " ");
                            // The new entry is appended to the connectionStrings element directly
                            // under configuration, which the step above makes sure exists.
                            docData.SelectSingleNode("/*[local-name() = 'configuration']/*[local-name() = 'connectionStrings']").AppendChild(conStringsElement);
                            docData.Save(configPath);
                            if (Verbose)
                            {
                                Console.WriteLine(string.Format("Connection string name {0} is set successfully \r\n", aspnetConnectionStringName));
                            }
                            if (LogEnabled)
                            {
                                Logger.Log(string.Format("Connection string name {0} is set successfully \r\n", aspnetConnectionStringName));
                            }
                        }
                    }
                    else if (conStringsElement != null)
                    {
                        // The removal is saved at once. When no entry exists, uninstall changes
                        // nothing beyond a connectionStrings section that may have been created
                        // above.
                        sessStateNode.SelectSingleNode("//*[local-name() = 'connectionStrings']").RemoveChild(conStringsElement);
                        docData.Save(configPath);
                        if (Verbose)
                        {
                            Console.WriteLine(string.Format("Connection string name {0} is removed successfully \r\n", aspnetConnectionStringName));
                        }
                        if (LogEnabled)
                        {
                            Logger.Log(string.Format("Connection string name {0} is removed successfully \r\n", aspnetConnectionStringName));
                        }
                    }
                }
            }
            catch (Exception cEx)
            {
                // Exceptions are not rethrown: the message is written only if Verbose or
                // LogEnabled is set, and otherwise the failure passes silently.
                if (Verbose)
                {
                    Console.WriteLine(string.Format("There has been an error {0} while making entry for the connection string name", cEx.Message));
                }
                if (LogEnabled)
                {
                    Logger.Log(string.Format("There has been an error {0} while making entry for the connection string name \r\n", cEx.Message));
                }
            }
        }
    }

}
