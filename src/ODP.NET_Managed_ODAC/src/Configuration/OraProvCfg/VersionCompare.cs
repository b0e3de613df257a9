namespace odp.net.config
{
    // Result of comparing a supplied version with the one already configured
    internal enum VersionCompare
    {
        Lesser,
        Greater,
        Equal,
        InValidCompare
    }
}
