using Microsoft.AspNetCore.Http;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace LordeFen.SessionHelper
{
    public class SessionWrapper
    {
        /// <summary>
        /// Static, so the most recently constructed session class sets it for every request.
        /// HttpContext is null outside a request, and then every accessor below throws.
        /// </summary>
        public static IHttpContextAccessor httpContextAccessor;

        const int LISTCACHESIZE = 10;

        public SessionWrapper(IHttpContextAccessor _httpcontextaccessor)
        {
            httpContextAccessor = _httpcontextaccessor;
        }
        /// <summary>
        /// Casts the raw stored string, so T must be string or object. Entries written by
        /// SetInSession are JSON text and come back with their quotes.
        /// </summary>
        public static T GetFromSession<T>(string key)
        {
            var value = httpContextAccessor.HttpContext.Session.GetString(key);
            return value == null ? default(T) :
                (T)(object)value;
        }

        public static T GetFromSession<T>(string key, T defaultValue)
        {
            var value = httpContextAccessor.HttpContext.Session.GetString(key);
            return value == null ? defaultValue :
                (T)(object)value;
        }

        public static T GetFromSession_Obj<T>(string key)
        {
            T value = httpContextAccessor.HttpContext.Session.GetObject<T>(key);
            return value == null ? default(T) :
                value;
        }

        /// <summary>
        /// For value types a missing key already yields default(T) and the null check never fires,
        /// so defaultValue applies only to reference types.
        /// </summary>
        public static T GetFromSession_Obj<T>(string key, T defaultValue)
        {
            T value = httpContextAccessor.HttpContext.Session.GetObject<T>(key);
            return value == null ? defaultValue :
                value;
        }

        /// <summary>
        /// Null removes the key instead of storing "null". Value types are never null, so they are
        /// always stored.
        /// </summary>
        public static void SetInSession<T>(string key, T value)
        {
            if (value != null)
            {
                httpContextAccessor.HttpContext.Session.SetObject(key, value);
            }
            else
            {
                httpContextAccessor.HttpContext.Session.Remove(key);
            }
        }

        /// <summary>
        /// Reads values written with SetInt32, not SetInSession's JSON. A stored 0 returns
        /// default(T), like a missing key.
        /// </summary>
        public static T GetFromSession_Int<T>(string key)
        {
            var value = httpContextAccessor.HttpContext.Session.GetInt32(key);
            return value == null || value == 0 ? default(T) : (T)(object)value;
        }

        // This function splits off what is known as the 'basepart' of the pPageGUID, i.e. everything before the first space.
        // The basepart of the pPageGUID is used to make unique session keys for session objects that are specific for this
        // particular page.
        public static string PageGUIDBasePart(string pPageGUID)
        {
            // A leading space gives index 0 and fails the > 0 test. Example: "abc 12" gives "abc",
            // but " abc" is returned whole. Null input throws.
            int lPageGUIDSeperatorStart = pPageGUID.IndexOf(" ");
            if (lPageGUIDSeperatorStart > 0)
            {
                return pPageGUID.Substring(0, lPageGUIDSeperatorStart);
            }
            else
            {
                return pPageGUID;
            }
        }
        public static void RemoveAllPageSessionInfo(string pPageGUId)
        {
            // This function removes everything having to do with page 'pPageGUId' from the session storage.
            string lPageGUIDBasePart = SessionWrapper.PageGUIDBasePart(pPageGUId);
            if (!string.IsNullOrEmpty(lPageGUIDBasePart))
            {
                // Keys are gathered first and removed afterwards, so the key collection is not
                // changed while it is enumerated.
                ArrayList lsessionKeysToBeRemoved = new ArrayList();
                foreach (object lKeyAsObject in httpContextAccessor.HttpContext.Session.Keys)
                {
                    if (lKeyAsObject is string)
                    {
                        string lKeyAsString = Convert.ToString(lKeyAsObject);
                        if (!string.IsNullOrEmpty(lKeyAsString))
                        {
                            if (lKeyAsString.StartsWith(lPageGUIDBasePart))
                            {
                                lsessionKeysToBeRemoved.Add(lKeyAsString);
                            }
                        }
                    }
                }
                foreach (object lKeyAsObject in lsessionKeysToBeRemoved)
                {
                    string lKeyAsString = Convert.ToString(lKeyAsObject);
                    httpContextAccessor.HttpContext.Session.Remove(lKeyAsString);
                }
            }
        }
        // Read and Write information specific to a certain page. Session objects are identified by the pPageGUId,
        // so the same object ids can be stored separately per page.
        public static object RetrieveForThisPage(string pPageGUId, string pObjectId)
        {
            // Registering also marks this page as most recently used, so even a read can clear the
            // oldest page's data.
            RegisterPageGUIDUsageAndOptionallyCleanupSession(pPageGUId);
            if (httpContextAccessor.HttpContext.Session.GetString(SessionKey(pPageGUId, pObjectId)) != null)
            {
                return httpContextAccessor.HttpContext.Session.GetString(SessionKey(pPageGUId, pObjectId));
            }
            return null;
        }

        public static void StoreForThisPage(string pPageGUId, string pObjectId, Object pObject)
        {
            RegisterPageGUIDUsageAndOptionallyCleanupSession(pPageGUId);
            httpContextAccessor.HttpContext.Session.SetString(SessionKey(pPageGUId, pObjectId), pObject.ToString());
        }

        public static CustomType RetrieveForThisPage<CustomType>(string pPageGUId, string pObjectId)
        {
            object lObject = RetrieveForThisPage(pPageGUId, pObjectId);
            if (lObject == null)
            {
                return default(CustomType);
            }
            else
            {
                // The stored value is a string, so this cast works only when CustomType is string
                // or object.
                return (CustomType)lObject;
            }
        }

        public static void RemoveForThisPage(string pPageGUId, string pObjectId)
        {

            if (httpContextAccessor.HttpContext.Session.GetString(SessionKey(pPageGUId, pObjectId)) != null)
            {
                httpContextAccessor.HttpContext.Session.Remove(SessionKey(pPageGUId, pObjectId));
            }

        }

        public static void RemoveSessionKey(string pSessionKey)
        {
            httpContextAccessor.HttpContext.Session.Remove(pSessionKey);
        }
        public static void Remove(string pObjectId)
        {
            httpContextAccessor.HttpContext.Session.Remove(pObjectId);
        }
        // Read and Write information specific to a certain page END

        #region Private Methods
        private static List<string> PageGUIDList
        {
            get
            {
                return httpContextAccessor.HttpContext.Session.GetString("__PageGUIDList") != null ? httpContextAccessor.HttpContext.Session.GetObject<List<string>>("__PageGUIDList") : new List<string>();
            }
            set
            {
                httpContextAccessor.HttpContext.Session.SetObject("__PageGUIDList", value);
            }
        }
        private static void RegisterPageGUIDUsageAndOptionallyCleanupSession(string pPageGUID)
        {
            // We maintain a limit on the number of different pages that we store session objects for. When we go above
            // this limit, the 'oldest' page will have its session objects removed.
            // The list of visited pages is kept in the session, with the most recently used page at the end.
            List<string> lPageGUIDList = PageGUIDList;
            string lPageGUIDBasePart = SessionWrapper.PageGUIDBasePart(pPageGUID);
            if (lPageGUIDList.Contains(lPageGUIDBasePart))
            {
                lPageGUIDList.Remove(lPageGUIDBasePart);
            }
            // When the list grows beyond LISTCACHESIZE, the page with the oldest access time is removed.
            if (lPageGUIDList.Count > LISTCACHESIZE)
            {
                RemoveAllPageSessionInfo(lPageGUIDList[0]);
                lPageGUIDList.RemoveAt(0);
            }
            lPageGUIDList.Add(lPageGUIDBasePart);
            PageGUIDList = lPageGUIDList;
        }

        private static string SessionKey(string pPageGUId, string pObjectId)
        {
            // Example: page "abc 12" with object "grid" gives "abc:grid", which
            // RemoveAllPageSessionInfo finds by the "abc" prefix.
            return string.Format("{0}:{1}", SessionWrapper.PageGUIDBasePart(pPageGUId), pObjectId);
        }

        #endregion

        #region For Clear Screen Session
        /// <summary>
        /// Nulls each public property whose name starts with screenName + "_". For the static
        /// session properties, the setter then removes the entry. T needs a public parameterless
        /// constructor, or Activator throws.
        /// </summary>
        public static void ClearSession<T>(string screenName)
        {
            screenName = screenName + "_";
            T t = default(T);
            t = Activator.CreateInstance<T>();
            foreach (var property in t.GetType().GetProperties())
            {
                if (property.Name.StartsWith(screenName))
                {
                    property.SetValue(t, null);
                }
            }
        }

        #endregion
    }

}
