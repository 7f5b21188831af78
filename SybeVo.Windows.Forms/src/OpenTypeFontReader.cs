using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SybeVo.Windows.Forms
{
    internal class TTFOffsetTable{
		/*
			typedef struct _tagTTABLE_OFFSETTABLE {
			USHORT major_version;		// Always 1
			USHORT minor_version;		// Always 0
			USHORT numTables;			// Number of Tables.
			USHORT searchRange;			// Maximim to the largest to 2 times.
			USHORT entrySelector;		// Value of SearchRange is less than the number of the Table.
			USHORT rangeShift;			// numTable*16 - searchRange
			} TTABLE_OFFSETTABLE;
		*/
		public UInt16 MajorVersion;
		public UInt16 MinorVersion;
		public UInt16 NumOfTables;
		public UInt16 SearchRange;
		public UInt16 EntrySelector;
		public UInt16 RangeShift;
		/// <summary>
		/// File offset where this structure was read.
		/// </summary>
		public long		  Position;
    }
    internal class TTCHeader{
        /*
        typedef struct _tagTTC_HEADER {
			char		TAG[4];		// Always "ttcf".
			USHORT	major_version;	// Always 1.
			USHORT	minor_version;	// Always 0.
			ULONG		numTables;		// Number of Tables.
			DWORD*	OffsetTable;	// Offset of Table.
        } TTC_HEADER;
        */
        public UInt16 MajorVersion;
        public UInt16 MinorVersion;
        public Int64 NumOfTables;
        public Int64[] OffsetTable;
        public long Position;
    }
    internal class TableDirectory{
		/*
		typedef struct _tagTABLE_DIRECTORY {
			char	szTag[4];	// Name of the Table.
			ULONG checkSum;		// CheckSum.
			ULONG dwOffset;		// Data Offset.
			ULONG dwLength;		// Size of Data.
		} TABLE_DIRECTORY;
		*/
        public string Tag = string.Empty;
        public Int64 CheckSum;
        public Int64 Offset;
        public Int64 Length;
        /// <summary>
        /// Offset and Length count from the start of the file.
        /// </summary>
        public long Position;
    }
	
	internal class NamingTable{
		/*
		typedef struct _tagTABLE_NAME {
			USHORT	format;						// Always 0.
			USHORT	numberOfNameRecords;		// Number of Records.
			USHORT	storageOffset;				// Offset of String storage space..
		} TTABLE_NAME;
		*/
		public UInt16	FormatSelector;
		public UInt16	NumberOfNameRecords;
		public UInt16	StorageOffset;
		/// <summary>
		/// Stream position just after the header, where the name records start.
		/// </summary>
		public long Position;
	}
	
	internal class NameRecord{
		/*
		typedef struct _tagTABLE_NAMERECORD {
			USHORT	platformID;				// Platform.
			USHORT	encodingID;				// Encoding method to utilize by the Platform.
			USHORT	languageID;				// Language ID.
			USHORT	nameID;					// Name of the kind of data demand.
			USHORT	stringLength;			// Length of the String.
			USHORT	stringOffset;			// Offset from the beginning of the list.
		} TABLE_NAMERECORD;
		*/
		public UInt16	PlatformID;
		public UInt16	EncodingID;
		public UInt16	LanguageID;
		public UInt16	NameID;
		public UInt16	StringLength;
		public UInt16	StringOffset;
		/// <summary>
		/// Filled later by GetNameIDField; empty until then.
		/// </summary>
		public string Value = string.Empty;
		public long Position;
	}

    /// <summary>
    /// One field per name ID 0 to 7; IDs above 7 are ignored.
    /// </summary>
    public class NameID
    {
        /// <summary>Copyright</summary>
        public string Copyright = string.Empty;
        /// <summary>Font Family Name</summary>
        public string FamilyName = string.Empty;
        /// <summary>
        /// Subfamily Name
        /// Subfamily name of the related font. 
        /// Subfamily name is a type from category line which shows aspects except for the font family name.
        /// ex.Regular, Bold,Italic,Underline 
        /// 
        /// Refer to the font family name, continuing taking as a Tahoma for the example, Regular is described for Tahoma and
        /// Tahoma Regular etc. which are concrete font name.
        /// </summary>
        public string SubFamilyName = string.Empty;
        /// <summary>UID (Unique font Identifier)</summary>
        public string UID = string.Empty;
        /// <summary>Full font name</summary>
        public string FullFontName = string.Empty;
        /// <summary>Version</summary>
        public string Version = string.Empty;
        /// <summary>Post-script name</summary>
        public string PostscriptName = string.Empty;
        /// <summary>Trademark</summary>
        public string Trademark = string.Empty;
    }

    class OpenTypeFontReader
    {
        //Open Font
        FileStream File;
        public OpenTypeFontReader()
        {
        }
        public OpenTypeFontReader(string path) 
        {
            Open( path );
        }
        public void Open(string path)
        {
            File = new FileStream( path , FileMode.Open , FileAccess.Read );
        }
        public void Close()
        {
            // Throws if no file was opened, since File is only set by Open.
            File.Close();
        }
        public long Position
        {
            get { return File.Position; }
            set { File.Position = value; }
        }
        public bool IsTTC()
        {
            return IsTTC(File);
        }
        public bool IsTTC( FileStream fs )
        {
            // The BinaryReader is not disposed, since disposing it would also close the shared
            // stream.
            BinaryReader br = new BinaryReader(fs);
            // The tag is always read from the start of the file; on a match the stream is left
            // just past the tag.
            fs.Position = 0;
            if ( new String(br.ReadChars(4)).Equals("ttcf") )
            {
                return true;
            }else{
                // Rewinding lets a single font file be parsed from offset 0 after the check.
                fs.Position = 0;
                return false;
            }
        }

        public OpenTypeFont[] Read()
        {
            if ( IsTTC() )
            {
                return ReadTTC();
            }
            return ReadTTF();
        }
        
        /// <summary>
        /// Returns one font for each readable entry in the collection header, in header order.
        /// </summary>
        OpenTypeFont[] ReadTTC()
        {
            List<OpenTypeFont> fonts = new List<OpenTypeFont>(); 
            TTCHeader ttcHeader = GetTTCHeader(File);

            for (long i = 0; i < ttcHeader.OffsetTable.Length; i++)
            {
                OpenTypeFont ttf = new OpenTypeFont();
                // A font whose tables cannot be read is skipped.
                if (!ttf.Read(File, ttcHeader.OffsetTable[i]))
                    continue;
                ttf.GetNameID( File );
                fonts.Add(ttf);
            }

            return fonts.ToArray();
        }

        /// <summary>
        /// Reads the TTC header at the beginning of the file.
        /// </summary>
        /// <returns>The TTC header.</returns>
        TTCHeader GetTTCHeader(FileStream fs)
        {
            TTCHeader header = new TTCHeader();
            BinaryReader br = new BinaryReader(fs);
            // Skips the 4-byte "ttcf" tag so the version fields are read next.
            fs.Seek(4, SeekOrigin.Begin);
            header.Position         = fs.Position;
            header.MajorVersion     = OpenTypeFont.SwapShort(br.ReadBytes(2));
            header.MinorVersion     = OpenTypeFont.SwapShort(br.ReadBytes(2));
            header.NumOfTables      = OpenTypeFont.SwapInt(br.ReadBytes(4));
            // Each offset entry is 4 bytes, so a count larger than the remaining bytes divided by
            // 4 cannot fit; rejecting it here keeps a corrupt count from allocating a huge array
            // before any read fails.
            if (header.NumOfTables > (fs.Length - fs.Position) / 4)
            {
                throw new InvalidDataException("The font collection header lists more fonts than the file contains.");
            }
            header.OffsetTable      = new Int64[ header.NumOfTables];
            for (long i = 0; i < header.NumOfTables; i++)
            {
                // Each entry is the absolute file offset of one font's offset table.
                header.OffsetTable[i] = OpenTypeFont.SwapInt(br.ReadBytes(4));
            }
            
            return header;
        }

        /// <summary>
        /// A single font file yields one element, or none when its tables cannot be read.
        /// </summary>
        OpenTypeFont[] ReadTTF()
        {
            List<OpenTypeFont> fonts = new List<OpenTypeFont>(); 
            OpenTypeFont ttf = new OpenTypeFont();
            if (ttf.Read(File))
            {
                ttf.GetNameID(File);
                fonts.Add(ttf);
            }

            return fonts.ToArray();
        }
    }

	class OpenTypeFont
	{
        public Int64 FileReadOffset;
        public TTFOffsetTable OffsetTable;
        public Dictionary<string, TableDirectory> TableDirectories = new Dictionary<string, TableDirectory>();
        public NamingTable NamingTable;
        public List<NameRecord> NameRecords = new List<NameRecord>();

        public NameID DefaultNameID = new NameID();
        public NameID CurrentCultureNameID = new NameID();
        public string FontPath = "";

        public bool Read(FileStream fs)
        {
            return Read(fs, 0);
        }

		/// <summary>
		/// Any failure while parsing, such as a missing "name" table, a repeated table tag or a
		/// read past the end, is swallowed and reported as false; the partly filled fields are left
		/// as they are.
		/// </summary>
		public bool Read(FileStream fs, long offsetOffSetTable)
		{
			try
			{
                FontPath = fs.Name;
                // For a collection the offset points at one font's offset table; table offsets
                // inside it are still counted from the start of the file, which is why later seeks
                // use absolute positions.
                fs.Seek( offsetOffSetTable, SeekOrigin.Begin );
                // Order matters: the offset table gives the table count, the directories give the
                // "name" offset, and the naming table gives the record count, so each step depends
                // on the previous one.
                GetOffSetTable(fs);
                GetTableDirectories(fs);
                GetNamingTable(fs);
                GetNameRecords(fs);
                return true;
            }
			catch
			{
				return false;
			}
        }

        private void GetOffSetTable(FileStream fs)
        {
            TTFOffsetTable offsetTable = new TTFOffsetTable();
            BinaryReader br = new BinaryReader(fs);
            offsetTable.Position        = fs.Position;
            offsetTable.MajorVersion    = SwapShort(br.ReadBytes(2));
            offsetTable.MinorVersion    = SwapShort(br.ReadBytes(2));
            offsetTable.NumOfTables     = SwapShort(br.ReadBytes(2));
            offsetTable.SearchRange     = SwapShort(br.ReadBytes(2));
            offsetTable.EntrySelector   = SwapShort(br.ReadBytes(2));
            offsetTable.RangeShift      = SwapShort(br.ReadBytes(2));

            OffsetTable = offsetTable;
        }

        TableDirectory GetTableDirectory(FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            TableDirectory tableDirectory   = new TableDirectory();
            tableDirectory.Position         = fs.Position;
            tableDirectory.Tag              = System.Text.Encoding.ASCII.GetString(br.ReadBytes(4)   , 0, 4);
            tableDirectory.CheckSum         = SwapInt(br.ReadBytes(4));
            tableDirectory.Offset           = SwapInt(br.ReadBytes(4));
            tableDirectory.Length           = SwapInt(br.ReadBytes(4));
            return tableDirectory;
        }

        /// <summary>
        /// dictionaryにTableDirectoryを登録
        /// </summary>
        /// <returns>TableDirectoryの数を返す</returns>
        int GetTableDirectories(FileStream fs)
        {
            for (int i = 0; i < OffsetTable.NumOfTables; i++)
            {
                TableDirectory td = GetTableDirectory(fs);
                // Dictionary.Add throws on a repeated tag, which makes Read return false for that
                // font.
                TableDirectories.Add( td.Tag , td);
            }
            return TableDirectories.Count;
        }

        void GetNamingTable(FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            // Throws KeyNotFoundException when the font has no "name" table.
            fs.Seek(TableDirectories["name"].Offset, SeekOrigin.Begin);
            
            NamingTable namingTable         = new NamingTable();
            namingTable.FormatSelector      = SwapShort(br.ReadBytes(2));
            namingTable.NumberOfNameRecords = SwapShort(br.ReadBytes(2));
            namingTable.StorageOffset       = SwapShort(br.ReadBytes(2));
            // Position is taken after the three header fields, so it marks where the name records
            // begin.
            namingTable.Position            = fs.Position;
            NamingTable = namingTable;
        }

        NameRecord GetNameRecord(FileStream fs)
        {
            BinaryReader br = new BinaryReader(fs);
            NameRecord nameRecord   = new NameRecord();
            nameRecord.Position     = fs.Position;
            nameRecord.PlatformID   = SwapShort(br.ReadBytes(2));
            nameRecord.EncodingID   = SwapShort(br.ReadBytes(2));
            nameRecord.LanguageID   = SwapShort(br.ReadBytes(2));
            nameRecord.NameID       = SwapShort(br.ReadBytes(2));
            nameRecord.StringLength = SwapShort(br.ReadBytes(2));
            nameRecord.StringOffset = SwapShort(br.ReadBytes(2));
            return nameRecord;
        }

        int GetNameRecords(FileStream fs)
        {
            // The records follow the naming table header directly, so the stream must still sit
            // right after it when this loop runs.
            for (int i = 0; i < NamingTable.NumberOfNameRecords; i++)
            {
                NameRecords.Add( GetNameRecord(fs) );
            }
            return NameRecords.Count;
        }

        public string GetNameIDField(FileStream fs,NameRecord nr )
        {
            BinaryReader br = new BinaryReader(fs);
			
			// String data starts at the name table offset plus the storage offset, and each
			// record's offset is relative to that start. With a table at 1000, storage offset 78
			// and record offset 12, the read begins at 1090.
			fs.Seek(TableDirectories["name"].Offset + NamingTable.StorageOffset + nr.StringOffset, SeekOrigin.Begin);
			byte[] array = br.ReadBytes(nr.StringLength);
			// Platforms 0, 3/0 (symbol), 3/1 and 3/10 store UTF-16 big-endian text, so each
			// character takes 2 bytes of StringLength; platform 2 is read as ASCII and every other
			// case falls back to the system ANSI code page.
			if ( nr.PlatformID == 0 )
			{
				nr.Value = Encoding.BigEndianUnicode.GetString(array, 0, array.Length);
			}
			else if ( nr.PlatformID == 2 )
			{
                nr.Value = Encoding.ASCII.GetString(array, 0, array.Length);
			}
            else if (nr.PlatformID == 3 && (nr.EncodingID == 0 || nr.EncodingID == 1 || nr.EncodingID == 10))
			{
                nr.Value = Encoding.BigEndianUnicode.GetString(array, 0, array.Length);
			}
			else
			{
                nr.Value = Encoding.Default.GetString(array, 0, array.Length);
			}
            return nr.Value;
        }

        public int GetNameID( FileStream fs )
        {
            // Every record's string is read before SetNameID runs, because SetNameID only copies
            // the Value fields already filled here.
            for (int i = 0; i < NameRecords.Count; i++)
            {
                GetNameIDField(fs,NameRecords[i]);
            }
            SetNameID();
            return NameRecords.Count;

        }

        public void SetNameID()
        {
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.CurrentCulture;
            for (int i = 0; i < NameRecords.Count; i++)
            {
                NameRecord nr = NameRecords[i];
                // Only platform 1, encoding 0 records fill the default names, and only platform 3
                // records whose language matches the current culture's LCID fill the localized
                // set. Later records with the same name ID overwrite earlier ones, and fields with
                // no matching record stay empty.
                if (nr.PlatformID == 1 && nr.EncodingID == 0)
                {
                    SetNameIDSwitch(DefaultNameID, nr);
                }
                // A record can satisfy neither test, so both sets may stay empty for a font that
                // has names only in other languages or platforms.
                if (nr.PlatformID == 3 && nr.LanguageID == ci.LCID)
                {
                    SetNameIDSwitch(CurrentCultureNameID, nr);
                }
            }
        }

        private void SetNameIDSwitch(NameID id, NameRecord nr)
        {
            switch (nr.NameID)
            {
                case 0:
                    id.Copyright = nr.Value;
                    break;
                case 1:
                    id.FamilyName = nr.Value;
                    break;
                case 2:
                    id.SubFamilyName = nr.Value;
                    break;
                case 3:
                    id.UID = nr.Value;
                    break;
                case 4:
                    id.FullFontName = nr.Value;
                    break;
                case 5:
                    id.Version = nr.Value;
                    break;
                case 6:
                    id.PostscriptName = nr.Value;
                    break;
                case 7:
                    id.Trademark = nr.Value;
                    break;
            }
        }

        public static UInt16 SwapShort(byte[] byteArray)
        {
            // The file stores numbers big-endian while BitConverter follows the machine order,
            // which on Windows is little-endian, so the bytes are reversed first. The array passed
            // in is reversed in place, e.g. bytes 00 0A become 0A 00 and read as 10.
            Array.Reverse(byteArray, 0, byteArray.Length);
            return BitConverter.ToUInt16(byteArray, 0);
        }

        public static UInt32 SwapInt(byte[] byteArray)
        {
            // Same reversal for 4 bytes: 00 00 01 0C is read as 268. The result is unsigned, so
            // values of 2^31 and above stay positive when stored in the Int64 fields.
            Array.Reverse(byteArray, 0, byteArray.Length);
            return BitConverter.ToUInt32(byteArray, 0);
        }
	}
}
