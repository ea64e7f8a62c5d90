/*
 * A WPF control whose two-argument constructor creates a ParentUserControlViewModel and binds it
 * as the DataContext. The control passes itself in so the view model can reach its Dispatcher.
 */
using System.Windows.Controls;

namespace FilrPropertySheet
{
    /// <summary>
    /// Interaction logic for ParentUserControl.xaml
    /// </summary>
    public partial class ParentUserControl : UserControl
    {
        ParentUserControlViewModel parentUserControlViewModel;

        /// <summary>
        /// With this constructor no view model is created, so DataContext is left unset.
        /// </summary>
        public ParentUserControl()
        {
            InitializeComponent();
        }

        public ParentUserControl(string filePath, bool isRootFolder)
        {
            InitializeComponent();
            this.parentUserControlViewModel = new ParentUserControlViewModel(filePath, isRootFolder, this);
            this.DataContext = parentUserControlViewModel;
        }
    }
}
