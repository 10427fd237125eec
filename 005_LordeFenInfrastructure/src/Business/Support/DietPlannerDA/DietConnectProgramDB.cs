/*
 * Reads, saves and deletes diet connect programs and their employee consultation rows through
 * stored procedures in the sSupport schema. Every database call goes through a new clConn built
 * from the injected connection strings. Saving turns the program header and its employee rows into
 * two XML strings that are passed as procedure parameters. The by-id read rebuilds programs and
 * their employee lists from a two-table DataSet. The list read logs and rethrows, while save,
 * by-id read and delete log failures and return status codes or empty results.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.Support.DietPlannerBE;
using LordeFen.Core.Common;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.Support.DietPlannerDA
{
    public class DietConnectProgramDB
    {
        /// <summary>
        /// Kept so that a clConn can be built from it whenever one is needed.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public DietConnectProgramDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// Each access constructs a new clConn, so every GetSqlParam call and the execute call
        /// inside one method each get a separate instance.
        /// </summary>
        private clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        public async Task<List<DietConnectProgramBE>> GetDietConnectList(DietConnectProgramBE _Master)
        {
            var masterList = new List<DietConnectProgramBE>();
            
           
            try
            {
                // A null number or host name is sent as an empty string. Both dates are sent as
                // yyyy-MM-dd text, so any time of day on them is not sent.
                masterList = (await clConnObj.ExecuteSQLAsync<DietConnectProgramBE>("[sSupport].[pDietConnectProgramListGet]", CommandType.StoredProcedure,
                new[]{
                clConnObj.GetSqlParam("@rDietConnectNo", SqlDbType.NVarChar, _Master.DietConnectNo ?? ""),
                clConnObj.GetSqlParam("@rHostName", SqlDbType.NVarChar, _Master.Hostname ?? ""),
                clConnObj.GetSqlParam("@rFromDate", SqlDbType.Date, _Master.ProgramFromDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rToDate", SqlDbType.Date, _Master.ProgramToDate.ToString("yyyy-MM-dd")),
                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, _Master.OrgId),
                clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, _Master.StoreLocationId),

                })).ToList();
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown unchanged, so the caller still sees
                // the original exception and its stack.
                Log.Error(ex, ex.Message);
                throw;
            }
            return masterList;
        }
        
        
        public async Task<DietConnectResponseOut> CreateorUpdatDietConnect(DietConnectProgramBE dietconnectResponseIn)
        {
            // Every path below overwrites StatuCode and StatusMessage before returning, so these
            // defaults never reach the caller.
            DietConnectResponseOut healthSurveyResponseOut = new DietConnectResponseOut();
            DataSet dsResults = new DataSet();
            string _strParameterMaster = string.Empty, _strParameterDetail = string.Empty;
            

            try
            {


                //ParameterMasters & Details
                _strParameterMaster = "<ParameterMasters>";

                // Only one ParameterMaster element is written, and its attributes use single
                // quotes. SecurityElement.Escape turns quote, ampersand and angle-bracket
                // characters into XML entities, so text fields cannot break an attribute. Escape
                // returns null for null input, and concatenating null gives an empty attribute
                // value.
                _strParameterMaster += "<ParameterMaster Id='" + dietconnectResponseIn.Id.ToString() + "'";
                _strParameterMaster += " Number='" + SecurityElement.Escape(dietconnectResponseIn.DietConnectNo) + "'";
                _strParameterMaster += " Name='" + SecurityElement.Escape(dietconnectResponseIn.ProgramName) + "'";
                // Dates go in as yyyy-MM-dd, so any time of day on the program dates is not sent.
                // Duration is written with the number's default ToString format.
                _strParameterMaster += " FromDate='" + dietconnectResponseIn.ProgramFromDate.ToString("yyyy-MM-dd")  + "'";
                _strParameterMaster += " ToDate='" + dietconnectResponseIn.ProgramToDate.ToString("yyyy-MM-dd")  + "'";
                _strParameterMaster += " Duration='" + dietconnectResponseIn.ProgramDuration.ToString()  + "'";
                _strParameterMaster += " Hostname='" + SecurityElement.Escape(dietconnectResponseIn.Hostname) + "'";
                _strParameterMaster += " Faculty='" + SecurityElement.Escape(dietconnectResponseIn.Faculty) + "'";
                _strParameterMaster += " Description='" + SecurityElement.Escape(dietconnectResponseIn.ProgramDescription) + "'";
                _strParameterMaster += " />";

                _strParameterMaster += "</ParameterMasters>";

                _strParameterDetail = "<ParameterDetails>";

                // Each employee becomes one self-closing ParameterDetail element. An empty list
                // gives <ParameterDetails></ParameterDetails>. A null list throws here, and the
                // catch returns status -101.
                foreach (EmployeeListDetail _details in dietconnectResponseIn.EmployeeList)
                {

                    _strParameterDetail += "<ParameterDetail Id='" + _details.Id.ToString() + "'";
                    _strParameterDetail += " DietConnectId='" + _details.DietConnectId.ToString() + "'";
                    _strParameterDetail += " EmployeeId='" + _details.EmployeeId.ToString() + "'";
                    // The consultation count is sent under the attribute name CCount, not
                    // ConsultationCount.
                    _strParameterDetail += " CCount='" + _details.ConsultationCount.ToString() + "'";
                    _strParameterDetail += "/>";
                }

                _strParameterDetail += "</ParameterDetails>";

                // Both XML documents go in as NVarChar parameters, and the procedure's single
                // scalar result decides the outcome below.
                string val = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietConnectProgramSaveOrUpdate]", CommandType.StoredProcedure,
                           new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.SmallInt, dietconnectResponseIn.OrgId),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, dietconnectResponseIn.StoreLocationId),
                    clConnObj.GetSqlParam("@rUserId",SqlDbType.BigInt, dietconnectResponseIn.UserId.ToString()),
                    clConnObj.GetSqlParam("@rstrParameterMasterXML",SqlDbType.NVarChar, _strParameterMaster),
                    clConnObj.GetSqlParam("@rstrParameterDetailsXML",SqlDbType.NVarChar, _strParameterDetail)

                           });

                // Convert.ToInt64 turns a null scalar into 0, which falls into the error branch.
                // Text that is not a number throws FormatException and ends in the catch. For
                // example, a scalar of "57" gives 57 and status 1.
                long result = Convert.ToInt64(val);

                if (result > 0)
                {

                    healthSurveyResponseOut.StatuCode = 1;
                    healthSurveyResponseOut.StatusMessage = "Success";
                }
                else
                {
                    // -103 means the procedure ran but returned zero or a negative value.
                    healthSurveyResponseOut.StatuCode = -103;
                    healthSurveyResponseOut.StatusMessage = "Error in saving data";
                }



            }
            catch (Exception ex)
            {

                Log.Error(ex, ex.Message);
                // -101 covers any exception, whether it comes from building the XML, from the
                // database call or from the conversion.
                healthSurveyResponseOut.StatuCode = -101;
                healthSurveyResponseOut.StatusMessage = "Something went wrong, Please contact to administrator";
            }
            return healthSurveyResponseOut;
        }
        public async Task<List<DietConnectProgramBE>> GetDietConnectListById(DietConnectProgramBE DetailIn)
        {
            List<DietConnectProgramBE> _MastersList = new List<DietConnectProgramBE>(); ;
            List<EmployeeListDetail> _employeeList;
            DataSet ds = new DataSet();
            
            
            try
            {
                ds = await clConnObj.getDataSetAsync("[sSupport].[pDietConnectProgramListGet]", CommandType.StoredProcedure,
                new SqlParameter[]{
                    clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int,DetailIn.OrgId ),
                    clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,DetailIn.Id.ToString()),
                    clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int,DetailIn.StoreLocationId ),
                    
                    });

                if (ds != null && ds.Tables.Count > 0)
                {

                    // Each row of the first table becomes one program. Convert.ToDateTime and
                    // Convert.ToDecimal throw on DBNull, which sends control to the catch, whereas
                    // Convert.ToString turns DBNull into an empty string.
                    for (int i = 0; i < ds.Tables[0].Rows.Count; i++)
                    {
                        DietConnectProgramBE _master = new DietConnectProgramBE();
                        _master.Id = Convert.ToInt64(ds.Tables[0].Rows[i]["Id"]);
                        _master.DietConnectNo = Convert.ToString(ds.Tables[0].Rows[i]["DietConnectNo"]);
                        _master.ProgramName = Convert.ToString(ds.Tables[0].Rows[i]["ProgramName"]);
                        _master.ProgramFromDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ProgramFromDate"]);
                        _master.ProgramDuration = Convert.ToDecimal(ds.Tables[0].Rows[i]["ProgramDuration"]);
                        _master.ProgramToDate = Convert.ToDateTime(ds.Tables[0].Rows[i]["ProgramToDate"]);
                        _master.Faculty = Convert.ToString(ds.Tables[0].Rows[i]["Faculty"]);
                        _master.ProgramDescription = Convert.ToString(ds.Tables[0].Rows[i]["ProgramDescription"]);
                        _master.Hostname = Convert.ToString(ds.Tables[0].Rows[i]["Hostname"]);

                        // A fresh list is made per program, so a result with only one table still
                        // leaves EmployeeList empty rather than null.
                        _employeeList = new List<EmployeeListDetail>();
                        
                        // The second table is read in full for each program in this loop, so every
                        // program built here receives all of its rows, each as a new
                        // EmployeeListDetail.
                        if (ds != null && ds.Tables.Count > 1)
                        {
                            // DefaultView.ToTable() copies the table through its default view
                            // before its rows are read.
                            DataTable dataTable = ds.Tables[1].DefaultView.ToTable();
                            for (int j = 0; j < dataTable.Rows.Count; j++)
                            {
                                EmployeeListDetail _detail = new EmployeeListDetail();
                                _detail.Id = Convert.ToInt32(dataTable.Rows[j]["Id"]);
                                _detail.EmployeeId = Convert.ToInt64(dataTable.Rows[j]["EmployeeId"]);
                                _detail.DietConnectId = Convert.ToInt64(dataTable.Rows[j]["DietConnectId"]);
                                _detail.ConsultationCount = Convert.ToInt32(dataTable.Rows[j]["ConsultationCount"]);
                                _detail.ConsultationDate = Convert.ToDateTime(dataTable.Rows[j]["ConsultationDate"]);
                                _detail.EmployeeCode = Convert.ToString(dataTable.Rows[j]["EmployeeCode"]);
                                _detail.EmployeeName = Convert.ToString(dataTable.Rows[j]["EmployeeName"]);
                               
                                _employeeList.Add(_detail);
                            }

                        }

                        _master.EmployeeList = _employeeList;
                        _MastersList.Add(_master);
                    }

                }


            }
            catch (Exception ex)
            {
                // Errors are logged but not rethrown, so the caller gets whatever programs were
                // added before the failure, possibly an empty list.
                Log.Error(ex, ex.Message);
            }
            return _MastersList;
        }

        /// <summary>
        /// Returns the procedure's scalar as the status code together with a matching message.
        /// statusCode stays 0 when the call or the conversion throws.
        /// </summary>
        public async Task<Tuple<int, string>> DeleteDietConnectProgram(long Id, int OrgId, int StorelocationId)
        {
            string resultMsg = string.Empty;
            int statusCode = 0;
            try
            {
                var results = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietConnectProgramDelete]", CommandType.StoredProcedure,
                    new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.BigInt,Id.ToString() ),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, StorelocationId)
                       });
                // For example, 1 gives (1, "Success") and -101 gives (-101, "No record found!!!").
                // Zero or any other negative value gives the deleting error message.
                statusCode = Convert.ToInt32(results);

                if (statusCode > 0)
                {
                    resultMsg = "Success";
                }
                else if (statusCode == -101)
                {
                    resultMsg = "No record found!!!";
                }
                else
                {
                    resultMsg = "Error in Deleting";
                }
            }
            catch (Exception ex)
            {
                resultMsg = "Request failure, please contact to system administrator.";
                Log.Error(ex, ex.Message);
            }
            return new Tuple<int, string>(statusCode, resultMsg);
        }

        /// <summary>
        /// Returns the raw scalar from the employee delete procedure with no message. A result of 0
        /// can mean either a zero scalar or a logged exception.
        /// </summary>
        public async Task<int> DeleteEmployeeConsultation(long Id, int OrgId, int StorelocationId)
        {
            int statusCode = 0;
            try
            {
                var results = await clConnObj.ExecuteSQLScalarAsync("[sSupport].[pDietPlanEmployeeDelete]", CommandType.StoredProcedure,
                    new[] {
                        clConnObj.GetSqlParam("@rId",SqlDbType.Int,Id.ToString() ),
                        clConnObj.GetSqlParam("@rOrgId",SqlDbType.Int, OrgId.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId",SqlDbType.Int, StorelocationId.ToString())
                       });
                statusCode = Convert.ToInt32(results);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return statusCode;
        }
    }
}
