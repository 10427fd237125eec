/*
 * Supplies the Id/Title lists behind a cascading set of drop-downs: the initial search panel
 * lists, then lists reloaded as examination type, setup, department group, test and test parameter
 * selections change. Queries run as inline SQL or stored procedures through a fresh clConn per
 * call. Most filter by the session user's OrgId, and every one returns its rows as a DataSet. Each
 * method catches and logs exceptions and returns the DataSet it held, an empty one when nothing
 * loaded, so callers should check table counts before indexing. ExaminationTypeDropDownChanged
 * merges a department list with the setup list from LoadSetupDropDownList, which delegates to
 * CommonMasterDDL.GetSetupMaster.
 */
using LordeFen.Core;
using Microsoft.Extensions.Options;
using LordeFen.Core.Common;
using System.Data;
using Microsoft.Data.SqlClient;
using Serilog;


namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class LipidProfileUpdateDB
    {

        private readonly IOptions<ConnectionStrings> strConnectionString;
        public LipidProfileUpdateDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            this.strConnectionString = _strConnectionString;
        }
        /// <summary>
        /// A new clConn is created on each access, so no helper instance is shared between methods.
        /// </summary>
        private clConn clConnObj => new clConn(strConnectionString);

        /// <summary>
        /// The SQL batch holds two SELECTs, so a successful call returns two tables in order: tests
        /// with statictestid 1006 first, department groups second.
        /// </summary>
        public async Task<DataSet> LoadSearchPanelDropDownLists()
        {
            DataSet? dS = new DataSet();
            try
            {
                string sQL = " select Id,Title from sOrderEntry.tTestMaster where IsObsolete = @rIsObsolete and OrgId = @rOrgId and statictestid=1006 Order by Title ";
                // The user setting decides whether department groups are limited to those linked
                // to the session's LocationId through tLocationDepartmentGroup. bool.Parse throws
                // if the value is not a boolean string; the catch then logs it and the empty
                // DataSet is returned.
                if (bool.Parse(LordeFen.Infrastructure.Helper.ConfigurationHelper.GetUserConfigurationValue("sHrm.DepartmentGroupLocationWise")))
                {
                    sQL = sQL + " Select Id,Title from sCommon.tDepartmentGroupMaster DGM inner join sHrm.tLocationDepartmentGroup LDG On LDG.DepartmentGroupId=DGM.id and LDG.LocationId=@rLocationId WHERE IsObsolete=0 AND OrgId=@rOrgId order by title";

                }
                else
                {
                    sQL = sQL + " Select Id,Title from sCommon.tDepartmentGroupMaster WHERE IsObsolete=0 AND OrgId=@rOrgId order by title";


                }
                // One parameter list serves both query forms; @rLocationId is supplied even when
                // the non-location branch never references it.
                dS = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                    new SqlParameter[]{
                    clConnObj.GetSqlParam("@rId",System.Data.SqlDbType.Int,4,101.ToString()),
                    clConnObj.GetSqlParam("@rStoerLocationId",System.Data.SqlDbType.Int,4,LordeFen.SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,4,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,1,false.ToString()),
                    clConnObj.GetSqlParam("@rLocationId",System.Data.SqlDbType.Int,4,LordeFen.SessionHelper.SecuritySession.UserProfile.LocationId.ToString()),
                    }
                    );
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }
        /// <summary>
        /// For examination ids 2, 3, 4, 5 and 8 the result holds organisation departments as the
        /// first table plus a table named "LoadSetupDropDownList". Any other positive id returns
        /// the setup DataSet alone, and zero or a negative id returns an empty DataSet. For
        /// example, 3 yields two tables, while 6 yields only the setup data.
        /// </summary>
        public async Task<DataSet> ExaminationTypeDropDownChanged(int dDlExaminationId)
        {
            DataSet? dS = new DataSet();
            try
            {
                if (dDlExaminationId > 0 && (dDlExaminationId == 2 || dDlExaminationId == 3 || dDlExaminationId == 4 || dDlExaminationId == 5 || dDlExaminationId == 8))
                {
                    string sQL = "select Id,Title from sCommon.tOrganizationDepartmentMaster where OrgId = @OrgId and IsObsolete = @rObsoleteDept Order by Title asc";

                    dS = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                          new SqlParameter[]{
                    clConnObj.GetSqlParam("@rObsoleteDept",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@OrgId",System.Data.SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                          });

                    // Only the first table of the setup DataSet is taken; any further tables it
                    // returns are dropped.
                    DataTable tbl = (await LoadSetupDropDownList(dDlExaminationId)).Tables[0];  //load the setupdropdownlist
                    tbl.TableName = "LoadSetupDropDownList";
                    // A DataTable can belong to only one DataSet, and DataTableCollection.Add
                    // throws ArgumentException for a table still owned by another. It must
                    // therefore be detached from the setup DataSet first.
                    tbl.DataSet?.Tables.Remove(tbl);
                    dS.Tables.Add(tbl); //add the setup ddl data into the dataset
                }
                else if (dDlExaminationId > 0)
                {
                    dS = await LoadSetupDropDownList(dDlExaminationId);   
                }
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }

        /// <summary>
        /// Builds a SetupMaster from the session's OrgId and StoreLocationId, with the examination
        /// id as MainTypeId. The returned shape is whatever GetSetupMaster produces; a non-positive
        /// id skips the call and yields an empty DataSet.
        /// </summary>
        private async Task<DataSet> LoadSetupDropDownList(int dDlExaminationId)
        {
            DataSet? dS = new DataSet();
            try
            {
                if (dDlExaminationId > 0)
                {
                    LordeFen.Core.Application.MasterBE.SetupMaster objSetupMaster = new Core.Application.MasterBE.SetupMaster();
                    objSetupMaster.OrgId = LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId;
                    objSetupMaster.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                    objSetupMaster.MainTypeId = Convert.ToInt32(dDlExaminationId);
                    LordeFen.Infrastructure.Web.PageController.CommonMasterDDL objcommonDDLDA = new LordeFen.Infrastructure.Web.PageController.CommonMasterDDL(strConnectionString);
                    dS = await objcommonDDLDA.GetSetupMaster(objSetupMaster);  //Load Setup DropDownList 
                }
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }
        /// <summary>
        /// The branches work out as follows. Examination 2 or 6 with setup 0 loads departments.
        /// Examination 7 with any non-negative setup returns empty. Otherwise setup 0 returns empty
        /// and any other setup id loads departments. Traced: (6,0) gives departments, (7,5) gives
        /// empty, (3,0) gives empty, (3,4) gives departments, and (7,-1) falls through to the last
        /// branch and gives departments.
        /// </summary>
        public async Task<DataSet> SetupDropDownChanged(int dDlExaminationId, int dDlSetupId)
        {
            DataSet ds = new DataSet();
            try
            {
                if ((dDlExaminationId == 2 || dDlExaminationId == 6) && dDlSetupId == 0)
                {
                        string sQL = "select Id,Title from sCommon.tOrganizationDepartmentMaster where OrgId = @OrgId and IsObsolete = @rObsoleteDept Order by Title asc";
                        ds = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                           new SqlParameter[]{
                    clConnObj.GetSqlParam("@rObsoleteDept",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@OrgId",System.Data.SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                           });
                }
                else if (dDlExaminationId == 7 && dDlSetupId >= 0)
                {
                    // Returns the freshly created DataSet, which has no tables.
                    return ds;
                }
                else
                {
                    if (dDlSetupId == 0)
                    {
                        return ds; //don't load department dropdown list
                    }
                    
                        string sQL = "  select Id,Title from sCommon.tOrganizationDepartmentMaster where OrgId = @OrgId and IsObsolete = @rObsoleteDept Order by Title asc";
                        ds = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                           new SqlParameter[]{
                    clConnObj.GetSqlParam("@rObsoleteDept",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@OrgId",System.Data.SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString())
                           });
                    

                }

            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }

            return ds;
        }
        public async Task<DataSet> DepartmentDropDownChanged(int dDlDepartmentGroupId)
        {
            DataSet? dS = new DataSet();
            try
            {
                // The group id is sent as NVarChar text and compared with the integer column,
                // where a NULL DepartmentGroupId counts as 0. Passing -1 makes the second
                // condition true for every row, so all active departments of the organisation that
                // join to a group come back. Passing 5 returns only group 5.
                string sQL = "select ODM.Id,ODM.Title from sCommon.tOrganizationDepartmentMaster ODM inner join sCommon.tDepartmentGroupMaster DGM on DGm.Id=ODM.DepartmentGroupId where ODM.IsObsolete = @rIsObsolete and ODM.OrgId = @rOrgId AND (ISNULL(ODM.DepartmentGroupId,0) = @rDepartmentGroupIds OR ISNULL(@rDepartmentGroupIds,'')='-1') order by ODM.Title";
                dS = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                       new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId",System.Data.SqlDbType.Int,LordeFen.SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                    clConnObj.GetSqlParam("@rDepartmentGroupIds",System.Data.SqlDbType.NVarChar,dDlDepartmentGroupId.ToString()),
                       });
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }
        /// <summary>
        /// Returns the active parameters of the chosen test from vExtTestParameterMaster; a
        /// non-positive test id returns an empty DataSet without querying.
        /// </summary>
        public async Task<DataSet> TestDropDownChanged(int dDlTestId, int DDlTestParameterId)
        {
            DataSet? dS = new DataSet();
            try
            {
                if (dDlTestId > 0)
                {
                    string sQL = "select Id,Title from [sOrderEntry].[vExtTestParameterMaster] where IsObsolete = @rObsoleteDept and TestId = @rTestId";
                    dS = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                        new SqlParameter[]{
                    clConnObj.GetSqlParam("@rObsoleteDept",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rTestId",System.Data.SqlDbType.Int,dDlTestId.ToString()),
                        });
                 
                }
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }
        public async Task<DataSet> TestParameterDropDownChanged(int dDlTestParameterId)
        {
            DataSet? dS = new DataSet();
            try
            {
                if (dDlTestParameterId > 0)
                {
                    string sQL = "select Id,Title from [sOrderEntry].[vExtListValueMaster] where ParameterId = @rTestId";
                    dS = await clConnObj.getDataSetAsync(sQL, CommandType.Text,
                        new SqlParameter[]{                   
                    clConnObj.GetSqlParam("@rObsoleteDept",System.Data.SqlDbType.Bit,false.ToString()),
                    clConnObj.GetSqlParam("@rTestId",System.Data.SqlDbType.Int, dDlTestParameterId),
                        });
                }
            }
            catch (Exception EX) { Log.Error(EX, EX.Message); }
            return dS;
        }
        public async Task<DataSet> GetParameterValueTypeByTestId(int dDlTestParameterId)
        {
            DataSet? dS = new DataSet();
            try
            {
                if (dDlTestParameterId > 0)
                {
                    string sPName = "[sExamination].[pGetParameterValueTypeByTestId]";
                    dS = await clConnObj.getDataSetAsync(sPName, CommandType.StoredProcedure,
                                new SqlParameter[]{                   
                            clConnObj.GetSqlParam("@rParameterId", System.Data.SqlDbType.Int,dDlTestParameterId), });//call the stored procedure
                }
            }
                  
            catch (Exception EX) {
                Log.Error(EX, EX.Message);
            }
            return dS;
        }

    }
}
