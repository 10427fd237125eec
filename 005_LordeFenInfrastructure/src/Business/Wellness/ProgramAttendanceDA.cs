/*
 * Imports, reads and saves attendance for wellness programs through sWellness stored procedures.
 * LoadImport turns the first table of an uploaded DataSet into two XML documents. The first holds
 * one attendance element per row. The second holds one element per row and program parameter, and
 * it is sent only after the first procedure returns 1. GetProgramParameterList supplies parameter
 * definitions ordered by OrderIndex. The two GetProgramAttendanceList overloads read participants
 * or attendance. SaveProgramAttendance sends present/absent flags as a table-valued parameter and
 * reads a bit output. Creator and organisation ids come from the session user profile.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.WellnessBE.ProgramBE;
using LordeFen.Core.Common;
using Serilog;
using System.Data;
using System.Security;
using System.Text;

namespace LordeFen.Infrastructure.Business.Wellness
{
    public class ProgramAttendanceDA
    {
        private IOptions<ConnectionStrings> _strConnectionString;

        public ProgramAttendanceDA(IOptions<ConnectionStrings> strConnectionString)
        {
            _strConnectionString = strConnectionString;
        }
        /// <summary>
        /// A new clConn is built from the options on every access, so one call may use several
        /// instances.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                return new clConn(_strConnectionString);
            }
        }
        const string _pUpdateProgramAttendance = "[sWellness].[pUpdateProgramAttendance]";
        /// <summary>
        /// Runs only after _pUpdateProgramAttendance has reported 1, and only when program
        /// parameters were supplied.
        /// </summary>
        const string _pUpdateProgramAttendanceParameter = "[sWellness].[pUpdateProgramAttendanceParameter]";
        /// <summary>
        /// Starts a ParticipantAttendance element with Code, ProgramId and HasAttended attributes
        /// and leaves it open. Callers can append more attributes and must close it with "/&gt;".
        /// SecurityElement.Escape turns quotes, ampersands and angle brackets into entities, so the
        /// values cannot end the single-quoted attributes early. The row must have EmployeeCode and
        /// HasAttended columns, or the indexer throws.
        /// </summary>
        private StringBuilder LoadImportStaticAttributes(DataRow row, string ProgramId)
        {
            StringBuilder importXML = new StringBuilder();
            string tableName = "ParticipantAttendance";
            importXML.Append("<" + tableName + " ");
            importXML.Append("Code = '"+ SecurityElement.Escape(row["EmployeeCode"]?.ToString()) + "' ");
            importXML.Append("ProgramId = '"+ SecurityElement.Escape(ProgramId) + "' ");
            importXML.Append("HasAttended = '" + SecurityElement.Escape(row["HasAttended"]?.ToString()) + "' ");
            return importXML;
        }
        /// <summary>
        /// Adds the parameter's numeric ids and OrderIndex unescaped, then the row's value from the
        /// column named by ParameterName. For a parameter named Weight, the row needs a Weight
        /// column. Without it, the indexer throws and LoadImport catches the error and returns
        /// -101.
        /// </summary>
        private StringBuilder LoadImportDynamicAttributes(DataRow row, ProgramParameterViewModel param)
        {
            StringBuilder importXMLParameter = new StringBuilder();
            importXMLParameter.Append("ParameterSourceTypeId = '" + param.ParameterSourceTypeId.ToString() + "' ");
            importXMLParameter.Append("ParameterSourceId = '" + param.ParameterSourceId.ToString() + "' ");
            importXMLParameter.Append("StaticParameterSourceId = '" + param.StaticParameterSourceId.ToString() + "' ");
            importXMLParameter.Append("OrderIndex = '" + param.OrderIndex.ToString() + "' ");
            importXMLParameter.Append("ParameterValue = '" + SecurityElement.Escape(row[param.ParameterName]?.ToString()) + "' ");
            return importXMLParameter;
        }

        /// <summary>
        /// Returns 0 when the first table has no rows and -101 when building or running the import
        /// fails. Otherwise it returns the scalar from the first procedure, or from the second
        /// procedure when parameters exist and the first returned 1. ProgramId is passed as text
        /// typed BigInt.
        /// </summary>
        public async Task<int> LoadImport(DataSet ds, string ProgramId, DateTime? ProgramDate,
             List<ProgramParameterViewModel> parameterList = null)
        {
            int result = 0;
            // The DataSet must contain at least one table. This check runs outside the try, so a
            // missing table raises an exception instead of returning -101.
            if (ds.Tables[0].Rows.Count > 0)
            {
                if (parameterList == null)
                {
                    parameterList = new List<ProgramParameterViewModel>();
                }
                try
                {
                    string xmlParameter = string.Empty;
                    string RoleDashletImportDetailXmlParameter = string.Empty;

                    StringBuilder importXML = new();
                    StringBuilder importXMLParameter = new();

                    importXML.Append("<Table>\r\n");
                    importXMLParameter.Append("<Table>\r\n");
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DataRow row = ds.Tables[0].Rows[i];
                        if (parameterList.Count > 0)
                        {
                            // codes is recreated for every row. It only keeps one row from being
                            // added to importXML once per parameter in its own loop. Example: 3
                            // rows and 2 parameters give 3 attendance elements and 6 parameter
                            // elements.
                            List<string> codes = new List<string>();
                            for (int j = 0; j < parameterList.Count; j++)
                            {
                                if (!codes.Contains(row["EmployeeCode"].ToString()))
                                {
                                    codes.Add(row["EmployeeCode"].ToString());
                                    importXML.Append(LoadImportStaticAttributes(row, ProgramId));
                                    importXML.Append("/>\r\n");
                                }

                                importXMLParameter.Append(LoadImportStaticAttributes(row, ProgramId));
                                if (parameterList.Count > 0)
                                {
                                    importXMLParameter.Append(LoadImportDynamicAttributes(row, parameterList[j]));
                                }
                                importXMLParameter.Append("/>\r\n");
                            }
                        }
                        else
                        {
                            importXML.Append(LoadImportStaticAttributes(row, ProgramId));
                            importXML.Append("/>\r\n");
                        }

                    }
                    importXML.Append("</Table>");
                    importXMLParameter.Append("</Table>");
                    xmlParameter = importXML.ToString();
                    RoleDashletImportDetailXmlParameter = importXMLParameter.ToString();
                    // The main XML goes in as NVarChar. The session user and organisation ids
                    // identify who made the import.
                    result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pUpdateProgramAttendance, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@lXML", SqlDbType.NVarChar, xmlParameter),
                        clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, ProgramId),
                        clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())));
                    // result is reset and then replaced by the parameter procedure's scalar. If
                    // the first call returned anything other than 1, the parameter XML is built
                    // but never sent.
                    if (parameterList.Count > 0 && result == 1)
                    {
                        result = 0;
                        result = Convert.ToInt32(await clConnObj.ExecuteSQLScalarAsync(_pUpdateProgramAttendanceParameter, CommandType.StoredProcedure,
                        clConnObj.GetSqlParam("@lXML", SqlDbType.NVarChar, RoleDashletImportDetailXmlParameter),
                        clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, ProgramId),
                        clConnObj.GetSqlParam("@rCreatedBy", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())));
                    }

                }
                catch (Exception ex)
                {
                    Serilog.Log.Error(ex, ex.Message);
                    result = -101;
                }
            }
            return result;
        }

        const string _pGetProgramParticipants = "[sWellness].[pGetProgramParticipants]";
        /// <summary>
        /// Returns the procedure's DataSet. On failure it logs the error and returns the empty
        /// DataSet created above, so callers get no exception.
        /// </summary>
        public async Task<DataSet> GetProgramAttendanceList(ProgramAttendanceIn entity)
        {
            DataSet ds = new();
            try
            {
                ds = await clConnObj.getDataSetAsync(_pGetProgramParticipants, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.BigInt, entity.ProgramId),
                     clConnObj.GetSqlParam("@rIsExport", SqlDbType.Bit, entity.IsExport.ToString()),
                    clConnObj.GetSqlParam("@rEmpCodeLike", SqlDbType.VarChar, Common.CheckNullString(entity.EmpCodeLike)),
                    clConnObj.GetSqlParam("@rProgramDate", SqlDbType.DateTime, ((entity.ProgramDate.HasValue) &&
                    entity.ProgramDate.Value.ToString("dd/MM/yyyy") != "01/01/0001" ? entity.ProgramDate.Value.ToString("yyyy/MM/dd") : System.DBNull.Value.ToString())),
                    clConnObj.GetSqlParam("@rViewParameterDetails", SqlDbType.Bit, entity.ViewParameterDetails.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                    );
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        const string _pGetProgramParameters = "[sWellness].[pGetProgramParameters]";
        /// <summary>
        /// Unlike the other readers, this method logs and then throws, so callers must handle
        /// failures. Rows are sorted ascending by OrderIndex; OrderBy is stable, so equal indexes
        /// keep the procedure's order.
        /// </summary>
        public async Task<List<ProgramParameterViewModel>> GetProgramParameterList(long ProgramId)
        {
            List<ProgramParameterViewModel> ppar = new List<ProgramParameterViewModel>();
            try
            {
                ppar = (await clConnObj.ExecuteSQLAsync<ProgramParameterViewModel>(_pGetProgramParameters, CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, 4, LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, 4, ProgramId.ToString()))).ToList();
                ppar = ppar.OrderBy(x => x.OrderIndex).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw ex;
            }
            return ppar;
        }
        const string _pGetProgramAttendance = "[sWellness].[pGetProgramAttendance]";
        /// <summary>
        /// The organisation id here comes from the request instead of the session. The date goes in
        /// formatted as yyyy-MM-dd. On failure the error is logged and an empty list is returned.
        /// </summary>
        public async Task<List<ProgramAttendanceData>> GetProgramAttendanceList(
        ProgramAttendanceRequest attendanceRequest)
        {
            List<ProgramAttendanceData> attendanceDataList = new List<ProgramAttendanceData>();

            try
            {
                var resultList = await clConnObj.ExecuteSQLAsync<ProgramAttendanceData>(
                    _pGetProgramAttendance,
                    CommandType.StoredProcedure,
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, attendanceRequest.OrgId),
                    clConnObj.GetSqlParam("@rProgramId", SqlDbType.Int, attendanceRequest.ProgramId),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int, attendanceRequest.LocationId),
                    clConnObj.GetSqlParam("@rAttendanceDate", SqlDbType.Date, attendanceRequest.AttendanceDate.ToString("yyyy-MM-dd"))
                );
                attendanceDataList = resultList.ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }

            return attendanceDataList;
        }
        const string _pSaveProgramAttendance = "[sWellness].[pSaveProgramAttendance]";
        /// <summary>
        /// AttendanceList must not be null, or the foreach throws. An empty list sends a
        /// table-valued parameter with no rows. Only a SqlException is caught, logged and turned
        /// into false; any other exception reaches the caller.
        /// </summary>
        public async Task<bool> SaveProgramAttendance(
       SaveProgramAttendanceRequest attendanceRequest)
        {

            var parameters = new List<SqlParameter>
        {
            new SqlParameter("@rProgramId", attendanceRequest.ProgramId),
            new SqlParameter("@rAttendanceDate", attendanceRequest.AttendanceDate),
            new SqlParameter("@rCreatedUserId", attendanceRequest.UserId),
            new SqlParameter
            {
                ParameterName = "@Result",
                SqlDbType = SqlDbType.Bit,
                Direction = ParameterDirection.Output
            }
        };

            // Create a DataTable to pass the attendance list
            var attendanceTable = new DataTable();
            // Columns of a table-valued parameter are matched to the table type by position. These
            // two columns must stay in this order with these types.
            attendanceTable.Columns.Add("ProgramParticipantId", typeof(long));
            attendanceTable.Columns.Add("IsPresent", typeof(bool));

            foreach (var item in attendanceRequest.AttendanceList)
            {
                attendanceTable.Rows.Add(item.ProgramParticipantId, item.IsPresent);
            }

            // Add the attendance list as a table-valued parameter
            var attendanceTableParam = new SqlParameter("@AttendanceList", SqlDbType.Structured)
            {
                TypeName = "[sWellness].[ProgramAttendanceTableType]",
                Value = attendanceTable
            };
            parameters.Add(attendanceTableParam);
            try
            {
                await clConnObj.ExecuteNonQueryStoredProcedureAsync(_pSaveProgramAttendance, parameters);
            }
            catch (SqlException ex)
            {
                Log.Error(ex, "Error executing stored procedure: {0}", ex.Message);
                return false;
            }
            // The output parameter is read only after the procedure has finished, since SqlClient
            // fills output values once execution completes.
            return Convert.ToBoolean(parameters.First(p => p.ParameterName == "@Result").Value);
        }

    }
}
