/*
 * These registry helpers add and remove a property sheet handler key under HKEY_CLASSES_ROOT. Both
 * methods resolve a dot-prefixed extension to the type named by its default value, then build the
 * path type\shellex\PropertySheetHandlers\{GUID}. Registering writes the friendly name as that
 * key's default value, and unregistering deletes the whole key tree.
 */
using System;
using Microsoft.Win32;

namespace FilrPropertySheet
{
	/// <summary>
	/// Shell extension関連のレジストリヘルパ
	/// </summary>
	class ShellExtReg
	{
		/// <summary>
		/// プロパティシートシェル拡張を登録します
		/// </summary>
		public static void RegisterShellExtPropertySheetHandler(Guid guid, string fileType, string friendlyName)
		{
			if (guid == Guid.Empty)
				throw new ArgumentException("guid must not be empty");
			if (string.IsNullOrEmpty(fileType))
				throw new ArgumentException("fileType must not be null or empty");

			// For example, ".txt" whose default value is "txtfile" becomes "txtfile". If the
			// extension key is missing or has an empty default, the extension itself is used. A
			// name like "AllFileSystemObjects" has no dot and is used as it is.
			if (fileType.StartsWith("."))
			{
				using (var fileExt = Registry.ClassesRoot.OpenSubKey(fileType))
				{
					if (fileExt != null)
					{
						string typeDef = fileExt.GetValue(null) as string;
						if (!string.IsNullOrEmpty(typeDef))
						{
							fileType = typeDef;
						}
					}
				}
			}

			string regPath = string.Format(@"{0}\shellex\PropertySheetHandlers\{1}",
				fileType, guid.ToString("B"));

			// CreateSubKey also creates any missing parent keys. The friendly name is written only
			// when it is non-empty, so otherwise the key exists without a default value.
			using (RegistryKey regkeyPath = Registry.ClassesRoot.CreateSubKey(regPath))
			{
				if (regkeyPath != null && !string.IsNullOrEmpty(friendlyName))
				{
					regkeyPath.SetValue(null, friendlyName);
				}
			}
		}
		/// <summary>
		/// プロパティシートシェル拡張を登録解除します
		/// </summary>
		public static void UnregisterShellExtPropertySheetHandler(Guid guid, string fileType)
		{
			if (string.IsNullOrEmpty(fileType))
				throw new ArgumentException("fileType must not be null or empty");

			// Resolves the extension the same way as registration, so both methods build the same
			// path for the same input.
			if (fileType.StartsWith("."))
			{
				using (var fileExt = Registry.ClassesRoot.OpenSubKey(fileType))
				{
					if (fileExt != null)
					{
						string typeDef = fileExt.GetValue(null) as string;
						if (!string.IsNullOrEmpty(typeDef))
						{
							fileType = typeDef;
						}
					}
				}
			}

			string regPath = string.Format(@"{0}\shellex\PropertySheetHandlers\{1}",
				fileType, guid.ToString("B"));

			// Passing false means a path that is already missing does not throw, so unregistering
			// twice is harmless.
			Registry.ClassesRoot.DeleteSubKeyTree(regPath, false);
		}
	}
}
