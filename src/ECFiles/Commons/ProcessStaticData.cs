/*
 * Keeps the static data of the client process that the login address goes into: the address as
 * its bytes and the port as a 16-bit little-endian value.
 */
using System;
using System.Net;

namespace Zalvazo.Package.ECFiles.Commons
{
    /// <summary>
    /// Class for holding the login address of the client process.
    /// </summary>
    static class ProcessStaticData
    {
        /// <summary>
        /// Bytes of the login address.
        /// </summary>
        public static byte[] IpAdress { get; private set; }

        /// <summary>
        /// Bytes of the login port.
        /// </summary>
        public static byte[] Port { get; private set; }

        public static void ConvertIpAdress(IPAddress ip)
        {
            IpAdress = ip.GetAddressBytes();
        }

        public static void ConvertPort(int port)
        {
            Port = BitConverter.GetBytes((UInt16)port);
        }
    }
}
