/*
 * Exposes a COM-visible shell property sheet extension that offers a FilrPropertyPage and a
 * RootPropertyPage. When the assembly is registered for COM, Register runs: it adds the handler
 * for AllFileSystemObjects through ShellExtReg and lists the CLSID under the shell's Approved key
 * in HKLM. Unregister removes both entries.
 */
using ShellExtensions.PropertySheet;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System;

namespace FilrPropertySheet
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true), Guid("ae076054-1c98-4919-b346-af8af719e1fc")]
    public class FilrPropertySheet : PropertySheet
	{
		protected override bool CanShowSheet()
		{
			return false;
        }

		protected override IEnumerable<PropertyPage> CreatePages()
		{
			// The pages are yielded lazily and in this order.
			yield return new FilrPropertyPage();
			yield return new RootPropertyPage();
		}

		[ComRegisterFunction]
		public static void Register(Type t)
		{
			try
			{
				ShellExtReg.RegisterShellExtPropertySheetHandler
				(
					t.GUID,
					"AllFileSystemObjects",
					"FilrPropertySheet.FilrPropertySheet class"
				);

				RegistryKey approved
					= Registry.LocalMachine.CreateSubKey(
						@"SOFTWARE\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved");
				// The value name is the class GUID in braced upper-case form, and its data is the
				// display name. Writing under HKLM needs administrative rights, so a non-elevated
				// registration throws here.
				approved.SetValue(t.GUID.ToString("B").ToUpper(), "FilrPropertySheet");
				approved.Close();
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				// The exception is rethrown so that the COM registration itself fails instead of
				// half-succeeding silently.
				throw;
			}
		}

		[ComUnregisterFunction]
		public static void Unregister(Type t)
		{
			try
			{
				ShellExtReg.UnregisterShellExtPropertySheetHandler(t.GUID, "AllFileSystemObjects");

				RegistryKey approved = Registry.LocalMachine.OpenSubKey(
					@"SOFTWARE\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved",
					true
				);
				if (approved != null)
				{
					// Passing false means a value that is already missing does not throw.
					approved.DeleteValue(t.GUID.ToString("B").ToUpper(), false);
					approved.Close();
				}
			}
			catch (Exception e)
			{
				Console.WriteLine(e.Message);
				throw;
			}
		}
    }
}
