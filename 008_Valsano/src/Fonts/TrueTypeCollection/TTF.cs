/*
 * Holds one font as raw tables: Read parses the directory at the current position and loads each
 * table from its absolute offset; Write emits a fresh directory, then the tables in list order,
 * which TableDirectory's offsets assume.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Valsano.Utils.TTC;

namespace Fonts.TrueTypeCollection {
	class TrueTypeFont {		
		List<FontTable> _Tables = new List<FontTable>();
		public void Read(Stream s) {
			TableDirectory ttc = new TableDirectory();
			ttc.Read(s);
			foreach (TableRecord tr in ttc.TableRecords) {
				s.Seek((long)tr.Offset, SeekOrigin.Begin);
				FontTable table = new FontTable();
				table.Read(s, tr);
				_Tables.Add(table);
			}
		}
		public void Write(Stream s) {
			VersionNumber sfntVersion = new VersionNumber(1,0);
			TableDirectory ttc = new TableDirectory(sfntVersion, _Tables.ToArray());
			ttc.Write(s);
			foreach (FontTable table in _Tables) {
				table.Write(s);
			}
		}
	}

	class FontTable : IComparable {
		public string Tag {
			get;
			private set;
		}
		public uint Length {
			get {
				checked {
					return (uint)_TableData.Length - _ExtraLength;
				}
			}
		}
		public uint CheckSum {
			get {
				byte[] b = new byte[4];
				uint checkSum = 0;
				// Sums big-endian 32-bit words, finishing the last partial word with zero padding:
				// length 6 adds bytes 0–3, then bytes 4–5 plus two zeros.
				for (int i = 0; i < Length; i += 4) {
					Array.Copy(_TableData, i, b, 0, 4);
					Array.Reverse(b);
					checkSum += BitConverter.ToUInt32(b, 0);
				}
				return checkSum;
			}
		}
		byte[] _TableData;
		uint _ExtraLength;
		/// <summary>
		/// Padded table size, used by TableDirectory as the step to the next table's offset.
		/// </summary>
		public uint Offset {
			get {
				return Length + _ExtraLength;
			}
		}

		public void Write(Stream s) {
			s.Write(_TableData, 0, _TableData.Length);
		}		

		public void Read(Stream s, TableRecord tr) {
			this.Tag = tr.Tag;
			if (tr.Length > s.Length - s.Position) {
				throw new InvalidDataException();
			}
			// Padding is one to four zero bytes: length 13 gives 3 (buffer 16), length 16 gives 4
			// (buffer 20).
			_ExtraLength = 4 - tr.Length % 4;
			_TableData = new byte[tr.Length + _ExtraLength];
			s.Read(_TableData, 0, (int)tr.Length);
		}

		public int CompareTo(Object obj) {
			return String.CompareOrdinal(Tag, ((FontTable)obj).Tag);
		}
	}
} // namespace Fonts.TrueTypeCollection
