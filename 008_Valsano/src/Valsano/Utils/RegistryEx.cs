/*
 * Wraps raw Windows registry handles with calls into Advapi32DLL so keys can be opened, created,
 * read and written, with a Mode that adds a view flag to the requested access rights. RegistryEx
 * exposes three shared root wrappers built once from fixed handle values; callers open subkeys
 * from them, and each successful OpenSubKey or CreateSubKey returns a new RegistryKeyEx holding
 * the handle it received. Reads handle only type codes 1 and 4, as string and int, and writes only
 * int and non-array values, as DWORD and string. The value and enumeration methods first check
 * that the wrapped handle is non-zero.
 */
using System;
using System.Text;
using Valsano.Win32;
using System.Security.AccessControl;
using System.Security;
using System.Security.Principal;
using Microsoft.Win32;
using System.Globalization;
namespace Valsano.Utils
{
    public class RegistryEx
    {
        /// <summary>
        /// Created once in the static constructor and shared by every caller; each wraps a fixed
        /// handle value rather than a key opened at run time.
        /// </summary>
        static RegistryKeyEx _ClassesRoot;
        static RegistryKeyEx _CurrentUser;
        static RegistryKeyEx _LocalMachine;

        public static RegistryKeyEx ClassesRoot
        {
            get
            {
                return _ClassesRoot;
            }
        }

        public static RegistryKeyEx CurrentUser
        {
            get
            {
                return _CurrentUser;
            }
        }

        public static RegistryKeyEx LocalMachine
        {
            get
            {
                return _LocalMachine;
            }
        }

        static RegistryEx()
        {
            // unchecked((int)0x80000000) is -2147483648, so the constants above int.MaxValue fit
            // the IntPtr(int) conversion.
            _ClassesRoot = new RegistryKeyEx((IntPtr)unchecked((int)0x80000000));
            _CurrentUser = new RegistryKeyEx((IntPtr)unchecked((int)0x80000001));
            _LocalMachine = new RegistryKeyEx((IntPtr)unchecked((int)0x80000002));
        }
    }

    public class RegistryKeyEx
    {
        public enum Mode
        {
            None = 0,
            X86 = 1,
            X64 = 2,
        }

        /// <summary>
        /// Zero means no usable key: GetValue then returns its default and the other value and
        /// enumeration methods throw.
        /// </summary>
        IntPtr key = IntPtr.Zero;

        internal RegistryKeyEx(IntPtr key)
        {
            this.key = key;
        }

        public RegistryKeyEx OpenSubKey(string name, Mode mode)
        {
            return OpenSubKey(name, false, mode);
        }

        public RegistryKeyEx OpenSubKey(string name, bool writable, RegistryKeyEx.Mode mode)
        {
            int rights = GetRegSam(writable, mode);

            IntPtr ptrResult;
            int result = Advapi32DLL.RegOpenKeyEx(key, name, 0, rights, out ptrResult);
            // A success code with a zero handle falls through to the final branch and returns
            // null.
            if (result == 0 && ptrResult != IntPtr.Zero)
            {
                return new RegistryKeyEx(ptrResult);
            }
            else if (result == 5 || result == 1346)
            {
                // Only codes 5 and 1346 become SecurityException; any other failure returns null,
                // which CreateSubKey relies on to decide whether to create the key.
                throw new SecurityException();
            }
            else
            {
                return null;
            }
        }

        private static int GetRegSam(bool writable, Mode mode)
        {
            int rights;

            // Worked example: read-only gives 0x20000|0x1|0x8|0x10 = 0x20019, and Mode.X86 then
            // ORs in 0x0200 for 0x20219; writable with Mode.X64 gives 0x2001F|0x0100 = 0x2011F.
            if (writable)
            {
                rights = (int)(unchecked((int)(0x20000 | 0x1F)));
            }
            else
            {
                rights = (int)(unchecked((int)(0x20000 | 0x1 | 0x8 | 0x10)));
            }

            // Mode.None matches no case and leaves the rights unchanged.
            switch (mode)
            {
                case Mode.X64:
                    rights |= 0x0100;
                    break;
                case Mode.X86:
                    rights |= 0x0200;
                    break;
            }
            return rights;
        }

