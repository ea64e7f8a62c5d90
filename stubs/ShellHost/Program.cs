// Stand-in for the shell: it does the part of an item's Properties dialog that loads the
// property sheet, and no more. It is not the Windows shell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ShellExtensions.PropertySheet;

namespace ShellHost
{
    internal static class Program
    {
        /// <summary>
        /// Shows the pages that the sheet offers for the items given, each in a tab of one window.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("usage: ShellHost.exe <item path> [<item path> ...]");
                return 2;
            }

            FilrPropertySheet.FilrPropertySheet sheet = new FilrPropertySheet.FilrPropertySheet();
            sheet.SelectedItemPaths = args;
            List<PropertyPage> pages = sheet.GetPagesToShow();
            if (pages.Count == 0)
            {
                Console.WriteLine("No property page to show for " + args[0]);
                return 1;
            }

            Form dialog = new Form { Text = args[0] + " Properties", ClientSize = new Size(400, 470) };
            TabControl tabs = new TabControl { Dock = DockStyle.Fill };
            dialog.Controls.Add(tabs);
            foreach (PropertyPage page in pages)
            {
                TabPage tab = new TabPage(page.PageTitle);
                tab.Controls.Add(page);
                tabs.TabPages.Add(tab);
                page.OnPropertyPageInitialised(tab.Handle, sheet);
            }
            Application.Run(dialog);
            return 0;
        }
    }
}
