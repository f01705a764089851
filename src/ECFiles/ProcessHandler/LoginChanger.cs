/*
 * Parses the address text and the decimal port text and passes each to ProcessStaticData. Bad port
 * text throws only after the address has been passed on.
 */
using Zalvazo.Package.ECFiles.Commons;
using System;
using System.Net;

namespace Zalvazo.Package.ECFiles.ProcessHandler
{
    class LoginChanger
    {
        public static void ChangeLoginIP(int processId, string ip, string port)
        {
            ProcessStaticData.ConvertIpAdress(IPAddress.Parse(ip));
            ProcessStaticData.ConvertPort(Convert.ToInt32(port));
        }
    }
}
