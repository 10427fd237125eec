/*
 * Holds the first-aid screen's data shapes and small helpers: grid rows and the wrapper that posts
 * them, a form model holding an entity id, fixed parameter and procedure names, and JSON and XML
 * conversion. JsonHelper turns posted JSON text into an object or a list. DeserializeObjectToXml
 * turns an object into XML text for a procedure parameter. UpdateOrInsertData hands a procedure
 * name and its parameters straight to the connection's ExecuteDMLSQLQuery.
 */
using System.Data;
using System.Xml.Serialization;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security
{
    // One first-aider row of the user first-aid screen's grid.
    public class UserFirstAidLineItems_Type
    {
        public string AreaName { get; set; }
        public string AreaCheck { get; set; }
        public string ItemCheck { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ItemName { get; set; }
        public string ContactId { get; set; }
        public string PatId { get; set; }
        public string UserId { get; set; }
        public string DepartmentName { get; set; }
        public string PositionName { get; set; }
        public string CompanyName { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string FirstAiderResourceId { get; set; }
        public string FirstAidName { get; set; }
        public string CertificationDate { get; set; }
    }

    // The posted grid: its rows as a JSON array.
    public class UserFirstAidHeader_TypeObj
    {
        public string XmlLineItem { get; set; }
    }

    public class UserFirstAidModelBE
    {
        public int ddlEntityId { get; set; }
    }

    public static class ParamType
    {
        public const string IsObsolete = "@rIsObsolete";
    }

    // The display-title and full-name ids of a user; their numbers are not in this repository.
    public enum IdBaseValues { User_DisplayTitleId = -1, User_FullNameWithTitleId = -2 }

    // The first-aid lists the screen fills by entity (procedure names from their callers).
    public static class QueryPaths
    {
        public const string GetFirstAidKitList = "[sSecurity].[pFirstAidKitListGet]";
        public const string GetFirstAidKitType = "[sSecurity].[pFirstAidKitTypeGet]";
        public const string GetFirstAidKitCategory = "[sSecurity].[pFirstAidKitCategoryGet]";
        public const string GetPlaceList = "[sSecurity].[pPlaceListGet]";
    }

    public static class JsonHelper
    {
        /// <summary>
        /// Unlike the list helper below, this does no empty check, so Json.NET's own handling of
        /// null or empty input applies.
        /// </summary>
        public static T DeserializeJsonToObject<T>(string json) => JsonConvert.DeserializeObject<T>(json);

        /// <summary>
        /// Null or empty input gives null rather than an empty list, so callers must check for null
        /// before iterating.
        /// </summary>
        public static List<T> DeserializeJsonToList<T>(string json) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<List<T>>(json);

        /// <summary>
        /// The object as XML (no declaration) for a procedure's XML parameter.
        /// </summary>
        public static string DeserializeObjectToXml(object value)
        {
            // GetType needs an instance, so a null value returns null before any serializer is
            // built.
            if (value == null)
                return null;
            // The serializer is built from the runtime type, so a derived object is written with
            // its own members.
            var serializer = new XmlSerializer(value.GetType());
            using var writer = new StringWriter();
            // The XmlWriter is disposed before writer.ToString() runs, which flushes its buffered
            // output into the StringWriter; reading the text earlier could give incomplete XML.
            using (var xml = System.Xml.XmlWriter.Create(writer, new System.Xml.XmlWriterSettings { OmitXmlDeclaration = true }))
                serializer.Serialize(xml, value);
            return writer.ToString();
        }
    }

    public static class UserFirstAidConnExtensions
    {
        /// <summary>
        /// Returns the int from ExecuteDMLSQLQuery unchanged.
        /// </summary>
        public static int UpdateOrInsertData(this clConn conn, string procedureName, params SqlParameter[] parameters)
            => conn.ExecuteDMLSQLQuery(procedureName, parameters);
    }
}
