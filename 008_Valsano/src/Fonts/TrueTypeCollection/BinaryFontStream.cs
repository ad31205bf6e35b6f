/*
 * Reads and writes big-endian integers, fixed-point versions and four-byte tags over a seekable
 * stream. Every typed call goes through GetBytes or SetBytes, which reverse bytes when host order
 * differs from file order and advance the tracked offset, so fields must be handled in exact file
 * order.
 */
using System;
using System.Text;

using Valsano.Utils.TTC;
using System.IO;

namespace Fonts.TrueTypeCollection {
	// すべてが Big Endian な作り
	// シンプルの為、内部的に高速化させてない
	class BinaryFontStream {
		private const int SHORT_SIZE = 2;
		private const int ULONG_SIZE = 4;
		private const int TAG_SIZE = 4;
		private Stream BaseStream;
		private long _Offset;
		/// <summary>
		/// Setting this seeks the base stream to an absolute position, so the stream must support
		/// seeking.
		/// </summary>
		private long Offset {
			get {
				return _Offset;
			}
			set {
				BaseStream.Seek(value, SeekOrigin.Begin);
				_Offset = value;
			}
		}
		private Endian CurrentEndian = (BitConverter.IsLittleEndian) ? Endian.Little : Endian.Big;
		/// <summary>
		/// Assigned only briefly inside the tag methods, so it keeps the enum default Big; on a
		/// little-endian host every multi-byte value is reversed.
		/// </summary>
		private Endian CollectionEndian;
		private enum Endian {
			Big, Little
		}

		public BinaryFontStream(Stream input) {
			this.BaseStream = input;
			this.Offset = input.Position;
		}

		public ushort ReadUshort() {
			return BitConverter.ToUInt16(GetBytes(SHORT_SIZE), 0);
		}

		public void WriteUshort(ushort s) {
			SetBytes(BitConverter.GetBytes(s), SHORT_SIZE);
		}

		public short ReadShort() {
			return BitConverter.ToInt16(GetBytes(SHORT_SIZE), 0);
		}

		public void WriteShort(Int16 s) {
			SetBytes(BitConverter.GetBytes(s), SHORT_SIZE);
		}

		public VersionNumber ReadFixed() {
			return new VersionNumber(ReadShort(), ReadShort());
		}

		public void WriteFixed(VersionNumber f) {
			WriteShort(f.Major);
			WriteShort(f.Minor);
		}

		public uint ReadUlong() {
			return BitConverter.ToUInt32(GetBytes(ULONG_SIZE), 0);
		}

		public void WriteUlong(uint u) {
			SetBytes(BitConverter.GetBytes(u), ULONG_SIZE);
		}

		public string ReadTag() {
			Endian cce = CollectionEndian;
			// A tag is a byte string, so file order is made equal to host order to stop GetBytes
			// reversing it, then restored.
			CollectionEndian = CurrentEndian;
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			string s = encoding.GetString(GetBytes(TAG_SIZE));
			CollectionEndian = cce;
			return s;
		}

		public void WriteTag(string s) {
			Endian cce = CollectionEndian;
			CollectionEndian = CurrentEndian;
			System.Text.ASCIIEncoding encoding = new System.Text.ASCIIEncoding();
			// Only the first four bytes are written, so the tag must encode to at least four ASCII
			// bytes.
			SetBytes(encoding.GetBytes(s), TAG_SIZE);
			CollectionEndian = cce;
		}

		private byte[] GetBytes(int number) {
			byte[] b = new byte[number];
			int read = 0;
			// Stream.Read may return fewer bytes than asked, so this loops and throws
			// EndOfStreamException if the stream ends first.
			while (read < number) {
				int n = BaseStream.Read(b, read, number - read);
				if (n <= 0) {
					throw new EndOfStreamException();
				}
				read += n;
			}
			Offset += number;
			if (CurrentEndian != CollectionEndian) {
				Array.Reverse(b);
			}
			return b;
		}

		private void SetBytes(byte[] b, int length) {
			if (CurrentEndian != CollectionEndian) {
				Array.Reverse(b);
			}
			BaseStream.Write(b, 0, length);
			Offset += length;
		}

	}
} // namespace Fonts.TrueTypeCollection
