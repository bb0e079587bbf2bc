/*
 * Holds the proxy address, the proxy credentials and a uint-keyed table of login pairs. A static
 * facade stores and reads this object through the HttpGen singleton, so Init must run before any
 * request is built.
 */
using System.Collections.Generic;
using ValriNo;

namespace GlobalSettings
{
    public class LoginInfo
    {
        public string m_login;
        public string m_password;

        public LoginInfo(string login, string password)
        {
            m_login = login;
            m_password = password;
        }
    }

    public class GlobalInfo
    {
        public string m_proxy;
        public string m_username;
        public string m_password;

        public Dictionary<uint, LoginInfo> Logins = new Dictionary<uint, LoginInfo>();
    }

    public static class GlobalSettings
    {
        public static void Init(GlobalInfo info)
        {
            HttpGen.Instance().Init(info);
        }

        public static GlobalInfo GlobalInfo()
        {
            return HttpGen.Instance().GlobalInfo;
        }
    }
}
