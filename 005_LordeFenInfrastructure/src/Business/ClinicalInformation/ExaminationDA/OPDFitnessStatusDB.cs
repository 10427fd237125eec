/*
 * Reads and saves an organisation's OPD fitness status list through two sExamination stored
 * procedures, taking the organisation id from the caller. Both methods log any exception and
 * return an empty DataSet, so a failure looks the same as an empty result.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using System;
using System.Data;
using System.Threading.Tasks;
using LordeFen.SessionHelper;
using DbEngine = LordeFen.Core.Common.clConn;
using Microsoft.Data.SqlClient;
using Serilog;
namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
   public  class OPDFitnessStatusDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public OPDFitnessStatusDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a new clConn, aliased here as DbEngine, on every access.
        /// </summary>
        private DbEngine clConnObj
        {
            get { return new DbEngine(strConnectionString); }
        }
        public async Task<DataSet> GetOPDFitnessStatusList(int OrgId)
        {
            DataSet ds = new DataSet();
            try
            {
                string SpName = "";
                SpName = "[sExamination].[pOPDFitnessStatusGet]";
                ds = await clConnObj.getDataSetAsync(SpName, CommandType.StoredProcedure,

                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString())
                      );
            }
            catch (Exception e)
            {
                Log.Error(e,e.Message);
            }

            return ds;


        }
        public async Task<DataSet> SaveOPDFitnessStatusList(int OrgId, string str)
        {
            DataSet ds = new DataSet();
            try
            {
                string SpName = "";
                SpName = "[sExamination].[pOPDFitnessStatusSave]";
                ds = await clConnObj.getDataSetAsync(SpName, CommandType.StoredProcedure,

                      clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()),
                 clConnObj.GetSqlParam("@rXML", SqlDbType.NVarChar, str.ToString())
                      );
            }
            catch (Exception e)
            {
                Log.Error(e,e.Message);
            }

            return ds;
        }
    }
}
