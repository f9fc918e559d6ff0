using System;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// Identifies this machine for the telemetry: a hash of the machine's name, processor count, system and system
    /// folder, so it stays the same across starts and gives no personal data away.
    /// </summary>
    public class FingerPrintProvider
    {
        public string GetFingerPrint()
        {
            var machine = string.Join("|", Environment.MachineName, Environment.ProcessorCount, Environment.OSVersion.VersionString,
                Environment.Is64BitOperatingSystem, Environment.SystemDirectory);

            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(machine)), 0, 16);
        }
    }
}
