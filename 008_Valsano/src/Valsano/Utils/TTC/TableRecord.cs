/*
 * One table-directory entry; Offset counts from the stream start and Length excludes padding.
 */
namespace Valsano.Utils.TTC {
	struct TableRecord {
		public string Tag {
			get;
			set;
		}
		public uint CheckSum {
			get;
			set;
		}
		public uint Offset {
			get;
			set;
		}
		public uint Length {
			get;
			set;
		}
	}
} // namespace Valsano.Utils.TTC
