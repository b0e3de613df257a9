namespace odp.net.config
{
    // ASP.NET trust levels; the lower-cased name picks web_<level>trust.config
    internal enum TrustLevel
    {
        High,
        Medium
    }
}
