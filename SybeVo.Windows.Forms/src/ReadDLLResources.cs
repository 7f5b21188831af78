using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SybeVo.GetFileInfo.FontDialog
{
	/// <summary>
	/// Reads the string table resources (RT_STRING) of a PE file, such as a resource-only DLL or
	/// a MUI file, in managed code.
	/// </summary>
	internal class ReadDLLResources
	{
		private const int RT_STRING = 6;

		/// <summary>
		/// Loads one string; empty when the file, the id or its text is missing.
		/// </summary>
		public static string LoadString(string fileName, int id)
		{
			string[] loadString = LoadString(fileName, new int[]{id});
			return loadString.Length > 0 ? loadString[0] : string.Empty;
		}

		/// <summary>
		/// Loads the strings found, in the order asked; missing or empty ones are left out, and a
		/// missing or unreadable file gives an empty array.
		/// </summary>
		public static string[] LoadString(string fileName, int[] ids)
		{
			List<string> strings = new List<string>();
			// The device's loader looks in the program's folder first, then in \Windows.
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, fileName);
			if (!File.Exists(path))
				path = Path.Combine(@"\Windows", fileName);
			try
			{
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					BinaryReader br = new BinaryReader(fs);
					long rsrc, rsrcRva;
					GetResourceSection(br, out rsrc, out rsrcRva);
					foreach (int id in ids)
					{
						string s = GetString(br, rsrc, rsrcRva, id);
						if (s.Length > 0)
							strings.Add(s);
					}
				}
			}
			catch
			{
				return new string[0];
			}
			return strings.ToArray();
		}

		/// <summary>
		/// Finds the file offset and RVA of the ".rsrc" section in the section table, which has the
		/// same layout in PE32 and PE32+ files.
		/// </summary>
		private static void GetResourceSection(BinaryReader br, out long rsrc, out long rsrcRva)
		{
			br.BaseStream.Position = 0x3C;
			long peHeader = br.ReadInt32();
			br.BaseStream.Position = peHeader + 6;
			int numberOfSections = br.ReadUInt16();
			br.BaseStream.Position = peHeader + 20;
			long section = peHeader + 24 + br.ReadUInt16();
			for (int i = 0; i < numberOfSections; i++, section += 40)
			{
				br.BaseStream.Position = section;
				if (Encoding.ASCII.GetString(br.ReadBytes(8)).TrimEnd('\0') == ".rsrc")
				{
					br.BaseStream.Position = section + 12;
					rsrcRva = br.ReadUInt32();
					br.BaseStream.Position = section + 20;
					rsrc = br.ReadUInt32();
					return;
				}
			}
			throw new InvalidDataException("The file has no resource section.");
		}

		/// <summary>
		/// String id is entry id % 16 of the block named id / 16 + 1, in the first language the
		/// block has; each entry is a UInt16 length and that many UTF-16LE characters.
		/// </summary>
		private static string GetString(BinaryReader br, long rsrc, long rsrcRva, int id)
		{
			long entry = GetEntry(br, rsrc, 0, RT_STRING);
			if (entry >= 0)
				entry = GetEntry(br, rsrc, entry, id / 16 + 1);
			if (entry >= 0)
				entry = GetEntry(br, rsrc, entry, -1);
			if (entry < 0)
				return string.Empty;

			br.BaseStream.Position = rsrc + entry;
			br.BaseStream.Position = rsrc + br.ReadUInt32() - rsrcRva;
			for (int i = 0; i < id % 16; i++)
			{
				br.BaseStream.Seek(br.ReadUInt16() * 2, SeekOrigin.Current);
			}
			return Encoding.Unicode.GetString(br.ReadBytes(br.ReadUInt16() * 2));
		}

		/// <summary>
		/// Returns the offset, from the section start, that the directory entry with the given id
		/// points to, or that of the first entry when id is -1; -1 when there is none.
		/// </summary>
		private static long GetEntry(BinaryReader br, long rsrc, long directory, int id)
		{
			br.BaseStream.Position = rsrc + directory + 12;
			int count = br.ReadUInt16() + br.ReadUInt16();
			for (int i = 0; i < count; i++)
			{
				uint name = br.ReadUInt32();
				uint offset = br.ReadUInt32();
				// The high bit of the offset marks a subdirectory.
				if (id == -1 || name == id)
					return offset & 0x7FFFFFFF;
			}
			return -1;
		}
	}
}
