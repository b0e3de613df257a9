using System;

namespace odp.net.config
{
    // ASP.NET provider features; each name is also the system.web element of that feature
    [Flags]
    internal enum OraAspNetFeatures
    {
        None = 0x00,
        membership = 0x01,
        profile = 0x02,
        roleManager = 0x04,
        personalization = 0x08,
        healthMonitoring = 0x10,
        siteMap = 0x20,
        All = membership | profile | roleManager | personalization | healthMonitoring | siteMap
    }
}
