/*
 * Sends an XML document of doctor data to a stored procedure for the given organisation and user,
 * and returns the first status row as a StatusInfo.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
	public class ImportDoctorDB
	{
		private readonly IOptions<ConnectionStrings> strConnectionString;

		public ImportDoctorDB(IOptions<ConnectionStrings> _strConnectionString)
		{
			strConnectionString = _strConnectionString;
		}

		clConn clConnObj => new(strConnectionString);

		public async Task<StatusInfo> ImportDoctor(int orgId, long UserId, string XmlString)
		{
			StatusInfo _vStatusInfo = new StatusInfo();

			try
			{
				// Pairs the result names Result and ResultDetail with StatusInfo's StatusId and
				// StatusText.
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("Result", "StatusId");
				dic.Add("ResultDetail", "StatusText");
				clConnObj.customMapper<StatusInfo>(dic);

				// The XML is passed as NVarChar text and is not parsed here. Only the first
				// returned row is kept, and an empty result replaces the initial StatusInfo with
				// FirstOrDefault's default.
				_vStatusInfo = (await clConnObj.ExecuteSQLAsync<StatusInfo>("sHrm.pImportDoctorDB", CommandType.StoredProcedure
														 , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString())
														 , clConnObj.GetSqlParam("@rXmldoc", SqlDbType.NVarChar, XmlString)
														 , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, UserId.ToString()))).FirstOrDefault();

			}
			catch (Exception ex)
			{
				// Exceptions are logged and not rethrown, leaving the caller the empty StatusInfo
				// from the start.
				Log.Error(ex, ex.Message);
			}
			return _vStatusInfo;
		}
	}
}
