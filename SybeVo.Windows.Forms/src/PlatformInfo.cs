using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SybeVo.WMDevice.FontDialog
{
	/// <summary>
	/// Tells the Windows Mobile platform and edition the program runs on.
	/// </summary>
	internal class PlatformInfo
	{
		/// <summary>
		/// Platform type
		/// </summary>
		public enum Platform
		{
			PocketPC,
			Smartphone,
			/// <summary>Any other system, including every desktop.</summary>
			Unknown
		}

		/// <summary>
		/// OS edition
		/// </summary>
		public enum OSEdition
		{
			PPC2003SE,
			WM2005,
			WM2006,
			/// <summary>Any other edition or platform.</summary>
			Unknown
		}

		private const uint SPI_GETPLATFORMTYPE = 257;

		[DllImport("coredll.dll")]
		private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

		/// <summary>
		/// Gets the platform; off Windows CE no device API is called.
		/// </summary>
		public static Platform GetPlatform()
		{
			if (Environment.OSVersion.Platform != PlatformID.WinCE)
				return Platform.Unknown;

			StringBuilder platformType = new StringBuilder(200);
			SystemParametersInfo(SPI_GETPLATFORMTYPE, (uint)platformType.Capacity, platformType, 0);
			switch (platformType.ToString())
			{
				case "PocketPC":
					return Platform.PocketPC;
				case "SmartPhone":
					return Platform.Smartphone;
				default:
					return Platform.Unknown;
			}
		}

		/// <summary>
		/// Gets the edition from the OS version; 4.21 is the 2003 SE edition on both platforms.
		/// </summary>
		public static OSEdition GetPlatformEdition(Platform platform)
		{
			if (platform != Platform.PocketPC && platform != Platform.Smartphone)
				return OSEdition.Unknown;

			Version version = Environment.OSVersion.Version;
			if (version.Major == 4 && version.Minor == 21)
				return OSEdition.PPC2003SE;
			if (version.Major == 5 && version.Minor == 1)
				return OSEdition.WM2005;
			if (version.Major == 5 && version.Minor == 2)
				return OSEdition.WM2006;
			return OSEdition.Unknown;
		}
	}
}
