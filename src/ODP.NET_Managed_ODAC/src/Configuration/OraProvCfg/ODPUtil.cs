/*
 * Command-line configuration tool. Main parses /name:value switches into the shared static
 * m_paramList, sets the verbose, log and path-policy flags, and then sends control to one task
 * chosen by the action. A separate internal_clean_up mode strips old unmanaged provider entries
 * from the v4.0.30319 machine.config. The tasks install or remove assemblies in the GAC, call
 * counter registration methods found by reflection, and edit XML configuration: machine.config or
 * a chosen config file, the high and medium web trust files, an extproc.exe.config located
 * relative to the program, and GroupedProviders.xml. Each action's task first checks m_paramList
 * with VerifyInputParameters, loads the XML with external resolution turned off, removes matching
 * entries before adding new ones and normally rewrites every line ending as CRLF before saving.
 * Provider paths pass ValidateProviderAssemblyPath before the tool reads an assembly from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using System.Globalization;

namespace odp.net.config
{
    /// <summary>
    /// Holds only static state, so m_paramList and the flags act as globals shared by every method.
    /// Main must fill them before any task runs, because the helpers read switch values from
    /// m_paramList rather than from their parameters.
    /// </summary>
    class ODPUtil
    {
        /// <summary>
        /// Switch names and m_paramList keys. Main lowercases each switch before looking it up, so
        /// these must stay lowercase. A new switch also needs a null entry added in Main, or it is
        /// rejected as invalid.
        /// </summary>
        static private readonly string ACTION = "action";
        static private readonly string PRODUCT = "product";
        static private readonly string COMPONENT= "component";
        static private readonly string PRODUCT_VERSION = "productversion";
        static private readonly string FRAMEWORK_VERSION = "frameworkversion";
        static private readonly string PROVIDER_PATH = "providerpath";
        static private readonly string ALLOW_UNC_PATH = "allowuncpath";
        static private readonly string ALLOW_RELATIVE_PATH = "allowrelativepath";
        static private readonly string VERBOSE = "verbose";
        static private readonly string LOG = "log";
        static private readonly string FORCE = "force";
        static private readonly string SET = "set";
        static private readonly string UNSET = "unset";
        /// <summary>
        /// Hex token that ValidateProviderAssemblyPath requires, ignoring case, on an assembly read
        /// from /providerpath. The same text appears as a literal in the type names built from a
        /// product version.
        /// </summary>
        static private readonly string ORACLE_PUBLIC_KEY_TOKEN = "89b483f429c47342";
        /// <summary>
        /// The ODPM section helpers read this with ToString. That relies on
        /// DataProviderMachineConfiguration having already replaced a missing value with "false".
        /// </summary>
        static private readonly string UPDATE_ONLY = "updateonly";
        /// <summary>
        /// When given, this path replaces the machine.config path in Load_Configuration_File. Tasks
        /// that accept it add it to their required list so that VerifyInputParameters does not
        /// reject it.
        /// </summary>
        static private readonly string CONFIG_FILE_PATH = "configfile";

        /// <summary>
        /// These defaults hold until Main reads /verbose, /log, /allowuncpath and
        /// /allowrelativepath. Every message in the class is gated on m_bVerbose or m_bLogEnabled.
        /// </summary>
        static private bool m_bVerbose = true;
        static private bool m_bLogEnabled = false;
        static private bool m_bAllowUNCPath = true;
        static private bool m_bAllowRelativePath = false;
        
        // the parameter list. 
        // Keeps track if optional options are not specified.
        static private Hashtable m_paramList = new Hashtable();

        // The product names
        static private readonly string ODE = "ode";
        /// <summary>
        /// Accepted /product values. Main lowercases the user's value, so for the user these
        /// comparisons ignore case.
        /// </summary>
        static private readonly string ODP = "odp";
        static private readonly string ODPM = "odpm";
        static private readonly string ASPNET = "aspnet";
        static private readonly string ODT_MANAGED = "odtm";
        static private readonly string ODT_UNMANAGED = "odtu";

        // Section, invariant and assembly names of the providers
        static private readonly string ODP_MANAGED_CLIENT_SECTION = "oracle.manageddataaccess.client";
        /// <summary>
        /// Section names are XML element names and are compared case-sensitively by XPath, while
        /// the invariant and client names use the type namespace casing.
        /// RemoveVersionSpecificEntries treats ODP_THICK_CLIENT_SECTION specially, so the exact
        /// strings matter.
        /// </summary>
        static private readonly string ODP_MANAGED_CLIENT_INVARIANT = "Oracle.ManagedDataAccess.Client";
        static private readonly string ODP_MANAGED_CLIENT = "Oracle.ManagedDataAccess.Client";
        static private readonly string ODP_MANAGED_ASSEMBLY_NAME = "Oracle.ManagedDataAccess";
        static private readonly string ODP_THICK_CLIENT_SECTION = "oracle.dataaccess.client";
        /// <summary>
        /// Second section written for the unmanaged provider from version 4.121.2 on, as decided in
        /// DataProviderMachineConfiguration. RemoveDataProviderConfigEntries tries to remove it
        /// together with the main section.
        /// </summary>
        static private readonly string ODP_THICK_CLIENT_SECTION_CUSTOM = "oracle.unmanageddataaccess.client";
        static private readonly string ODP_THICK_CLIENT_INVARIANT = "Oracle.DataAccess.Client";
        static private readonly string ODP_THICK_CLIENT = "Oracle.DataAccess.Client";
        static private readonly string ODP_THICK_ASSEMBLY_NAME = "Oracle.DataAccess";
        /// <summary>
        /// File names appended to paths built relative to this program's directory when
        /// extproc.exe.config is written.
        /// </summary>
        static private readonly string ODP_ASSEMBLY = "Oracle.DataAccess.dll";
        static private readonly string ODE_ASSEMBLY = "Oracle.Database.Extensions.dll";
        static private readonly string ODE_ASSEMBLY_NAME = "Oracle.Database.Extensions";

        /// <summary>
        /// Entry point. It returns without an exit code on every path, so callers learn of failures
        /// only from console or log text.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // initialize the param list with null values
            m_paramList.Add(ACTION, null);
            m_paramList.Add(PRODUCT, null);
            m_paramList.Add(COMPONENT, null);
            m_paramList.Add(PRODUCT_VERSION, null);
            m_paramList.Add(FRAMEWORK_VERSION, null);
            m_paramList.Add(PROVIDER_PATH, null);
            m_paramList.Add(ALLOW_UNC_PATH, null);
            m_paramList.Add(ALLOW_RELATIVE_PATH, null);
            m_paramList.Add(VERBOSE, null);
            m_paramList.Add(LOG, null);
            m_paramList.Add(FORCE, null);
            m_paramList.Add(SET, null);
            m_paramList.Add(UNSET, null);
            m_paramList.Add(CONFIG_FILE_PATH, null);
            m_paramList.Add(UPDATE_ONLY, null);


            try
            {
                // With no arguments the tool prints usage and ends; the finally block still
                // disposes Logger.
                if (args == null || args.Length == 0)
                {
                    ShowHelp();
                    return;
                }

                // Mode not listed in ShowHelp that takes no other switches. It removes unmanaged
                // provider entries whose major version is below 4 from the v4.0.30319
                // machine.config.
                if (args[0] == "internal_clean_up")
                {
                    string strConfigPath = null;
                    // strConfigPath receives the file path, and the Save call at the end of this
                    // branch writes back to it.
                    XmlDocument config = Load_Configuration_File("v4.0.30319", ref strConfigPath);
                    string strClientVersion = string.Empty;

                    bool bConfigSectionModified = false;
                    bool bProviderFactoryModified = false;

                    // These hashtable values steer RemoveConfigSectionEntries and
                    // RemoveProviderFactoryEntries, which read ACTION and PRODUCT_VERSION from
                    // m_paramList. Later reassignments of strClientVersion do not flow back into
                    // the table.
                    m_paramList[ACTION] = "unconfig";
                    m_paramList[PRODUCT] = "odp";
                    m_paramList[FRAMEWORK_VERSION] = "v4.0.30319";
                    m_paramList[PRODUCT_VERSION] = strClientVersion;

                    string strCfgSection = ODP_THICK_CLIENT_SECTION;
                    string strCfgSectionCustom = ODP_THICK_CLIENT_SECTION_CUSTOM;
                    string strClientInvariant = ODP_THICK_CLIENT_INVARIANT;
                    string strClient = ODP_THICK_CLIENT;
                    string assemblyName = ODP_THICK_ASSEMBLY_NAME;

                    string strXPath = null;
                    XmlNode configSectionsNode = null;

                    // The local-name() tests let the path match whether or not the elements carry
                    // a namespace.
                    strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'configSections']";
                    configSectionsNode = config.SelectSingleNode(strXPath);
                    if (configSectionsNode != null)
                    {
                        // Only the custom section is inspected here. Its type attribute holds an
                        // assembly-qualified name, and the Version part of that name decides
                        // whether the section is removed.
                        strXPath = string.Format("//section[@name=\"{0}\"]", "oracle.unmanageddataaccess.client");
                        XmlElement elCfgSection = (XmlElement)configSectionsNode.SelectSingleNode(strXPath);
                        if (elCfgSection != null)
                        {
                            strClientVersion = ExtractVersionFromFullName(elCfgSection.GetAttribute("type"));
                            if (!string.IsNullOrEmpty(strClientVersion))
                            {
                                string[] verArray = strClientVersion.Split(new char[] { '.' });
                                if (verArray.Length > 0
                                    && Int32.Parse(verArray[0]) < 4)
                                {
                                    bConfigSectionModified = RemoveConfigSectionEntries(config, strCfgSectionCustom);
                                }
                            }
                        }
                    }


                    // The factory entry is checked separately from the section, with the same
                    // below-4 rule.
                    strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']/*[local-name() = 'DbProviderFactories']";
                    XmlNode factoriesNode = config.SelectSingleNode(strXPath);
                    if (factoriesNode != null)
                    {
                        strXPath = string.Format("add[@invariant=\"{0}\"]", ODP_THICK_CLIENT_INVARIANT);
                        XmlElement elProviderFactory = (XmlElement)factoriesNode.SelectSingleNode(strXPath);
                        if (elProviderFactory != null)
                        {
                            strClientVersion = ExtractVersionFromFullName(elProviderFactory.GetAttribute("type"));
                            if (!string.IsNullOrEmpty(strClientVersion))
                            {
                                string[] verArray = strClientVersion.Split(new char[] { '.' });
                                if (verArray.Length > 0
                                    && Int32.Parse(verArray[0]) < 4)
                                {
                                    bProviderFactoryModified = RemoveProviderFactoryEntries(config, strClientInvariant, assemblyName);
                                }
                            }
                        }
                    }

                    // Save into the config file
                    if (bConfigSectionModified || bProviderFactoryModified)
                    {
                        // The file is written only when a removal happened, so a machine.config
                        // that needs no change is left untouched.
                        config.Save(strConfigPath);
                    }
                    return;
                }

                // get and verify the provided parameter list
                Arguments CommandLine=new Arguments(args);
        
                // go through all the parameters.
                foreach (string switchName in CommandLine.Switches)
                {
                    // Lowercasing makes switch names case-insensitive. A name not preloaded into
                    // m_paramList falls through to the help checks or is rejected.
                    string optionValue = switchName.Trim().ToLower();
                    if (m_paramList.ContainsKey(optionValue))
                    {
                        // The "set" and "unset" values are case sensitive.
                        // All other values are case insenstive.
                        // The path values keep their case too: file names can be case sensitive.
                        if (optionValue.Equals(SET) ||
                            optionValue.Equals(UNSET) ||
                            optionValue.Equals(PROVIDER_PATH) ||
                            optionValue.Equals(CONFIG_FILE_PATH) ||
                            optionValue.Equals(LOG))
                            m_paramList[optionValue] = CommandLine[switchName].Trim();
                        else
                            m_paramList[optionValue] = CommandLine[switchName].Trim().ToLower();
                    }
                    else if (switchName.Trim().ToLower().Equals("help") ||
                        switchName.Trim().ToLower().Equals("h") ||
                        switchName.Trim().ToLower().Equals("?"))
                    {
                        ShowHelp();
                        return;
                    }
                    else
                    {
                        Console.WriteLine("Invalid parameter: " + switchName);
                        Console.WriteLine();
                        ShowHelp();
                        return;
                    }
                }

                // Takes the single digit after the leading 'v': "v4.0.30319" gives 4 and passes,
                // while "v1.1.4322" gives 1 and stops. A value shorter than two characters throws,
                // and the outer catch reports it.
                if (m_paramList[FRAMEWORK_VERSION] != null
                    && Int32.Parse(m_paramList[FRAMEWORK_VERSION].ToString().Substring(1, 1)) < 2)
                {
                    Console.WriteLine();
                    Console.WriteLine("ERROR: This OraProvCfg supports .NET framework version 2 or higher");
                    Console.WriteLine("For example: v2.0.50727");
                    return;
                }

                if (m_paramList[VERBOSE] != null)
                {
                    // Boolean.Parse accepts only true or false text. Anything else throws and
                    // lands in the outer catch, which prints the message and the help.
                    m_bVerbose = Boolean.Parse(m_paramList[VERBOSE].ToString());
                }

                if (m_paramList[LOG] != null)
                {
                    // Logging is switched on only after Logger has its file name, so no earlier
                    // message reaches the log.
                    Logger.LogfileName = m_paramList[LOG].ToString();
                    m_bLogEnabled = true;
                }

                // The || short-circuits, so allowRelativePath is not read when allowUNCPath is
                // invalid. Both flags keep their defaults when their switches are absent.
                if (!ReadBooleanParameter(ALLOW_UNC_PATH, "allowUNCPath", ref m_bAllowUNCPath) ||
                    !ReadBooleanParameter(ALLOW_RELATIVE_PATH, "allowRelativePath", ref m_bAllowRelativePath))
                {
                    ShowHelp();
                    return;
                }

                #region GAC Registration/Unregistration
            
                // Every mode except internal_clean_up needs an action. The value was lowercased
                // during parsing.
                string action = m_paramList[ACTION] != null ? m_paramList[ACTION].ToString() : null;
                if (action == null)
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Parameter <action> missing.");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Parameter <action> missing. \r\n");

                    ShowHelp();
                    return;
                }

                // Attached before any task runs, so that reflection-only loads from a provider
                // path can resolve the assemblies they reference by name.
                AppDomain.CurrentDomain.ReflectionOnlyAssemblyResolve += new ResolveEventHandler(ReflectionOnlyAssemblyResolve);

                if (action.Equals("gac") || action.Equals("ungac"))
                {
                   // gac and ungac share one task, which reads the action again to choose the
                   // direction.
                   Perform_GAC_Task();
                }
                #endregion

                #region Performance Counters Registration/Unregistration
                else if (action.Equals("register") || action.Equals("unregister"))
                {
                    // This branch needs both /product and /component. If either was not given,
                    // ToString throws, and the outer catch reports it together with the help text.
                    string product = m_paramList[PRODUCT].ToString();
                    string component = m_paramList[COMPONENT].ToString();

                    // Counters are handled only for the two provider products, and the component
                    // must be exactly "perfcounter".
                    if (product.Equals(ODP) || product.Equals(ODPM))
                    {
                        if (component.Equals("perfcounter"))
                        {
                            Perform_PerformanceCounter_Task();
                        }
                        else
                        {
                            if (m_bVerbose)
                                Console.WriteLine("ERROR: Invalid <component> specified: " + component);

                            if (m_bLogEnabled)
                                Logger.Log("ERROR: Invalid <component> specified: " + component + "\r\n");

                            ShowHelp();
                            return;
                        }
                    }
                    else
                    {
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: Invalid <product> specified: " + product);

                        if (m_bLogEnabled)
                            Logger.Log("ERROR: Invalid <product> specified: " + product + "\r\n");

                        ShowHelp();
                    }
                    // Returns here so that no later region runs for a counter action.
                    return;
                }
                #endregion

                #region Machine.Config Configuration/Unconfiguration
                else if (action.Equals("config") || action.Equals("unconfig"))
                {

                    // These flags narrow the machine configuration. oraclepermission goes to the
                    // web trust files instead, while dbproviderfactory or configsection limit
                    // which machine.config entries are touched.
                    bool bConfigODPMAttributes = false;
                    bool bConfigODPMProviderFactory = false;
                    bool bConfigODPMConfigSection = false;

                    string component = m_paramList[COMPONENT] as string;
                    string product = m_paramList[PRODUCT] != null ? 
                                    m_paramList[PRODUCT].ToString() : null;

                    // The == operator compares string contents and is null-safe, so a missing
                    // /product simply skips this branch.
                    if (product == ODE)
                    {
                        if (action.Equals("config"))
                        {
                            Perform_ODE_Configuration();
                        }
                        else
                        {
                            Perform_ODE_Unconfiguration();
                        }
                    }
                    else
                    {
                        // An unrecognized component sets no flag and falls through to a full
                        // machine configuration, where the product-specific validation decides
                        // whether that component is allowed.
                        if (component != null && component.Length > 0)
                        {
                            if (component.Equals("oraclepermission"))
                            {
                                Perform_PermissionConfiguration_Task();
                                bConfigODPMAttributes = true;
                            }
                            else if (component.Equals("dbproviderfactory"))
                            {
                                bConfigODPMProviderFactory = true;
                            }
                            else if (component.Equals("configsection"))
                            {
                                bConfigODPMConfigSection = true;
                            }
                        }

                        // Runs for every component except oraclepermission, including when no
                        // component is given.
                        if (!bConfigODPMAttributes)
                            Perform_MachineConfiguration_Task(bConfigODPMProviderFactory, bConfigODPMConfigSection);
                    }
                }
                #endregion

                else
                {
                    // Any other action text ends with an error and the usage text.
                    Console.WriteLine("ERROR: Invalid <action> parameter value: {0}", action);
                    ShowHelp();
                }
            }
            catch (Exception ex)
            {
                // Every exception from any task ends here. Edits that a task already saved before
                // the exception stay saved.
                Console.WriteLine("Error: {0}", ex.Message);
                ShowHelp();
            }
            finally
            {
                // Runs after every return above, including the early help exits.
                Logger.Dispose();
            }
        }

        /// <summary>
        /// Path segments appended one at a time to this program's directory.
        /// </summary>
        static private readonly string[] extprocPath =
                        new string[] {"..", "..", "..", "bin", "extproc.exe.config"};
	    static private string extproc_path = string.Empty;

        /// <summary>
        /// Builds extproc_path from the executing assembly's CodeBase URI. Path.Combine does not
        /// collapse "..". For a program in &lt;dir&gt;\x\y\z the result is
        /// &lt;dir&gt;\x\y\z\..\..\..\bin\extproc.exe.config, which the file APIs resolve to
        /// &lt;dir&gt;\bin\extproc.exe.config.
        /// </summary>
        static private void Initialise_Extprocpath()
        {
            // Assuming OraProvCfg is located at the same directory as ODP.NET assemblies
            extproc_path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
            for (int i = 0; i < extprocPath.Length; i++)
            {
                extproc_path = Path.Combine(extproc_path, extprocPath[i]);                
            }
        }

        /// <summary>
        /// Removes each dependentAssembly node whose assemblyIdentity names either assembly. nsmgr
        /// must map the prefix ns to the asm.v1 namespace, as both callers do.
        /// </summary>
        static private void Remove_ODE_Entries(XmlNodeList dependentAssemblyNodeList, XmlNamespaceManager nsmgr)
        {
            // Remove Oracle.DataAccess.DLL and Oracle.Database.Extensions.dll from extproc.exe.config
            foreach (XmlNode node in dependentAssemblyNodeList)
            {
                // descendant:: limits the search to the current dependentAssembly, unlike a
                // leading //, so each node is judged by its own identity.
                string strXPath1 = string.Format("descendant::ns:assemblyIdentity[@name=\"{0}\"]",
                                            ODP_THICK_ASSEMBLY_NAME);
                string strXPath2 = string.Format("descendant::ns:assemblyIdentity[@name=\"{0}\"]",
                                            ODE_ASSEMBLY_NAME);

                XmlElement odpIdentity = (XmlElement)node.SelectSingleNode(strXPath1, nsmgr);
                XmlElement odeIdentity = (XmlElement)node.SelectSingleNode(strXPath2, nsmgr);

                if (odpIdentity != null || odeIdentity != null)
                {
                    // The whole dependentAssembly element is removed, including its codeBase and
                    // redirects. When both identities match, the message names the unmanaged
                    // assembly.
                    node.ParentNode.RemoveChild(node);
                    if (odpIdentity != null)
                    {
                        if (m_bVerbose)
                            Console.WriteLine("INFO: " + ODP_THICK_ASSEMBLY_NAME + ".Dll entry removed from extproc!");
                        if (m_bLogEnabled)
                            Logger.Log("INFO: " + ODP_THICK_ASSEMBLY_NAME + ".Dll entry removed from extproc!\r\n");
                    }
                    else
                    {
                        if (m_bVerbose)
                            Console.WriteLine("INFO: " + ODE_ASSEMBLY_NAME + ".Dll entry removed from extproc!");
                        if (m_bLogEnabled)
                            Logger.Log("INFO: " + ODE_ASSEMBLY_NAME + ".Dll entry removed from extproc!\r\n");
                    }
                }
            }
        }

        // Removes Binding Config for ODP.NET from extproc.exe.config
        static private void Perform_ODE_Unconfiguration()
        {
            // Only action and product may be non-null here. VerifyInputParameters rejects any
            // other switch given, apart from verbose, log and the two path flags.
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PRODUCT);

            // extproc_path must be set before the existence check below.
            Initialise_Extprocpath();
 
            if (VerifyInputParameters(m_paramList, requiredParamList))
            {
                if (File.Exists(extproc_path))
                {
                    XmlDocument docData = new XmlDocument();
                    docData.PreserveWhitespace = false;
                    // Setting XmlResolver to null stops the reader from fetching external DTDs or
                    // entities. The reader is closed right after Load so that the same file can be
                    // rewritten later.
                    XmlTextReader xtrReader = new XmlTextReader(extproc_path); 
                    xtrReader.Normalization = true;
                    xtrReader.XmlResolver = null;
                    docData.Load(xtrReader);
                    xtrReader.Close();

                    XmlNamespaceManager nsmgr =
                        new XmlNamespaceManager(docData.NameTable);
                    // The binding elements live in this namespace, so every XPath here uses the ns
                    // prefix; unprefixed names would not match them.
                    nsmgr.AddNamespace("ns", "urn:schemas-microsoft-com:asm.v1");

                    // A leading // searches the whole document, so the first assemblyBinding
                    // anywhere in the file is used.
                    XmlNode assemblyBindingNode = docData.SelectSingleNode("//ns:assemblyBinding", nsmgr);
                    if (assemblyBindingNode == null)
                    {
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: assemblyBinding Section doesn't exist!");
                        if (m_bLogEnabled)
                            Logger.Log("ERROR: assemblyBinding Section doesn't exist!\r\n");
                        return;
                    }

                    // This // also starts at the document root, not at assemblyBindingNode, so it
                    // collects dependentAssembly elements from the whole file.
                    XmlNodeList dependentAssemblyNodeList = 
                        assemblyBindingNode.SelectNodes("//ns:dependentAssembly", nsmgr);
                    if (dependentAssemblyNodeList.Count == 0)
                    {
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: dependentAssembly Sections doesn't exist!");
                        if (m_bLogEnabled)
                            Logger.Log("ERROR: dependentAssembly Sections doesn't exist!\r\n");
                        return;
                    }

                    Remove_ODE_Entries(dependentAssemblyNodeList, nsmgr);

                    // To ensure Carriage Return is maintained
                    docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                    docData.Save(extproc_path);
                }
                else
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: File extproc.exe.config doesn't exist!");
                    if (m_bLogEnabled)
                        Logger.Log("ERROR: File extproc.exe.config doesn't exist!\r\n");
                }
            }
        }

        // Adds Binding Config for ODP.NET in extproc.exe.config
	    static private void Perform_ODE_Configuration()
	    {
		    // Same parameter rule as the unconfiguration task: only action and product may be
		    // given.
		    ArrayList requiredParamList = new ArrayList();
		    requiredParamList.Add(ACTION);
		    requiredParamList.Add(PRODUCT);

		    Initialise_Extprocpath();
 
		    if (VerifyInputParameters(m_paramList, requiredParamList))
		    {
			    XmlDocument docData = new XmlDocument();
			
			    // A missing or zero-length file is replaced by one holding only an empty
			    // configuration element, saved at once, so the code below can assume that root
			    // exists.
			    if (!File.Exists(extproc_path) || 
				    new FileInfo(extproc_path).Length == 0)
			    {
			
				    XmlElement elConfig = docData.CreateElement("configuration");
				    docData.AppendChild(elConfig);
				    // To ensure Carriage Return is maintained
				    docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
				    docData.Save(extproc_path);
			    }
			    else
			    {

				    // An existing file is loaded the same way as elsewhere: whitespace is not
				    // preserved and external resolution is off.
				    docData.PreserveWhitespace = false;
				    XmlTextReader xtrReader = new XmlTextReader(extproc_path); 
				    xtrReader.Normalization = true;
				    xtrReader.XmlResolver = null;
				    docData.Load(xtrReader);
				    xtrReader.Close();
			    }
			
			    string strXPath = string.Empty;
			
			    strXPath = "/configuration";

			    // configNode is the unprefixed root. The runtime element is created under it when
			    // absent and then selected again.
			    XmlNode configNode = docData.SelectSingleNode(strXPath);

			    strXPath = "/configuration/runtime";
			    XmlNode runtimeNode = docData.SelectSingleNode(strXPath);

			    if (runtimeNode == null)
			    {
				    XmlElement elRuntime = docData.CreateElement("runtime");
				    configNode.AppendChild(elRuntime);
				    runtimeNode = docData.SelectSingleNode(strXPath);
			    }

			    strXPath = "configuration/runtime/assemblyBinding";

			    // The namespace is registered so that assemblyBinding can be created in it and
			    // found again with ns: queries; the runtime reads binding rules only from that
			    // namespace.
			    XmlNamespaceManager nsmgr = new XmlNamespaceManager(docData.NameTable);
			    nsmgr.AddNamespace("ns", "urn:schemas-microsoft-com:asm.v1");
			    XmlNode assemblyBindingNode = docData.SelectSingleNode("//ns:assemblyBinding", nsmgr);

			    // When no assemblyBinding exists, one is created under runtime and then found
			    // again through the namespace-aware path.
			    if (assemblyBindingNode == null)
			    {
				    XmlElement elAssemblyBinding = docData.CreateElement("assemblyBinding", 
																	    "urn:schemas-microsoft-com:asm.v1");
				    runtimeNode.AppendChild(elAssemblyBinding);
				    assemblyBindingNode = docData.SelectSingleNode("//ns:assemblyBinding", nsmgr);
			    }
			    else if ( assemblyBindingNode.Attributes["xmlns"] != null
				    && !assemblyBindingNode.Attributes["xmlns"].Equals("urn:schemas-microsoft-com:asm.v1"))
			    {
				    assemblyBindingNode.Attributes["xmlns"].Value = "urn:schemas-microsoft-com:asm.v1";
			    }

			    // Existing entries for both assemblies are removed first, so running config twice
			    // does not leave duplicate bindings.
			    XmlNodeList dependentAssemblyNodeList = 
				    assemblyBindingNode.SelectNodes("//ns:dependentAssembly", nsmgr);
			    if (dependentAssemblyNodeList.Count > 0)
			    {
                    Remove_ODE_Entries(dependentAssemblyNodeList, nsmgr);
			    }

			    // The folder choice follows the major version of the runtime running this tool,
			    // not /frameworkversion: 4 selects the "4" folder and anything else selects "2.x".
			    string fxVersion = Environment.Version.Major.ToString();
			    string strPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			    string strFullPath = strPath;

				    // ODP.NET.DLL will always be in the Basedir-instant-.NET
			    if (fxVersion == "4")
			    {
                    // Example: for a program in <dir>\x\y\z this gives <dir>\x\y\z\..\..\..\
                    // followed by the provider folder, bin, 4 and ODP_ASSEMBLY, which resolves
                    // three levels up from the program.
                    string[] candidatePathsODP = new string[] {"..", "..", "..",
                                                "ODP.NET", "bin", "4", ODP_ASSEMBLY};
                    for (int i = 0; i < candidatePathsODP.Length; i++)
                    {
                        strFullPath = Path.Combine(strFullPath, candidatePathsODP[i]);
                    }
			    }
			    else
			    {
				    string[] candidatePathsODP = new string[] {"..", "..", "..",
															"ODP.NET", "bin", "2.x", ODP_ASSEMBLY};
				    for (int count = 0; count < candidatePathsODP.Length; count++)
				    {
					    strFullPath = Path.Combine(strFullPath, candidatePathsODP[count]);
				    }
			    }

			    // AssemblyName.GetAssemblyName reads the manifest without loading the assembly. A
			    // missing file throws, and Main's catch reports it.
			    AssemblyName assemblyODP = AssemblyName.GetAssemblyName(strFullPath);

			    if (assemblyODP == null)
			    {
				    if (m_bVerbose)
					    Console.WriteLine("ERROR: Unable to load assembly " + ODP_ASSEMBLY );
				    if (m_bLogEnabled)
					    Logger.Log("ERROR: Unable to load assembly " + ODP_ASSEMBLY + "\r\n"); 
				    return;
			    }

			    // BitConverter produces uppercase hex pairs joined by dashes, such as "AB-CD".
			    // Removing the dashes leaves the uppercase token that is written into
			    // assemblyIdentity.
			    string publicKeyToken = 
				    BitConverter.ToString(assemblyODP.GetPublicKeyToken()).Replace("-", "");
			    string version = assemblyODP.Version.ToString();
			    // CodeBase is a file URI. LocalPath turns it back into the plain path that is
			    // written as the codeBase href.
			    string codeBase = new Uri(assemblyODP.CodeBase).LocalPath;

			    // ODP entries are added before ODE entries, and both are appended at the end of
			    // assemblyBinding.
			    CreateBindConfigForAssembly(docData, assemblyBindingNode, assemblyODP.Name, 
										    publicKeyToken, version, codeBase);

			    // ODE will always be in the Basedir-instant-.NET
			    string strFullPath1 = strPath;
			    // Same folder rule as above, but under the ODE folder and with ODE_ASSEMBLY.
			    if (fxVersion == "4")
			    {
                    string[] candidatePathsODE = new string[] {"..", "..", "..",
                                                "ODE.NET", "bin", "4", ODE_ASSEMBLY};
                    for (int i = 0; i < candidatePathsODE.Length; i++)
                    {
                        strFullPath1 = Path.Combine(strFullPath1, candidatePathsODE[i]);
                    }
			    }
			    else
			    {
				    string[] candidatePathsODE = new string[] {"..", "..", "..",
															"ODE.NET", "bin", "2.x", ODE_ASSEMBLY};
				    for (int count = 0; count < candidatePathsODE.Length; count++)
				    {
					    strFullPath1 = Path.Combine(strFullPath1, candidatePathsODE[count]);
				    }
			    }

			    AssemblyName assemblyODE = AssemblyName.GetAssemblyName(strFullPath1);

			    if (assemblyODE == null)
			    {
				    if (m_bVerbose)
					    Console.WriteLine("ERROR: Unable to load assembly " + strFullPath1 );
				    if (m_bLogEnabled)
					    Logger.Log("ERROR: Unable to load assembly " + strFullPath1 + "\r\n"); 
			    }
 
			    publicKeyToken = 
				    BitConverter.ToString(assemblyODE.GetPublicKeyToken()).Replace("-", "");
			    version = assemblyODE.Version.ToString();
			    codeBase = new Uri(assemblyODE.CodeBase).LocalPath;

			    CreateBindConfigForAssembly(docData, assemblyBindingNode, assemblyODE.Name, 
										    publicKeyToken, version, codeBase);

			    // To ensure Carriage Return is maintained
			    docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
			    // All edits so far happened in memory. The file is written once here, after line
			    // endings are normalized.
			    docData.Save(extproc_path);
		    }
	    }

        /// <summary>
        /// Appends dependentAssembly elements for one assembly under assemblyBindingNode. The first
        /// character of version picks the layout. '4' writes three entries and '2' writes five;
        /// each of these redirects one old version range to version and turns publisher policy off.
        /// Any other major version writes a single entry with identity and codeBase only. Every
        /// element is created in the asm.v1 namespace so that it matches the binding node.
        /// </summary>
        static private void CreateBindConfigForAssembly(XmlDocument docData, XmlNode assemblyBindingNode,
            string assemblyName, string publicKeyToken, string version, string href)
        {
            if (version[0] == '4')
            {
                // One dependentAssembly is written per range, because each carries a single
                // bindingRedirect.
                for (int i = 1; i <= 3; i++)
                {
                    XmlElement elDependentAssembly = docData.CreateElement("dependentAssembly", "urn:schemas-microsoft-com:asm.v1");
                    XmlElement elAssemblyIdentity = docData.CreateElement("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");
                    elAssemblyIdentity.SetAttribute("name", assemblyName);
                    elAssemblyIdentity.SetAttribute("publicKeyToken", publicKeyToken);
                    elAssemblyIdentity.SetAttribute("culture", "neutral");

                    XmlElement elCodeBase = docData.CreateElement("codeBase", "urn:schemas-microsoft-com:asm.v1");
                    elCodeBase.SetAttribute("version", version);
                    elCodeBase.SetAttribute("href", href);

                    XmlElement elPublisherPolicy = docData.CreateElement("publisherPolicy", "urn:schemas-microsoft-com:asm.v1");
                    elPublisherPolicy.SetAttribute("apply", "no");

                    XmlElement elBindingRedirect = docData.CreateElement("bindingRedirect", "urn:schemas-microsoft-com:asm.v1");
                    switch (i)
                    {
                        case 1:
                            elBindingRedirect.SetAttribute("oldVersion", "4.112.0.0-4.112.9999.9999");
                            break;
                        case 2:
                            elBindingRedirect.SetAttribute("oldVersion", "4.121.0.0-4.121.9999.9999");
                            break;
                        case 3:
                            elBindingRedirect.SetAttribute("oldVersion", "4.122.0.0-" + version);
                            break;
                        default:
                            break;
                    }
                    // newVersion is always the assembly's own version, so every range resolves to
                    // the file named in codeBase.
                    elBindingRedirect.SetAttribute("newVersion", version);

                    // Children are appended in this order: identity, codeBase, publisherPolicy,
                    // bindingRedirect.
                    elDependentAssembly.AppendChild(elAssemblyIdentity);
                    elDependentAssembly.AppendChild(elCodeBase);
                    elDependentAssembly.AppendChild(elPublisherPolicy);
                    elDependentAssembly.AppendChild(elBindingRedirect);

                    assemblyBindingNode.AppendChild(elDependentAssembly);
                    if (m_bVerbose)
                    {
                        Console.WriteLine();
                        Console.WriteLine("INFO: The following section has been added to extproc.exe.config .");
                        Console.WriteLine(elDependentAssembly.OuterXml);
                        Console.WriteLine();
                    }
                    if (m_bLogEnabled)
                    {
                        Logger.Log("\r\n");
                        Logger.Log("INFO: The following section has been added to extproc.exe.config.\r\n");
                        Logger.Log(elDependentAssembly.OuterXml);
                        Logger.Log("\r\n");
                    }
                }
            }
            else if (version[0] == '2')
            {
                for (int i = 1; i <= 5; i++)
                {
                    XmlElement elDependentAssembly = docData.CreateElement("dependentAssembly", "urn:schemas-microsoft-com:asm.v1");
                    XmlElement elAssemblyIdentity = docData.CreateElement("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");
                    elAssemblyIdentity.SetAttribute("name", assemblyName);
                    elAssemblyIdentity.SetAttribute("publicKeyToken", publicKeyToken);
                    elAssemblyIdentity.SetAttribute("culture", "neutral");

                    XmlElement elCodeBase = docData.CreateElement("codeBase", "urn:schemas-microsoft-com:asm.v1");
                    elCodeBase.SetAttribute("version", version);
                    elCodeBase.SetAttribute("href", href);

                    XmlElement elPublisherPolicy = docData.CreateElement("publisherPolicy", "urn:schemas-microsoft-com:asm.v1");
                    elPublisherPolicy.SetAttribute("apply", "no");

                    XmlElement elBindingRedirect = docData.CreateElement("bindingRedirect", "urn:schemas-microsoft-com:asm.v1");
                    switch (i)
                    {
                        case 1:
                            elBindingRedirect.SetAttribute("oldVersion", "2.102.0.0-2.102.9999.9999");
                            break;
                        case 2:
                            elBindingRedirect.SetAttribute("oldVersion", "2.111.0.0-2.111.9999.9999");
                            break;
                        case 3:
                            elBindingRedirect.SetAttribute("oldVersion", "2.112.0.0-2.112.9999.9999");
                            break;
                        case 4:
                            elBindingRedirect.SetAttribute("oldVersion", "2.121.0.0-2.121.9999.9999");
                            break;
                        case 5:
                            elBindingRedirect.SetAttribute("oldVersion", "2.122.0.0-" + version);
                            break;
                        default:
                            break;
                    }
                    elBindingRedirect.SetAttribute("newVersion", version);

                    elDependentAssembly.AppendChild(elAssemblyIdentity);
                    elDependentAssembly.AppendChild(elCodeBase);
                    elDependentAssembly.AppendChild(elPublisherPolicy);
                    elDependentAssembly.AppendChild(elBindingRedirect);

                    assemblyBindingNode.AppendChild(elDependentAssembly);
                    if (m_bVerbose)
                    {
                        Console.WriteLine();
                        Console.WriteLine("INFO: The following section has been added to extproc.exe.config .");
                        Console.WriteLine(elDependentAssembly.OuterXml);
                        Console.WriteLine();
                    }
                    if (m_bLogEnabled)
                    {
                        Logger.Log("\r\n");
                        Logger.Log("INFO: The following section has been added to extproc.exe.config.\r\n");
                        Logger.Log(elDependentAssembly.OuterXml);
                        Logger.Log("\r\n");
                    }
                }
            }
            else
            {
                XmlElement elDependentAssembly = docData.CreateElement("dependentAssembly", "urn:schemas-microsoft-com:asm.v1");
                XmlElement elAssemblyIdentity = docData.CreateElement("assemblyIdentity", "urn:schemas-microsoft-com:asm.v1");
                elAssemblyIdentity.SetAttribute("name", assemblyName);
                elAssemblyIdentity.SetAttribute("publicKeyToken", publicKeyToken);
                elAssemblyIdentity.SetAttribute("culture", "neutral");

                XmlElement elCodeBase = docData.CreateElement("codeBase", "urn:schemas-microsoft-com:asm.v1");
                elCodeBase.SetAttribute("version", version);
                elCodeBase.SetAttribute("href", href);

                elDependentAssembly.AppendChild(elAssemblyIdentity);
                elDependentAssembly.AppendChild(elCodeBase);

                assemblyBindingNode.AppendChild(elDependentAssembly);
                if (m_bVerbose)
                {
                    Console.WriteLine();
                    Console.WriteLine("INFO: The following section has been added to extproc.exe.config .");
                    Console.WriteLine(elDependentAssembly.OuterXml);
                    Console.WriteLine();
                }
                if (m_bLogEnabled)
                {
                    Logger.Log("\r\n");
                    Logger.Log("INFO: The following section has been added to extproc.exe.config.\r\n");
                    Logger.Log(elDependentAssembly.OuterXml);
                    Logger.Log("\r\n");
                }
            }
        }


        /// <summary>
        /// Resolves dependencies of reflection-only loads by their full display name.
        /// Assembly.ReflectionOnlyLoad throws if the name cannot be found, and the exception
        /// surfaces in the caller's handler.
        /// </summary>
        static private Assembly ReflectionOnlyAssemblyResolve(object sender, ResolveEventArgs args)
        {
            return Assembly.ReflectionOnlyLoad(args.Name);
        }

        /// <summary>
        /// 
        /// Does machine config for ODPU or ODPM
        /// </summary>
        static private void Perform_MachineConfiguration_Task(bool bConfigureOnlyProviderFactory,
                                                              bool bConfigureOnlyConfigSectionEntries)
        {
            // Dispatches on the lowercased product. odp and odpm share
            // DataProviderMachineConfiguration with a managed flag, aspnet has its own path, and
            // anything else prints usage.
            string product = m_paramList[PRODUCT].ToString();

            if (product.Equals(ODP))
            {
                // ODP.NET unmanaged provider
                DataProviderMachineConfiguration(false, 
                                                 bConfigureOnlyProviderFactory, 
                                                 bConfigureOnlyConfigSectionEntries);
            }
            else if (product.Equals(ODPM))
            {
                // ODP.NET managed provider
                DataProviderMachineConfiguration(true,
                                                 bConfigureOnlyProviderFactory, 
                                                 bConfigureOnlyConfigSectionEntries);
            }
            else if (product.Equals(ASPNET))
            {
                ASPNET_MachineConfiguration();
            }
            else
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Invalid <prod> parameter value: " + product);

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Invalid <prod> parameter value: " + product + "\r\n");

                ShowHelp();
            } 
        }

        static private void Perform_PermissionConfiguration_Task()
        {
            // The permission entry is written only for the two provider products; the web
            // configuration task is entered only after this check.
            string product = m_paramList[PRODUCT] as string;

            if (!product.Equals(ODP) && !product.Equals(ODPM))
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Invalid <prod> parameter value: " + product);

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Invalid <prod> parameter value: " + product + "\r\n");

                ShowHelp();
                return;
            }

            // Edits both trust-level files through DataProviderWebConfiguration.
            DataProviderWebConfiguration();
        }

        /// <summary>
        /// Parses an optional true/false switch into parameterValue. An absent switch returns true
        /// and keeps the default. Any text other than true or false, in any case, is reported,
        /// leaves the value untouched and returns false, so Main shows usage.
        /// </summary>
        static private bool ReadBooleanParameter(string parameter, string optionName, ref bool parameterValue)
        {
            if (m_paramList[parameter] == null) return true;

            string strParameterValue = m_paramList[parameter].ToString();
            if (string.Equals(strParameterValue, "true", StringComparison.OrdinalIgnoreCase))
            {
                parameterValue = true;
                return true;
            }

            if (string.Equals(strParameterValue, "false", StringComparison.OrdinalIgnoreCase))
            {
                parameterValue = false;
                return true;
            }

            if (m_bVerbose)
                Console.WriteLine("ERROR: <" + optionName + "> can have only 'true' or 'false' value.");

            if (m_bLogEnabled)
                Logger.Log("ERROR: <" + optionName + "> can have only 'true' or 'false' value. \r\n");

            return false;
        }

        /// <summary>
        /// Verify provided input matches expecte list of parameters.
        /// </summary>
        /// <param name="paramTable"></param>
        /// <param name="reqParamList"></param>
        static private bool VerifyInputParameters(Hashtable paramTable, ArrayList reqParamList)
        {
            // verify all the parameters
            if (paramTable == null || reqParamList == null)
                return true;

            // Checks m_paramList against reqParamList. Each required key must have a non-null
            // value, and any other key with a value is illegal, except verbose, log, allowuncpath
            // and allowrelativepath, which are always allowed. Example: with action=gac,
            // providerpath=x and product=odp against the required list {action, providerpath}, the
            // product key matches nothing and has a value, so the check fails. Returns true when
            // either argument is null.
            int reqParamCount = reqParamList.Count;
            bool bFoundMatch = false;

            // Hashtable order is unspecified, so it decides which error is reported first, but not
            // the overall result.
            foreach (DictionaryEntry par in paramTable)
            {
                if (!par.Key.ToString().Equals(VERBOSE)
                    && !par.Key.ToString().Equals(LOG)
                    && !par.Key.ToString().Equals(ALLOW_UNC_PATH)
                    && !par.Key.ToString().Equals(ALLOW_RELATIVE_PATH))
                {
                    // bFoundMatch is reset on every pass and set only when the key matches. A
                    // match that has a value breaks out of the loop with the flag still true.
                    for (int i = 0; i < reqParamCount; i++)
                    {
                        bFoundMatch = false;
                        if (reqParamList[i].ToString().Equals(par.Key.ToString()))
                        {
                            bFoundMatch = true;
                            // check if the value is null
                            if (par.Value != null)
                            {
                                break;
                            }
                            // A required key whose value is null means the switch was not given.
                            // Usage is shown here, so callers only need to return.
                            if (m_bVerbose)
                                Console.WriteLine("ERROR: Not all parameters provided.");

                            if (m_bLogEnabled)
                                Logger.Log("ERROR: Not all parameters provided. \r\n");

                            ShowHelp();
                            return false;
                        }
                    }

                    // Optional keys left null are fine; only keys that have values and are missing
                    // from the required list count as illegal.
                    if (!bFoundMatch && par.Value != null)
                    {
                        // illegal parameter came
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: Illegal parameter(s) specified");

                        if (m_bLogEnabled)
                            Logger.Log("ERROR: Illegal parameter(s) specified. \r\n");

                        ShowHelp();
                        return false;
                    }
                }
            }       // foreach

            return true;
        }

        /// <summary>
        /// Adds or removes the provider's permission entry in the high and medium trust web
        /// configuration files. It requires action, product, component and frameworkversion. Config
        /// also needs exactly one of productversion or providerpath, while unconfig accepts either
        /// one or neither.
        /// </summary>
        static private void DataProviderWebConfiguration()
        {
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PRODUCT);
            requiredParamList.Add(COMPONENT);
            requiredParamList.Add(FRAMEWORK_VERSION);

            string productVersion = m_paramList[PRODUCT_VERSION] != null ? 
                                    m_paramList[PRODUCT_VERSION].ToString() : null;
            string providerPath = m_paramList[PROVIDER_PATH] != null ? 
                                  m_paramList[PROVIDER_PATH].ToString() : null;

            // The XOR is true only when exactly one of the two is given. With both or with
            // neither, !(a ^ b) is true and config stops here.
            if (m_paramList[ACTION].ToString() == "config"
                && !((productVersion != null) ^ (providerPath != null)))
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Provide either <productversion> or <providerpath>.");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Provide either <productversion> or <providerpath>. \r\n");

                return;
            }

            // Whichever of the two was supplied becomes required, so VerifyInputParameters accepts
            // it instead of calling it illegal.
            if (providerPath != null)
            {
                requiredParamList.Add(PROVIDER_PATH);
            }
            if (productVersion != null)
            {
                requiredParamList.Add(PRODUCT_VERSION);
            }

            if (VerifyInputParameters(m_paramList, requiredParamList))
            {
                bool bRemoveAllEntries = false;

                if (m_paramList[ACTION].ToString() == "unconfig")
                {
                    // With neither value, GetOrclPermFullName returns the bare class name and sets
                    // bRemoveAllEntries. Every permission entry whose class contains that name is
                    // then removed.
                    string orclPermFullName = GetOrclPermFullName(providerPath, productVersion, out bRemoveAllEntries);

                    RemoveDataProviderWebEntries(TrustLevel.High, orclPermFullName, bRemoveAllEntries);
                    RemoveDataProviderWebEntries(TrustLevel.Medium, orclPermFullName, bRemoveAllEntries);
                }
                else
                {
                    string frameworkVersion = m_paramList[FRAMEWORK_VERSION].ToString();

                    string orclPermFullName = GetOrclPermFullName(providerPath, productVersion, out bRemoveAllEntries);

                    // Each trust level first loses any entry with the exact same class name, and
                    // then the new entry is prepended, so repeated config does not add duplicates.
                    // The false argument keeps the removal exact.
                    RemoveDataProviderWebEntries(TrustLevel.High, orclPermFullName, false);
                    CreateDataProviderWebEntries(TrustLevel.High, orclPermFullName);
                    RemoveDataProviderWebEntries(TrustLevel.Medium, orclPermFullName, false);
                    CreateDataProviderWebEntries(TrustLevel.Medium, orclPermFullName);
                }
            }
        }

        /// <summary>
        /// Compares suppliedVersion with the Version in the type of the DbProviderFactories add
        /// entry for clientInvariant. With no factories node or no entry it returns Greater, so the
        /// caller treats the new version as an upgrade; existingVersion then stays empty.
        /// </summary>
        static private VersionCompare CheckIfNewerVersionIsBeingSet(XmlDocument docData, string suppliedVersion, string clientInvariant, out string existingVersion)
        {
            existingVersion = string.Empty;
            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']/*[local-name() = 'DbProviderFactories']";
            XmlNode factoriesNode = docData.SelectSingleNode(strXPath);
            if (factoriesNode != null)
            {
                strXPath = string.Format("add[@invariant=\"{0}\"]", clientInvariant);
                XmlElement elProvider = (XmlElement)factoriesNode.SelectSingleNode(strXPath);
                if (elProvider != null)
                {
                    string attrTypeVal = elProvider.GetAttribute("type");

                    existingVersion = ExtractVersionFromFullName(attrTypeVal);

                    // The argument order makes the result describe suppliedVersion relative to the
                    // existing one.
                    return CompareNewVersionWithExistingVersion(existingVersion, suppliedVersion);
                }
            }
           
            return VersionCompare.Greater;
        }

        internal static string ExtractVersionFromFullName(string assemblyName)
        {
            string version = null;
            if (assemblyName != null && assemblyName.Length > 0)
            {
                string [] details = assemblyName.Split(new char[] { ',' });
                
                foreach (string info in details)
                {
                    if (info.Trim().StartsWith("Version"))
                    {
                        // A part that starts with "Version" but has no '=' makes this index throw.
                        version = info.Split(new char[] {'='})[1].Trim();
                        break;
                    }
                }
            }

            return version;
        }

        /// <summary>
        /// Orders suppliedVersion against existingVersion, seen from the supplied side: Lesser
        /// means the supplied version is older. A null existing version means the config entry had
        /// no Version, and the result is InValidCompare. Once the strings differ, both need at
        /// least four dot-separated numeric parts, or parsing or indexing throws.
        /// </summary>
        internal static VersionCompare CompareNewVersionWithExistingVersion(string existingVersion, string suppliedVersion)
        {
            if (existingVersion == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("INFO:Invalid configuration entry is present in the config file!!");

                if (m_bLogEnabled)
                    Logger.Log("INFO: Invalid configuration entry is present in the config file!!");

                return VersionCompare.InValidCompare;
            }

            // Identical text returns before any parsing.
            if (existingVersion.Trim().Equals(suppliedVersion.Trim()))
                return VersionCompare.Equal;
              
            string[] existingVersionArray = existingVersion.Split(new char[] { '.' });
            string[] suppliedVersionArray = suppliedVersion.Split(new char[] { '.' });

            for (int i = 0; i < 4; i++)
            {
                int iSupplied = Int32.Parse(suppliedVersionArray[i]);
                int iExisting = Int32.Parse(existingVersionArray[i]);

                if (iSupplied < iExisting)
                {
                    return VersionCompare.Lesser;
                }
                else if (iSupplied > iExisting)
                {
                    return VersionCompare.Greater;
                }
            }

            return VersionCompare.Equal;
        }

        /// <summary>
        /// Applies the managed provider's settings under its own section in docData. On unconfig it
        /// removes that section or one version of it. Otherwise it parses /set and /unset, adds or
        /// updates settings and removes the listed ones under the version element. Returns whether
        /// anything changed, and returns false early when providerpath fails validation.
        /// </summary>
        static private bool SetMachineConfigEntriesForODPMParams(XmlDocument docData, bool bSectionHandlerRemoved)
        {
            bool bModified = false;

            string providerVersion = m_paramList[PRODUCT_VERSION] != null ? 
                                    m_paramList[PRODUCT_VERSION].ToString() : null;
            string providerPath = m_paramList[PROVIDER_PATH] != null ? 
                                m_paramList[PROVIDER_PATH].ToString() : null;

            if (m_paramList[ACTION].ToString() == "unconfig")
            {
                // bSectionHandlerRemoved carries the caller's isUnconfig. It is true only when
                // neither a version nor a path was given, and then the whole section is removed.
                bModified = RemoveODPMSectionEntries(docData, providerPath, providerVersion, 
                                                     bSectionHandlerRemoved);
            }
            else
            {
                // SET
                string strSet = (string)m_paramList[SET];
                // SET and UNSET keep their original case, because Main does not lowercase them.
                string strUnset = (string)m_paramList[UNSET];

                Dictionary<string, Dictionary<string, string>> dictOfSubsectionsForSet = null;

                Dictionary<string, List<string>> dictOfSubsectionsForUnset = null;

                if (providerPath != null)
                {
                    AssemblyName providerAssemblyName = null;
                    if (!ValidateProviderAssemblyPath(providerPath, null, out providerPath, out providerAssemblyName))
                        return false;

                    providerVersion = providerAssemblyName.Version.ToString();
                }

                // New dictionaries are created on every run. The parsers fill them, and a format
                // error can leave them partly filled.
                dictOfSubsectionsForSet = new Dictionary<string, Dictionary<string, string>>();
                dictOfSubsectionsForUnset = new Dictionary<string, List<string>>();

                if ((strSet != null) && (strSet.Length > 0))
                {
                    // The parser may change providerVersion to "*" when the value starts with
                    // "*\", and that becomes the version key passed on.
                    GetAttributesListForSet(strSet, ref providerVersion, dictOfSubsectionsForSet);
                    bModified = AddAttributesToODPMSection(docData, providerVersion, dictOfSubsectionsForSet);
                }

                if ((strUnset != null) && (strUnset.Length > 0))
                {
                    GetAttributesListForUnSet(strUnset, ref providerVersion, dictOfSubsectionsForUnset);
                    // The non-short-circuit | makes the removal run even when the set step has
                    // already changed something.
                    bModified = bModified | RemoveAttributesFromODPMSection(docData, providerVersion, dictOfSubsectionsForUnset);
                }
            }

            return bModified;
        }

        /// <summary>
        /// Parses /unset into a map from subsection name to a list of setting names. Entries are
        /// separated by '#', and each is subsection\name, or *\subsection\name, in which case
        /// productVersion becomes "*". Example: "*\distributedTransaction\omtsreco_ip_address"
        /// stores omtsreco_ip_address under distributedTransaction. A format error is reported and
        /// leaves the dictionary as filled so far.
        /// </summary>
        static private void GetAttributesListForUnSet(string parameters, ref string productVersion, Dictionary<string, List<string>> dictOfSubsectionsForUnset)
        {
            // The value must contain a first backslash; without one there is no subsection and
            // nothing is parsed.
            int iStart = parameters.IndexOf('\\');
            int iStop = -1;
            if (iStart == -1)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Unable to find subsection name in set");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Unable to find subsection name in set\r\n");

                return;
            }

            // A leading "*" segment must be followed by a second backslash, or there is no
            // subsection name after it.
            if (parameters.Substring(0, iStart) == "*")
            {
                productVersion = "*";

                // Move iStart to subsection name
                iStart += 1;

                iStop = parameters.IndexOf('\\', iStart);
                if (iStop == -1)
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Unable to find subsection name in set");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Unable to find subsection name in set\r\n");

                    return;
                }
            }

            // After a "*" prefix, the indexes below shift by one for every '#' entry, so each
            // entry must then carry its own "*\" prefix.
            string[] arrSubsection = parameters.Split(new char[] { '#' });
            try
            {
                foreach (string keyValue in arrSubsection)
                {
                    string potentialVersion = string.Empty;
                    string potentialSubSection = string.Empty;

                    if (productVersion == "*")
                    {
                        potentialSubSection = keyValue.Split(new char[] { '\\' })[1].Trim();
                        potentialVersion = keyValue.Split(new char[] { '\\' })[2].Trim();
                    }
                    else
                    {
                        potentialSubSection = keyValue.Split(new char[] { '\\' })[0].Trim();
                        potentialVersion = keyValue.Split(new char[] { '\\' })[1].Trim();
                    }

                    // Repeated subsections share one list, and names are added without removing
                    // duplicates.
                    if (!dictOfSubsectionsForUnset.ContainsKey(potentialSubSection))
                        dictOfSubsectionsForUnset.Add(potentialSubSection, new List<string>());

                    dictOfSubsectionsForUnset[potentialSubSection].Add(potentialVersion);
                }
            }
            catch (Exception)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Incorrect format in unset");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Incorrect format in unset\r\n");

            }
        }

        /// <summary>
        /// Parses /set into a map from subsection to (setting name → value). Each '#'-separated
        /// entry is subsection\name:value or *\subsection\name:value, and a "*" prefix changes
        /// productVersion to "*". Example: "distributedTransaction\oramts_sess_txntimetolive:240"
        /// stores 240 under that name in distributedTransaction. A format error is reported and
        /// stops parsing, keeping what was stored so far.
        /// </summary>
        static private void GetAttributesListForSet(string parameters, ref string productVersion, Dictionary<string, Dictionary<string, string>> dictOfSubsectionsForSet)
        {
            int iStart = parameters.IndexOf('\\');
            int iStop = -1;
            if (iStart == -1)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Unable to find subsection name in set");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Unable to find subsection name in set\r\n");

                return;
            }

            if (parameters.Substring(0, iStart) == "*")
            {
                productVersion = "*";

                // Move iStart to subsection name
                iStart += 1;

                iStop = parameters.IndexOf('\\', iStart);
                if (iStop == -1)
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Unable to find subsection name in set");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Unable to find subsection name in set\r\n");

                    return;
                }
            }

            string[] arrSubsection = parameters.Split(new char[] { '#' });
            try
            {
                foreach (string keyValue in arrSubsection)
                {
                    string key, value;
                    // Only the first colon splits key from value, so a value may contain colons
                    // itself: "s\n:a:b" gives the value "a:b".
                    int keyValueDelimIndex = keyValue.IndexOf(':');
                    if (keyValueDelimIndex == -1)
                        throw new FormatException();

                    key = keyValue.Substring(0, keyValueDelimIndex);
                    value = keyValue.Substring(keyValueDelimIndex + 1, keyValue.Length - keyValueDelimIndex - 1).Trim();

                    string potentialVersion = string.Empty;
                    string potentialSubSection = string.Empty;

                    if (productVersion == "*")
                    {
                        potentialSubSection = key.Split(new char[] { '\\' })[1].Trim();
                        potentialVersion = key.Split(new char[] { '\\' })[2].Trim();
                    }
                    else
                    {
                        potentialSubSection = key.Split(new char[] { '\\' })[0].Trim();
                        potentialVersion = key.Split(new char[] { '\\' })[1].Trim();
                    }

                    if (!dictOfSubsectionsForSet.ContainsKey(potentialSubSection))
                        dictOfSubsectionsForSet.Add(potentialSubSection, new Dictionary<string, string>());

                    // The indexer overwrites, so a name repeated within one /set keeps its last
                    // value.
                    dictOfSubsectionsForSet[potentialSubSection][potentialVersion] = value;
                }
            }
            catch (Exception)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Incorrect format in set");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Incorrect format in set\r\n");
            }
        }

        /// <summary>
        /// Appends a version element numbered providerVersion to the section and returns it through
        /// the out parameter. The callers have already checked that no such version exists.
        /// </summary>
        static private void CreateODPMVersionSection(XmlDocument docData, XmlNode odpmSectionNode, string providerVersion, out XmlNode odpmVersionNode)
        {
            XmlElement elVersion = docData.CreateElement("version");
            elVersion.SetAttribute("number", providerVersion);
            odpmSectionNode.AppendChild(elVersion);
            odpmVersionNode = elVersion;
        }

        /// <summary>
        /// Removes named setting elements from each listed subsection under one version element. A
        /// missing subsection is reported and skipped; a name that is not found is skipped
        /// silently. The success message appears only if at least one setting was removed.
        /// </summary>
        static private void RemoveODPMSettingElement(XmlDocument docData, XmlNode odpmVersionNode, Dictionary<string, List<string>> dictOfSubsectionsForUnset)
        {
            bool bRemoved = false;
            foreach (KeyValuePair<string, List<string>> kvpIter in dictOfSubsectionsForUnset)
            {
                // The subsection is matched by local name, and the user-supplied name goes
                // straight into the XPath expression.
                XmlNode odpmSubsectionNode = odpmVersionNode.SelectSingleNode("*[local-name() = '" + kvpIter.Key + "']");
                if (odpmSubsectionNode == null)
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Specified sub-section " + kvpIter.Key + " doesn't exist!");
                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Specified sub-section " + kvpIter.Key + " doesn't exist!\r\n");
                }
                else
                {
                    XmlNodeList odpmSettingNodes = odpmSubsectionNode.ChildNodes;
                    foreach (string keyIter in kvpIter.Value)
                    {
                        XmlNode odpmSettingNode = null;

                        // Comments are skipped, and the first child whose name attribute equals
                        // the requested name is removed, so duplicates need repeated runs.
                        foreach (XmlNode iter in odpmSettingNodes)
                        {
                            if (iter.NodeType != XmlNodeType.Comment
                                && iter.Attributes["name"].Value.Equals(keyIter))
                            {
                                odpmSettingNode = iter;
                                break;
                            }
                        }

                        if (odpmSettingNode != null)
                        {
                            if (odpmSettingNode.PreviousSibling != null && odpmSettingNode.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                                odpmSettingNode.RemoveChild(odpmSettingNode.PreviousSibling);
                            odpmSubsectionNode.RemoveChild(odpmSettingNode);
                            bRemoved = true;
                        }
                    }
                }

            }

            // Non-short-circuit & on two plain flags, which gives the same result as &&.
            if (m_bVerbose & bRemoved)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: <oracle.manageddataccess.client> section has been successfully modified");
                Console.WriteLine();
            }
            if (m_bLogEnabled & bRemoved)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: <oracle.manageddataccess.client> section has been successfully modified.\r\n");
                Logger.Log("\r\n");
            }
        }

        /// <summary>
        /// Writes /set values under one version element. A missing subsection is created and a
        /// missing setting is appended, unless updateonly is "true", in which case only existing
        /// settings change. An existing setting gets its value attribute replaced. bModified
        /// becomes true on any creation or change.
        /// </summary>
        static private void AddOrResetODPMSettingElement(XmlDocument docData, Dictionary<string, Dictionary<string, string>> dictOfSubsectionsForSet, XmlNode odpmVersionNode, ref bool bModified)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> kvpIter in dictOfSubsectionsForSet)
            {
                XmlNode odpmSubsectionNode = odpmVersionNode.SelectSingleNode("*[local-name() = '" + kvpIter.Key + "']");
                if (odpmSubsectionNode == null)
                {
                    // UPDATE_ONLY holds "true" or "false" here, because
                    // DataProviderMachineConfiguration normalized it before any section helper
                    // runs.
                    if (m_paramList[UPDATE_ONLY].ToString() == "true")
                       continue;

                    // The new subsection is appended after any existing children of the version
                    // element.
                    odpmSubsectionNode = docData.CreateElement(kvpIter.Key);
                    odpmVersionNode.AppendChild(odpmSubsectionNode);
                    bModified = true;
                }

                XmlNodeList odpmSettingNodes = odpmSubsectionNode.ChildNodes;
                foreach (KeyValuePair<string, string> keyVal in kvpIter.Value)
                {
                    XmlNode odpmSettingNode = null;

                    foreach (XmlNode iter in odpmSettingNodes)
                    {
                        if (iter.NodeType != XmlNodeType.Comment
                            && iter.Attributes["name"].Value.Equals(keyVal.Key))
                        {
                            odpmSettingNode = iter;
                            break;
                        }
                    }


                    if (odpmSettingNode == null)
                    {

                        if (m_paramList[UPDATE_ONLY].ToString() == "true")
                           continue;

                        XmlElement elSetting = docData.CreateElement("setting");
                        elSetting.SetAttribute("name", keyVal.Key);
                        elSetting.SetAttribute("value", keyVal.Value);
                        odpmSubsectionNode.AppendChild(elSetting);
                        bModified = true;
                    }
                    else
                    {
                        // A matching setting must already carry a value attribute. It is
                        // overwritten even when the text is unchanged, and bModified is still set.
                        odpmSettingNode.Attributes["value"].Value = keyVal.Value;
                        bModified = true;
                    }

                }
            }
        }

        /// <summary>
        /// Builds a subsection element holding one setting per entry of attributesList, each with
        /// name and value attributes taken from the key and value. The order follows Hashtable
        /// enumeration.
        /// </summary>
        static private void CreateODPMSubSection(XmlDocument docData, XmlNode odpmVersionNode, string subSectionName,
                            Hashtable attributesList)
        {
            XmlElement elSubsection = docData.CreateElement(subSectionName);
            odpmVersionNode.AppendChild(elSubsection);

            foreach (DictionaryEntry kvpIter in attributesList)
            {
                XmlElement elSetting = docData.CreateElement("setting");
                elSetting.SetAttribute("name", (string)kvpIter.Key);
                elSetting.SetAttribute("value", (string)kvpIter.Value);
                elSubsection.AppendChild(elSetting);
            }
        }

        /// <summary>
        /// Appends the managed provider's section element under configurationNode and returns it by
        /// selecting the first child with that name again.
        /// </summary>
        static private void CreateODPMSection(XmlDocument docData, XmlNode configurationNode,
                                    string providerVersion, out XmlNode odpmSectionNode)
        {
            XmlElement elOdpmSection = docData.CreateElement(ODP_MANAGED_CLIENT_SECTION);
            configurationNode.AppendChild(elOdpmSection);
            odpmSectionNode = configurationNode.SelectSingleNode(ODP_MANAGED_CLIENT_SECTION);
        }

        /// <summary>
        /// Finds the version element whose number equals providerVersion exactly and removes the
        /// listed settings from it. Returns false with an error when no such version exists, and
        /// true otherwise, whether or not any setting was found.
        /// </summary>
        static private bool RemoveAttributesFromODPMSection(XmlDocument docData, string providerVersion, Dictionary<string, List<string>> dictOfSubsectionsForUnset)
        {
            // The section step of this path is a plain name, so the section must carry no
            // namespace, while the root may carry one.
            string strXPath = "/*[local-name() = 'configuration']/" + ODP_MANAGED_CLIENT_SECTION + "/version";
            XmlNodeList odpmVersionSectionNodes = docData.SelectNodes(strXPath);

            XmlNode odpmVersionSectionNode = null;
            foreach (XmlNode iter in odpmVersionSectionNodes)
            {
                if (iter.Attributes["number"].Value.Equals(providerVersion))
                {
                    odpmVersionSectionNode = iter;
                    break;
                }
            }

            // return if VersionSection doesn't exist
            if (odpmVersionSectionNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Specified version section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Specified version section doesn't exist!\r\n");
                return false;
            }

            RemoveODPMSettingElement(docData, odpmVersionSectionNode, dictOfSubsectionsForUnset);

            return true;
        }

        /// <summary>
        /// Makes sure the section and a version element for providerVersion exist, creating them
        /// unless updateonly is "true", and then adds or updates the settings. Returns whether
        /// anything was created or changed. With updateonly and no existing section or version, it
        /// returns false without touching the document.
        /// </summary>
        static private bool AddAttributesToODPMSection(XmlDocument docData, string providerVersion, Dictionary<string, Dictionary<string, string>> dictOfSubsectionsForSet)
        {
            bool bModified = false;
            XmlNode odpmVersionSectionNode = null;
            XmlNode configurationNode = docData.SelectSingleNode("/*[local-name() = 'configuration']");
            if (configurationNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: configuration Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: configuration Section doesn't exist!\r\n");
                return false;
            }

            // configurationNode was found by local name, but this child lookup uses the plain
            // element name.
            XmlNode odpmSectionNode = configurationNode.SelectSingleNode(ODP_MANAGED_CLIENT_SECTION);
            if (odpmSectionNode == null)
            {
                if (m_paramList[UPDATE_ONLY].ToString() == "true")
                   return false;

                CreateODPMSection(docData, configurationNode, providerVersion, out odpmSectionNode);
                bModified = true;
            }

            foreach (XmlNode iter in odpmSectionNode.SelectNodes("*[local-name() = 'version']"))
            {
                if (iter.Attributes["number"].Value.Equals(providerVersion))
                {
                    odpmVersionSectionNode = iter;
                    break;
                }
            }

            if (odpmVersionSectionNode == null)
            {

                if (m_paramList[UPDATE_ONLY].ToString() == "true")
                   return false;

                CreateODPMVersionSection(docData, odpmSectionNode, providerVersion, out odpmVersionSectionNode);
                bModified = true;
            }

            AddOrResetODPMSettingElement(docData, dictOfSubsectionsForSet, odpmVersionSectionNode, ref bModified);

            // The success message is printed even when nothing changed, for example when every
            // setting was missing under updateonly.
            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: <oracle.manageddataccess.client> section has been successfully added/modified");
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: <oracle.manageddataccess.client> section has been successfully added/modified.\r\n");
                Logger.Log("\r\n");
            }
            return bModified;
        }

        /// <summary>
        /// Adds or removes the provider's config sections and its DbProviderFactories entry in
        /// machine.config or in the /configfile file, and for the managed provider also its
        /// settings section. It validates switches per action and loads the file. It then removes
        /// existing entries before writing new ones, and the bExist flags record which entries
        /// existed so that updateonly can limit re-creation to them. The finally block saves once
        /// if any step reported a change, even when a later step throws.
        /// </summary>
        static private void DataProviderMachineConfiguration(bool isODPManaged, 
                                                             bool bConfigureOnlyProviderFactory,
                                                             bool bConfigureOnlyConfigSectionEntries)
        {
            // These names switch between the managed and the unmanaged provider; everything below
            // works only through them.
            string odpClient, odpClientInvariant, odpClient_custom, assemblyName;
            bool isUnconfig = false;
            string bindingRedirectFile = string.Empty;

            bool bConfigSectionModified = false;
            bool bConfigSectionModifiedDefault = false;
            bool bProviderFactoryModified = false;

            bool bExistODPConfigSection = false;
            bool bExistODPConfigSectionDefault = false;
            bool bExistODPDBProviderFactorySection = false;

	        XmlDocument machineConfig = null;
            
            if (isODPManaged)
            {
                odpClient = ODP_MANAGED_CLIENT_SECTION;
                odpClientInvariant = ODP_MANAGED_CLIENT_INVARIANT;
                odpClient_custom = ODP_MANAGED_CLIENT;
                assemblyName = ODP_MANAGED_ASSEMBLY_NAME;
            }
            else
            {
                odpClient = ODP_THICK_CLIENT_SECTION;
                odpClientInvariant = ODP_THICK_CLIENT_INVARIANT;
                odpClient_custom = ODP_THICK_CLIENT;
                assemblyName = ODP_THICK_ASSEMBLY_NAME;
            }
            
            // Base requirement for both actions. Other keys are added below only when given, so
            // VerifyInputParameters accepts them.
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PRODUCT);
            requiredParamList.Add(FRAMEWORK_VERSION);
            
            string productVersion = m_paramList[PRODUCT_VERSION] != null ? 
                                    m_paramList[PRODUCT_VERSION].ToString() : null;
            string providerPath = m_paramList[PROVIDER_PATH] != null ? 
                                  m_paramList[PROVIDER_PATH].ToString() : null;
            string component = m_paramList[COMPONENT] != null ?
                               m_paramList[COMPONENT].ToString() : null;

            try
            {

                // configfile becomes required only when present, which lets it be given without
                // being called illegal.
                if(m_paramList[CONFIG_FILE_PATH] != null)
                {
                    requiredParamList.Add(CONFIG_FILE_PATH);
                }
                

                // isUnconfig stays true only when neither productversion nor providerpath is
                // given, which means removing every entry. Either switch selects version-specific
                // removal with a fallback.
                if (m_paramList[ACTION].ToString() == "unconfig")
                {
                    isUnconfig = true;

                    if (providerPath != null)
                    {
                        isUnconfig = false;
                        requiredParamList.Add(PROVIDER_PATH);
                    }
                    if (productVersion != null)
                    {   
                        isUnconfig = false;
                        requiredParamList.Add(PRODUCT_VERSION);
                    }
                    if (component != null)
                    {
                        // Only these two component values are allowed here. Any other non-null
                        // component stays out of the list and is rejected as illegal.
                        if (component.Equals("dbproviderfactory") || component.Equals("configsection"))
                        {
                            requiredParamList.Add(COMPONENT);
                        }
                    } 


                    if (VerifyInputParameters(m_paramList, requiredParamList))
                    {
                        // A missing file was already reported by Load_Configuration_File.
                        // Returning here skips the save, because no flag has been set.
                        machineConfig = Load_Configuration_File(m_paramList[FRAMEWORK_VERSION].ToString(), ref bindingRedirectFile);
                        if (machineConfig == null)
                        {
                            return;
                        }

                        if (isUnconfig)
                        {
                            // With no version or path in m_paramList, RemoveConfigSectionEntries
                            // and RemoveProviderFactoryEntries remove the first entry by name,
                            // whatever its version.
                            bProviderFactoryModified = bProviderFactoryModified | RemoveDataProviderConfigEntries(machineConfig,
                                odpClient,
                                ODP_THICK_CLIENT_SECTION_CUSTOM,
                                odpClientInvariant,
                                assemblyName,
                                bConfigureOnlyProviderFactory,
                                bConfigureOnlyConfigSectionEntries,
                                ref bExistODPConfigSection,
                                ref bExistODPConfigSectionDefault,
                                ref bExistODPDBProviderFactorySection);
                        }
                        else                        
                        {
                            // With a provider path, productVersion becomes the version in that
                            // assembly's manifest.
                            GetProductVersionFromProviderPath(providerPath, ref productVersion);
                            // Looks for another installed version with the same major number, to
                            // fall back to once this one is removed.
                            string highestInstalledVersion = GetTheHighestInstalledVersionFromGAC(assemblyName, productVersion);
                            if (highestInstalledVersion == null || highestInstalledVersion.Length == 0)
                            {
                                // No other version is installed, so this becomes a plain removal.
                                // isUnconfig set to true later makes the managed settings removal
                                // drop the whole section.
                                isUnconfig = true;
                                bProviderFactoryModified = bProviderFactoryModified | RemoveDataProviderConfigEntries(machineConfig,
                                    odpClient,
                                    ODP_THICK_CLIENT_SECTION_CUSTOM,
                                    odpClientInvariant,
                                    assemblyName,
                                    bConfigureOnlyProviderFactory,
                                    bConfigureOnlyConfigSectionEntries,
                                    ref bExistODPConfigSection,
                                    ref bExistODPConfigSectionDefault,
                                    ref bExistODPDBProviderFactorySection);
                            }
                            else
                            { 
                                // Removes the entries for the version being unconfigured and then
                                // rebuilds them for highestInstalledVersion, so the file keeps
                                // pointing at an installed provider.
                                bProviderFactoryModified = bProviderFactoryModified | RemoveDataProviderConfigEntries(machineConfig,
                                odpClient,
                                ODP_THICK_CLIENT_SECTION_CUSTOM,
                                odpClientInvariant,
                                assemblyName,
                                bConfigureOnlyProviderFactory,
                                bConfigureOnlyConfigSectionEntries,
                                ref bExistODPConfigSection,
                                ref bExistODPConfigSectionDefault,
                                ref bExistODPDBProviderFactorySection);

                                string strFullSectionNameHandler;
                                string strFullSectionNameHandlerCustom;
                                string strFactoryFullName;
                                
                                // A null provider path makes the names be built from the
                                // highestInstalledVersion text rather than read from an assembly.
                                GetSectionAndFactoryFullNames(isODPManaged, assemblyName, null, odpClient_custom,
                                    ref highestInstalledVersion, out strFactoryFullName, out strFullSectionNameHandler,
                                    out strFullSectionNameHandlerCustom);
                                
                                string odpClientDefault = null;
                                if (!string.IsNullOrEmpty(highestInstalledVersion))
                                {
                                    string[] versionParts = highestInstalledVersion.Split(new char[] { '.' });
                                    if ((Int32.Parse(versionParts[1]) == 121 && Int32.Parse(versionParts[2]) >= 2)
                                            || Int32.Parse(versionParts[1]) >= 122)
                                    {
                                        odpClientDefault = ODP_THICK_CLIENT_SECTION_CUSTOM;
                                    }
                                }
                                // CreateDataProviderConfigEntries will detect what needs adding

                                if (bProviderFactoryModified)
                                {
                                    // Re-creation happens only if the removal changed something.
                                    // When nothing for that version was present, the file is left
                                    // as it was.
                                    bProviderFactoryModified = bProviderFactoryModified | CreateDataProviderConfigEntries(machineConfig, strFullSectionNameHandler, strFactoryFullName,
                                        odpClient,
                                        odpClientInvariant,
                                        strFullSectionNameHandlerCustom,odpClientDefault,
                                        bConfigureOnlyProviderFactory,
                                        bConfigureOnlyConfigSectionEntries,
                                        bExistODPConfigSection,
                                        bExistODPConfigSectionDefault,
                                        bExistODPDBProviderFactorySection);
                                }
                            }
                        }
                    }
                }
                else
                {
                    isUnconfig = false;

                    // FORCE works as a presence flag: any value, even "false", counts as forced.
                    string force = m_paramList[FORCE] != null ? "true" : null;
                    string set = m_paramList[SET] != null ? m_paramList[SET].ToString() : null;
                    string unset = m_paramList[UNSET] != null ? m_paramList[UNSET].ToString() : null;
                    // A missing updateonly defaults to "false". Storing it back lets later helpers
                    // call ToString on it, and adding it to the required list below keeps it from
                    // being treated as illegal.
                    string updateonly = m_paramList[UPDATE_ONLY] != null ? 
                                    m_paramList[UPDATE_ONLY].ToString() : "false";



                    m_paramList[UPDATE_ONLY] = updateonly;
                    // Main lowercased the value, so "TRUE" passes as "true".
                    if(updateonly != "true" && updateonly != "false")
                    {
                        if(m_bVerbose)
                        {
                            Console.WriteLine("ERROR: <updateonly> can have only 'true' or 'false' value.");
                        }
                        if(m_bLogEnabled)
                        {
                            Logger.Log("ERROR: <updateonly> can have only 'true' or 'false' value.");
                        }
                        return;
                    }

                    // Config needs exactly one of productversion or providerpath. With both or
                    // with neither the XOR is false, and the task stops.
                    if (!((productVersion != null) ^ (providerPath != null)))
                    {
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: Provide either <productversion> or <providerpath>.");

                        if (m_bLogEnabled)
                            Logger.Log("ERROR: Provide either <productversion> or <providerpath>. \r\n");

                        return;
                    }

                    if (providerPath != null)
                    {
                        requiredParamList.Add(PROVIDER_PATH);
                    }
                    if (productVersion != null)
                    {
                        requiredParamList.Add(PRODUCT_VERSION);
                    }
                    if (force != null)
                    {
                        requiredParamList.Add(FORCE);
                    }

                    // 'update only' is optional and default is set to false
                    requiredParamList.Add(UPDATE_ONLY);

                    if (component != null)
                    {
                        if (component.Equals("dbproviderfactory")
                            || component.Equals("configsection"))
                        {
                            requiredParamList.Add(COMPONENT);
                        }
                    }

                    // /set and /unset are accepted only for the managed provider. For the
                    // unmanaged one they stay out of the list and are rejected.
                    if (isODPManaged)
                    {
                        if (set != null)
                        {
                            requiredParamList.Add(SET);
                        }
                        if (unset != null)
                        {
                            requiredParamList.Add(UNSET);
                        }
                    }

                    if (VerifyInputParameters(m_paramList, requiredParamList))
                    {
                       // When this is true, the remove-and-recreate step below is skipped and the
                       // existing entries are kept.
                       bool bContinueAddProviderFactory = false;

                        string strFrameworkVersion = m_paramList[FRAMEWORK_VERSION].ToString();
                        machineConfig = Load_Configuration_File(strFrameworkVersion, ref bindingRedirectFile);
                        if (machineConfig == null)
                        {
                            return;
                        }

                        string strFullSectionNameHandler;
                        string strFullSectionNameHandlerCustom;
                        string strFactoryFullName;
                        
                        // With a provider path, productVersion is replaced by the assembly's
                        // version. A null result means the assembly or its factory type could not
                        // be read, and the task stops.
                        GetSectionAndFactoryFullNames(isODPManaged, assemblyName, providerPath, odpClient_custom,
                                ref productVersion, out strFactoryFullName, out strFullSectionNameHandler, 
                                out strFullSectionNameHandlerCustom);
                        if (productVersion == null)
                            return;

                        if(strFrameworkVersion[1] < productVersion[0])
                        {
                            if (m_bVerbose)
                                Console.WriteLine("ERROR: <frameworkversion> is incompatible with the assembly's productversion.");

                            if (m_bLogEnabled)
                                Logger.Log("ERROR: <frameworkversion> is incompatible with the assembly's productversion. \r\n");

                            throw new Exception("<frameworkversion> is incompatible with the assembly's productversion");
                        }

                        // Without /force, the version already in DbProviderFactories decides
                        // whether the entries are overwritten.
                        if (force == null)
                        {
                            // Verify for force option to use in case setting lower version
                            string existingVersion = string.Empty;
                            VersionCompare vcRes = CheckIfNewerVersionIsBeingSet(machineConfig, productVersion, odpClientInvariant, out existingVersion);

                            // An existing entry without a readable Version is left in place.
                            if (vcRes == VersionCompare.InValidCompare)
                            {
                                bContinueAddProviderFactory = true; 
                            }

                            // An older supplied version does not replace a newer one unless /force
                            // is given.
                            if (vcRes == VersionCompare.Lesser)
                            {
                                if (m_bVerbose)
                                    Console.WriteLine("INFO: " + assemblyName + ".Dll Factory entry with higher version exists! Please use force option if it has to be replaced");
                                if (m_bLogEnabled)
                                    Logger.Log("INFO: " + assemblyName + ".Dll Factory entry with higher version exists! Please use force option if it has to be replaced");
                                bContinueAddProviderFactory = true; 
                            }
                            else
                            {
                                // An equal version is rewritten, unless /set or /unset was given;
                                // then the entries stay and only the settings section below
                                // changes. A Greater result always rewrites.
                                if (vcRes == VersionCompare.Equal)
                                {
                                    if (set != null || unset != null)
                                        // For upgrade to work
                                        bContinueAddProviderFactory = true;
                                }
                            }

                        }
                       
                        if (!bContinueAddProviderFactory)
                        {
                            // ACTION is "config" here, so the removal helpers delete the first
                            // entry for the section and invariant, whatever its version, before
                            // the new one is written.
                            bProviderFactoryModified = bProviderFactoryModified | RemoveDataProviderConfigEntries(machineConfig,
                                odpClient, 
                                ODP_THICK_CLIENT_SECTION_CUSTOM,
                                odpClientInvariant, 
                                assemblyName,
                                bConfigureOnlyProviderFactory,
                                bConfigureOnlyConfigSectionEntries,
                                ref bExistODPConfigSection,
                                ref bExistODPConfigSectionDefault,
                                ref bExistODPDBProviderFactorySection);
                            
                            // Same custom-section rule as in the unconfig fallback, applied here
                            // to the version being configured.
                            string odpClientDefault = null;
                            if (!string.IsNullOrEmpty(productVersion))
                            {
                                string[] versionParts = productVersion.Split(new char[] { '.' });
                                if ((Int32.Parse(versionParts[1]) == 121 && Int32.Parse(versionParts[2]) >= 2) 
                                        || Int32.Parse(versionParts[1]) >= 122)
                                {
                                    odpClientDefault = ODP_THICK_CLIENT_SECTION_CUSTOM;
                                }
                            } 

                            // Add to it
                            // CreateDataProviderConfigEntries will detect what needs adding
                            bProviderFactoryModified = bProviderFactoryModified | CreateDataProviderConfigEntries(machineConfig,
                                        strFullSectionNameHandler, strFactoryFullName,
                                        odpClient, odpClientInvariant, strFullSectionNameHandlerCustom,odpClientDefault,
                                        bConfigureOnlyProviderFactory,
                                        bConfigureOnlyConfigSectionEntries,
                                        bExistODPConfigSection,
                                        bExistODPConfigSectionDefault,
                                        bExistODPDBProviderFactorySection);
                        }
                    }
                }

                // Only the managed provider has a settings section, and a factory-only run skips
                // it.
                if (isODPManaged && !bConfigureOnlyProviderFactory)
                {
                    // If we are just doing unconfig and no changes have been made to the machine.config
                    // like when trying to unconfigure and the applicable entries are not present
                    // Then the SetMachineConfigEntriesForODPMParams will still strip out the odp version
                    // tags from the machine.config.
                    // Add a check and don't go into this code
                    if (!(m_paramList[ACTION].ToString() == "unconfig") || bProviderFactoryModified)
                    {
                        // On unconfig this runs only when the entries above changed, so
                        // unconfiguring absent entries does not strip version elements from the
                        // settings section. isUnconfig tells it whether to drop the whole section.
                        bConfigSectionModified =
                            SetMachineConfigEntriesForODPMParams(machineConfig, isUnconfig);
                    }
                }
            }
            finally
            {
                // Save into the config file
                if (bConfigSectionModified || bConfigSectionModifiedDefault || bProviderFactoryModified || bConfigSectionModified)
                {
                    // To ensure Carriage Return is maintained
                    machineConfig.LoadXml(machineConfig.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                    // machineConfig is non-null whenever a flag is set, because every path that
                    // sets a flag loaded it first. The path comes from Load_Configuration_File
                    // through bindingRedirectFile.
                    machineConfig.Save(bindingRedirectFile);
                }
            }
        }

       /// <summary>
       /// Shared output for path validation errors, following the verbose and log flags.
       /// </summary>
       private static void WriteProviderPathError(string message)
       {
           if (m_bVerbose)
           {
               Console.WriteLine(message);
           }

           if (m_bLogEnabled)
           {
               Logger.Log(message + "\r\n");
           }
       }

       /// <summary>
       /// True for Win32 device or extended-length prefixes in either slash style, after trimming.
       /// Null or blank input gives false.
       /// </summary>
       private static bool IsDeviceProviderPath(string providerpath)
       {
           if (providerpath == null)
               return false;

           string trimmedPath = providerpath.Trim();
           if (trimmedPath.Length == 0)
               return false;

           return trimmedPath.StartsWith(@"\\?\", StringComparison.Ordinal)
                  || trimmedPath.StartsWith(@"\\.\", StringComparison.Ordinal)
                  || trimmedPath.StartsWith(@"//?/", StringComparison.Ordinal)
                  || trimmedPath.StartsWith(@"//./", StringComparison.Ordinal);
       }

       /// <summary>
       /// Treats a path as UNC in three cases: it starts with two slashes and is not a device path,
       /// Uri parses it as UNC, or its root resolves to a network drive. Failures inside the Uri
       /// and drive checks are swallowed and count as "not UNC" for that check.
       /// </summary>
       private static bool IsUncProviderPath(string providerpath)
       {
           if (providerpath == null)
               return false;

           string trimmedPath = providerpath.Trim();
           if (trimmedPath.Length == 0)
               return false;

           // Example: "\\server\share\a.dll" is UNC by this first test, while "\\?\C:\a.dll" skips
           // this test because it is a device path.
           if ((trimmedPath.StartsWith(@"\\", StringComparison.Ordinal)
                || trimmedPath.StartsWith("//", StringComparison.Ordinal))
               && !IsDeviceProviderPath(trimmedPath))
           {
               return true;
           }

           try
           {
               var uri = new Uri(trimmedPath);
               if (uri.IsUnc)
               {
                   return true;
               }
           }
           catch
           {
           }

           // A drive letter mapped to a share passes the first two tests; DriveInfo catches it
           // through DriveType.Network.
           try
           {
               string root = Path.GetPathRoot(Path.GetFullPath(trimmedPath));
               if (!string.IsNullOrEmpty(root))
               {
                   var driveInfo = new DriveInfo(root);
                   if (driveInfo.DriveType == DriveType.Network)
                   {
                       return true;
                   }
               }
           }
           catch
           {
           }

           return false;
       }

       /// <summary>
       /// Reports whether the path depends on the current directory or drive. Examples: "C:a.dll"
       /// and "C:" are drive-relative; on Windows "\a.dll" is rooted only on the current drive;
       /// "a.dll" is not rooted at all. All of these return true, while "C:\a.dll" and
       /// "\\s\x\a.dll" return false.
       /// </summary>
       private static bool IsRelativeProviderPath(string providerpath)
       {
           if (providerpath == null)
               return false;

           string trimmedPath = providerpath.Trim();
           if (trimmedPath.Length == 0)
               return false;

           if (trimmedPath.Length >= 2)
           {
               char drive = trimmedPath[0];
               if (((drive >= 'A' && drive <= 'Z') || (drive >= 'a' && drive <= 'z'))
                   && trimmedPath[1] == ':')
               {
                   if (trimmedPath.Length == 2
                       || (trimmedPath[2] != '\\' && trimmedPath[2] != '/'))
                   {
                       return true;
                   }
               }
           }

           // Only where the separator is a backslash does a single leading slash count as
           // current-drive-relative. Doubled slashes are left to the UNC test.
           if (Path.DirectorySeparatorChar == '\\')
           {
               if ((trimmedPath.StartsWith(@"\", StringComparison.Ordinal)
                    && !trimmedPath.StartsWith(@"\\", StringComparison.Ordinal))
                   || (trimmedPath.StartsWith("/", StringComparison.Ordinal)
                       && !trimmedPath.StartsWith("//", StringComparison.Ordinal)))
               {
                   return true;
               }
           }

           return !Path.IsPathRooted(trimmedPath);
       }

       /// <summary>
       /// Formats the token as two lowercase hex digits per byte, so {0x0a, 0xff} gives "0aff".
       /// Null or empty input gives an empty string.
       /// </summary>
       private static string GetPublicKeyTokenString(byte[] publicKeyToken)
       {
           if (publicKeyToken == null || publicKeyToken.Length == 0)
               return string.Empty;

           var hex = new StringBuilder(publicKeyToken.Length * 2);
           foreach (byte b in publicKeyToken)
           {
               hex.Append(b.ToString("x2", CultureInfo.InvariantCulture));
           }

           return hex.ToString();
       }

       /// <summary>
       /// Checks a user-supplied provider path and returns its normalized full path and assembly
       /// name. The checks run in order: not blank; not a device path; not UNC unless allowed; not
       /// relative unless allowed; full-path resolution; the device and UNC tests again on the
       /// resolved form; file existence; a readable manifest; a matching public key token; and,
       /// when given, an exact assembly name. Each failure prints one message and returns false,
       /// and callers must not use the outputs then.
       /// </summary>
       private static bool ValidateProviderAssemblyPath(string providerpath, string expectedAssemblyName,
           out string fullProviderPath, out AssemblyName providerAssemblyName)
       {
           fullProviderPath = null;
           providerAssemblyName = null;

           if (providerpath == null || providerpath.Trim().Length == 0)
           {
               WriteProviderPathError("ERROR: Invalid providerpath specified.");
               return false;
           }

           string trimmedPath = providerpath.Trim();
           if (IsDeviceProviderPath(trimmedPath))
           {
               WriteProviderPathError("ERROR: device providerpath is not allowed.");
               return false;
           }

           // A UNC path is refused before resolution when UNC is disallowed, so the original text
           // is judged as the user typed it.
           if (!m_bAllowUNCPath && IsUncProviderPath(trimmedPath))
           {
               WriteProviderPathError("ERROR: UNC providerpath is not allowed.");
               return false;
           }

           try
           {
               if (!m_bAllowRelativePath && IsRelativeProviderPath(trimmedPath))
               {
                   WriteProviderPathError("ERROR: providerpath must be an absolute file path.");
                   return false;
               }

               // GetFullPath resolves relative segments against the current directory, which is
               // why the device and UNC tests run again on the result.
               fullProviderPath = Path.GetFullPath(trimmedPath);
           }
           catch
           {
               WriteProviderPathError("ERROR: Invalid providerpath specified.");
               return false;
           }

           if (IsDeviceProviderPath(fullProviderPath))
           {
               WriteProviderPathError("ERROR: device providerpath is not allowed.");
               return false;
           }

           if (!m_bAllowUNCPath && IsUncProviderPath(fullProviderPath))
           {
               WriteProviderPathError("ERROR: UNC providerpath is not allowed.");
               return false;
           }

           if (!File.Exists(fullProviderPath))
           {
               WriteProviderPathError("ERROR: File not found: " + fullProviderPath);
               return false;
           }

           // GetAssemblyName reads metadata only. A file that is not an assembly throws and is
           // reported as invalid.
           try
           {
               providerAssemblyName = AssemblyName.GetAssemblyName(fullProviderPath);
           }
           catch
           {
               WriteProviderPathError("ERROR: Invalid provider assembly specified.");
               return false;
           }

           // The token comparison ignores case; GetPublicKeyTokenString always produces lowercase
           // text.
           if (!string.Equals(GetPublicKeyTokenString(providerAssemblyName.GetPublicKeyToken()),
               ORACLE_PUBLIC_KEY_TOKEN, StringComparison.OrdinalIgnoreCase))
           {
               WriteProviderPathError("ERROR: Invalid provider assembly specified.");
               return false;
           }

           // The name check is case-sensitive. Only the counter task passes an expected name.
           if (expectedAssemblyName != null &&
               !string.Equals(providerAssemblyName.Name, expectedAssemblyName, StringComparison.Ordinal))
           {
               WriteProviderPathError("ERROR: Invalid provider assembly specified.");
               return false;
           }

           return true;
       }

       /// <summary>
       /// Validates the path and then loads the assembly reflection-only from the resolved full
       /// path. It returns null after any failure, so callers need only a null check.
       /// </summary>
       private static Assembly LoadAssemblyFromProviderPath(string providerpath)
       {
           AssemblyName providerAssemblyName = null;

           if (!ValidateProviderAssemblyPath(providerpath, null, out providerpath, out providerAssemblyName))
               return null;

           Assembly provider = null;

           // Reflection-only loading lets types be inspected without running the assembly's code.
           // Dependencies resolve through the handler that Main attached.
           provider = Assembly.ReflectionOnlyLoadFrom(providerpath);

           if (null == provider)
           {
               if (m_bVerbose)
                   Console.WriteLine("ERROR: Unable to load assembly " + providerpath );
               if (m_bLogEnabled)
                   Logger.Log("ERROR: Unable to load assembly " + providerpath + "\r\n"); 
               return null;
           }

           return provider;
       }

        /// <summary>
        /// Replaces productversion with the manifest version of the assembly at providerpath. A
        /// null path or a failed load leaves it unchanged.
        /// </summary>
        private static void GetProductVersionFromProviderPath(string providerpath,
            ref string productversion)
        {
            if (providerpath == null)
                return;

            Assembly provider = LoadAssemblyFromProviderPath(providerpath);

            if (provider != null)
            {
                AssemblyName name = provider.GetName();
                productversion = name.Version.ToString();
            }
        }

        /// <summary>
        /// Produces the assembly-qualified name of the factory type. With a provider path it
        /// reflects clientName.factoryName from the assembly and also sets productVersion from it.
        /// Without a path it builds the name from productVersion. When the load or type lookup
        /// fails, it returns with the name null and productVersion unchanged.
        /// </summary>
        private static void GetFactoryFullNameForProvider(string providerPath, string assemblyName, 
            string factoryName, string clientName, ref string productVersion, out string factorySectionFullName)
        {
            factorySectionFullName = null;

            if (providerPath != null)
            {
                Assembly provider = LoadAssemblyFromProviderPath(providerPath);

                if (provider == null)
                    return;

                // GetType with false returns null instead of throwing when the type is absent.
                Type factorytype = provider.GetType(clientName + "." + factoryName, false);

                if (null == factorytype)
                {

                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Unable to find some required types.");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Unable to find some required types. \r\n");
                    return;
                }

                // AssemblyQualifiedName already carries the assembly's version, culture and token,
                // so nothing is appended.
                factorySectionFullName = factorytype.AssemblyQualifiedName;
                productVersion = provider.GetName().Version.ToString();
            }
            else
            {
                factorySectionFullName =
                    clientName + "." + factoryName 
                    + ", " + assemblyName
                    + ", Version=" + productVersion
                    + ", Culture=neutral, PublicKeyToken=89b483f429c47342";
            }
        }

        // Determines the appropriate section handler based on product and version
        // Also access the version number to put in the config file
        private static void GetSectionAndFactoryFullNames(bool isODPManaged, string assemblyName, 
            string providerpath, string providerClient, 
            ref string productVersion, out string factorySectionFullName, out string sectionFullName, out string sectionFullNameDefault)
        {

            sectionFullNameDefault = null;
            factorySectionFullName = null;
            sectionFullName = null;

            // The factory lookup may replace productVersion, so the section names below use the
            // version actually found in the assembly.
            GetFactoryFullNameForProvider(providerpath, assemblyName, "OracleClientFactory", providerClient, 
                ref productVersion,
                out factorySectionFullName);

            // A null version means no name could be determined, and all outputs stay null.
            if (productVersion == null)
                return;

            string strFrameworkVersion = m_paramList[FRAMEWORK_VERSION].ToString();

            int majorVersion = Int32.Parse(productVersion.Substring(0,1));

            if (isODPManaged)
            {
                // The managed provider's section uses that provider's own handler type at the
                // exact product version.
                sectionFullName = "OracleInternal.Common.ODPMSectionHandler, "
                    + ODP_MANAGED_ASSEMBLY_NAME
                    +", Version=" + productVersion 
                    + ", Culture=neutral, PublicKeyToken=89b483f429c47342";
            }
            else
            {
                // The System.Data handler version follows the major version of the provider
                sectionFullName = "System.Data.Common.DbProviderConfigurationHandler, System.Data, Version="
                    + majorVersion.ToString()
                    + ".0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";

                // The custom section for the unmanaged provider uses its handler at the exact
                // product version. The caller writes it only for versions that qualify.
                sectionFullNameDefault = "OracleInternal.Common.CustomSectionHandler, "
                                    + ODP_THICK_ASSEMBLY_NAME
                                    + ", Version=" + productVersion
                                    + ", Culture=neutral, PublicKeyToken=89b483f429c47342";
            }
        }

        /// <summary>
        /// 
        /// Returns names & bool depending on what was passed in (providerpath || product version || neither)
        /// </summary>
        /// <param name="providerPath"></param>
        /// <param name="productVersion"></param>
        /// <param name="bRemoveAllEntries"></param>
        /// <returns></returns>
        static private string GetOrclPermFullName(string providerPath, string productVersion, 
            out bool bRemoveAllEntries)
        {
            // Builds the permission class name used to match or write IPermission entries.
            bRemoveAllEntries = false;

            string productClient, assemblyName;

            // Chooses the client namespace and assembly from the product; anything other than odpm
            // is treated as the unmanaged provider.
            if (m_paramList[PRODUCT].Equals(ODPM))
            {
                productClient = ODP_MANAGED_CLIENT;
                assemblyName = ODP_MANAGED_ASSEMBLY_NAME;
            }
            else
            {
                productClient = ODP_THICK_CLIENT;
                assemblyName = ODP_THICK_ASSEMBLY_NAME;
            }

            string orclPermFullName = null;

            if (providerPath != null)
            {
                Assembly provider = LoadAssemblyFromProviderPath(providerPath);

                if (provider == null)
                    return null;

                // With a path, the name is read from the assembly, so it carries the real version
                // and token.
                Type orclPermType = provider.GetType(productClient + ".OraclePermission", false);

                if (null == orclPermType)
                {

                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Unable to find some required types.");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Unable to find some required types. \r\n");
                    return null;
                }

                orclPermFullName = orclPermType.AssemblyQualifiedName;
            }
            else if (productVersion != null && productVersion.Length > 0)
            {
                orclPermFullName = productClient + ".OraclePermission"
                    + ", " + assemblyName
                    + ", Version=" + productVersion
                    + ", Culture=neutral, PublicKeyToken=89b483f429c47342";
            }
            else
            {
                // With neither value, only the bare class name is returned, and bRemoveAllEntries
                // tells the caller to match by substring so that every version is removed.
                orclPermFullName = productClient + ".OraclePermission";
                bRemoveAllEntries = true;
            }

            return orclPermFullName;
        }

        /// <summary>
        /// 
        /// Enumerates the GAC for the assembly and returns the highest installed version
        /// other than productVersion, limited to the major version of productVersion if given
        /// </summary>
        /// <param name="assemblyname"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        internal static string GetTheHighestInstalledVersionFromGAC(string assemblyname, string productVersion)
        {
            // highestVersion stays null when no candidate is found; callers treat null or empty as
            // "none installed".
            string highestVersion = null;

            string currentVersion = null;
            System.Collections.IEnumerator gacEnum = null;
            gacEnum = new ODPReg.GacEnumerator(assemblyname);

            string productVersionMajor = null;
            if (!string.IsNullOrEmpty(productVersion))
            {
                productVersionMajor = productVersion.Split(new char[] { '.' })[0];
            }

            while (gacEnum.MoveNext())
            {
                currentVersion = ODPReg.Fusion.GetDisplayName((ODPReg.IAssemblyName)gacEnum.Current,
                                                ODPReg.AssemblyNameDisplayFlags.ALL);

                // Extract version
                currentVersion = ODPUtil.ExtractVersionFromFullName(currentVersion);

                string highestInstalledMajor = null;
                if (!string.IsNullOrEmpty(currentVersion))
                {
                    highestInstalledMajor = currentVersion.Split(new char[] { '.' })[0];
                }
     
                // The version being removed is never chosen as its own fallback.
                if (!currentVersion.Trim().Equals(productVersion))
                {
                    if (productVersionMajor == null || productVersionMajor == highestInstalledMajor)
                    {
                        if (highestVersion == null)
                        {
                            highestVersion = currentVersion;

                        }
                        else if (VersionCompare.Greater ==
                                ODPUtil.CompareNewVersionWithExistingVersion(highestVersion, currentVersion))
                        {
                            // The argument order makes Greater mean that currentVersion is above
                            // the highest found so far.
                            highestVersion = currentVersion;
                        }
                    }
                }       
            }

            return highestVersion;
        }

        /// <summary>
        /// Prepends an IPermission for securityClassName to the ASP.Net permission set of the trust
        /// file for level, then saves it. A missing file, PolicyLevel version 1,
        /// NamedPermissionSets node or ASP.Net set is reported by the lookup helpers and ends the
        /// method without writing.
        /// </summary>
        static private void CreateDataProviderWebEntries(TrustLevel level, string securityClassName)
        {
            string strConfigPath = string.Empty;
            string strFrameworkDirPath = m_paramList[FRAMEWORK_VERSION].ToString();
            XmlDocument docData = Load_WebConfiguration_File(level, strFrameworkDirPath, ref strConfigPath);
            if (docData == null)
            {
                return;
            }

            XmlNode policyLevelNode = GetPolicyLevelNodeInWebConfig(docData, "1");
            if (policyLevelNode == null)
            {
                return;
            }

            XmlNode namedPermSetNode = GetNamedPermissionSetInPolicyLevelNode(policyLevelNode);
            if (namedPermSetNode == null)
            {
                return;
            }

            XmlNode aspNetNode = GetASPNetInNamedPermSet(namedPermSetNode);
            if (aspNetNode == null)
            {
                return;
            }

            // The entry is written as version 1 and Unrestricted, with no narrower attributes.
            XmlElement elRegistryPermission = docData.CreateElement("IPermission");
            elRegistryPermission.SetAttribute("class", securityClassName);
            elRegistryPermission.SetAttribute("version", "1");
            elRegistryPermission.SetAttribute("Unrestricted", "true");
            
            // If the set began with whitespace, a copy is prepended in front of the new element,
            // so the indentation before the first child is kept.
            XmlNode whiteSpace = null;
            if (aspNetNode.FirstChild != null)
                if (aspNetNode.FirstChild.NodeType == XmlNodeType.Whitespace)
                {
                    whiteSpace = aspNetNode.FirstChild.Clone();
                }
            aspNetNode.PrependChild(elRegistryPermission);

            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: The following section has been added in web_" + level.ToString().ToLower() + "trust.config");
                Console.WriteLine(elRegistryPermission.OuterXml);
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: The following section has been added in web_" + level.ToString().ToLower() + "trust.config");
                Logger.Log(elRegistryPermission.OuterXml);
                Logger.Log("\r\n");
            }

            if (whiteSpace != null)
                aspNetNode.PrependChild(whiteSpace.Clone());
            // To ensure Carriage Return is maintained
            docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            // Load_WebConfiguration_File produced this path, so the same trust file is
            // overwritten.
            docData.Save(strConfigPath);
        }

        /// <summary>
        /// Writes a DbProviderFactories add entry for the tools build of the managed or unmanaged
        /// provider by delegating to CreateProviderFactoryConfigEntries.
        /// </summary>
        static private bool CreateODTConfigEntries(XmlDocument docData, string clientName,
            string invariantName, string factorySectionFullName, bool isManaged)
        {
            string productName, productDesc;
            if (isManaged)
            {
                productName = "ODP.NET Managed - ODT";
                productDesc = "Oracle Developer Tools Managed, Internal Use Only";
            }
            else
            {
                productName = "ODP.NET Unmanaged - ODT";
                productDesc = "Oracle Developer Tools Unmanaged, Internal Use Only";
            }

            return CreateProviderFactoryConfigEntries(docData, productName, productDesc, invariantName,
                factorySectionFullName);
        }

        /// <summary>
        /// Prepends an empty configSections element as the first child of configuration, the
        /// position the configuration system requires for it. Returns false when there is no
        /// configuration root.
        /// </summary>
        static private bool CreateConfigSectionNode(XmlDocument docData)
        {
            // section /configuration/configSections
            string strXPath = "/*[local-name() = 'configuration']";
            XmlNode configNode = docData.SelectSingleNode(strXPath);

            if (configNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Section <configuration> doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Section <configuration> doesn't exist! \r\n");
                return false;
            }

            // create configSections
            XmlElement elConfigSection = docData.CreateElement("configSections");
            // A leading whitespace node is cloned and put back in front, so the file keeps its
            // indentation.
            XmlNode whiteSpace = null;
            if (configNode.FirstChild != null)
                if (configNode.FirstChild.NodeType == XmlNodeType.Whitespace)
                {
                    whiteSpace = configNode.FirstChild.Clone();
                }

            configNode.PrependChild(elConfigSection);

            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: The following element added under <configuration> section.");
                Console.WriteLine(elConfigSection.OuterXml);
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: The following element added under <configuration> section.\r\n");
                Logger.Log(elConfigSection.OuterXml);
                Logger.Log("\r\n");
            }

            if (whiteSpace != null)
                configNode.PrependChild(whiteSpace);

            return true;
        }

        /// <summary>
        /// Writes one section element, named clientName with type sectionFullName, into
        /// configSections, creating configSections first if needed. An existing section of that
        /// name whose type carries the same version is removed before the new one is prepended.
        /// </summary>
        static private bool CreateSectionConfigEntries(XmlDocument docData, string clientName,
            string invariantName,string sectionFullName)
        {
            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'configSections']";

            XmlNode configSectionList = docData.SelectSingleNode(strXPath);

            bool bSuccess = true;
            if (configSectionList == null)
            {
                // The node is selected again after creation, because CreateConfigSectionNode does
                // not return it.
                bSuccess = CreateConfigSectionNode(docData);          
                configSectionList = docData.SelectSingleNode(strXPath);
            }

            if (bSuccess == false)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Unable to create Section <configSections> ! \r\n !");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Unable to create Section <configSections> ! \r\n");
                return false;
            }

            strXPath = string.Format("//section[@name=\"{0}\"]", clientName);
            string productVersion = ODPUtil.ExtractVersionFromFullName(sectionFullName);
            RemoveVersionSpecificEntries(configSectionList, strXPath, clientName, productVersion);

            // create section
            XmlElement elConfigSection = docData.CreateElement("section");
            elConfigSection.SetAttribute("name", clientName);
            elConfigSection.SetAttribute("type", sectionFullName);

            XmlNode whiteSpace = null;
            if (configSectionList.FirstChild != null)
                if (configSectionList.FirstChild.NodeType == XmlNodeType.Whitespace)
                {
                    whiteSpace = configSectionList.FirstChild.Clone();
                }
            // Prepending puts the new section ahead of any remaining older ones.
            configSectionList.PrependChild(elConfigSection);

            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: The following section has been added.");
                Console.WriteLine(elConfigSection.OuterXml);
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: The following section has been added.\r\n");
                Logger.Log(elConfigSection.OuterXml);
                Logger.Log("\r\n");
            }

            if (whiteSpace != null)
                configSectionList.PrependChild(whiteSpace.Clone());

            return true;
        }

        /// <summary>
        /// Appends an empty system.data element as the last child of configuration. Returns false
        /// when the root is missing.
        /// </summary>
        static private bool CreateSystemDataNode(XmlDocument docData)
        {
            // section /configuration
            string strXPath = "/*[local-name() = 'configuration']";
            XmlNode configNode = docData.SelectSingleNode(strXPath);

            // return if configuration Section doesn't exist
            if (configNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Section <configuration> doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Section <configuration> doesn't exist! \r\n");
                return false;
            }

            // create system.data
            XmlElement elSystemDataSection = docData.CreateElement("system.data");
            configNode.AppendChild(elSystemDataSection);

            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: The following element added under <configuration> section.");
                Console.WriteLine(elSystemDataSection.OuterXml);
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: The following element added under <configuration> section.\r\n");
                Logger.Log(elSystemDataSection.OuterXml);
                Logger.Log("\r\n");
            }

            return true;
        }

        /// <summary>
        /// Prepends an empty DbProviderFactories element to system.data. Returns false when
        /// system.data is missing.
        /// </summary>
        static private bool CreateDbProviderFactoryNode(XmlDocument docData)
        {
            //section /configuration/system.data
            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']";
            XmlNode systemDataNode = docData.SelectSingleNode(strXPath);

            // return if system.data Section doesn't exist
            if (systemDataNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Section <System.Data> doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Section <System.Data> doesn't exist! \r\n");
                return false;
            }

            // create DbProviderFactories
             XmlElement elDbProviderFactories = docData.CreateElement("DbProviderFactories");
            XmlNode whiteSpace = null;
             if (systemDataNode.FirstChild != null)
                if (systemDataNode.FirstChild.NodeType == XmlNodeType.Whitespace)
                {
                    whiteSpace = systemDataNode.FirstChild.Clone();
                }
             systemDataNode.PrependChild(elDbProviderFactories);

            if (m_bVerbose)
            {
                Console.WriteLine();
                Console.WriteLine("INFO: The following element added under System.Data.");
                Console.WriteLine(elDbProviderFactories.OuterXml);
                Console.WriteLine();
            }
            if (m_bLogEnabled)
            {
                Logger.Log("\r\n");
                Logger.Log("INFO: The following element added under System.Data.\r\n");
                Logger.Log(elDbProviderFactories.OuterXml);
                Logger.Log("\r\n");
            }

            if (whiteSpace != null)
                systemDataNode.PrependChild(whiteSpace);

            return true;
        }

        /// <summary>
        /// Writes one add element for clientInvariant into system.data/DbProviderFactories,
        /// creating either container when it is missing. An existing add of the same invariant
        /// whose type has the same version is removed first, so reconfiguring one version replaces
        /// its entry.
        /// </summary>
        static private bool CreateProviderFactoryConfigEntries(XmlDocument docData,
                                    string providerName, string providerDesc, string clientInvariant,
                                    string factorySectionFullName)
        {

            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']";
            XmlNode systemDataNode = docData.SelectSingleNode(strXPath);
            bool bSuccess = true;
            if (systemDataNode ==null)
            {
                bSuccess = CreateSystemDataNode(docData);
            }

            if (bSuccess == false)
            {

                if (m_bVerbose)
                    Console.WriteLine("ERROR: Not able to create Section <System.Data> ! \r\n !");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Not able to create Section <System.Data> ! \r\n");

                return false;
            }

            strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']/*[local-name() = 'DbProviderFactories']";
            XmlNode factoryList = docData.SelectSingleNode(strXPath);
            bool bSuccessInner = true;
            if (factoryList == null)
            {
                bSuccessInner = CreateDbProviderFactoryNode(docData);
                factoryList = docData.SelectSingleNode(strXPath);
            }


            // Remove the existing <add> entry of this version
            strXPath = string.Format("add[@invariant=\"{0}\"]", clientInvariant);
            string productVersion = ODPUtil.ExtractVersionFromFullName(factorySectionFullName);
            RemoveVersionSpecificEntries(factoryList, strXPath, clientInvariant, productVersion);


            if (bSuccessInner == false)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Not able to create Section <DbProviderFactories> ! \r\n !");

                if (m_bLogEnabled)
                    Logger.Log("ERROR: Not able to create Section <DbProviderFactories> ! \r\n");

                return false;
            }

 
                // create add
                XmlElement elProvider = docData.CreateElement("add");
                // The entry carries name, invariant, description and type; type is the
                // assembly-qualified factory name.
                elProvider.SetAttribute("name", providerName);
                elProvider.SetAttribute("invariant", clientInvariant);
                elProvider.SetAttribute("description", providerDesc);
                elProvider.SetAttribute("type", factorySectionFullName);

                XmlNode whiteSpace = null;
                if (factoryList.FirstChild != null)
                    if (factoryList.FirstChild.NodeType == XmlNodeType.Whitespace)
                    {
                        whiteSpace = factoryList.FirstChild.Clone();
                    }
                // The new entry goes first in the list.
                factoryList.PrependChild(elProvider);

                if (m_bVerbose)
                {
                    Console.WriteLine();
                    Console.WriteLine("INFO: The following element added under DbProviderFactories.");
                    Console.WriteLine(elProvider.OuterXml);
                    Console.WriteLine();
                }
                if (m_bLogEnabled)
                {
                    Logger.Log("\r\n");
                    Logger.Log("INFO: The following element added under DbProviderFactories.\r\n");
                    Logger.Log(elProvider.OuterXml);
                    Logger.Log("\r\n");
                }

                if (whiteSpace != null)
                    factoryList.PrependChild(whiteSpace);

                return true;
        }

        /// <summary>
        /// Adds the config section entries and the provider factory entry for a provider.
        /// With updateonly only the entries that existed before are written again.
        /// </summary>
        static private bool CreateDataProviderConfigEntries(XmlDocument docData, string sectionFullName,
                                                            string factorySectionFullName,
                                                            string odpClient,
                                                            string odpClientInvariant,
                                                            string sectionFullNameDefault,
                                                            string odpClientDefault,
                                                            bool bCreateOnlyProviderFactoryEntries,
                                                            bool bCreateOnlyConfigSectionEntries,
                                                            bool bExistODPConfigSection,
                                                            bool bExistODPConfigSectionDefault,
                                                            bool bExistODPDBProviderFactorySection)
        {
            // Success flags for each write. The result is true if any of the three writes
            // happened.
            bool bSuccess = false;
            bool bSuccessDefault = false;
            bool bSuccessInner = false;

            string providerName, providerDesc;
            // The provider name and description depend only on whether odpClient is the managed
            // section name.
            if (odpClient == ODP_MANAGED_CLIENT_SECTION)
            {
                providerName = "ODP.NET, Managed Driver";
                providerDesc = "Oracle Data Provider for .NET, Managed Driver";
            }
            else
            {
                providerName = "ODP.NET, Unmanaged Driver";
                providerDesc = "Oracle Data Provider for .NET, Unmanaged Driver";
            }

            // Reads updateonly in a null-safe way; on the config path
            // DataProviderMachineConfiguration has already set it.
            bool bUpdateOnly = m_paramList[UPDATE_ONLY] != null
                               && m_paramList[UPDATE_ONLY].ToString() == "true";

            if (!bCreateOnlyProviderFactoryEntries)
            {
                // Under updateonly, a section is written only if the earlier removal found one,
                // which bExistODPConfigSection records from RemoveDataProviderConfigEntries.
                // Example: updateonly true and no section before means nothing is written.
                if (!bUpdateOnly || bExistODPConfigSection)
                {
                    bSuccess = CreateSectionConfigEntries(docData, odpClient, odpClientInvariant, sectionFullName);
                }

                // The custom section applies only to the unmanaged provider, and only when the
                // caller passed a name for it, which happens only for qualifying versions.
                if (odpClientInvariant == "Oracle.DataAccess.Client" && odpClientDefault != null)
                {
                    if (!bUpdateOnly || bExistODPConfigSectionDefault)
                    {
                        bSuccessDefault = CreateSectionConfigEntries(docData, odpClientDefault, odpClientInvariant, sectionFullNameDefault);
                    }
                }
            }

            // Factory entries are skipped when only config sections were requested.
            if (!bCreateOnlyConfigSectionEntries)
            {
                if (!bUpdateOnly || bExistODPDBProviderFactorySection)
                {
                    bSuccessInner = CreateProviderFactoryConfigEntries(docData, providerName, providerDesc,
                        odpClientInvariant, factorySectionFullName);
                }
            }

            return (bSuccess | bSuccessDefault | bSuccessInner);
        }

        /// <summary>
        /// Returns an xml doc representation of config file if found.
        /// else returns null.
        /// </summary>
        /// <returns></returns>
        static private XmlDocument Load_Configuration_File(string frameworkversion, ref string configFilePath)
        {
            // Resolves the target file: /configfile when given, otherwise machine.config under the
            // registered framework install root for frameworkversion. It reports a missing file
            // and returns null; configFilePath is set either way, so the caller can save back to
            // it.
            XmlDocument docData;
            string strInstallPath;

            // If configfile path is provided, set machineconfig path to configfile path
            if(m_paramList[CONFIG_FILE_PATH] !=null)
            {
                configFilePath = m_paramList[CONFIG_FILE_PATH].ToString();
            }
            else
            {
				strInstallPath =
					(string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework").GetValue(@"InstallRoot");
				// InstallRoot and frameworkversion are joined by plain concatenation before
				// Combine: the root followed by, say, "v4.0.30319", then CONFIG and
				// machine.config.
				configFilePath = Path.Combine(strInstallPath + frameworkversion, "CONFIG", "machine.config");
            }
            docData= new XmlDocument();

            if (!File.Exists(configFilePath))
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: File not found: " + configFilePath);
                if (m_bLogEnabled)
                    Logger.Log("ERROR: File not found: " + configFilePath + "\r\n");
                return null;
            }

            // Whitespace-only text between elements is dropped on load, and setting XmlResolver to
            // null stops the reader from fetching external DTDs or entities.
            docData.PreserveWhitespace = false;
            XmlTextReader xtrReader = new XmlTextReader(configFilePath); 
            xtrReader.Normalization = true;
            xtrReader.XmlResolver = null;

            // Load the file
            docData.Load(xtrReader);
            xtrReader.Close();

            return docData;
        }

		/// <summary>
		/// Returns an xml doc representation of GroupedProviders file
		/// </summary>
		/// <returns></returns>
		static private XmlDocument Load_GroupedProvidersXml_File(string frameworkversion, ref string grpProviderFilePath)
		{
			// Locates GroupedProviders.xml under the framework's web admin files for
			// frameworkversion. Returns null and reports it when the file is absent.
			string strInstallPath;
			strInstallPath = (string) Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework").GetValue(@"InstallRoot");
			grpProviderFilePath = Path.Combine(strInstallPath + frameworkversion, "ASP.NETWebAdminFiles", "App_Data", "GroupedProviders.xml");

			if (!File.Exists(grpProviderFilePath))
			{
				if (m_bVerbose)
					Console.WriteLine("ERROR: File not found: " + grpProviderFilePath);
				if (m_bLogEnabled)
					Logger.Log("ERROR: File not found: " + grpProviderFilePath + "\r\n");
				return null;
			}

			XmlDocument docData = new XmlDocument();
			docData.PreserveWhitespace = false;
			XmlTextReader xtrReader = new XmlTextReader(grpProviderFilePath);
			xtrReader.Normalization = true;
			xtrReader.XmlResolver = null;

			// Load the file
			docData.Load(xtrReader);
			xtrReader.Close();

			return docData;
		}

		static private XmlDocument Load_WebConfiguration_File(TrustLevel level, string frameworkversion, ref string configFilePath)
        {
            string strInstallPath =
                (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\.NETFramework").GetValue(@"InstallRoot");
            // Builds the trust file name from the level, so TrustLevel.High gives
            // web_hightrust.config in the framework CONFIG folder. A missing file returns null.
            configFilePath = Path.Combine(strInstallPath + frameworkversion, "CONFIG", "web_" + level.ToString().ToLower() + "trust.config");

            if (!File.Exists(configFilePath))
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: File not found: " + configFilePath);
                if (m_bLogEnabled)
                    Logger.Log("ERROR: File not found: " + configFilePath + "\r\n");
                return null;
            }

            XmlDocument docData = new XmlDocument();
            docData.PreserveWhitespace = false;
            XmlTextReader xtrReader = new XmlTextReader(configFilePath);
            xtrReader.Normalization = true;
            xtrReader.XmlResolver = null;

            // Load the file
            docData.Load(xtrReader);
            xtrReader.Close();

            return docData;
        }

        static private XmlNode GetASPNetInNamedPermSet(XmlNode namedPermSetNode)
        {
            // The leading // evaluates from the document root, so the first permission set named
            // "ASP.Net" anywhere in the file is returned, even if it lies outside
            // namedPermSetNode.
            string strXPath = string.Format(@"//PermissionSet[@Name=""ASP.Net""]");
            XmlNode aspNetNode = namedPermSetNode.SelectSingleNode(strXPath);
            if (aspNetNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: ASP.Net PermissionSet doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: ASP.Net PermissionSet doesn't exist!\r\n");
            }
            return aspNetNode;
        }

        /// <summary>
        /// Returns the PolicyLevel whose version attribute equals version, under
        /// /configuration/mscorlib/security/policy, or null after reporting which level is missing.
        /// </summary>
        static private XmlNode GetPolicyLevelNodeInWebConfig(XmlDocument docData, string version)
        {
            XmlNode policyLevelNode = null;
            string strXPath = "/configuration/mscorlib/security/policy";
            XmlNode policySectionNode = docData.SelectSingleNode(strXPath);
            if (policySectionNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Policy Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Policy Section doesn't exist!\r\n");
            }
            else
            {
                // This query also starts with //, so it searches the whole document rather than
                // only the policy node.
                strXPath = string.Format(@"//PolicyLevel[@version=""{0}""]", version);

                policyLevelNode = policySectionNode.SelectSingleNode(strXPath);

                if (policyLevelNode == null)
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: PolicyLevel Section doesn't exist!");
                    if (m_bLogEnabled)
                        Logger.Log("ERROR: PolicyLevel Section doesn't exist!\r\n");
                }
            }
            return policyLevelNode;
        }

        static private XmlNode GetNamedPermissionSetInPolicyLevelNode(XmlNode policyLevelNode)
        {
            // NamedPermissionSets is looked up as a direct child of the policy level.
            string strXPath = string.Format(@"NamedPermissionSets");
            XmlNode namedPermSetNode = policyLevelNode.SelectSingleNode(strXPath);
            if (namedPermSetNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: NamedPermissionSets Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: NamedPermissionSets Section doesn't exist!\r\n");
            }
            return namedPermSetNode;
        }

        /// <summary>
        /// Removes childNode and a whitespace node just before it, so no blank gap remains. A null
        /// child gives false, and any exception is reported and gives false.
        /// </summary>
        static private bool RemoveChildNodeFromParent(XmlNode parentNode, XmlNode childNode)
        {
            try
            {
                if (childNode != null)
                {
                    if (childNode.PreviousSibling != null && childNode.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                        parentNode.RemoveChild(childNode.PreviousSibling);
                    parentNode.RemoveChild(childNode);
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                if (m_bVerbose)
                    Console.WriteLine(e.Message);
                if (m_bLogEnabled)
                    Logger.Log(e.Message);

                return false;
            }
        }

        /// <summary>
        /// Removes permission entries from one trust file. Normally only the entry whose class
        /// equals orclPermFullName exactly is removed. With bRemoveAllEntries, each IPermission
        /// whose class contains the bare name is removed. The file is saved only if something was
        /// removed.
        /// </summary>
        static private void RemoveDataProviderWebEntries(TrustLevel level, string orclPermFullName,
            bool bRemoveAllEntries)
        {
            string strConfigPath = string.Empty;
            string strFrameworkDirPath = m_paramList[FRAMEWORK_VERSION].ToString();

            XmlDocument docData = Load_WebConfiguration_File(level, strFrameworkDirPath, ref strConfigPath);
            if (docData == null)
            {
                return;
            }

            XmlNode policyLevelNode = GetPolicyLevelNodeInWebConfig(docData, "1");
            if (policyLevelNode == null)
            {
                return;
            }

            bool bChildNodeRemoved = false;
            XmlNode namedPermSetNode = GetNamedPermissionSetInPolicyLevelNode(policyLevelNode);
            if (namedPermSetNode != null)
            {
                XmlNode aspNetNode = GetASPNetInNamedPermSet(namedPermSetNode);
                if (aspNetNode != null)
                {
                    if (!bRemoveAllEntries)
                    {
                        // The class attribute must equal the full name exactly, including version
                        // and token.
                        string strXPath = string.Format("//IPermission[@class=\"{0}\"]", orclPermFullName);
                        XmlElement elIPermission = (XmlElement)aspNetNode.SelectSingleNode(strXPath);

                        bChildNodeRemoved = RemoveChildNodeFromParent(aspNetNode, elIPermission);
                    }
                    else
                    {
                        // This // query starts at the document root rather than at aspNetNode.
                        foreach (XmlNode iter in aspNetNode.SelectNodes("//IPermission"))
                        {
                            if (iter.Attributes["class"].Value.Contains(orclPermFullName))
                            {
                                bChildNodeRemoved = RemoveChildNodeFromParent(aspNetNode, iter);

                                if (!bChildNodeRemoved)
                                    break;
                            }
                        }
                    }
                }
            }

            if (bChildNodeRemoved)
            {
                // To ensure Carriage Return is maintained
                docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
                docData.Save(strConfigPath);
            }

            if (bChildNodeRemoved)
            {
                if (m_bVerbose)
                    Console.WriteLine("INFO: Configuration entry for \"IPermission for OraclePermission\" removed from web_" + level.ToString().ToLower() + "trust.config!");
                if (m_bLogEnabled)
                    Logger.Log("INFO: Configuration entry for \"IPermission for OraclePermission\" removed from web_" + level.ToString().ToLower() + "trust.config!\r\n");
            }
        }

        /// <summary>
        /// Removes the managed provider's settings for one version, or the whole section. The whole
        /// section goes when bSectionHandlerRemoved is true, when no version is known, or when the
        /// matching version is the only one; otherwise only the matching version element is
        /// removed. Returns false when the root, section or version is missing, or when the path is
        /// invalid.
        /// </summary>
        static private bool RemoveODPMSectionEntries(XmlDocument docData, string providerPath, string productVersion,
                                    bool bSectionHandlerRemoved)
        {
            // section /configuration
            string strXPath = "/*[local-name() = 'configuration']";
            XmlNode configurationNode = docData.SelectSingleNode(strXPath);

            // return if ODPConfigSection Section doesn't exist
            if (configurationNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: Configuration Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: Configuration Section doesn't exist!\r\n");
                return false;
            }

            // The section is matched by local name, so this step works whether or not it carries a
            // namespace.
            strXPath = "/*[local-name() = 'configuration']/*[local-name() = '" + ODP_MANAGED_CLIENT_SECTION + "']";
            XmlNode odpmSectionNode = docData.SelectSingleNode(strXPath);

            // return if ODPConfigSection Section doesn't exist
            if (odpmSectionNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("INFO: <" + ODP_MANAGED_CLIENT_SECTION + "> Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("INFO: <" + ODP_MANAGED_CLIENT_SECTION + "> Section doesn't exist!\r\n");
                return false;
            }

            bool entireOdpSection = false;
            if (bSectionHandlerRemoved)
            {
                entireOdpSection = true;
            }
            else if (providerPath != null)
            {
                // A provider path overrides productVersion with the assembly's version before the
                // search.
                AssemblyName providerAssemblyName = null;
                if (!ValidateProviderAssemblyPath(providerPath, null, out providerPath, out providerAssemblyName))
                    return false;

                productVersion = providerAssemblyName.Version.ToString();
            }

            XmlNode odpmVersionSectionNode = null;
            if (!entireOdpSection)
            {
                if (productVersion == null || productVersion.Trim().Length == 0)
                {
                    entireOdpSection = true;
                }
                else
                {
                    // This path uses the plain configuration name rather than local-name(), so it
                    // matches only a root without a namespace.
                    XmlNodeList odpmVersionSectionNodes = docData.SelectNodes("/configuration/" + ODP_MANAGED_CLIENT_SECTION + "/version");
                    foreach (XmlNode iter in odpmVersionSectionNodes)
                    {
                        if (iter.Attributes["number"].Value.Equals(productVersion))
                        {
                            odpmVersionSectionNode = iter;
                            break;
                        }
                    }

                    // return if odpVersionSection doesn't exist
                    if (odpmVersionSectionNode == null)
                    {
                        if (m_bVerbose)
                            Console.WriteLine("INFO: This version under <oracle.manageddataaccess.client> doesn't exist!");
                        if (m_bLogEnabled)
                            Logger.Log("INFO: This version under <oracle.manageddataaccess.client> doesn't exist!\r\n");

                        return false;
                    }

                    if (odpmVersionSectionNodes.Count == 1 && odpmVersionSectionNode != null)
                    {
                        entireOdpSection = true;
                    }
                }
            }

            if (entireOdpSection)
            {
                if (odpmSectionNode.PreviousSibling != null
                    && odpmSectionNode.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                    odpmSectionNode.RemoveChild(odpmSectionNode.PreviousSibling);
                configurationNode.RemoveChild(odpmSectionNode);
            }
            else
            {
                if (odpmVersionSectionNode.PreviousSibling != null
                  && odpmVersionSectionNode.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                    odpmVersionSectionNode.RemoveChild(odpmVersionSectionNode.PreviousSibling);
                odpmSectionNode.RemoveChild(odpmVersionSectionNode);
            }

            // Reaching this point always means something was removed.
            bool bRemoved = true;
            if (m_bVerbose)
            {
                Console.WriteLine("INFO: <oracle.manageddataaccess.client> section removed!");
            }
            if (m_bLogEnabled)
            {
                Logger.Log("INFO: <oracle.manageddataaccess.client> section removed!\r\n");
            }

            return bRemoved;
        }


        /// <summary>
        /// 
        /// Used by RemoveConfigSectionEntries and RemoveProviderFactoryEntries
        /// </summary>
        /// <param name="configNode"></param>
        /// <param name="strXPath"></param>
        /// <param name="clientName"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        static private bool RemoveVersionSpecificEntries(XmlNode configNode, string strXPath, 
            string clientName, string productVersion)
        {
            XmlNodeList sectionList = configNode.SelectNodes(strXPath);

            if (sectionList.Count > 0)
            {
                XmlElement elConfigSection;
                string strExp;

                if(clientName == ODP_THICK_CLIENT_SECTION)
                {
                    if (productVersion[0] == '4')
                    {
                        strExp = ".*Version\\s*=\\s*4.0.0.0.*";
                    }
                    else
                    {
                        strExp = ".*Version\\s*=\\s*2.0.0.0.*";
                    }
                }
                else
                {
                    strExp = ".*Version\\s*=\\s*" + productVersion + ".*";
                }

                foreach (object data in sectionList)
                {
                    elConfigSection = (XmlElement)data;
                    // Each selected element must carry a type attribute, as section and add
                    // entries do.
                    if (Regex.IsMatch(elConfigSection.Attributes["type"].Value,
                            strExp))
                    {
                        // '<' and '>' in configSection (sectionGroup name=oracle.dataaccess.client)
                        if (elConfigSection.PreviousSibling != null
                          && elConfigSection.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                            configNode.RemoveChild(elConfigSection.PreviousSibling);
                        configNode.RemoveChild(elConfigSection);
                        // Only the first match is removed; duplicates of the same version need
                        // further runs.
                        return true;

                    }   // if
                }   // foreach
            }

            return false;
        }

        /// <summary>
        /// Removes a sectionGroup and a section named clientName from configSections. On unconfig
        /// with a known version, taken from productversion or providerpath, only entries of that
        /// version are removed. Otherwise the first entry of each kind with that name is removed,
        /// whatever its version. Returns whether a removal happened.
        /// </summary>
        static private bool RemoveConfigSectionEntries(XmlDocument docData, string clientName)
        {
            // section /configuration/configSections
            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'configSections']";
            XmlNode configNode = docData.SelectSingleNode(strXPath);
            bool bRemoved = false;

            // The version comes from the shared parameters rather than the caller, so the unconfig
            // fallback still removes the version the user named.
            string productVersion = m_paramList[PRODUCT_VERSION] != null ?
                                    m_paramList[PRODUCT_VERSION].ToString() : null;
            // A provider path overrides /productversion by reading the version from the assembly.
            if (m_paramList[PROVIDER_PATH] != null)
                GetProductVersionFromProviderPath(m_paramList[PROVIDER_PATH].ToString(), ref productVersion);

            // return if configSections Section doesn't exist
            if (configNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: configSections Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: configSections Section doesn't exist!\r\n");
                return bRemoved;
            }

            // remove <sectionGroup name="XXXXXX"/>
            strXPath = string.Format("//sectionGroup[@name=\"{0}\"]", clientName);

            // Version-specific removal applies only to unconfig. On config, an existing entry of
            // this name is replaced whatever its version.
            if (productVersion != null
                && m_paramList[ACTION].ToString() == "unconfig")
            {
                bRemoved = RemoveVersionSpecificEntries(configNode, strXPath, clientName, productVersion);
                if (bRemoved)
                {
                    if (m_bVerbose)
                        Console.WriteLine("INFO: Configuration Section Group " + clientName + " removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: Configuration Section Group " + clientName + " removed!\r\n");
                }
            }
            else
            {
                XmlElement elConfigSection = (XmlElement)configNode.SelectSingleNode(strXPath);

                if (elConfigSection != null)
                {
                    // '<' and '>' in configSection (sectionGroup name=oracle.dataaccess.client)
                    if (elConfigSection.PreviousSibling != null && elConfigSection.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                        configNode.RemoveChild(elConfigSection.PreviousSibling);
                    configNode.RemoveChild(elConfigSection);
                    bRemoved = true;
                    if (m_bVerbose)
                        Console.WriteLine("INFO: Configuration Section Group " + clientName + " removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: Configuration Section Group " + clientName + " removed!\r\n");
                }
            }

            // remove <section name="XXXXXX" type="XXXX"/>
            strXPath = string.Format("//section[@name=\"{0}\"]", clientName);

            if (productVersion != null
                && m_paramList[ACTION].ToString() == "unconfig")
            {
                // In this branch the assignment replaces the sectionGroup result, so the return
                // value reports the section step.
                bRemoved = RemoveVersionSpecificEntries(configNode, strXPath, clientName, productVersion);
                if (bRemoved)
                {
                    if (m_bVerbose)
                        Console.WriteLine("INFO: Configuration Section " + clientName + " Version=" + productVersion + " removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: Configuration Section " + clientName + " Version=" + productVersion + " removed!\r\n");
                }
                else
                {
                    if (m_bVerbose)
                        Console.WriteLine("INFO: No Configuration Section entry for " + clientName + " Version=" + productVersion);
                    if (m_bLogEnabled)
                        Logger.Log("INFO: No Configuration Section entry for " + clientName + " Version=" + productVersion + " \r\n");
                }
            }
            else
            {
                XmlElement elConfigSection = (XmlElement)configNode.SelectSingleNode(strXPath);

                if (elConfigSection != null)
                {
                    // '<' and '>' in configSection (section name=oracle.dataaccess.client)
                    if (elConfigSection.PreviousSibling != null && elConfigSection.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                        configNode.RemoveChild(elConfigSection.PreviousSibling);
                    configNode.RemoveChild(elConfigSection);
                    bRemoved = true;
                    if (m_bVerbose)
                        Console.WriteLine("INFO: Configuration Section " + clientName + " removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: Configuration Section " + clientName + " removed!\r\n");
                }
            }

            return bRemoved;
        }

        static private bool RemoveODTConfigEntries(XmlDocument docData, string odtClientInvariant, string assemblyName)
        {
            // Tools factory entries are removed the same way as provider factory entries, by
            // invariant.
            return RemoveProviderFactoryEntries(docData, odtClientInvariant, assemblyName);
        }

        /// <summary>
        /// Removes the DbProviderFactories add entry for clientInvariant. On unconfig with a known
        /// version, only the entry of that version is removed; otherwise the first entry for the
        /// invariant is removed. Returns false when the container is missing or nothing matched.
        /// </summary>
        static private bool RemoveProviderFactoryEntries(XmlDocument docData, string clientInvariant, string assemblyName)
        {
            bool bRemoved = false;
            string strXPath = "/*[local-name() = 'configuration']/*[local-name() = 'system.data']/*[local-name() = 'DbProviderFactories']";
            string productVersion = m_paramList[PRODUCT_VERSION] != null ?
                                    m_paramList[PRODUCT_VERSION].ToString() : null;
            if (m_paramList[PROVIDER_PATH] != null)
                GetProductVersionFromProviderPath(m_paramList[PROVIDER_PATH].ToString(), ref productVersion);
            
            XmlNode factoryNode = docData.SelectSingleNode(strXPath);

            // return if DbProviderFactories Section doesn't exist
            if (factoryNode == null)
            {
                if (m_bVerbose)
                    Console.WriteLine("ERROR: DbProviderFactories Section doesn't exist!");
                if (m_bLogEnabled)
                    Logger.Log("ERROR: DbProviderFactories Section doesn't exist!\r\n");
                return false;
            }

            // remove <add name="ODP.NET, XXXXXX" invariant="Oracle.DataAccess.Client" 
            //  description="Oracle Data Provider for .NET" type="Oracle.DataAccess.Client.OracleClientFactory, Oracle.DataAccess, Version=2.x.x.x, 
            //  Culture=neutral, PublicKeyToken=89b483f429c47342"/>
            strXPath = string.Format("add[@invariant=\"{0}\"]", clientInvariant);

            if (productVersion != null
                && m_paramList[ACTION].ToString() == "unconfig")
            {
                // assemblyName is passed as the client name, so the version pattern uses
                // productVersion directly.
                bRemoved = RemoveVersionSpecificEntries(factoryNode, strXPath, assemblyName, productVersion);
                if (bRemoved)
                {
                    if (m_bVerbose)
                        Console.WriteLine("INFO: " + assemblyName + ".Dll Version=" + productVersion + " Provider Factory entry removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: " + assemblyName + ".Dll Version=" + productVersion + " Provider Factory entry removed!\r\n");
                }
            }
            else
            {
                XmlElement elProvider = (XmlElement)factoryNode.SelectSingleNode(strXPath);

                // return if add Section doesn't exist
                if (elProvider != null)
                {
                    // '<' and '>' in add 
                    if (elProvider.PreviousSibling != null && elProvider.PreviousSibling.NodeType == XmlNodeType.Whitespace)
                        factoryNode.RemoveChild(elProvider.PreviousSibling);
                    factoryNode.RemoveChild(elProvider);
                    bRemoved = true;
                    if (m_bVerbose)
                        Console.WriteLine("INFO: " + assemblyName + ".Dll Provider Factory entry removed!");
                    if (m_bLogEnabled)
                        Logger.Log("INFO: " + assemblyName + ".Dll Provider Factory entry removed!\r\n");
                }
            }

            return bRemoved;
        }

        /// <summary>
        /// Runs the removals for one provider and reports, through the ref flags, which entries
        /// existed: the main section, the custom section and the factory entry.
        /// CreateDataProviderConfigEntries later uses these flags under updateonly. Returns true if
        /// any removal happened.
        /// </summary>
        static private bool RemoveDataProviderConfigEntries(XmlDocument docData, string odpClient,
                                                            string odpClientDefault,
                                                            string odpClientInvariant,
                                                            string assemblyName,
                                                            bool bConfigureOnlyProviderFactory,
                                                            bool bRemoveOnlyConfigSectionEntries,
                                                            ref bool bExistODPConfigSection,
                                                            ref bool bExistODPConfigSectionDefault,
                                                            ref bool bExistODPDBProviderFactorySection)
        {

            bool bSuccess = false;
            bool bSuccessDefault = false;
            bool bSuccessInner = false;
           
            if (!bConfigureOnlyProviderFactory)
            {
                bSuccess = RemoveConfigSectionEntries(docData, odpClient);
                bExistODPConfigSection = bSuccess;
                // For the unmanaged provider the custom section is removed as well.
                // bExistODPConfigSection was recorded before this, so it still reports the main
                // section.
                if (odpClientInvariant == "Oracle.DataAccess.Client")
                {
                    bSuccessDefault = RemoveConfigSectionEntries(docData, odpClientDefault);
                    if (bSuccessDefault == false)
                    {
                        bSuccess = false;
                    }
                }
            }

            if (!bRemoveOnlyConfigSectionEntries)
            {
                bSuccessInner = RemoveProviderFactoryEntries(docData, odpClientInvariant, assemblyName);
            }
            
            // These flags are set even for steps that were skipped; they are false then.
            bExistODPConfigSectionDefault = bSuccessDefault;
            bExistODPDBProviderFactorySection = bSuccessInner;

            return (bSuccess | bSuccessDefault | bSuccessInner);
        }

        /// <summary>
        /// Validates switches for the web providers and delegates to AspNetRegisterConfig. Unconfig
        /// needs action, product, component and frameworkversion, plus productversion or configfile
        /// when given. Config also needs exactly one of productversion or providerpath, and it
        /// accepts /force.
        /// </summary>
        static private void ASPNET_MachineConfiguration()
        {
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PRODUCT);
            requiredParamList.Add(COMPONENT);
            requiredParamList.Add(FRAMEWORK_VERSION);
            if(m_paramList[CONFIG_FILE_PATH] != null)
            {
                requiredParamList.Add(CONFIG_FILE_PATH);
            }

            if (m_paramList[ACTION].ToString() == "unconfig")
            {
                if (m_paramList[PRODUCT_VERSION] != null)
                {
                    requiredParamList.Add(PRODUCT_VERSION);
                }

                // providerpath is not in the unconfig list, so giving it with unconfig is rejected
                // as illegal.
                if (VerifyInputParameters(m_paramList, requiredParamList))
                {
                    Remove_ASPNET_ConfigEntries();
                }
            }
            else
            {

                string productVersion = m_paramList[PRODUCT_VERSION] != null ?
                                        m_paramList[PRODUCT_VERSION].ToString() : null;
                string providerPath = m_paramList[PROVIDER_PATH] != null ? 
                                        m_paramList[PROVIDER_PATH].ToString() : null;
                string force = m_paramList[FORCE] != null ? "true" : null;

                if (!((productVersion != null) ^ (providerPath != null)))
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: Provide either <productversion> or <providerpath>.");

                    if (m_bLogEnabled)
                        Logger.Log("ERROR: Provide either <productversion> or <providerpath>. \r\n");

                    return;
                }

                if (providerPath != null)
                {
                    requiredParamList.Add(PROVIDER_PATH);
                }
                if (productVersion != null)
                {
                    requiredParamList.Add(PRODUCT_VERSION);
                }
                if (force != null)
                {
                    requiredParamList.Add(FORCE);
                }
                
                if (VerifyInputParameters(m_paramList, requiredParamList))
                {
                    // An absent component defaults to "all" after validation.
                    if (m_paramList[COMPONENT] == null)
                        m_paramList[COMPONENT] = "all";

                    Create_ASPNET_ConfigEntries();
                }
            }
        }

        static private void Create_ASPNET_ConfigEntries()
        {
            // Thin wrappers so that both directions share AspNetRegisterConfig.
            AspNetRegisterConfig(true);
        }

        static private void Remove_ASPNET_ConfigEntries()
        {
            AspNetRegisterConfig(false);
        }

        /// <summary>
        /// Registers or unregisters performance counters. It loads the provider assembly from
        /// providerpath and invokes a non-public static CreateCounters or DeleteCounters method
        /// with one null argument. The path must pass validation and name the assembly that matches
        /// /product. A result that is not a Boolean is not reported, and exceptions are caught and
        /// reported here.
        /// </summary>
        static private void Perform_PerformanceCounter_Task()
        {
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PRODUCT);
            requiredParamList.Add(COMPONENT);
            requiredParamList.Add(PROVIDER_PATH);

            if (VerifyInputParameters(m_paramList, requiredParamList))
            {
                string providerPath = m_paramList[PROVIDER_PATH].ToString();

                string actionParam = m_paramList[ACTION].ToString();


                // The expected assembly name follows the product: odp selects the unmanaged
                // assembly and anything else the managed one.
                string odpClientName = m_paramList[PRODUCT].Equals(ODP) ? ODP_THICK_ASSEMBLY_NAME : ODP_MANAGED_ASSEMBLY_NAME;

                AssemblyName providerAssemblyName = null;

                try
                {
                    if (!ValidateProviderAssemblyPath(providerPath, odpClientName,
                        out providerPath, out providerAssemblyName))
                        return;

                    // Trusted provider path does not support reflection-only mode. Use LoadFile for this trusted path.
                    Assembly odpAssembly = Assembly.LoadFile(providerPath);

                    if (null == odpAssembly)
                    {
                        if (m_bVerbose)
                            Console.WriteLine("ERROR: Unable to load assembly " + providerPath);
                        if (m_bLogEnabled)
                            Logger.Log("ERROR: Unable to load assembly " + providerPath + "\r\n");
                        return;
                    }

                    // The type lookup uses the client namespace that matches the product.
                    string odpClient = m_paramList[PRODUCT].Equals(ODP) ?
                                                    ODP_THICK_CLIENT : ODP_MANAGED_CLIENT;

                    Type odpType = null;
                    string odpPerfConfigType1 = ".OraclePerfCounterConfiguration";
                    string odpPerfConfigType2 = ".OraclePerfCounterCollection";
                    // odpPerfConfigType1 is tried first for both products; only the unmanaged
                    // provider falls back to odpPerfConfigType2.
                    odpType = odpAssembly.GetType(odpClient + odpPerfConfigType1, false);
                    if (null == odpType)
                    {
                        // for Thick  we want to register with OraclePerfCounterCollection
                        if (odpClient == ODP_THICK_CLIENT)
                        {
                            odpType = odpAssembly.GetType(odpClient + odpPerfConfigType2, false);
                            if (null == odpType)
                            {
                                if (m_bVerbose)
                                    Console.WriteLine("ERROR: Unable to find the type :" + odpPerfConfigType1 + " or " + odpPerfConfigType2);
                                if (m_bLogEnabled)
                                    Logger.Log("ERROR: Unable to find the type : " + odpPerfConfigType1 + " or " + odpPerfConfigType2 + ". \r\n");
                                return;
                            }
                        }
                        else
                        {
                            if (m_bVerbose)
                                Console.WriteLine("ERROR: Unable to find the type :" + odpPerfConfigType1);
                            if (m_bLogEnabled)
                                Logger.Log("ERROR: Unable to find the type : " + odpPerfConfigType1 + ". \r\n");
                            return;
                        }
                    }

                    // InvokeMember with these flags calls a non-public static method. A missing
                    // method throws, and the catch below reports it.
                    BindingFlags bindingAttr = BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod;

                    if (actionParam.Equals("register"))
                    {
                        // The single null in the argument array fills the method's one parameter.
                        object res = odpType.InvokeMember("CreateCounters", bindingAttr, null, null, new object[] { null });

                        if ((res is Boolean) && ((Boolean)res))
                        {
                            if (m_bVerbose)
                                Console.WriteLine("INFO: Counters registered successfully in the system.");

                            if (m_bLogEnabled)
                                Logger.Log("INFO: Counters registered successfully in the system.\r\n");
                        }
                        else if ((res is Boolean) && !((Boolean)res))
                        {
                            if (m_bVerbose)
                            {
                                Console.WriteLine("ERROR: Encountered a problem while registering ODP counters");
                            }
                            if (m_bLogEnabled)
                            {
                                Logger.Log("ERROR: Encountered a problem while registering ODP counters. \r\n");
                            }
                        }
                    }
                    else
                    {
                        object res = odpType.InvokeMember("DeleteCounters", bindingAttr, null, null, new object[] { null });

                        if (res is Boolean)
                        {

                            if ((res is Boolean) && ((Boolean)res))
                            {

                                if (m_bVerbose)
                                    Console.WriteLine("INFO: Counters un-registered successfully in the system.");

                                if (m_bLogEnabled)
                                    Logger.Log("INFO: Counters un-registered successfully in the system.\r\n");

                            }
                            else if ((res is Boolean) && !((Boolean)res))
                            {
                                if (m_bVerbose)
                                {
                                    Console.WriteLine("ERROR: Encountered a problem while unregistering ODP counters");
                                }
                                if (m_bLogEnabled)
                                {
                                    Logger.Log("ERROR: Encountered a problem while unregistering ODP counters. \r\n");
                                }
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    if (m_bVerbose)
                    {
                        // The action name plus "ing" forms the verb, so "register" gives
                        // "registering".
                        Console.WriteLine("ERROR: Encountered a problem while {0}ing ODP counters", actionParam);
                        Console.WriteLine(exp.Source + ":" + exp.Message);
                    }
                    if (m_bLogEnabled)
                    {
                        Logger.Log(string.Format("ERROR: Encountered a problem while {0}ing ODP counters. \r\n", actionParam));
                        Logger.Log(exp.Source + ":" + exp.Message + "\r\n");
                    }
                }
            }
        }

        /// <summary>
        /// Installs (gac) or removes (ungac) an assembly in the GAC through ODPReg.RegUtility and
        /// reports success or the HRESULT's message. Only action and providerpath are accepted.
        /// </summary>
        static private void Perform_GAC_Task()
        {
            ArrayList requiredParamList = new ArrayList();
            requiredParamList.Add(ACTION);
            requiredParamList.Add(PROVIDER_PATH);

            if (VerifyInputParameters(m_paramList, requiredParamList))
            {
                string providerPath = m_paramList[PROVIDER_PATH].ToString();
                AssemblyName providerAssemblyName = null;
                int retVal = 0;
                string message = string.Empty;

                if (m_paramList[ACTION].Equals("gac"))
                {
                    // Only installation validates the path. For ungac the raw value goes to
                    // UnRegFile, and ShowHelp describes it as possibly an assembly name rather
                    // than a file.
                    if (!ValidateProviderAssemblyPath(providerPath, null,
                        out providerPath, out providerAssemblyName))
                        return;

                    message = " is registered successfully in GAC.";
                    retVal = ODPReg.RegUtility.RegFile(providerPath);
                }
                else
                {
                    message = " is un-registered successfully from GAC.";
                    retVal = ODPReg.RegUtility.UnRegFile(providerPath);
                }

                // Zero means success. Any other value is treated as an HRESULT and turned into its
                // message by Marshal.GetExceptionForHR.
                if (0 == retVal)
                {
                    if (m_bVerbose)
                        Console.WriteLine("INFO: " + providerPath + message);
                    if (m_bLogEnabled)
                        Logger.Log("INFO: " + providerPath + message + "\r\n"); 
                }
                else
                {
                    if (m_bVerbose)
                        Console.WriteLine("ERROR: " + Marshal.GetExceptionForHR(retVal).Message);
                    if (m_bLogEnabled)
                        Logger.Log("ERROR: " + Marshal.GetExceptionForHR(retVal).Message + "\r\n"); 
                }
            }   // if
        }   // Perform_GAC_Task

        /// <summary>
        /// Adds or removes the provider entries in GroupedProviders.xml for frameworkversion
        /// through AspNetUtil, using the current verbose and log flags, then saves with CRLF line
        /// endings.
        /// </summary>
        static private void AspNetRegisterInGroupedProvider(bool bCreateConfigEntries)
		{
			string strConfigPath = string.Empty;
			string strFrameworkDirPath = m_paramList[FRAMEWORK_VERSION].ToString();

			XmlDocument docData = Load_GroupedProvidersXml_File(strFrameworkDirPath, ref strConfigPath);

			if (docData == null)
			{
				if (m_bVerbose)
					Console.WriteLine("ERROR: Error Loading GroupedProviders.xml file.\r\n");
				if (m_bLogEnabled)
					Logger.Log("ERROR: Error Loading GroupedProviders.xml file.\r\n");

				return;
			}
			
			// AspNetUtil keeps its own flags, so they are copied before each use.
			AspNetUtil.LogEnabled = m_bLogEnabled;
			AspNetUtil.Verbose = m_bVerbose;

			if (bCreateConfigEntries)
			{
				AspNetUtil.AddOracleProvidersInGroupedProviderXml(docData);
			}
			else
			{
				AspNetUtil.RemoveOracleProvidersFromGroupedProviderXml(docData);
			}

			docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
			docData.Save(strConfigPath);
		}

		/// <summary>
		/// Applies or removes the web provider configuration for each feature named in /component,
		/// in machine.config or in /configfile. It saves the file, updates GroupedProviders.xml,
		/// and then sets up or removes the connection string entry.
		/// </summary>
		static private void AspNetRegisterConfig(bool bCreateConfigEntries)
        {
            string strConfigPath = string.Empty;
            string strFrameworkDirPath = m_paramList[FRAMEWORK_VERSION].ToString();

            XmlDocument docData = Load_Configuration_File(strFrameworkDirPath, ref strConfigPath);

            if (docData == null)
            {
                return;
            }

            // A missing system.web is created only for a user-named config file; for
            // machine.config nothing is created here.
            XmlNode systemWebNode = docData.SelectSingleNode("/*[local-name() = 'configuration']/*[local-name() = 'system.web']");
            if (systemWebNode == null && m_paramList[CONFIG_FILE_PATH] != null)
                {
                    XmlNode sysNode = docData.CreateElement("system.web");
                    docData.DocumentElement.AppendChild(sysNode);
                }

            AspNetUtil.LogEnabled = m_bLogEnabled;
            AspNetUtil.Verbose = m_bVerbose;

            /* Register Oracle connection for ASP.Net */
            string component = m_paramList[COMPONENT].ToString();
            string productVersion = string.Empty;
            string providerPath = string.Empty;
            
            if (m_paramList[PRODUCT_VERSION] != null)
                productVersion = m_paramList[PRODUCT_VERSION].ToString();

            if (m_paramList[PROVIDER_PATH] != null)
                providerPath = m_paramList[PROVIDER_PATH].ToString();

            // Only a non-empty provider path is validated; an empty string means none was given.
            if (providerPath.Length > 0)
            {
                AssemblyName providerAssemblyName = null;
                if (!ValidateProviderAssemblyPath(providerPath, null,
                    out providerPath, out providerAssemblyName))
                    return;
            }

            bool isForced = false;
            if (m_paramList[FORCE] != null)
                isForced = true;

            Version productVer = null;
            if (!String.IsNullOrEmpty(productVersion))
                productVer = new Version(productVersion);

            // Turns the component text into a flag set. Each flag below triggers one
            // RegisterConfig call on the same document.
            OraAspNetFeatures regFeatures = AspNetUtil.GetOracleAspNetFeatures( component );

            if( (regFeatures & OraAspNetFeatures.membership) != 0 )
                AspNetUtil.RegisterConfig( ref docData, OraAspNetFeatures.membership, productVer, providerPath,
                                    bCreateConfigEntries, isForced );

            if( (regFeatures & OraAspNetFeatures.profile) != 0 )
                AspNetUtil.RegisterConfig(ref docData, OraAspNetFeatures.profile, productVer, providerPath,
                                    bCreateConfigEntries, isForced);

            if( (regFeatures & OraAspNetFeatures.roleManager) != 0 )
                AspNetUtil.RegisterConfig(ref docData, OraAspNetFeatures.roleManager, productVer, providerPath, 
                                    bCreateConfigEntries, isForced);

            if( (regFeatures & OraAspNetFeatures.siteMap) != 0 )
                AspNetUtil.RegisterConfig(ref docData, OraAspNetFeatures.siteMap, productVer, providerPath, 
                                    bCreateConfigEntries, isForced);

            if( (regFeatures & OraAspNetFeatures.personalization) != 0 )
                AspNetUtil.RegisterConfig(ref docData, OraAspNetFeatures.personalization, productVer, providerPath, 
                                    bCreateConfigEntries, isForced);

            if( (regFeatures & OraAspNetFeatures.healthMonitoring) != 0 )
                AspNetUtil.RegisterConfig(ref docData, OraAspNetFeatures.healthMonitoring, productVer, providerPath,
                                    bCreateConfigEntries, isForced);

            // To Ensure Carriage Return is maintained
            docData.LoadXml(docData.InnerXml.Replace("\r\n", "\n").Replace("\n", "\r\n"));
            // All feature edits are saved in one write before GroupedProviders.xml is touched.
            docData.Save(strConfigPath);

			// Adding in machine GroupedProviders.xml
			AspNetRegisterInGroupedProvider(bCreateConfigEntries);

            // Setup connection string, if needed

            if (component == "all" )
            {
                // For "all", the connection string is handled unless this is an unconfig of one
                // version while another version of the web assembly remains in the GAC. productVer
                // is non-null whenever the GAC lookup runs, because a null PRODUCT_VERSION
                // short-circuits first.
                if (m_paramList[PRODUCT_VERSION] == null
                    || !(m_paramList[ACTION].ToString() == "unconfig")
                    || GetTheHighestInstalledVersionFromGAC("Oracle.Web", productVer.ToString())
                        == null)
                {
                    AspNetUtil.SetupConnectionStringEntry(bCreateConfigEntries, m_paramList[CONFIG_FILE_PATH], docData);
                }
            }
            else if (bCreateConfigEntries)
            {
                // If user tries to configure only one thing (e.g. membership), then always setup connectionStrings
                AspNetUtil.SetupConnectionStringEntry(true, m_paramList[CONFIG_FILE_PATH], docData);
            }
        }

        // Display information about the usage/parameters of this program.
        public static void ShowHelp()
        {
            Console.WriteLine();

            string strMajor = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string majorVersion = strMajor.Substring(0, 1);

            // The format has no culture argument, so day and month names follow the current
            // culture.
            string strTime = DateTime.Now.ToString("ddd MMM d hh:mm:ss yyyy");
            Console.WriteLine("Oracle Providers for .NET Configuration Utility for .NET Framework " + majorVersion + " : Release "
                              + strMajor + " Production on " + strTime);

            Console.WriteLine("Copyright (c) 2010, Example Vendor and/or its affiliates. All rights reserved.");
            Console.WriteLine();
            Console.WriteLine("Usage:");
            Console.WriteLine();
            Console.WriteLine("OraProvCfg  /action:<action>");
            Console.WriteLine("            [/force]");
            Console.WriteLine("            [/configfile:<app/web.config file path]");
            Console.WriteLine("            [/product:<product>]");
            Console.WriteLine("            [/updateonly:<update only>]");
            Console.WriteLine("            [/component:<component name>]");
            Console.WriteLine("            [/productversion:<product version>]");
            Console.WriteLine("            [/frameworkversion:<.NET version>]");
            Console.WriteLine("            [/providerpath:<provider path>]");
            Console.WriteLine("            [/allowUNCPath:<allow UNC path>]");
            Console.WriteLine("            [/allowRelativePath:<allow relative path>]");
            Console.WriteLine("            [/verbose:<verbose>]");
            Console.WriteLine("            [/log:<log file path>]");
            Console.WriteLine("            [/set:[*\\]<section name>\\<attribute name>:<attribute value>]");
            Console.WriteLine("            [/unset:[*\\]<section name>\\<attribute name>:<attribute value>]");
            Console.WriteLine();
            Console.WriteLine("            <action>          = gac | ungac | register | unregister |");
            Console.WriteLine("                                config | unconfig");
            Console.WriteLine();
            Console.WriteLine("            <configfile>      = complete file path of app/web.config");
            Console.WriteLine("                                for configuring/ unconfiguring odp/odpm/ASP.net entries only.");
            Console.WriteLine("            <product>         = odp | odpm | aspnet");
            Console.WriteLine();
            Console.WriteLine("            <update only>      = true | false");
            Console.WriteLine("            NOTE : updateonly is a optional parameter. Default value is false. It can be set to true if ");
            Console.WriteLine("                   user wants to update the existing entries only.");
            Console.WriteLine("                   /updateonly:<update only> option is only applicable when configuring the");
            Console.WriteLine("                   app/machine.config for odp or odpm.");
            Console.WriteLine("            NOTE : The /updateonly can only be used when");
            Console.WriteLine("                   1) adding the config section entries for ODPU/ODPM");
            Console.WriteLine("                   2) adding the db provider factory section entries for ODPU/ODPM");
            Console.WriteLine("                   3) adding provider config entries (i.e. TNS_ADMIN setting) under 'oracle.manageddataaccess.client' section.");
            Console.WriteLine("            NOTE : /updateonly will be true or false in the following scenario.");
            Console.WriteLine("                   1) TRUE scenario");
            Console.WriteLine("                   1.1) OraProvCfg /action:config /updateonly:true /product:odpm....");
            Console.WriteLine("                   1.2) OraProvCfg /action:config /updateonly /product:odpm....");
            Console.WriteLine("                   2) FALSE scenario");
            Console.WriteLine("                   2.1) OraProvCfg /action:config /updateonly:false /product:odpm....");
            Console.WriteLine("                   2.2) OraProvCfg /action:config /product:odpm.... ");
            Console.WriteLine();
            Console.WriteLine("            <component name>  = oraclepermission | perfcounter | ");
            Console.WriteLine("                                dbproviderfactory | configsection");
            Console.WriteLine("            NOTE : 'dbproviderfactory' or 'configsection' can be used while");
            Console.WriteLine("                   configuring/unconfiguring odp/odpm provider to modify only specific section");
            Console.WriteLine();
            Console.WriteLine("                                (for odp or odpm only)");
            Console.WriteLine();
            Console.WriteLine("                              = all (default) | membership | profile | sitemap");
            Console.WriteLine("                                | rolemanager | personalization | webevent |");
            Console.WriteLine("                                a combination (i.e. \"membership|profile\")");
            Console.WriteLine("                                (for aspnet only)");
            Console.WriteLine();
            Console.WriteLine("            <product version> = 4 digit assembly version number of the product");
            Console.WriteLine("                                (i.e. 4.112.2.0)");
            Console.WriteLine();
            Console.WriteLine("            <.NET version>    = .NET Framework version");
            Console.WriteLine("                                (i.e. v2.0.50727 or v4.0.30319)");
            Console.WriteLine();
            Console.WriteLine("            <provider path>   = full path location of the .NET assembly, ");
            Console.WriteLine("                                including the the assembly file name");
            Console.WriteLine("                                (i.e. c:\\OH\\odp.net\\bin\\4\\Oracle.DataAccess.dll)");
            Console.WriteLine();
            Console.WriteLine("            <allow UNC path>  = true (default) | false ");
            Console.WriteLine();
            Console.WriteLine("            <allow relative path> = true | false (default)");
            Console.WriteLine();
            Console.WriteLine("            NOTE : /providerpath must be an absolute non-UNC file path by default.");
            Console.WriteLine("                   Use /allowUNCPath:true or /allowRelativePath:true to allow");
            Console.WriteLine("                   those path forms when loading the provider assembly.");
            Console.WriteLine();
            Console.WriteLine("            <verbose>         = true (default) | false");
            Console.WriteLine();
            Console.WriteLine("            <log file name>   = full path of the log file to log output");
            Console.WriteLine();
            Console.WriteLine("            <section name>    = subsection name of oracle.manageddataaccess");
            Console.WriteLine("                                .client");
            Console.WriteLine("                                (e.g.)distributedTransaction");
            Console.WriteLine();
            Console.WriteLine("            <attribute name>  = attribute name");
            Console.WriteLine("                                (e.g.)oramts_sess_txntimetolive");
            Console.WriteLine();
            Console.WriteLine("            <attribute value> = attribute value (e.g.)240");
            Console.WriteLine();
            Console.WriteLine("            NOTE: /force option is applicable only when configuring the ");
            Console.WriteLine("                  app/web/machine.config for odp, odpm or aspnet.");
            Console.WriteLine();
            Console.WriteLine("                  /force option disabled by default, which only updates");
            Console.WriteLine("                  the app/web/machine.config if the version being configured is");
            Console.WriteLine("                  newer than the version specified in the app/web/machine.config.");
            Console.WriteLine();
            Console.WriteLine("                  If /force option is used, app/web/machine.config is always");
            Console.WriteLine("                  updated with the version of odp, odpm or aspnet");
            Console.WriteLine("                  that is specified in the /providerpath option.");
            Console.WriteLine();
            Console.WriteLine("1. GAC");
            Console.WriteLine();
            Console.WriteLine("Example: Installing an assembly into the GAC:");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:gac /providerpath:<provider path>");
            Console.WriteLine();
            Console.WriteLine("Example: Uninstalling an assembly from the GAC:");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:ungac /providerpath:<assembly name>");
            Console.WriteLine();
            Console.WriteLine("    NOTE: For /action:ungac, provider path can be set to the assembly");
            Console.WriteLine("          name and version as in \"Oracle.DataAccess, Version=4.112.2.0\" ");
            Console.WriteLine("          to uninstall a specific version of an assembly.");
            Console.WriteLine();
            Console.WriteLine("2. Machine.config");

            Console.WriteLine();
            Console.WriteLine("Example: Configuring ODP.NET with .NET Framewework 4.0 machine.config");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:config /force [/configfile:<app/web.config filepath>]");
            Console.WriteLine("               /product:odp [/updateonly:<update only>][/component:<component name>]/frameworkversion:v4.0.30319");
            Console.WriteLine("               /providerpath:<provider path>");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /productversion:<product version> can also be used in place");
            Console.WriteLine("           of /providerpath:<providerpath>.");
            Console.WriteLine("    NOTE : component is optional parameter and can be assigned as 'dbproviderfactory'");
            Console.WriteLine("            or 'configsection' if user want to configure provider entries only for those specific section.");
            Console.WriteLine();
            Console.WriteLine("Example: Setting ODP.NET attributes with .NET Framewework 4.0 machine.config");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:config /product:odpm");
            Console.WriteLine("               [/updateonly:<update only>]");
            Console.WriteLine("               [/component:<component name>]");
            Console.WriteLine("               /frameworkversion:v4.0.30319");
            Console.WriteLine("               /providerpath:<provider path>");
            Console.WriteLine("               /set:distributedTransaction\\omtsreco_ip_address:my-pc");
            Console.WriteLine("               /set:distributedTransaction\\omtsreco_port:2040");
            Console.WriteLine("               /set:distributedTransaction\\oramts_sess_txntimetolive:240");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /productversion:<product version> can also be used in place");
            Console.WriteLine("           of /providerpath:<providerpath>.");
            Console.WriteLine("    NOTE : using /updateonly:<update only> with /set will update the existing provider settings only");
            Console.WriteLine("           and will not create a new one if it is present in the config.");
            Console.WriteLine("    NOTE : component is optional parameter and can be assigned as 'configsection'");
            Console.WriteLine("           if user does not want to configure 'dbproviderfactories' section.");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /set or /unset is supported only with odpm");
            Console.WriteLine();
            Console.WriteLine("Example: Removing ODP.NET attributes with .NET Framewework 4.0 machine.config");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:config [/configfile:<app/web.config filepath>]");
            Console.WriteLine("               /product:odpm [/component:<component name>] /frameworkversion:v4.0.30319");
            Console.WriteLine("               /providerpath:<provider path>");
            Console.WriteLine("               /unset:*\\distributedTransaction\\omtsreco_ip_address");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /productversion:<product version> can also be used in place");
            Console.WriteLine("           of /providerpath:<providerpath>.");
            Console.WriteLine("    NOTE : component is optional parameter and can be assigned as 'dbproviderfactory'");
            Console.WriteLine("            or 'configsection' if user want to unconfigure provider entries only for those specific section.");
            Console.WriteLine();
            Console.WriteLine("Example: Unconfiguring ODP.NET from .NET Framework 4.0 machine.config");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:unconfig [/configfile:<app/web.config filepath>] /product:odp");
            Console.WriteLine("               /frameworkversion:v4.0.30319 [/providerpath:<provider path>]");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /productversion:<product version> can also be used in place");
            Console.WriteLine("           of /providerpath:<providerpath>.");
            Console.WriteLine("    NOTE : component is optional parameter and can be assigned as 'dbproviderfactory'");
            Console.WriteLine("            or 'configsection' if user want to unconfigure provider entries only for those specific section.");
            Console.WriteLine();
            Console.WriteLine();
            Console.WriteLine("Example: Configuring machine.config for ASP.NET providers:");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:config /force [/configfile:<app/web.config filepath>]");
            Console.WriteLine("               /product:aspnet /component:<component name>");
            Console.WriteLine("               /frameworkversion:v4.0.30319");
            Console.WriteLine("               /providerpath:<provider path>");
            Console.WriteLine();
            Console.WriteLine("Example: Unconfiguring ASP.NET providers from machine.config");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:unconfig [/configfile:<app/web.config filepath>]");
            Console.WriteLine("               /product:aspnet /component:<component name>");
            Console.WriteLine("               /frameworkversion:v4.0.30319");
            Console.WriteLine();


            Console.WriteLine("3. OraclePermission");
            Console.WriteLine();
            Console.WriteLine("Example: Configuring ODP.NET OraclePermission for Web Applications:");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:config /product:odp /component:oraclepermission");
            Console.WriteLine("               /frameworkversion:v4.0.30319");
            Console.WriteLine("               /providerpath:<providerpath>");
            Console.WriteLine();
            Console.WriteLine("    NOTE : This operation is applicable for odp and odpm only.");
            Console.WriteLine();
            Console.WriteLine("    NOTE : /productversion:<product version> can also be used in place");
            Console.WriteLine("           of /providerpath:<providerpath>.");
            Console.WriteLine();
            Console.WriteLine("    NOTE : To unconfigure, use /action:unconfig. Using this option without");
            Console.WriteLine("           /providerpath will remove all OraclePermission entries");

            Console.WriteLine();
            Console.WriteLine("4. Performance Counters");
            Console.WriteLine();
            Console.WriteLine("Example: Registering ODP.NET Performance Counters:");
            Console.WriteLine();
            Console.WriteLine("    OraProvCfg /action:register /product:odp /component:perfcounter");
            Console.WriteLine("               /providerpath:<provider path>");
            Console.WriteLine();
            Console.WriteLine("    NOTE : This operation is applicable for odp and odpm only.");
            Console.WriteLine();
            Console.WriteLine("    NOTE : To unregister, use /action:unregister.");

            Console.WriteLine();
        }
    }   // class
}   // namespace
