namespace Infragistics.Win.UltraWinGauge
{
    internal class AssemblyRef
    {
        internal const string AssemblyPrefix = "Infragistics";
        /// <summary>
        /// Shared tail of assembly-qualified names, so every designer reference carries the same
        /// version, culture and public key token; a mismatch here stops the designer type from
        /// loading.
        /// </summary>
        private const string AssemblyVersionString = "Version=18.2.20182.344, Culture=neutral, PublicKeyToken=7dd5c3163f2cd0cb";

        internal const string AssemblyProductString = "Infragistics.Win.UltraWinGauge.v18.2";

        public const string GaugeDesignDll = "Infragistics.Win.UltraGauge.v18.2.Design, " + AssemblyVersionString;

        public const string StringsResourceName = "Infragistics.Win.UltraWinGauge.Core.Strings";

        internal const string BuildConfig = "Release";
        internal const string BuildSuffix = "";

        /// <summary>
        /// Private constructor prevents instances; the class only holds constants.
        /// </summary>
        private AssemblyRef()
        {
        }
    }
}
