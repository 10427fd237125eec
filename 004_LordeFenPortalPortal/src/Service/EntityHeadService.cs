/*
 * Fetches the head-detail rows for one employee through a stored procedure and wraps them in a
 * status envelope. A new connection helper is built from the injected connection-string options on
 * each use. A column-name pairing is registered before the query runs. The method returns
 * StatusCode 1 with the list on success, 3 when no rows come back, and -1 with a generic message
 * when any exception is thrown.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Portal.Portal.Entity;
using System;
using System.Data;
using Microsoft.Extensions.Options;
using Serilog;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace LordeFen.Portal.Portal.Service
{
    /// <summary>
    /// Reads entity-head details for a single employee.
    /// </summary>
    public class EntityHeadService
    {
        readonly IOptions<ConnectionStrings> strConnectionString;


        public EntityHeadService(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Each read of this property builds a new clConn from the stored options, so the
        /// customMapper call and the query below each get their own instance.
        /// </summary>
        clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }




        //Entity Head List

        public async Task<EntityHeadList> EntityHeadDetailGet(EntityHeadIn inObj)
        {
            // The declared output object and list are the defaults the method falls back to if the
            // query never assigns them.
            EntityHeadList EntityHeadListObj = new EntityHeadList();
            EntityHeadOut _objEntityHeadOut = new EntityHeadOut();
            List<EntityHeadOut> _listEntityHeadOut = new List<EntityHeadOut>();
            string sql = "[sExamination].[pMobHealthIndexEmployeeHeadDetailGet]";
            try
            {
                // Pairs the result column Message with the StatusMessage property for mapping into
                // EntityHeadOut.
                Dictionary<string, string> customMapper = new Dictionary<string, string>()
                {
                { "Message","StatusMessage" }
                };
                clConnObj.customMapper<EntityHeadOut>(customMapper);

                // The employee id is sent as its string form in a BigInt parameter.
                _listEntityHeadOut = (await clConnObj.ExecuteSQLAsync<EntityHeadOut>(sql, CommandType.StoredProcedure,
                    new SqlParameter[] {
                       clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt, inObj.EmployeeId.ToString()),
                    })).ToList();


                EntityHeadListObj.StatusCode = 1;
                EntityHeadListObj.StatusMessage = "Success";
                EntityHeadListObj.EntityHeadOut = _listEntityHeadOut;


            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
                EntityHeadListObj.StatusCode = -1;
                EntityHeadListObj.StatusMessage = "Request failure, please contact to system administrator.";
                return EntityHeadListObj;
            }
            // This check runs after the try, so an empty result replaces the success code with 3,
            // while the empty list stays attached to the response.
            if (_listEntityHeadOut.Count == 0)
            {
                EntityHeadListObj.StatusCode = 3;
                EntityHeadListObj.StatusMessage = "No Record Found";
                return EntityHeadListObj;
            }

            return EntityHeadListObj;
        }
    }
}
