/*
 * Builds a hardware fingerprint for the computer from WMI values for the processor, baseboard,
 * BIOS and system product, hashed into grouped hex text; the Windows MachineGuid is read
 * separately from the registry. GetMachineId gathers the four parts, joins them one per line,
 * encodes them as ASCII and passes the bytes to Md5Hasher, then GetHexString formats the hash.
 * Every WMI read goes through GetPropertyValue, which returns null on failure, so a missing value
 * changes the input text rather than throwing.
 */
using System;
using System.Management;
using System.Text;
using Microsoft.Win32;
using JaldeNia.Security;

namespace JaldeNia.Licensing
{
    /// <summary> 
    /// Get computer ID.
    /// </summary>
    public static class MachineId
    {
        #region Constants

        private const string DefaultMachineId = "0000-0000-0000-0000-0000-0000-0000-0000";

        #endregion


        #region Public methods

        public static string GetMachineGuidRegistry()
        {
            string reg = @"SOFTWARE\Microsoft\Cryptography";
            string regKeyValue = "MachineGuid";
            try
            {
                // The 64-bit registry view is opened explicitly so a 32-bit process reads the same
                // key as a 64-bit one instead of a redirected copy; a missing key, a missing value
                // or any exception all yield an empty string.
                using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (RegistryKey? subKey = key.OpenSubKey(reg))
                    {
                        if (subKey == null)
                            return string.Empty;

                        object? regValue = subKey.GetValue(regKeyValue);
                        if (regValue == null)
                            return string.Empty;

                        return regValue.ToString() ?? string.Empty;
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }


        public static string GetMachineId()
        {
            StringBuilder sb = new StringBuilder();
            // A null part still contributes its line break, so the other parts keep their
            // positions in the hashed text.
            sb.AppendLine(cpuId());
            sb.AppendLine(baseMotherboardId());
            sb.AppendLine(biosId());
            sb.Append(getUuid());

            return GetHash(sb.ToString());
        }

        #endregion


        #region Private methods / helpers

        private static string GetHash(string s)
        {
            // ASCII encoding turns any non-ASCII character into a question mark before hashing.
            return GetHexString(Md5Hasher.ComputeHash(new System.Text.ASCIIEncoding().GetBytes(s)));
        }

        private static string GetHexString(byte[] bt)
        {
            string s = string.Empty;
            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                int n, n1, n2;
                n = (int)b;
                n1 = n & 15;
                n2 = (n >> 4) & 15;
                if (n2 > 9)
                    s += ((char)(n2 - 10 + (int)'A')).ToString();
                else
                    s += n2.ToString();
                if (n1 > 9)
                    s += ((char)(n1 - 10 + (int)'A')).ToString();
                else
                    s += n1.ToString();
                // Bytes are written in pairs joined by a dash, with none after the last byte; for
                // example, the bytes 1F A0 03 FF become 1FA0-03FF.
                if ((i + 1) != bt.Length && (i + 1) % 2 == 0)
                    s += "-";
            }
            return s;
        }

        private static string? GetPropertyValue(string wmiClass, string wmiProperty)
        {
            if (string.IsNullOrEmpty(wmiClass))
                throw new ArgumentNullException(nameof(wmiClass));

            if (string.IsNullOrEmpty(wmiProperty))
                throw new ArgumentNullException(nameof(wmiProperty));

            try
            {
                // Only the first result object with a non-null value is used, and each enumerated
                // object is disposed in the finally block, even on the early return.
                using (var searcher = new ManagementObjectSearcher("SELECT " + wmiProperty + " FROM " + wmiClass))
                using (var results = searcher.Get())
                {
                    foreach (ManagementObject item in results)
                    {
                        try
                        {
                            object? propValue = item[wmiProperty];

                            if (propValue != null)
                                return propValue.ToString();
                        }
                        finally
                        {
                            item.Dispose();
                        }
                    }
                }
            }
            catch
            {
            }
            // Null covers three cases: no matching object, no non-null value, or a WMI error
            // swallowed above.
            return null;
        }

        private static string? cpuId()
        {
            return GetPropertyValue("Win32_Processor", "ProcessorId");
        }

        private static string biosId()
        {
            string cn = "Win32_BIOS";

            string manufacturer = GetPropertyValue(cn, "Manufacturer") ?? "";
            string version = GetPropertyValue(cn, "SMBIOSBIOSVersion") ?? "";
            string id = GetPropertyValue(cn, "IdentificationCode") ?? "";
            string serial = GetPropertyValue(cn, "SerialNumber") ?? "";
            string releaseDate = GetPropertyValue(cn, "ReleaseDate") ?? "";

            string ver = GetPropertyValue(cn, "Version") ?? "";
            // Missing fields become empty text, so the pipe separators keep each field's position;
            // six values always give five pipes.
            return $"{manufacturer}|{version}|{id}|{serial}|{releaseDate}|{ver}";
        }

        private static string? baseMotherboardId()
        {
            string cn = "Win32_BaseBoard";

            string serial = GetPropertyValue(cn, "SerialNumber") ?? "";
            string prod = GetPropertyValue(cn, "Model") ?? "";
            string manufacturer = GetPropertyValue(cn, "Manufacturer") ?? "";
            string tag = GetPropertyValue(cn, "Tag") ?? "";

            return $"{serial}|{prod}|{manufacturer}|{tag}";
        }

        private static string? getUuid()
        {
            return GetPropertyValue("Win32_ComputerSystemProduct", "UUID");
        }

        #endregion
    }
}
