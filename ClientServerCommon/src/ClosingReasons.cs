namespace ClientServerCommon
{
    public enum ClosingReasons
    {
        None,
        VersionIsOutdated,
        LicenseRevoked
    }
}
