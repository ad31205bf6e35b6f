/*
 * Runs inside the service host and exposes native user and proxy settings as plain .NET values.
 * String getters call their native function twice: first with a null buffer to get a size, then to
 * fill a builder of that capacity. String setters and validators copy each argument into a new
 * `StringBuilder`, and int and bool values pass through unchanged.
 */
namespace Valsano.DekiSpart.x86
{
    using System;
    using System.ComponentModel.Composition;
    using System.ServiceModel;
    using System.Text;
    using Native;

    [Serializable]
    internal class UserSettingService : IUserSettingService
    {
        public string GetProtectID()
        {
            // The first call with null returns a size. For example, 8 gives a builder of capacity
            // 8 that the second call fills.
            int count = UserSettingNative.GetProtectID(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetProtectID(value);
            return value.ToString();
        }

        public void SetProtectID(string value)
        {
            // A null value gives an empty builder, since `StringBuilder(null)` is treated as
            // empty.
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetProtectID(valueSB);
        }

        public string GetSupportID()
        {
            // Same two-call sizing as `GetProtectID`.
            int count = UserSettingNative.GetSupportID(null);
            StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetSupportID(value);
            return value.ToString();
        }

        public void SetSupportID(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetSupportID(valueSB);
        }

        public int GetHttpProxyType()
        {
            // The type is a plain int here; the client casts it to `HTTPProxySetType`.
            return UserSettingNative.GetHttpProxyType();
        }

        public void SetHttpProxyType(int value)
        {
            UserSettingNative.SetHttpProxyType(value);
        }

        public string GetHttpProxyHost()
        {
            // Null-buffer size query followed by the fill call.
            int count = UserSettingNative.GetHttpProxyHost(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetHttpProxyHost(value);
            return value.ToString();
        }

        public void SetHttpProxyHost(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetHttpProxyHost(valueSB);
        }

        public int GetHttpProxyPort()
        {
            // The port is returned as stored, with no range check.
            return UserSettingNative.GetHttpProxyPort();
        }

        public void SetHttpProxyPort(int value)
        {
            UserSettingNative.SetHttpProxyPort(value);
        }

        public string GetHttpProxyUsername()
        {
            int count = UserSettingNative.GetHttpProxyUsername(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetHttpProxyUsername(value);
            return value.ToString();
        }

        public void SetHttpProxyUsername(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetHttpProxyUsername(valueSB);
        }

        public string GetHttpProxyPassword()
        {
            // Same two-call pattern; the result is returned as a plain string.
            int count = UserSettingNative.GetHttpProxyPassword(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetHttpProxyPassword(value);
            return value.ToString();
        }

        public void SetHttpProxyPassword(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetHttpProxyPassword(valueSB);
        }

        public bool GetFtpUsed()
        {
            // Bools pass straight through in both directions.
            return UserSettingNative.GetFtpUsed();
        }

        public bool GetFtpProxyUsed()
        {
            return UserSettingNative.GetFtpProxyUsed();
        }

        public void SetFtpUsed(bool value)
        {
            UserSettingNative.SetFtpUsed(value);
        }

        public void SetFtpProxyUsed(bool value)
        {
            UserSettingNative.SetFtpProxyUsed(value);
        }

        public int GetFtpProxyType()
        {
            // The client casts this int to `FTPProxySetType`.
            return UserSettingNative.GetFtpProxyType();
        }

        public void SetFtpProxyType(int value)
        {
            UserSettingNative.SetFtpProxyType(value);
        }

        public string GetFtpProxyHost()
        {
            // Same sizing and fill sequence as the HTTP host.
            int count = UserSettingNative.GetFtpProxyHost(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetFtpProxyHost(value);
            return value.ToString();
        }

        public void SetFtpProxyHost(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetFtpProxyHost(valueSB);
        }

        public int GetFtpProxyPort()
        {
            return UserSettingNative.GetFtpProxyPort();
        }

        public void SetFtpProxyPort(int value)
        {
            UserSettingNative.SetFtpProxyPort(value);
        }

        public string GetFtpProxyUsername()
        {
            // Same null-then-fill pattern.
            int count = UserSettingNative.GetFtpProxyUsername(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetFtpProxyUsername(value);
            return value.ToString();
        }

        public void SetFtpProxyUsername(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetFtpProxyUsername(valueSB);
        }

        public string GetFtpProxyPassword()
        {
            int count = UserSettingNative.GetFtpProxyPassword(null);
            System.Text.StringBuilder value = new StringBuilder(count);
            UserSettingNative.GetFtpProxyPassword(value);
            return value.ToString();
        }

        public void SetFtpProxyPassword(string value)
        {
            System.Text.StringBuilder valueSB = new StringBuilder(value);
            UserSettingNative.SetFtpProxyPassword(valueSB);
        }

        public int GetValidFTPProxyType(bool useproxy, string host, int port, string username, string password)
        {
            // Host, username and password each get a new builder, so a null among them reaches
            // native code as an empty string; `useproxy` and `port` pass through unchanged.
            return UserSettingNative.GetValidFTPProxyType(useproxy, new StringBuilder(host), port, new StringBuilder(username), new StringBuilder(password));
        }

        public bool IsValidHTTPProxy(bool useproxy, string host, int port, string username, string password)
        {
            // Same argument copying as `GetValidFTPProxyType`; the native bool is returned
            // unchanged.
            return UserSettingNative.IsValidHTTPProxy(useproxy, new StringBuilder(host), port, new StringBuilder(username), new StringBuilder(password));
        }

        public void ReleaseProxy()
        {
            // Forwards the release to the native routine, which decides what is released.
            UserSettingNative.ReleaseProxy();
        }
    }
}
