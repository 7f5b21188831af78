/*
 * Holds the dialog's UI strings, starting from English defaults in the fields. The constructor
 * first tries a MUI resource file named after the assembly and the current culture. Only if that
 * file lacks all thirteen strings does it fall back to resource IDs in system DLLs, chosen by
 * platform and edition. The six platform setters test distinct platform and edition pairs, so at
 * most one of them changes anything. Any string a lookup does not supply keeps its default.
 */
using System.Reflection;
using System.Globalization;
using System.IO;

using SybeVo.GetFileInfo.FontDialog;
using SybeVo.WMDevice.FontDialog;

namespace SybeVo.Windows.Forms
{
	/// <summary>
	/// FontDialog reads these public fields when building its controls.
	/// </summary>
	internal class LoadString
	{
		public string Cancel = "Cancel";
		public string Font = "Font";
		public string Select = "Select";
		public string Size = "Size";
		public string Regular = "Regular";
		public string Bold = "Bold";
		public string Italic = "Italic";
		public string BoldItalic = "Bold Italic";
		public string Underline = "Underline";
		public string Strikethrough = "Strikethrough";
		/// <summary>
		/// Sample text shown in the preview label.
		/// </summary>
		public string FontPreview = "AaBbYyZz";
		public string FontReadError = "Font Read Error";
		public string FontSizeError = "Size must be a number.";

		internal LoadString(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			// The platform fallback runs only when the MUI lookup returns fewer than thirteen
			// strings.
			if (!SetString_MUI())
			{
				SetString_PPC2003SE(platform, edition);
				SetString_PPC2005(platform, edition);
				SetString_PPC2006(platform, edition);
				SetString_SP2003SE(platform, edition);
				SetString_SP2005(platform, edition);
				SetString_SP2006(platform, edition);
			}
		}

