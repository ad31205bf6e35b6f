/*
 * Parses a TrueType collection: TtcHeader reads the header and its list of font offsets, then
 * TtcCollection seeks to each offset and lets TrueTypeFont read that font's tables, keeping fonts
 * in header order.
 */
using System;
using System.Collections.Generic;

using Valsano.Utils.TTC;
using System.IO;

namespace Fonts.TrueTypeCollection {
	class TtcCollection {
		TtcHeader Header = new TtcHeader();
		List<TrueTypeFont> _TTFs = new List<TrueTypeFont>();
		public TrueTypeFont[] TTFs {
			get {
				return _TTFs.ToArray();
			}
		}

		public TtcCollection() {
		}

		public void Read(Stream s) {
			BinaryFontStream fio = new BinaryFontStream(s);
			Header.Read(fio);
			foreach (uint uint_OffsetTableOffset in Header.OffsetTable) {
				TrueTypeFont ttf = new TrueTypeFont();				
				// Header offsets count from the start of the stream, so the seek is from Begin.
				s.Seek((long)uint_OffsetTableOffset, SeekOrigin.Begin);
				ttf.Read(s);
				_TTFs.Add(ttf);
			}
		}
	}

	class TtcHeader {
		// ここから TTCHeaderVersion1Dot0
		string Tag;
		VersionNumber Version;

		public uint[] OffsetTable {
			get {
				return _OffsetTable.ToArray();
			}
		}

		List<uint> _OffsetTable = new List<uint>();
		// ここから TTCHeaderVersion2Dot0
		uint DsigTag;
		uint DsigLength;
		uint DsigOffset;

		public void Read(BinaryFontStream fIO) {
			Tag = fIO.ReadTag();
			Version = fIO.ReadFixed();
			uint ui = fIO.ReadUlong();
			for (uint i = 0; i < ui; i++) {				
				_OffsetTable.Add(fIO.ReadUlong());
			}
			// Only a 2.0 header carries the three DSIG fields after the offset list.
			if (Version.Major == 2 && Version.Minor == 0) {
				DsigTag = fIO.ReadUlong();
				DsigLength = fIO.ReadUlong();
				DsigOffset = fIO.ReadUlong();
			}
		}
	}
} // namespace Fonts.TrueTypeCollection
