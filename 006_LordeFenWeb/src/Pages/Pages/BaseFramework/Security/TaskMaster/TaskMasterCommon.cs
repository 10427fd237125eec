/*
 * Shared data access for the task master pages. It supplies the option lists for modules, resource
 * types and permission values, the next order number per module, and the call that saves a task.
 * Every method does its work through a new clConn built from the connection options passed to the
 * constructor. The save method turns the first result cell of the stored procedure into a
 * two-entry dictionary, Id and Tempvalue. The create and update pages read that dictionary to pick
 * a success or error message.
 */
using LordeFen.Core;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using System.Data;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.Data.SqlClient;
using System.Net.NetworkInformation;
using ITfoxtec.Identity.Saml2.Schemas;
using Common = LordeFen.Core.Common.Common;
using Microsoft.Extensions.Options;

namespace LordeFen.Web.Pages.Pages.BaseFramework.Security.TaskMaster
{
	public class TaskMasterCommon
	{
		private readonly IOptions<ConnectionStrings> strConnectionString;
		/// <summary>
		/// A new clConn is made on each read, so this class holds no connection object between
		/// calls.
		/// </summary>
		private clConn clConnObj
		{
			get
			{
				return new clConn(strConnectionString);
			}
		}

		public TaskMasterCommon(IOptions<ConnectionStrings> _strConnectionString)
		{
			strConnectionString = _strConnectionString;
		}

		/// <summary>
		/// Rows are ordered by Id. Errors here are not caught and reach the handler that called it.
		/// </summary>
		public async Task<List<SelectListItem>> BindModuleDropDown()
		{
			string SQL = "select Id AS Value,Title As Text FROM sCommon.tModuleMaster WITH (NOLOCK) ORDER BY Id";
			var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text);
			return list.ToList();
		}
		public async Task<List<SelectListItem>> BindResourceTypeDropDown()
		{
			string SQL = "SELECT Id AS Value,Title As Text FROM sSecurity.tResourceTypeMaster WITH (NOLOCK) ORDER BY Id";
			var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text);
			return list.ToList();
		}
		
		/// <summary>
		/// Unlike the two lists above, failures are logged and an empty list is returned. The query
		/// has no ORDER BY, so the rows come in whatever order the database yields.
		/// </summary>
		public async Task<List<SelectListItem>> BindPermisionList()
		{
			List<SelectListItem> TagList = new List<SelectListItem>();
			try
			{
				string SQL = "SELECT PermissionValue as Value,Title as Text FROM [sSecurity].[tPermissionValue] WITH (NOLOCK)";
				var list = await clConnObj.ExecuteSQLAsync<SelectListItem>(SQL, CommandType.Text);
				TagList = list.ToList();
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
			}
			return TagList;
		}

		/// <summary>
		/// Returns the stored OrderIndex plus one, so 7 gives "8". It returns "0" when the query
		/// finds no row, and "" for a module id of 0 or less or on any exception.
		/// </summary>
		public async Task<string> LoadOrderIndexByModule(int ModuleId)
		{
			try
			{
				if (LordeFen.Core.Common.Common.CheckNullInt(ModuleId) <= 0)
					return "";
				int i = 0;
				string sql = Queries.GetOrderIndexByModuleId;
				DataSet ds1 = await clConnObj.getDataSetAsync(sql, CommandType.Text, clConnObj.GetSqlParam("@rModuleId", SqlDbType.Int, ModuleId));
				if (ds1 != null && ds1.Tables[0] != null && ds1.Tables[0].Rows.Count > 0)
				{
					i = LordeFen.Core.Common.Common.CheckNullInt(ds1.Tables[0].Rows[0]["OrderIndex"]);

					i += 1;
					return i.ToString();
				}
				return i.ToString();
			}
			catch
			{
				return "";
			}
		}


		/// <summary>
		/// Sends every field to the manage procedure. The booleans go as the text "True" or
		/// "False", and rOrderNumber may be null.
		/// </summary>
		public async Task<IDictionary<string, string>> CreateOrUpdateTaskMaster(int rId, string rTitle, string rTitleResourceKeyid, bool rIsObsolete, int rModuleId, string rAvailablePermission, string rOrderNumber, int rResourceTypeId, bool rIsClientSpecific, string rStatus)
		{
			DataSet ds = new DataSet();
			try
			{
				ds = await clConnObj.getDataSetAsync("[sSecurity].[pTaskMasterManage]", CommandType.StoredProcedure,
						clConnObj.GetSqlParam("@rId", SqlDbType.Int, rId),
						clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar, rTitle),
						clConnObj.GetSqlParam("@rTitleResourceKeyid", SqlDbType.NVarChar, rTitleResourceKeyid),
						clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, rIsObsolete.ToString()),
						clConnObj.GetSqlParam("@rModuleId", SqlDbType.Int, rModuleId),
						clConnObj.GetSqlParam("@rAvailablePermission", SqlDbType.Int, rAvailablePermission),
						clConnObj.GetSqlParam("@rOrderNumber", SqlDbType.SmallInt, rOrderNumber),
						clConnObj.GetSqlParam("@rResourceTypeId", SqlDbType.Int, rResourceTypeId),
						clConnObj.GetSqlParam("@rIsClientSpecific", SqlDbType.Bit, rIsClientSpecific.ToString()),
						clConnObj.GetSqlParam("@rStatus", SqlDbType.NVarChar, rStatus)
						);
			}
			catch (Exception ex)
			{
				Serilog.Log.Error(ex, ex.Message);
				// A database failure yields the same error dictionary as an unknown result code.
				return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", " Error in Saving Data " } };
			}

			// Result "1" maps to Created and "2" to Updated, both with Id "1". "-103" gives Id "2"
			// with the title-exists message, and any other value or an empty table gives the
			// generic error.
			if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "1")
			{
				return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", " Created Successfully " } };
			}
			else if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "2")
			{
				return new Dictionary<string, string> { { "Id", "1" }, { "Tempvalue", " Updated Successfully " } };
			}
			else if (ds != null && ds.Tables[0] != null && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0][0].ToString() == "-103")
			{
				return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", " Title already exist " } };
			}
			else
				return new Dictionary<string, string> { { "Id", "2" }, { "Tempvalue", " Error in Saving Data " } };
		}

	}
}
