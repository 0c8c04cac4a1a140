namespace ZALLETO
{
    /// <summary>
    /// Installer identity: the upgrade code shared by every release and this release's version,
    /// the one DormeFen.BuildInfo gives.
    /// </summary>
    public static class VersionConstants
    {
        public const string UpgradeCode = "{9459B6E6-AA59-4980-A588-9B1E824FEA77}";
        public const string ProductVersion = "3.001.00002";
    }
}
