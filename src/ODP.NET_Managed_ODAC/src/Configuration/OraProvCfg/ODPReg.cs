using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

// The GAC through the .NET Framework's fusion API (fusion.dll)
namespace ODPReg
{
    /// <summary>
    /// The value goes to fusion unchanged as dwDisplayFlags, so it must keep fusion's bit layout.
    /// </summary>
    [Flags]
    internal enum AssemblyNameDisplayFlags
    {
        // version, culture, public key token, processor architecture and retargetable
        ALL = 0xA7
    }

    // The interfaces list their methods in fusion's vtable order, up to the last one called here
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("CD193BC0-B4BC-11d2-9833-00C04FC31D2E")]
    internal interface IAssemblyName
    {
        /// <summary>
        /// PreserveSig returns each HRESULT instead of throwing it, so callers decide which codes
        /// count as failure.
        /// </summary>
        [PreserveSig]
        int SetProperty(int PropertyId, IntPtr pvProperty, int cbProperty);
        [PreserveSig]
        int GetProperty(int PropertyId, IntPtr pvProperty, ref int pcbProperty);
        [PreserveSig]
        int FinalizeName();
        [PreserveSig]
        int GetDisplayName([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder szDisplayName,
                           ref int pccDisplayName, AssemblyNameDisplayFlags dwDisplayFlags);
    }

    /// <summary>
    /// GacEnumerator treats any non-zero result from GetNextAssembly as the end of the enumeration.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("21B8916C-F28E-11D2-A473-00C04F8EF448")]
    internal interface IAssemblyEnum
    {
        [PreserveSig]
        int GetNextAssembly(IntPtr pvReserved, out IAssemblyName ppName, int dwFlags);
    }

    /// <summary>
    /// QueryAssemblyInfo, CreateAssemblyCacheItem and CreateAssemblyScavenger are never called, but
    /// they hold their slots so that InstallAssembly stays fifth.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("E707DCDE-D1CD-11D2-BAB9-00C04F8ECEAE")]
    internal interface IAssemblyCache
    {
        [PreserveSig]
        int UninstallAssembly(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName,
                              IntPtr pRefData, out int pulDisposition);
        [PreserveSig]
        int QueryAssemblyInfo(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName, IntPtr pAsmInfo);
        [PreserveSig]
        int CreateAssemblyCacheItem(int dwFlags, IntPtr pvReserved, out IntPtr ppAsmItem,
                                    [MarshalAs(UnmanagedType.LPWStr)] string pszAssemblyName);
        [PreserveSig]
        int CreateAssemblyScavenger(out IntPtr ppAsmScavenger);
        [PreserveSig]
        int InstallAssembly(int dwFlags, [MarshalAs(UnmanagedType.LPWStr)] string pszManifestFilePath, IntPtr pRefData);
    }

    internal static class Fusion
    {
        internal const int CANOF_PARSE_DISPLAY_NAME = 0x1;
        internal const int ASM_CACHE_GAC = 0x2;
        /// <summary>
        /// FORCE_REFRESH makes the file overwrite an assembly of the same identity already in the
        /// GAC.
        /// </summary>
        internal const int IASSEMBLYCACHE_INSTALL_FLAG_FORCE_REFRESH = 0x2;
        internal const int IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED = 0x3;

        [DllImport("fusion.dll")]
        internal static extern int CreateAssemblyCache(out IAssemblyCache ppAsmCache, int dwReserved);

        [DllImport("fusion.dll")]
        internal static extern int CreateAssemblyEnum(out IAssemblyEnum ppEnum, IntPtr pUnkReserved,
                                                      IAssemblyName pName, int dwFlags, IntPtr pvReserved);

        [DllImport("fusion.dll")]
        internal static extern int CreateAssemblyNameObject(out IAssemblyName ppAssemblyNameObj,
                                                            [MarshalAs(UnmanagedType.LPWStr)] string szAssemblyName,
                                                            int dwFlags, IntPtr pvReserved);

        internal static string GetDisplayName(IAssemblyName name, AssemblyNameDisplayFlags flags)
        {
            // the first call asks for the length, the second fills the buffer
            int length = 0;
            // The HRESULT of this sizing call is not used. Only length matters, counted in
            // characters including the terminating null.
            name.GetDisplayName(null, ref length, flags);
            StringBuilder displayName = new StringBuilder(length);
            Marshal.ThrowExceptionForHR(name.GetDisplayName(displayName, ref length, flags));
            return displayName.ToString();
        }
    }

    // Enumerates the GAC's assemblies of one name; Current is an IAssemblyName
    internal class GacEnumerator : IEnumerator
    {
        private IAssemblyEnum m_enum = null;
        private IAssemblyName m_current = null;

        /// <summary>
        /// An unparsable name or a failing CreateAssemblyEnum throws here. A name without a version
        /// matches every version in the GAC.
        /// </summary>
        public GacEnumerator(string assemblyName)
        {
            IAssemblyName name = null;
            Marshal.ThrowExceptionForHR(Fusion.CreateAssemblyNameObject(out name, assemblyName,
                                                                        Fusion.CANOF_PARSE_DISPLAY_NAME, IntPtr.Zero));
            Marshal.ThrowExceptionForHR(Fusion.CreateAssemblyEnum(out m_enum, IntPtr.Zero, name,
                                                                  Fusion.ASM_CACHE_GAC, IntPtr.Zero));
        }

        /// <summary>
        /// This is null before the first MoveNext.
        /// </summary>
        public object Current
        {
            get { return m_current; }
        }

        public bool MoveNext()
        {
            // fusion hands out no enumerator where the GAC holds nothing of that name
            return m_enum != null && m_enum.GetNextAssembly(IntPtr.Zero, out m_current, 0) == 0;
        }

        /// <summary>
        /// Fusion's enumerator cannot be rewound here, so create a new GacEnumerator to enumerate
        /// again.
        /// </summary>
        public void Reset()
        {
            throw new NotSupportedException();
        }
    }

    internal static class RegUtility
    {
        /// <summary>
        /// UninstallAssembly returns S_FALSE when it removed nothing.
        /// </summary>
        private const int S_FALSE = 1;
        // HRESULT_FROM_WIN32(ERROR_FILE_NOT_FOUND)
        private const int E_FILE_NOT_FOUND = unchecked((int)0x80070002);
        // HRESULT_FROM_WIN32(ERROR_SHARING_VIOLATION)
        private const int E_SHARING_VIOLATION = unchecked((int)0x80070020);

        // Installs an assembly file into the GAC; returns the HRESULT
        internal static int RegFile(string path)
        {
            IAssemblyCache cache = null;
            // Returns 0 when installed. A failure to create the cache or to install is returned as
            // an HRESULT, never thrown.
            int hr = Fusion.CreateAssemblyCache(out cache, 0);
            if (hr == 0)
                hr = cache.InstallAssembly(Fusion.IASSEMBLYCACHE_INSTALL_FLAG_FORCE_REFRESH, path, IntPtr.Zero);
            return hr;
        }

        // Uninstalls an assembly given by its display name, full or partial, or by the path of its file
        internal static int UnRegFile(string value)
        {
            // A file path is replaced by that file's full assembly name, so it removes exactly the
            // version it holds. GetAssemblyName throws if the file is not an assembly.
            if (File.Exists(value))
                value = AssemblyName.GetAssemblyName(value).FullName;

            IAssemblyCache cache = null;
            // The disposition is read only when UninstallAssembly returned S_FALSE.
            int disposition = 0;
            int hr = Fusion.CreateAssemblyCache(out cache, 0);
            if (hr == 0)
                hr = cache.UninstallAssembly(0, value, IntPtr.Zero, out disposition);

            // S_FALSE: nothing removed, either as the GAC holds no such assembly or as it is still in use or referenced
            if (hr == S_FALSE)
                hr = disposition == Fusion.IASSEMBLYCACHE_UNINSTALL_DISPOSITION_ALREADY_UNINSTALLED ? E_FILE_NOT_FOUND : E_SHARING_VIOLATION;
            // S_FALSE never leaves this method, so callers can treat every non-zero value as
            // failure.
            return hr;
        }
    }
}
