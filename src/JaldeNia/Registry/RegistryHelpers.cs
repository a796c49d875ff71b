/*
 * Reads and writes single named values under a subkey of a registry hive, opening each hive
 * through the 64-bit registry view. Every method throws ArgumentNullException for a null or empty
 * path or name before it touches the registry. The hive-based methods then open the base key and
 * the subkey and dispose both before returning. Readers fall back to the caller's default when the
 * subkey or value is missing, when the value has another type, or when any exception occurs.
 * Writers create a missing subkey and return false instead of throwing.
 */
using System;
using Microsoft.Win32;

namespace JaldeNia.Registry
{
	public static class RegistryHelpers
	{
		/// <summary>
		/// Works on a key the caller has already opened and still owns. Any failure from the
		/// delete, such as a value that does not exist, is swallowed, so the call then does
		/// nothing.
		/// </summary>
		public static void DeleteValue(RegistryKey key, string valueName)
		{
			if (key == null)
			{
				throw new ArgumentNullException("key");
			}
			if (string.IsNullOrEmpty(valueName))
			{
				throw new ArgumentNullException("valueName");
			}
			try
			{
				key.DeleteValue(valueName);
			}
			catch (Exception)
			{
			}
		}

		public static string GetStringValue(RegistryHive registryHive, string regKeyPath, string regValueName, string defValue = "")
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			// Declared outside the try so that the finally can dispose the subkey whether the read
			// returns a value, throws or finds nothing.
			RegistryKey registryKey2 = null;
			try
			{
				registryKey2 = registryKey.OpenSubKey(regKeyPath);
				if (registryKey2 != null)
				{
					// A value of another kind, such as a DWORD, makes the as cast yield null, so
					// the method returns the default instead.
					string text = registryKey2.GetValue(regValueName, defValue) as string;
					if (text != null)
					{
						return text;
					}
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return defValue;
		}

		public static bool SaveStringValue(RegistryHive registryHive, string regKeyPath, string regValueName, string regValue)
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			if (regValue == null)
			{
				throw new ArgumentNullException("regValue");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			RegistryKey registryKey2 = null;
			try
			{
				// The subkey is opened writable, and if it is absent CreateSubKey builds the whole
				// path, so a first save on a new path still succeeds.
				registryKey2 = registryKey.OpenSubKey(regKeyPath, true);
				if (registryKey2 == null)
				{
					registryKey2 = registryKey.CreateSubKey(regKeyPath);
				}
				if (registryKey2 != null)
				{
					registryKey2.SetValue(regValueName, regValue, RegistryValueKind.String);
					return true;
				}
			}
			catch (Exception)
			{
				// Errors such as denied access become false instead of propagating to the caller.
				return false;
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return false;
		}

		public static bool GetBooleanValue(RegistryHive registryHive, string regKeyPath, string regValueName, bool defValue = false)
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			RegistryKey registryKey2 = null;
			try
			{
				registryKey2 = registryKey.OpenSubKey(regKeyPath);
				// The default passed to GetValue is a boxed bool, so a missing value fails the int
				// pattern and the method returns defValue. A stored DWORD of 5 reads as true.
				if (registryKey2 != null && registryKey2.GetValue(regValueName, defValue) is int num)
				{
					return num != 0;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return defValue;
		}

		public static bool SaveBooleanValue(RegistryHive registryHive, string regKeyPath, string regValueName, bool regValue)
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			RegistryKey registryKey2 = null;
			try
			{
				registryKey2 = registryKey.OpenSubKey(regKeyPath, true);
				if (registryKey2 == null)
				{
					registryKey2 = registryKey.CreateSubKey(regKeyPath);
				}
				if (registryKey2 != null)
				{
					// Stored as DWORD 1 or 0 so that GetBooleanValue can read it back through its
					// int check.
					registryKey2.SetValue(regValueName, regValue ? 1 : 0, RegistryValueKind.DWord);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return false;
		}

		public static int GetIntegerValue(RegistryHive registryHive, string regKeyPath, string regValueName, int defValue = 0)
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			RegistryKey registryKey2 = null;
			try
			{
				registryKey2 = registryKey.OpenSubKey(regKeyPath);
				// Only an int passes this check. A QWORD, which comes back as a long, or a string
				// value yields defValue.
				if (registryKey2 != null && registryKey2.GetValue(regValueName, defValue) is int result)
				{
					return result;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return defValue;
		}

		public static bool SaveIntegerValue(RegistryHive registryHive, string regKeyPath, string regValueName, int regValue)
		{
			if (string.IsNullOrEmpty(regKeyPath))
			{
				throw new ArgumentNullException("regKeyPath");
			}
			if (string.IsNullOrEmpty(regValueName))
			{
				throw new ArgumentNullException("regValueName");
			}
			using RegistryKey registryKey = RegistryKey.OpenBaseKey(registryHive, RegistryView.Registry64);
			RegistryKey registryKey2 = null;
			try
			{
				registryKey2 = registryKey.OpenSubKey(regKeyPath, true);
				if (registryKey2 == null)
				{
					registryKey2 = registryKey.CreateSubKey(regKeyPath);
				}
				if (registryKey2 != null)
				{
					registryKey2.SetValue(regValueName, regValue, RegistryValueKind.DWord);
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			finally
			{
				registryKey2?.Dispose();
			}
			return false;
		}
	}
}
