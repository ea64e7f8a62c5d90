// Stand-in for the shell-extension framework that hosts the property sheet; it is not the real
// framework. It keeps only the members that FilrPropertySheet and its pages use, and the call that
// the shell makes for the pages to show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ShellExtensions
{
    /// <summary>
    /// A shell extension that the shell initialises with the items the user selected.
    /// </summary>
    public abstract class ShellExtInitServer
    {
        /// <summary>
        /// The full paths of the selected items, set by the host.
        /// </summary>
        public IEnumerable<string> SelectedItemPaths { get; set; }
    }
}

namespace ShellExtensions.PropertySheet
{
    /// <summary>
    /// A property sheet handler: it creates pages and decides which of them the shell shows.
    /// </summary>
    public abstract class PropertySheet : ShellExtInitServer
    {
        protected abstract bool CanShowSheet();

        protected abstract IEnumerable<PropertyPage> CreatePages();

        /// <summary>
        /// The call the host makes: every page when the sheet can be shown as a whole, else each
        /// page that accepts the selection.
        /// </summary>
        internal List<PropertyPage> GetPagesToShow()
        {
            bool showAll = CanShowSheet();
            return CreatePages().Where(page => showAll || page.CanShowPropertyPage(this)).ToList();
        }
    }

    /// <summary>
    /// One page of the sheet, shown in its own tab titled PageTitle.
    /// </summary>
    public class PropertyPage : UserControl
    {
        public string PageTitle { get; set; }

        protected internal virtual bool CanShowPropertyPage(PropertySheet parent)
        {
            return true;
        }

        /// <summary>
        /// Called once the page's window exists, with the handle of the window that holds it.
        /// </summary>
        protected internal virtual void OnPropertyPageInitialised(IntPtr parentHandle, PropertySheet parent)
        {
        }
    }
}
