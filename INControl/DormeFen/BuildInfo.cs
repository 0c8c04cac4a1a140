/*
 * Holds build metadata as compile-time constants: source-control identifiers, the version numbers,
 * and the build's local and UTC date and time. Each value is given both as separate numbers and as
 * formatted strings or labels.
 */
namespace DormeFen
{
	public class BuildInfo
	{
		public const string PROJECT_ID = "STANDARD";
		/// <summary>
		/// The LABEL_ constants wrap a value in the form NAME::[value].
		/// </summary>
		public const string LABEL_PROJECT_ID = "PID::[STANDARD]";
		public const string COMMIT_SHA1 = "1fa9097ee9862aa5d7f52b0e62eb5844c42cf1a4";
		public const string BRANCH_NAME = "develop";
		public const string TAG_NAME = "release/3.1.2";
		public const int COMMIT_COUNT_SINCE_TAG = 0;
		public const bool LOCAL_CHANGES = false;
		public const int MAJOR_VERSION = 3;
		public const int MINOR_VERSION = 1;
		public const int BUILD_NUMBER = 2;
		public const int COMMIT_COUNT = 0;
		/// <summary>
		/// VERSION_STR joins major, minor and build number with dots, padding minor to three digits
		/// and build to five, so 3, 1 and 2 give 3.001.00002.
		/// </summary>
		public const string VERSION_STR = "3.001.00002";
		public const string LABEL_VERSION_STR = "VER::[3.001.00002]";
		public const int BUILD_YEAR = 2020;
		public const int BUILD_MONTH = 4;
		public const int BUILD_DAY = 14;
		/// <summary>
		/// BUILD_DATE packs the date as year*10000 + month*100 + day; BUILD_TIME below packs
		/// hour*10000 + minute*100 + second the same way.
		/// </summary>
		public const int BUILD_DATE = 20200414;
		public const string BUILD_DATE_SIMPLE_STR = "20200414";
		public const string BUILD_DATE_STR = "2020-04-14";
		public const int BUILD_HOUR = 12;
		public const int BUILD_MINUTE = 27;
		public const int BUILD_SECOND = 13;
		public const int BUILD_TIME = 122713;
		public const string BUILD_TIME_SIMPLE_STR = "122713";
		public const string BUILD_TIME_STR = "12:27:13";
		public const string LABEL_BUILD_STR = "BUILD::[2020-04-14 12:27:13]";
		/// <summary>
		/// The UTC group repeats the local fields; here only the hour differs from the local one.
		/// </summary>
		public const int BUILD_UTC_YEAR = 2020;
		public const int BUILD_UTC_MONTH = 4;
		public const int BUILD_UTC_DAY = 14;
		public const int BUILD_UTC_DATE = 20200414;
		public const string BUILD_UTC_DATE_SIMPLE_STR = "20200414";
		public const string BUILD_UTC_DATE_STR = "2020-04-14";
		public const int BUILD_UTC_HOUR = 16;
		public const int BUILD_UTC_MINUTE = 27;
		public const int BUILD_UTC_SECOND = 13;
		public const int BUILD_UTC_TIME = 162713;
		public const string BUILD_UTC_TIME_SIMPLE_STR = "162713";
		public const string BUILD_UTC_TIME_STR = "16:27:13";
		public const string LABEL_BUILD_UTC_STR = "BUILD_UTC::[2020-04-14 16:27:13]";
		public const long BUILD_TICK = 637224640330000000;
	}
}
