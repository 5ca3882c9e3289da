/*
 * Runs as an MSI installer class: after commit it grants Authenticated Users full control over
 * three shared runtime folders under ProgramData, then deletes the install-state file from the
 * install directory's bin folder.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace InstallerCustomBehaviorCoreRelay {
    /// <summary>
    /// Grants NTFS permissions to the shared runtime
    /// directories under <c>%ProgramData%\ebid\CoreRelay\</c> after MSI
    /// install.
    /// </summary>
    [RunInstaller(true)]
    public class PermissionManager : Installer {
        /// <summary>
        /// Ends in a backslash, so subfolder names are appended directly.
        /// </summary>
        private static readonly string coreRelayFolder =
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\ralsarex\\CoreRelay\\";

        public override void Install(IDictionary stateSaver) {
            base.Install(stateSaver);
        }

        public override void Commit(IDictionary savedState) {
            base.Commit(savedState);

            // S-1-5-11 is the well-known Authenticated Users SID.
            AddPermission(coreRelayFolder + "cache", "S-1-5-11");
            AddPermission(coreRelayFolder + "prop", "S-1-5-11");
            AddPermission(coreRelayFolder + "wrapper", "S-1-5-11");

            string dir = Context.Parameters["dir"];
            // Drops the last character, so "C:\App\\" becomes "C:\App\" before "bin\..." is
            // appended; a null or empty value throws here.
            dir = dir.Substring(0, dir.Length - 1);
            File.Delete(dir + "bin\\InstallerCustomBehavior.InstallState");
        }

        /// <summary>
        /// Sets a full-control, inheritable access rule for the given account
        /// on the directory's existing ACL.
        /// </summary>
        private void AddPermission(string path, string account) {
            FileSystemAccessRule accessRule = new FileSystemAccessRule(
                new SecurityIdentifier(account),
                FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                PropagationFlags.None,
                AccessControlType.Allow);

            // Reads the current ACL, which throws if the folder does not exist.
            DirectorySecurity objDirectorySecurity = Directory.GetAccessControl(path);
            // Replaces any existing Allow rule for this SID rather than adding a second one.
            objDirectorySecurity.SetAccessRule(accessRule);
            // Writes the modified ACL back; without this step the change is lost.
            Directory.SetAccessControl(path, objDirectorySecurity);
        }
    }
}
