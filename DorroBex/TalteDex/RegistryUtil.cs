/*
 * Opens, creates and deletes named subkeys under one fixed data path in the current user's
 * registry hive.
 */
using System;
using Microsoft.Win32;

namespace TalteDex
{
	public class RegistryUtil
	{
		public static RegistryKey OpenDataKey(String key)
		{
			using (RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Default))
			{
				// CreateSubKey returns the existing key or makes it, opened writable; the caller
				// must close it.
				return baseKey.CreateSubKey("Software\\DormeFen\\IN Control\\Data\\" + key, RegistryKeyPermissionCheck.ReadWriteSubTree);
			}
		}

		public static void DeleteDataKey(String key)
		{
			using (RegistryKey baseKey = Microsoft.Win32.RegistryKey.OpenBaseKey(Microsoft.Win32.RegistryHive.CurrentUser, Microsoft.Win32.RegistryView.Default))
			using (Microsoft.Win32.RegistryKey softwareKey = baseKey.CreateSubKey("Software\\DormeFen\\IN Control\\Data", RegistryKeyPermissionCheck.ReadWriteSubTree))
            if (softwareKey != null)
            {
			    // This removes the named key together with all of its values and subkeys.
			    softwareKey.DeleteSubKeyTree(key);
            }
		}
	}
}
