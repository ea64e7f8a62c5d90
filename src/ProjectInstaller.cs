/*
 * An installer class that install tools pick up through RunInstaller(true). After the base install
 * it registers the assembly for COM with SetCodeBase, and that registration runs the
 * ComRegisterFunction hook that adds the shell handler keys. Uninstall reverses this through
 * UnregisterAssembly.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace FilrPropertySheet
{
    [RunInstaller(true), ComVisible(false)]
    public class ProjectInstaller : System.Configuration.Install.Installer
    {
        private IContainer components;

        public ProjectInstaller()
        {
            InitializeComponent();
        }

        public override void Install(System.Collections.IDictionary stateSaver)
        {
            base.Install(stateSaver);
            // Register your COM's assembly
            RegistrationServices registrationServices = new RegistrationServices();
            // SetCodeBase records the assembly's file location in the COM registration, so it can
            // be loaded from its install folder rather than the GAC.
            registrationServices.RegisterAssembly(GetType().Assembly,
                                                  AssemblyRegistrationFlags.SetCodeBase);
        }

        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            base.Uninstall(savedState);

            // Unregister your COM's assembly
            RegistrationServices registrationServices = new RegistrationServices();
            // Unregistering runs the ComUnregisterFunction hook, which removes the shell handler
            // and Approved entries.
            registrationServices.UnregisterAssembly(GetType().Assembly);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }
    }
}
