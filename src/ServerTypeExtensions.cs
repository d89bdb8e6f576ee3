using System;
using System.Net;
using System.Net.Sockets;

namespace NorlaRen.Server
{
    internal static class ServerTypeExtensions
    {
        public static string GetDomain(BackendType backendType, ServerType serverType)
        {
            return GetName(backendType, serverType) + ".gamebackend.example";
        }

        public static bool TryGetHostAddress(BackendType backendType, ServerType serverType, out IPAddress hostAddress)
        {
            try
            {
                // DNS failures throw, and the catch turns them into a false result.
                var host = Dns.GetHostAddresses(GetDomain(backendType, serverType));
            
                // Only the first IPv4 address is used. A host with only IPv6 addresses yields
                // false.
                hostAddress = Array.Find(host, h => h.AddressFamily == AddressFamily.InterNetwork);
                return hostAddress != null;
            }
            catch
            {
                hostAddress = null;
                return false;
            }
        }

        /// <summary>
        /// Gets a human-readable name for a server type, used in the
        /// domains that are contacted for the backend API.
        /// </summary>
        /// <returns>
        /// A human-readable name for this server type.
        /// </returns>
        public static string GetName(BackendType backendType, ServerType serverType)
        {
            // Debug takes precedence over any backend type.
            if (serverType == ServerType.Debug)
            {
                return "stacy";
            }
            else if (backendType == BackendType.Cerberus)
            {
                return "cerberus";
            }
            else if (backendType == BackendType.Client)
            {
                return "client";
            }

            // Any backend type other than Cerberus and Client maps here.
            return "hydra";
        }
    }
}
