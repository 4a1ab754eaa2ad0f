/*
 * Adds file system checks. IsHidden reads the Hidden attribute but reports drive roots as not
 * hidden. The four permission methods read the ACL of a file or directory, keep explicit and
 * inherited rules with SID identities, and hand them to _HasPermission. That helper decides for
 * the current Windows user alone, counting only rules aimed at the user's SID or one of the user's
 * group SIDs. A matching deny rule overrides any allow rule.
 */
namespace GalmeRen.Core.Extensions
{
    public static class FileSystemObjectExtension
    {
        /// <summary>
        /// ファイルまたはフォルダに隠しフラグがあるかどうか
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsHidden(this FileSystemInfo info)
        {
            var at = info.Attributes;

            // ドライブ直下のフォルダか
            if (Path.GetPathRoot(info.FullName) == info.FullName)
            {
                return false;
            }

            return (at & FileAttributes.Hidden) == FileAttributes.Hidden;
        }

        public static bool HasReadPermission(this DirectoryInfo info)
        {
            var at = info.Attributes;
            var security = info.GetAccessControl();
            if (security == null)
            {
                return false;
            }

            // SecurityIdentifier identities let each rule compare directly with the current user's
            // SID and group SIDs in _HasPermission.
            var accessRules = security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
            {
                return false;
            }

            return _HasPermission(accessRules, System.Security.AccessControl.FileSystemRights.Read);
        }

        public static bool HasWritePermission(this DirectoryInfo info)
        {
            var at = info.Attributes;
            var security = info.GetAccessControl();
            if (security == null)
            {
                return false;
            }

            var accessRules = security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
            {
                return false;
            }

            return _HasPermission(accessRules, System.Security.AccessControl.FileSystemRights.Write);
        }

        public static bool HasReadPermission(this FileInfo info)
        {
            var at = info.Attributes;
            var security = info.GetAccessControl();
            if (security == null)
            {
                return false;
            }

            var accessRules = security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
            {
                return false;
            }

            return _HasPermission(accessRules, System.Security.AccessControl.FileSystemRights.Read);
        }

        public static bool HasWritePermission(this FileInfo info)
        {
            var at = info.Attributes;
            var security = info.GetAccessControl();
            if (security == null)
            {
                return false;
            }

            var accessRules = security.GetAccessRules(true, true, typeof(System.Security.Principal.SecurityIdentifier));
            if (accessRules == null)
            {
                return false;
            }

            return _HasPermission(accessRules, System.Security.AccessControl.FileSystemRights.Write);
        }

        /// <summary>
        /// Returns true only when some rule for the current user or one of the user's groups allows
        /// the whole requested right and no such rule denies it.
        /// </summary>
        private static bool _HasPermission(System.Security.AccessControl.AuthorizationRuleCollection accessRules, System.Security.AccessControl.FileSystemRights right)
        {
            bool hasRight = false, denyRight = false;
            using var identity = System.Security.Principal.WindowsIdentity.GetCurrent();
            foreach (System.Security.AccessControl.FileSystemAccessRule ace in accessRules)
            {
                if (!ace.IdentityReference.Equals(identity.User) && (identity.Groups == null || !identity.Groups.Contains(ace.IdentityReference))) { continue; }
                // A rule counts only if it holds every bit of the requested right:
                // FileSystemRights.Read combines ReadData, ReadAttributes, ReadExtendedAttributes
                // and ReadPermissions, so an allow rule for ReadData alone is skipped, while
                // FullControl qualifies.
                if ((right & ace.FileSystemRights) != right) { continue; }

                if (ace.AccessControlType == System.Security.AccessControl.AccessControlType.Allow)
                    hasRight = true;
                else if (ace.AccessControlType == System.Security.AccessControl.AccessControlType.Deny)
                    denyRight = true;
            }

            // Deny wins over allow regardless of rule order, and finding no matching rule gives
            // false.
            return (hasRight && !denyRight);
        }
    }
}
