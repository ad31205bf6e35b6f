/*
 * Reads and builds the sfnt table directory, a 12-byte header plus one 16-byte record per table.
 * The building constructor places tables back to back after the directory, and Write emits the
 * fields in exactly that layout through a big-endian BinaryFontStream.
 */
using System;
using System.Collections.Generic;

using Valsano.Utils.TTC;
using System.IO;

namespace Fonts.TrueTypeCollection {
	class TableDirectory {
		// Table Directory Table
		VersionNumber sfntVersion;
		ushort searchRange;
		ushort entrySelector;
		ushort rangeShift;
		public TableRecord[] TableRecords {
			get {
				return _TableRecords.ToArray();
			}
		}

		List<TableRecord> _TableRecords = new List<TableRecord>();

		public TableDirectory() {
		}

		public TableDirectory(VersionNumber sfntVersion, FontTable[] tables)
			: this() {			
			this.sfntVersion = sfntVersion;
			// tmp becomes the largest power of two not above the table count: 10 tables give tmp
			// 8, searchRange 128, entrySelector 3, rangeShift 32.
			int tmp = 1;
			while (tmp * 2 <= tables.Length) {
				tmp <<= 1;
			}
			this.searchRange = (ushort)(tmp * 16);
			this.entrySelector = (ushort)Math.Log(tmp, 2);
			this.rangeShift = (ushort)(tables.Length * 16 - searchRange);
			// The first table starts right after the directory: 10 tables give 12 + 160 = 172.
			uint offset = (uint)(tables.Length * 16 + 12);
			
			foreach (FontTable table in tables) {
				TableRecord tr = new TableRecord();
				tr.Offset = offset;
				tr.Tag = table.Tag;
				tr.Length = table.Length;
				// Advances by the padded size while the record keeps the unpadded length.
				offset += table.Offset; 
				tr.CheckSum = table.CheckSum;
				_TableRecords.Add(tr);
			}
		}

		public void Write(Stream s) {
			BinaryFontStream fio = new BinaryFontStream(s);
			fio.WriteFixed(sfntVersion);
			fio.WriteUshort((ushort)TableRecords.Length);
			fio.WriteUshort(searchRange);
			fio.WriteUshort(entrySelector);
			fio.WriteUshort(rangeShift);
			foreach (TableRecord tableRecord in TableRecords) {
				fio.WriteTag(tableRecord.Tag);
				fio.WriteUlong(tableRecord.CheckSum);
				fio.WriteUlong(tableRecord.Offset);
				fio.WriteUlong(tableRecord.Length);
			}
		}

		public void Read(Stream s) {
			BinaryFontStream fio = new BinaryFontStream(s);
			sfntVersion = fio.ReadFixed();
			ushort nt = fio.ReadUshort();
			searchRange = fio.ReadUshort();
			entrySelector = fio.ReadUshort();
			rangeShift = fio.ReadUshort();
			// Clears earlier records so a repeated Read does not accumulate them.
			_TableRecords.Clear();
			for (ushort i = 0; i < nt; i++) {
				TableRecord tr = new TableRecord();
				tr.Tag = fio.ReadTag();
				tr.CheckSum = fio.ReadUlong();
				tr.Offset = fio.ReadUlong();
				tr.Length = fio.ReadUlong();
				_TableRecords.Add(tr);
			}
		}
	}
} // namespace Fonts.TrueTypeCollection
