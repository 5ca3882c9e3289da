// Stand-in for NTFS permissions, which Mono lacks: a folder's access rules
// are the lines of the file .acl inside it, each under its account's SID.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace InstallerCustomBehaviorCoreRelay {
    public static class Directory {
        public static DirectorySecurity GetAccessControl(string path) {
            string acl = path + "\\.acl";
            return new DirectorySecurity { rules = File.Exists(acl) ? File.ReadAllLines(acl).ToList() : new List<string>() };
        }

        public static void SetAccessControl(string path, DirectorySecurity security) {
            File.WriteAllLines(path + "\\.acl", security.rules);
        }
    }

    public class DirectorySecurity {
        internal List<string> rules;

        /// <summary>
        /// Replaces the rules of the rule's account and type, as Windows does.
        /// </summary>
        public void SetAccessRule(FileSystemAccessRule rule) {
            string key = rule.IdentityReference.Translate(typeof(SecurityIdentifier)).Value + " " + rule.AccessControlType + " ";
            rules.RemoveAll(r => r.StartsWith(key));
            rules.Add(key + rule.FileSystemRights + " " + rule.InheritanceFlags);
        }
    }
}
