using System.Collections;
using System.Configuration.Install;

namespace InstallerCustomBehaviorCoreRelay {
    /// <summary>
    /// Runs the custom action as Windows Installer does; args[0] is the
    /// target folder as the MSI passes it, /dir="[TARGETDIR]\".
    /// </summary>
    class Program {
        static void Main(string[] args) {
            PermissionManager installer = new PermissionManager();
            installer.Context = new InstallContext();
            installer.Context.Parameters["dir"] = args[0];
            IDictionary state = new Hashtable();
            installer.Install(state);
            installer.Commit(state);
        }
    }
}
