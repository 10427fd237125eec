using System.DirectoryServices;
using System.Text;

namespace LordeFen.Web
{
    /// <summary>
    /// Checks users against the directory at the given LDAP path (LDAP://DC=domain,DC=ext).
    /// </summary>
    public class LdapAuthentication
    {
        private string _path;
        private string _filterAttribute;

        public LdapAuthentication(string path)
        {
            _path = path;
        }

        /// <summary>
        /// True when the directory answers a bind with the process's own identity.
        /// </summary>
        public bool IsAuthenticatedLDAP()
        {
            try
            {
                using DirectoryEntry entry = new DirectoryEntry(_path);
                // Reading NativeObject forces the bind that DirectoryEntry otherwise defers; a
                // refused bind throws into the catch.
                object obj = entry.NativeObject;
                return true;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Binds as domain\username; on success keeps the user's common name for GetGroups.
        /// </summary>
        public bool IsAuthenticated(string domain, string username, string pwd)
        {
            string domainAndUsername = domain + @"\" + username;
            try
            {
                using DirectoryEntry entry = new DirectoryEntry(_path, domainAndUsername, pwd);
                // Forces the bind with these credentials, so a wrong password fails here, before
                // any search.
                object obj = entry.NativeObject;
                using DirectorySearcher search = new DirectorySearcher(entry);
                search.Filter = "(SAMAccountName=" + username + ")";
                search.PropertiesToLoad.Add("cn");
                SearchResult result = search.FindOne();
                if (result == null)
                    return false;
                // Later binds and searches on this instance start at the user's entry, not the
                // constructor's path.
                _path = result.Path;
                _filterAttribute = (string)result.Properties["cn"][0];
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The names of the groups of the user found by IsAuthenticated, joined by '|'.
        /// </summary>
        public string GetGroups()
        {
            StringBuilder groupNames = new StringBuilder();
            try
            {
                using DirectorySearcher search = new DirectorySearcher(_path);
                search.Filter = "(cn=" + _filterAttribute + ")";
                search.PropertiesToLoad.Add("memberOf");
                SearchResult result = search.FindOne();
                int propertyCount = result.Properties["memberOf"].Count;
                for (int i = 0; i < propertyCount; i++)
                {
                    string dn = (string)result.Properties["memberOf"][i];
                    // For CN=Admins,OU=Groups,DC=corp,DC=local, equalsIndex is 2 and commaIndex 9,
                    // so the substring from 3 of length 6 is Admins.
                    int equalsIndex = dn.IndexOf("=", 1);
                    int commaIndex = dn.IndexOf(",", 1);
                    // A value without '=' ends the method with null, dropping names already
                    // gathered.
                    if (equalsIndex == -1)
                        return null;
                    groupNames.Append(dn.Substring(equalsIndex + 1, commaIndex - equalsIndex - 1));
                    // Every name is followed by '|', so two groups give Admins|Users| with a
                    // trailing bar.
                    groupNames.Append('|');
                }
            }
            catch (Exception ex)
            {
                // A null FindOne result or a value without a comma throws here; it is logged and
                // the names gathered so far are returned.
                Serilog.Log.Error(ex, ex.Message);
            }
            return groupNames.ToString();
        }
    }
}
