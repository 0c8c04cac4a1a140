namespace ZALLETO
{
	/// <summary>
	/// The product version the window title compares with the installed one (same format as MainForm.InstalledVersion),
	/// and the installer's upgrade code. No upgrade code came with the sources: the empty GUID stands in for it.
	/// </summary>
	public static class VersionConstants
	{
		public const string ProductVersion = DormeFen.BuildInfo.VERSION_STR;
		public const string UpgradeCode = "{00000000-0000-0000-0000-000000000000}";
	}
}
