/*
 * Writes a list of dependents to the database one record at a time, making one stored-procedure
 * call per item that identifies the employee by code within the item's organisation. The calls run
 * in sequence, and each is awaited before the next starts.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.Hrm.EmployeeBE;
using LordeFen.Core.Common;
using LordeFen.Core.Framework.UtilityBE;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Hrm.EmployeeDA
{
	public class ImportDependentDB
	{
		private readonly IOptions<ConnectionStrings> strConnectionString;

		public ImportDependentDB(IOptions<ConnectionStrings> _strConnectionString)
		{
			strConnectionString = _strConnectionString;
		}

		clConn clConnObj => new(strConnectionString);

		/// <summary>
		/// An empty list makes no calls. A failure on any item stops the loop, and items already
		/// sent are not undone by this method.
		/// </summary>
		public async Task ImportDependentAdd(List<ImportDependent> obj)
		{
			string _ImportDependent = "sHrm.pImportDependentDataByCode";
			try
			{
				foreach (var item in obj)
				{

					// A blank date is sent as null. Otherwise Convert.ToDateTime parses it with
					// the current culture and it is sent as yyyy-MM-dd, so 3 March 2021 becomes
					// 2021-03-03, and text that does not parse throws FormatException.
					await clConnObj.ExecuteDMLSQLAsync(_ImportDependent, CommandType.StoredProcedure
																		 , clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString())
																		 , clConnObj.GetSqlParam("@rCode", SqlDbType.NVarChar, item.EmployeeCode)
																		 , clConnObj.GetSqlParam("@rRelation", SqlDbType.NVarChar, item.Relation)
																		 , clConnObj.GetSqlParam("@rName", SqlDbType.NVarChar, item.Name)
																		 , clConnObj.GetSqlParam("@rGender", SqlDbType.NVarChar, item.Gender)
																		 , clConnObj.GetSqlParam("@rDateOfBirth", SqlDbType.NVarChar, (string.IsNullOrEmpty(item.DateOfBirth) ? null : Convert.ToDateTime(item.DateOfBirth).ToString("yyyy-MM-dd")))
																		 , clConnObj.GetSqlParam("@rBloodGroup", SqlDbType.NVarChar, item.BloodGroup)
																		 , clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, item.Status)
																		 , clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, item.CreatedUserId.ToString())
													);
				}
				return;
			}
			catch (Exception ex)
			{
				// Errors are logged and passed on, so the caller sees that a row failed.
				Log.Error(ex, ex.Message);
				throw;
			}

		}



	}
}
