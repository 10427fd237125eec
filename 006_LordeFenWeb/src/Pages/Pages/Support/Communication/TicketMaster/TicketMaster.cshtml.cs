/*
 * Loads data from the local database for the ticket pages, namely the module list and a store
 * location list as SelectListItem collections, with the session's organisation and user ids bound
 * as parameters. It also turns an ArrayOfXElement reply into a DataSet.
 */
using CRMSyncWebService;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
namespace LordeFen.Web.Pages.Pages.Support.Communication.TicketMaster
{
    /// <summary>
    /// Helper used by the ticket pages. It keeps only the connection options and builds a new
    /// clConn for each query.
    /// </summary>
    public class TicketMaster
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        private clConn clConnObj { get { return new clConn(strConnectionString); } }
        public TicketMaster(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Joins the first two XML nodes of the reply, wraps them in a DataSet root element after
        /// an XML declaration, and loads the result with DataSet.ReadXml. A reply with fewer than
        /// two nodes throws on the index access.
        /// </summary>
        public DataSet ArrayofXeleToDataSet(ArrayOfXElement arrayOfXElement)
        {
            string DiffGramData = arrayOfXElement.Nodes[0].ToString() + arrayOfXElement.Nodes[1].ToString();
            string StrXml = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\n\t<DataSet>";
            StrXml = StrXml + DiffGramData;
            StrXml += "</DataSet>"; DataSet ds = new DataSet("TestDataSet");
            ds.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(StrXml)));
            return ds;
        }

        public async Task<List<SelectListItem>> GetModuleMasterList()
        {
            try
            {
                // Boolean flags are passed as "False" and "True" strings for the bit parameters.
                // Each row maps to a SelectListItem.
                var sql = mr.avfa.s;
                bool IsObsolete = false;
                bool IsPrimary = true;
                 var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[] {  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                    clConnObj.GetSqlParam("@rIsPrimary", SqlDbType.Bit, IsPrimary.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                });

                 return data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex , ex.Message);
            }
            // Any failure is logged and null is returned instead of a list, so callers get null
            // rather than an exception.
            return null;
        }

        public async Task<List<SelectListItem>> GetStoreLocationList()
        {
            try
            {
                var sql = mr.aukb.s;
                bool IsObsolete = false;
               
                var data = await clConnObj.ExecuteSQLAsync<SelectListItem>(sql, CommandType.Text, new SqlParameter[] {  clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, IsObsolete.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                });

                return data.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex , ex.Message);
            }
            return null;
        }
    }
}
