/*
 * Fetches the examination parameter list for a setup and target group through one stored
 * procedure, scoping it to the organisation in the signed-in user's session and returning the
 * procedure's DataSet, or an empty one after logging any error.
 */
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using Serilog;
using System;
using System.Threading.Tasks;
using System.Data;
using Microsoft.Data.SqlClient;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class ExaminationGeneralAllDB
    {
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public ExaminationGeneralAllDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }
        private clConn clConnObj
        {
            get
            {
                return new clConn(strConnectionString);
            }
        }
        public async Task<System.Data.DataSet> BindParameterList(int setupId, int targetGroupId)
        {
            System.Data.DataSet Ds = new System.Data.DataSet();
            try
            {
                // Fixed @rType value for this call; callers have no way to choose another.
                int type = 2;
                // OrgId comes from the session, not from the arguments, so the method needs an
                // established user profile; if reading it throws, the catch logs the error and the
                // empty DataSet is returned.
                Ds = await clConnObj.getDataSetAsync("[sExamination].[pGetParametersScrollNg]", CommandType.StoredProcedure,
               clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
               clConnObj.GetSqlParam("@rSetupId", SqlDbType.Int, setupId.ToString()),
               clConnObj.GetSqlParam("@rTargetGroupId", SqlDbType.Int, targetGroupId.ToString()),
               clConnObj.GetSqlParam("@rType", SqlDbType.Int, type.ToString()));
            }
            catch (Exception exp)
            {
                Log.Error(exp, exp.Message);
            }
            return Ds;
        }
    }
}
