/*
 * Tests that registering the property sheet handler writes its registry entries and that
 * unregistering removes them. The checks cover the class key under HKEY_CLASSES_ROOT and the
 * Approved list under HKEY_LOCAL_MACHINE. One test covers FilrPropertySheet's own
 * Register/Unregister pair, one covers ShellExtReg for a single file type, and one covers argument
 * checks. Every test writes real keys, and the file-type test cleans up after itself.
 */
using System;
using Microsoft.Win32;
using Xunit;

namespace FilrPropertySheet.Tests
{
    // Mono keeps the registry in files; run as root so that the machine keys can be written.
    public class RegistrationTests
    {
        /// <summary>
        /// The handler key uses the GUID in lowercase, while ApprovedValue uses the same GUID in
        /// uppercase.
        /// </summary>
        private const string HandlerKey =
            @"AllFileSystemObjects\shellex\PropertySheetHandlers\{ae076054-1c98-4919-b346-af8af719e1fc}";
        private const string ApprovedKey =
            @"SOFTWARE\Microsoft\Windows\CurrentVersion\Shell Extensions\Approved";
        private const string ApprovedValue = "{AE076054-1C98-4919-B346-AF8AF719E1FC}";

        [Fact]
        public void RegisterWritesTheHandlerAndApprovalAndUnregisterRemovesBoth()
        {
            FilrPropertySheet.Register(typeof(FilrPropertySheet));
            using (RegistryKey handler = Registry.ClassesRoot.OpenSubKey(HandlerKey))
            using (RegistryKey approved = Registry.LocalMachine.OpenSubKey(ApprovedKey))
            {
                // The handler key's default value (null name) is the full type name followed by "
                // class".
                Assert.Equal("FilrPropertySheet.FilrPropertySheet class", handler.GetValue(null));
                Assert.Equal("FilrPropertySheet", approved.GetValue(ApprovedValue));
            }

            FilrPropertySheet.Unregister(typeof(FilrPropertySheet));
            // OpenSubKey returns null for a missing key, so the whole handler key must be gone. In
            // contrast, the Approved key stays and only its value is removed.
            Assert.Null(Registry.ClassesRoot.OpenSubKey(HandlerKey));
            using (RegistryKey approved = Registry.LocalMachine.OpenSubKey(ApprovedKey))
            {
                Assert.Null(approved.GetValue(ApprovedValue));
            }
            // Unregistering what is gone already is not an error.
            FilrPropertySheet.Unregister(typeof(FilrPropertySheet));
        }

        [Fact]
        public void ShellExtRegPutsAnExtensionsHandlerUnderItsProgId()
        {
            // A fresh GUID means leftovers from an earlier run can never satisfy the assertions.
            Guid guid = Guid.NewGuid();
            using (RegistryKey extension = Registry.ClassesRoot.CreateSubKey(".filrtest"))
            {
                // The extension's default value names its ProgID, and the handler is expected
                // under that ProgID.
                extension.SetValue(null, "FilrTest.Document");
            }
            try
            {
                string handlerPath = @"FilrTest.Document\shellex\PropertySheetHandlers\" + guid.ToString("B");
                ShellExtReg.RegisterShellExtPropertySheetHandler(guid, ".filrtest", "Test handler");
                using (RegistryKey handler = Registry.ClassesRoot.OpenSubKey(handlerPath))
                {
                    Assert.Equal("Test handler", handler.GetValue(null));
                }
                // Nothing may be written under the extension key itself.
                Assert.Null(Registry.ClassesRoot.OpenSubKey(@".filrtest\shellex"));

                ShellExtReg.UnregisterShellExtPropertySheetHandler(guid, ".filrtest");
                Assert.Null(Registry.ClassesRoot.OpenSubKey(handlerPath));
            }
            finally
            {
                // Passing false means no exception is thrown for a missing key, so cleanup works
                // even if registration failed part-way.
                Registry.ClassesRoot.DeleteSubKeyTree(".filrtest", false);
                Registry.ClassesRoot.DeleteSubKeyTree("FilrTest.Document", false);
            }
        }

        [Fact]
        public void ShellExtRegRejectsAnEmptyGuidOrFileType()
        {
            // xUnit's Assert.Throws matches the exact type, so each call must throw
            // ArgumentException itself and not a subclass such as ArgumentNullException.
            Assert.Throws<ArgumentException>(() => ShellExtReg.RegisterShellExtPropertySheetHandler(Guid.Empty, "*", "x"));
            Assert.Throws<ArgumentException>(() => ShellExtReg.RegisterShellExtPropertySheetHandler(Guid.NewGuid(), "", "x"));
            Assert.Throws<ArgumentException>(() => ShellExtReg.UnregisterShellExtPropertySheetHandler(Guid.NewGuid(), null));
        }
    }
}
