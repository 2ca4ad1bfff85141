/*
 * Compile-time constants for the build's version numbers, build timestamp and splash screen text,
 * with no logic.
 */
namespace Trio.HelpServer
{
	public static class TrioVersionInfo
	{
		//major plus minor versions
		public const string MPMajorDotMinor = "5.2";

		//code version numbers
		public const int Major = 5;
		public const int Minor = 2;
		public const int Build = 2;
		/// <summary>
		/// SplashBuild and SplashVersion repeat Revision and Major.Minor.Build as text, so they
		/// must be edited together; consts are inlined, so referencing assemblies need rebuilding.
		/// </summary>
		public const int Revision = 23449;

		public const bool IsOfficial = true;

		//Last build date
		public const int BuildYear = 2022;
		public const int BuildMonth = 6;
		public const int BuildDay = 17;
		public const int BuildHour = 2;
		public const int BuildMinute = 2;
		public const long BuildSecondsSince1970UTC = 1655470968;

		//Things for Splash screen
		public const string SplashVersion = "5.2.2";
		public const string SplashBuild = "Update 1 build 23449";
		public const string SplashFeatures = "Support for Trio SCARA\n\nImproved EtherCAT diagnostics";
		public const string SplashLink = "helpvendor.example";

		public const string DevBuildWarning = "";
	}
}