		/// <summary>
		/// Reads and sets the string form MUI file.
		/// </summary>
		private bool SetString_MUI()
		{
			// For example, LCID 1033 formats with "x4" as "0409", so the name becomes the assembly
			// file name plus ".0409.mui".
			string exeName = Path.GetFileName(Assembly.GetExecutingAssembly().GetName().CodeBase);
			string muiSelName = exeName + "." +  CultureInfo.CurrentCulture.LCID.ToString("x4") + ".mui";
			// IDs 1000 to 1012 map in order to the thirteen fields below.
			string[] loadString = ReadDLLResources.LoadString(muiSelName,
					new int[]{1000,1001,1002,1003,1004,1005,1006,1007,1008,1009,1010,1011,1012});

			// Nothing is applied unless all thirteen strings came back, and a partial result
			// returns false.
			if (loadString.Length > 12)
			{
				Cancel				= loadString[0];
				Font				= loadString[1];
				Select				= loadString[2];
				Size				= loadString[3];
				Regular				= loadString[4];
				Bold				= loadString[5];
				Italic				= loadString[6];
				BoldItalic			= loadString[7];
				Underline			= loadString[8];
				Strikethrough		= loadString[9];
				FontPreview			= loadString[10];
				FontReadError		= loadString[11];
				FontSizeError		= loadString[12];
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads and sets the string form "Browsres.dll" & "Commdlg.dll" & "Officeres.dll".
		/// </summary>
		private void SetString_PPC2003SE(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			if (platform == PlatformInfo.Platform.PocketPC && edition == PlatformInfo.OSEdition.PPC2003SE)
			{

				string tempString = ReadDLLResources.LoadString("Browsres.dll", 6153);
				// A single lookup is applied only when it is non-empty.
				if (tempString.Length > 0)
				{
					Cancel = tempString;
				}

				string[] loadString = ReadDLLResources.LoadString("Commdlg.dll", 
					new int[]{6524,6525,6526,6527,6560,6522,6530});

				// All seven strings must be present; array position decides which field each one
				// fills.
				if (loadString.Length > 6)
				{
					Regular = loadString[0];
					Bold	= loadString[1];
					Italic	= loadString[2];
					BoldItalic	= loadString[3];
					FontPreview	= loadString[4];
					FontReadError	= loadString[5];
					FontSizeError = loadString[6];
				}

				loadString = ReadDLLResources.LoadString("Officeres.dll", 
					new int[]{12820,12913,12824,15005});

				// ID 12913 goes to Size and ID 12824 to Underline, as in SetString_PPC2005; only
				// the array order differs, so keep each index paired with its field.
				if (loadString.Length > 3)
				{
					Select	= loadString[0];
					Size = loadString[1];
					Underline = loadString[2];
					Font = loadString[3];
				}
			}
		}

		/// <summary>
		/// Reads and sets the string form "Browsres.dll" & "Commdlg.dll" & "Officeres.dll".
		/// </summary>
		private void SetString_PPC2005(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			if (platform == PlatformInfo.Platform.PocketPC && edition == PlatformInfo.OSEdition.WM2005)
			{

				string tempString = ReadDLLResources.LoadString("Browsres.dll", 5635);
				if (tempString.Length > 0)
				{
					Cancel = tempString;
				}

				string[] loadString = ReadDLLResources.LoadString("Commdlg.dll", 
					new int[]{6524,6525,6526,6527,6560,6522,6530});

				if (loadString.Length > 6)
				{
					Regular = loadString[0];
					Bold	= loadString[1];
					Italic	= loadString[2];
					BoldItalic	= loadString[3];
					FontPreview	= loadString[4];
					FontReadError	= loadString[5];
					FontSizeError = loadString[6];
				}

				loadString = ReadDLLResources.LoadString("Officeres.dll", 
					new int[]{12820,12824,12913,15005});

				if (loadString.Length > 3)
				{
					Select	= loadString[0];
					Underline = loadString[1];
					Size = loadString[2];
					Font = loadString[3];
				}
			}
		}

		/// <summary>
		/// Reads and sets the string form "Browsres.dll" & "Shellres.dll" & "Commdlg.dll" & "Officeres.dll".
		/// </summary>
		private void SetString_PPC2006(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			if (platform == PlatformInfo.Platform.PocketPC && edition == PlatformInfo.OSEdition.WM2006)
			{

				string tempString = ReadDLLResources.LoadString("Browsres.dll", 5635);
				if (tempString.Length > 0)
				{
					Cancel = tempString;
				}

				// On this edition Select comes from the shell resources, so the Officeres lookup
				// below asks for three IDs.
				tempString = ReadDLLResources.LoadString("shellres.dll", 8671);
				if (tempString.Length > 0)
				{
					Select = tempString;
				}

				string[] loadString = ReadDLLResources.LoadString("Commdlg.dll", 
					new int[]{6524,6525,6526,6527,6560,6522,6530});

				if (loadString.Length > 6)
				{
					Regular = loadString[0];
					Bold	= loadString[1];
					Italic	= loadString[2];
					BoldItalic	= loadString[3];
					FontPreview	= loadString[4];
					FontReadError	= loadString[5];
					FontSizeError = loadString[6];
				}

				loadString = ReadDLLResources.LoadString("Officeres.dll", 
					new int[]{12824,12913,15005});

				if (loadString.Length > 2)
				{
					Underline = loadString[0];
					Size = loadString[1];
					Font = loadString[2];
				}
			}
		}

		/// <summary>
		/// Reads and sets the string form "Browsres.dll" & "Commdlg.dll" & "Shellres.dll".
		/// </summary>
		private void SetString_SP2003SE(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			// This branch tests the Smartphone platform together with the PPC2003SE edition value.
			if (platform == PlatformInfo.Platform.Smartphone && edition == PlatformInfo.OSEdition.PPC2003SE)
			{
				string[] loadString = ReadDLLResources.LoadString("Browsres.dll", 
					new int[]{4100,4117});

				if (loadString.Length > 1)
				{
					Cancel = loadString[0];
					Select = loadString[1];
				}

				loadString = ReadDLLResources.LoadString("Commdlg.dll", 
					new int[]{6520,6524,6525,6526,6527,6560,6522,6530});

				// Eight strings are required here, and Font takes the first one, unlike the Pocket
				// PC setters.
				if (loadString.Length > 7)
				{
					Font = loadString[0];
					Regular = loadString[1];
					Bold	= loadString[2];
					Italic	= loadString[3];
					BoldItalic	= loadString[4];
					FontPreview	= loadString[5];
					FontReadError = loadString[6];
					FontSizeError = loadString[7];
				}
				
				// Size comes from the shell resources on this platform.
				string tempString = ReadDLLResources.LoadString("Shellres.dll", 8453);
				if (tempString.Length > 0)
				{
					Size = tempString;
				}
			}
		}

		/// <summary>
		/// Reads and sets the string form "Browsres.dll" & "Shellres.dll".
		/// </summary>
		private void SetString_SP2005(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			// Only Cancel, Select and Size are localized here; the other fields keep their
			// defaults.
			if (platform == PlatformInfo.Platform.Smartphone && edition == PlatformInfo.OSEdition.WM2005)
			{
				string[] loadString = ReadDLLResources.LoadString("Browsres.dll", 
					new int[]{4100,4117});

				if (loadString.Length > 1)
				{
					Cancel = loadString[0];
					Select = loadString[1];
				}

				string tempString = ReadDLLResources.LoadString("Shellres.dll", 8453);
				if (tempString.Length > 0)
				{
					Size = tempString;
				}
			}
		}

		/// <summary>
		/// Reads and sets the string form "commctrl.dll" & "Browsres.dll" & "Shellres.dll".
		/// </summary>
		private void SetString_SP2006(PlatformInfo.Platform platform, PlatformInfo.OSEdition edition)
		{
			if (platform == PlatformInfo.Platform.Smartphone && edition == PlatformInfo.OSEdition.WM2006)
			{
				// Cancel comes from a different DLL and ID than on the other editions.
				string tempString = ReadDLLResources.LoadString("commctrl.dll", 502);
				if (tempString.Length > 0)
				{
					Cancel = tempString;
				}

				tempString = ReadDLLResources.LoadString("browsres.dll", 4117);
				if (tempString.Length > 0)
				{
					Select = tempString;
				}

				tempString = ReadDLLResources.LoadString("Shellres.dll", 8453);
				if (tempString.Length > 0)
				{
					Size = tempString;
				}
			}
		}
	}
}