        public object GetValue(string name)
        {
            return GetValue(name, null);
        }

        public object GetValue(string name, object defaultValue)
        {
            if (key == IntPtr.Zero)
            {
                return defaultValue;
            }
            int length = 0;
            int a = 0;
            // The first query passes a null buffer only to learn the type code in a and the data
            // size in bytes in length; any non-zero result returns defaultValue.
            int result = Advapi32DLL.RegQueryValueEx(key, name, null, ref  a, (byte[])null, ref length);

            int type = (int)a;

            if (result == 0)
            {
                switch (type)
                {
                    case 1:
                        // length is a byte count, so halving it gives the character capacity; a
                        // 20-byte value gives a capacity of 10.
                        StringBuilder s = new StringBuilder((int)length / 2);
                        Advapi32DLL.RegQueryValueEx(key, name, null, ref  a, s, ref length);
                        return s.ToString();
                    case 4:
                        int a4 = 0;
                        // The second query reads the data straight into an int, using the length
                        // reported by the first query.
                        Advapi32DLL.RegQueryValueEx(key, name, null, ref a, ref a4, ref length);
                        return (int)a4;
                    default:
                        // Unlike a failed query, an existing value of any other type throws
                        // instead of returning defaultValue.
                        throw new Exception("レジストリの種類 : " + a + " は未対応");
                }
            }
            else
            {
                return defaultValue;
            }
        }

        public void SetValue(string name, object value)
        {
            ThrowIfNeedReCreateHandle();
            // Only the .NET type of value decides the registry kind; an existing value's kind is
            // not consulted.
            RegistryValueKind valueKind = GetRegistryValueKind(value);

            switch ((int)valueKind)
            {
                case (int)RegistryValueKind.DWord:
                    {
                        // The value is converted to an int and written as exactly 4 bytes.
                        int data = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                        int ret = Advapi32DLL.RegSetValueEx(key, name, 0, RegistryValueKind.DWord, ref data, 4);
                        if (ret != 0)
                        {
                            throw new Exception("正しく設定できませんでした。");
                        }
                    }
                    break;
                case (int)RegistryValueKind.String:
                case (int)RegistryValueKind.ExpandString:
                    // The text is encoded with Encoding.Default and written with its byte count.
                    byte[] bytes = Encoding.Default.GetBytes(value.ToString());
                    int ret2 = Advapi32DLL.RegSetValueEx(key, name, 0, valueKind, bytes, bytes.Length);
                    if (ret2 != 0)
                    {
                        throw new Exception("正しく設定できませんでした。");
                    }
                    break;
                // GetRegistryValueKind maps byte[] to Binary, which has no case here, so byte[]
                // and string[] values both end at this throw.
                case (int)RegistryValueKind.MultiString:
                default:
                    throw new Exception("レジストリの種類 : " + valueKind + " は未対応");
            }
        }

        private RegistryValueKind GetRegistryValueKind(object value)
        {
            // int maps to DWord, byte[] to Binary and string[] to MultiString, other arrays throw,
            // and every other value, null included, maps to String.
            if (value is int)
            {
                return RegistryValueKind.DWord;
            }
            else if (value is Array)
            {
                if (value is byte[])
                {
                    return RegistryValueKind.Binary;
                }
                if (!(value is string[]))
                {
                    throw new Exception("Arg_RegSetBadArrType : " + value.GetType().Name);
                }
                return RegistryValueKind.MultiString;
            }
            else
            {
                return RegistryValueKind.String;
            }
        }

