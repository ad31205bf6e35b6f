/*
 * Holds proxy settings as a DataContract with five serialized members, and can copy or duplicate
 * them member by member.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace LorbeTra.Models
{
    /// <summary>
    /// プロクシーの種類
    /// </summary>
    public enum ProxyType
    {
        System,
        Manual,
    }

    /// <summary>
    /// プロキシ設定
    /// </summary>
    [DataContract()]
    public class AzureProxySetting
    {
        /// <summary>
        /// プロキシの使用方法
        /// </summary>
        [DataMember()]
        public ProxyType ProxyType
        {
            get;
            set;
        }

        [DataMember()]
        public string Address { get; set; }

        [DataMember()]
        public string Port { get; set; }

        [DataMember()]
        public string UserName { get; set; }

        [DataMember()]
        public string Password { get; set; }

        /// <summary>
        /// Assigns each of the five members onto target, overwriting whatever it held.
        /// </summary>
        public void CopyTo(AzureProxySetting target)
        {
            target.ProxyType = ProxyType;
            target.Address = Address;
            target.Port = Port;
            target.UserName = UserName;
            target.Password = Password;
        }

        /// <summary>
        /// Every member is an enum or a string, so the clone shares no mutable state with this
        /// instance.
        /// </summary>
        public AzureProxySetting Clone()
        {
            var ret = new AzureProxySetting();
            CopyTo(ret);
            return ret;
        }
    }
}
