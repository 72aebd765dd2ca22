using System;
using System.Security.Principal;

namespace ProductKeyManager.Utility
{
    public static class UserInformation
    {
        public static string CurrentUser()
        {
            return CurrentUser(false);
        }

        public static string CurrentUser(bool withDomain)
        {
            var identity = WindowsIdentity.GetCurrent();
            if (withDomain)
                return identity.Name;

            var currentUser = identity.Name;
            // IndexOf gives -1 without a backslash, so the whole name is kept; for CORP\alice it
            // gives 4 and returns alice.
            currentUser = currentUser.Substring(currentUser.IndexOf("\\", StringComparison.CurrentCultureIgnoreCase) + 1);
            return currentUser;
        }
    }
}