        public string[] GetValueNames()
        {
            ThrowIfNeedReCreateHandle();
            int num4 = GetValueCount();
            var str = new string[num4];
            if (num4 > 0)
            {
                // Each name is read into a buffer of 0x100 characters.
                var builder = new StringBuilder(0x100);
                for (var i = 0; i < num4; i++)
                {
                    // valueName is reset on each pass because the call overwrites it with the
                    // length of the name it wrote.
                    var valueName = builder.Capacity;
                    switch (Advapi32DLL.RegEnumValue(key, i, builder, ref valueName, IntPtr.Zero, null, null, null))
                    {
                        // Codes 0 and 0xea are both accepted as a name read; any other code
                        // throws.
                        case 0:
                        case 0xea:
                            str[i] = builder.ToString();
                           continue;
                    }
                    throw new Exception("キーの名前を正しく取得できませんでした。");
                }
            }
            return str;
        }

        private void ThrowIfNeedReCreateHandle()
        {
            if (key == IntPtr.Zero)
            {
                throw new Exception("キーが取得できていません。");
            }
        }

        internal int GetValueCount()
        {
            ThrowIfNeedReCreateHandle();
            int SubKeys = 0;
            int Values = 0;
            int rtnCount;
            // Only the Values output is read; the other outputs are passed as null or are not
            // returned.
            rtnCount = Advapi32DLL.RegQueryInfoKey(
                        key,
                        null,
                        null,
                        IntPtr.Zero,
                        ref SubKeys,
                        null,
                        null,
                        ref Values,
                        null, null, null, null);
            if (rtnCount != 0)
                throw new Exception("正しく取得できませんでした。");
            return Values;
        }

        internal int GetSubKeyCount()
        {
            ThrowIfNeedReCreateHandle();
            int SubKeys = 0;
            int MaxSubKeyLen = 0;
            int rtnCount;
            rtnCount = Advapi32DLL.RegQueryInfoKey(
                        key,
                        null,
                        null,
                        IntPtr.Zero,
                        ref SubKeys,
                        null,
                        null,
                        ref MaxSubKeyLen,
                        null, null, null, null);
            if (rtnCount != 0)
                throw new Exception("正しく取得できませんでした。");
            return SubKeys;
        }

        /// <summary>
        ///  サブキーの名前を配列で返す
        /// </summary>
        /// <returns>サブキーの名前の配列</returns>
        public string[] GetSubKeyNames()
        {
            int count;
            {
                ThrowIfNeedReCreateHandle();
                count = GetSubKeyCount();
            }

            // The array is sized from the count taken before enumeration, and any enumeration
            // failure throws instead of returning a partial array.
            var result = new string[count];

            if (count > 0)
            {
                var sbName = new StringBuilder(256);
                for (int i = 0; i < count; i++)
                {
                    // length is reset to the buffer capacity on each pass because the call
                    // overwrites it with the returned name length.
                    int length = sbName.Capacity;
                    int rtn = Advapi32DLL.RegEnumKeyEx(key, i, sbName, ref length, null, null, null, null);
                    if (rtn != 0)
                        throw new Exception("サブキーの名前を正しく取得できませんでした。");
                    result[i] = sbName.ToString();
                }
            }
            return result;
        }

        public RegistryKeyEx CreateSubKey(string name, Mode mode)
        {
            // An existing key is opened writable and returned as is, so creation is attempted only
            // when OpenSubKey returns null; a SecurityException from the open propagates without a
            // create attempt.
            var old = OpenSubKey(name, true, mode);
            if (old != null)
            {
                return old;
            }

            var rights = GetRegSam(true, mode);
            int disp = 0;
            IntPtr ptrResult = IntPtr.Zero;
            
            // disp receives the call's disposition output and is not read afterwards.
            int result = Advapi32DLL.RegCreateKeyEx(key, name, 0, null, 0, rights, null, ref ptrResult, ref disp);
            if (result == 0 && ptrResult != IntPtr.Zero)
            {
                return new RegistryKeyEx(ptrResult);
            }
            else if (result != 0)
            {
                // A non-zero code throws, while a success code with a zero handle returns null.
                throw new Exception("作成できませんでした。");
            }
            else
            {
                return null;
            }
        }
    }
}
