/*
 * Backs a stock-issue screen for first aid cabinets, ambulances and other stock locations. It
 * loads dropdown lists, item and batch lookups, search results and issue details, and it saves
 * issues. Most methods branch on FirstAidId (1, 2 or 3) to choose the location source type and the
 * SQL, and they scope queries by the OrgId, StoreLocationId, LocationId or UserId read from
 * SessionHelper.SecuritySession. Saving calls pOtherStockIssueAdd with an XML detail string. For
 * type 3 locations flagged IsIntegrateOPD, saving then creates an examination, links it to the
 * issue, and records gender, a disease and a prescription through the examination, disease and
 * prescription data classes. Many methods log failures with Serilog and return null instead of
 * throwing.
 */
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using System.Data;
using System.Text;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds only the injected options. Every helper property builds a new object on each read, so
    /// no connection or client is shared between calls.
    /// </summary>
    public class OtherStockIssueDB
    {
        /// <summary>
        /// Passed unchanged to each clConn and to every examination-related client created by the
        /// properties below.
        /// </summary>
        readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Forwarded only to the ExaminationDB, ExaminDiseaseDB and PrescriptionExaminationDB
        /// clients. The SQL in this class never reads it directly.
        /// </summary>
        readonly IOptions<AppSettings> appSetting;
        public OtherStockIssueDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options)
        {
            strConnectionString = _strConnectionString;
            appSetting = options;
        }

        /// <summary>
        /// Each read creates a new clConn. A single statement that calls ExecuteSQLAsync and
        /// several GetSqlParam therefore builds several instances.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }
        /// <summary>
        /// Creates a new client per read. SaveButton_Click, SaveOPDDetails and UpdatePrescription
        /// each get their own instance.
        /// </summary>
        public ExaminationDB ExaminationServiceClient
        {
            get { return new ExaminationDB(strConnectionString, appSetting); }
        }
        /// <summary>
        /// Used only on the OPD path of SaveButton_Click to attach the chosen disease to the new
        /// examination.
        /// </summary>
        public ExaminDiseaseDB ExaminDiseaseServiceClient
        {
            get { return new ExaminDiseaseDB(strConnectionString, appSetting); }
        }

        /// <summary>
        /// Used only on the OPD path of SaveButton_Click to store the prescription built from the
        /// issued lines.
        /// </summary>
        public PrescriptionExaminationDB prescriptionExaminationDB
        {
            get { return new PrescriptionExaminationDB(strConnectionString, appSetting); }
        }
        /// <summary>
        /// Returns the non-obsolete disease systems of the session user's organisation. Its Id
        /// values feed DiseaseSystemDropDownList_SelectedIndexChange through DiseaseSystemId.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DiseaseSystemDropdown()
        {
            try
            {
                string strSql = " Select  Id,Title from sExamination.tDiseaseSystemMaster " +
                    " where IsObsolete = @rIsObsolete " +
                    " AND OrgId=@rOrgId";
                // Values are passed as strings, so false.ToString() sends "False" for the Bit
                // parameter, and the OrgId is converted the same way.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A null return means a failure was logged; callers must check for null before
                // using the list.
                return null;
            }
        }
        /// <summary>
        /// Returns every non-obsolete dosage frequency. The SQL applies no organisation filter.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> FrequencyDropdown()
        {
            try
            {
                string strSql = " select Id,Title from sIp.tDrugDosageFrequencyMaster where IsObsolete = @rIsObsolete";
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                    new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()) })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns every non-obsolete drug schedule, in the same shape as FrequencyDropdown.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> ScheduleDropdown()
        {
            try
            {
                string strSql = " select Id,Title from sIp.tDrugScheduleMaster where IsObsolete = @rIsObsolete";
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                    new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,SessionHelper.SecuritySession.UserProfile.OrgId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Fills the location dropdown for the chosen location kind. FirstAidId 1 means first aid
        /// cabinets, 2 means ambulances and 3 means other stock locations. Each query joins
        /// tUserAccess, so only locations the session user may access at their store location are
        /// listed.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DetailFirstAidDropDownList_SelectedIndexChanged(OtherStockentity  otherStock)
        {
            try
            {
                string strSql = "";
                if (otherStock.FirstAidId == 1)
                {
                    // The first half lists active cabinets the user has access to. The UNION adds
                    // every obsolete cabinet at the store location without an access check. UNION
                    // also removes rows that both halves return.
                    strSql = "SELECT FA.Id,FA.Title,FA.IsObsolete from sCommon.tFirstAidMaster FA" +
                        " INNER JOIN sSecurity.tUserAccess UA" +
                        " ON UA.SourceId=FA.Id" +
                        " WHERE IsObsolete = @rIsObsolete " +
                        " AND StoreLocationId = @rStoreLocationId  " +
                        " AND UA.SourcetypeID=" + (int)SourceType.FirstAidCabinetMaster + " AND UA.UserId=@rUserId"
                        +" union "
                        + " SELECT FA.Id,FA.Title,FA.IsObsolete FROM sCommon.tFirstAidMaster FA "
                        + " WHERE  StoreLocationId = @rStoreLocationId "
                        + " AND FA.IsObsolete = 1";
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                         new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())})).ToList();
                }
                if (otherStock.FirstAidId == 2)
                {
                    // Ambulances have no Title column, so AmbulanceCode is aliased to Title to fit
                    // the Id/Title list shape.
                    strSql = "SELECT Id,AmbulanceCode as Title from sSupport.tAmbulanceMaster AM" +
                        " INNER JOIN sSecurity.tUserAccess UA" +
                        " ON UA.SourceId=AM.ID " +
                        " WHERE IsObsolete = @rIsObsolete " +
                        " AND StoreLocationId = @rStoreLocationId  " +
                        " AND UA.SourceTypeId=" + (int)SourceType.AmbulanceMaster + " AND UA.UserId=@rUserId";
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                         new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())})).ToList();

                }
                if (otherStock.FirstAidId  == 3)
                {
                    // The access row is matched on a literal SourceTypeId rather than an enum
                    // value. Keep it in step with the type used when access rows for these
                    // locations are written.
                    strSql = "SELECT Id, Title FROM sProcurement.tOtherStockLocationMaster OL "
                        +" INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = OL.Id "
                        +" WHERE OL.IsObsolete = @rIsObsolete AND "
                        +" OL.StoreLocationId = @rStoreLocationId AND UA.SourceTypeId=122 AND UA.UserId=@rUserId" ;
                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text, 
                        new SqlParameter[]{
                            clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())})).ToList();
                }
                // Any FirstAidId other than 1, 2 or 3 also returns null, so a null here does not
                // always mean an error occurred.
                return null;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists the non-obsolete diseases in the organisation that belong to the disease system
        /// held in otherStock.DiseaseSystemId.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DiseaseSystemDropDownList_SelectedIndexChange(OtherStockentity otherStock)
        {
            try
            {
                string strSql = "Select  Id,Title from " +
                    " sExamination.tDiseaseMaster" +
                    " where IsObsolete = @rIsObsolete AND OrgId = @rOrgId " +
                    " And DiseaseSystemId = @rDiseaseSystemId";
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text,
                    new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                         clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                       clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.BigInt,otherStock.DiseaseSystemId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }


        /// <summary>
        /// Looks up stock for one item at one location. The first query returns the batch
        /// quantities, which are stored in a column named Number. Only when that query finds rows
        /// does a second query fetch each batch's OtherStockBatch Id and batch number. The returned
        /// DataSet holds the quantities first and the batch list as Table1.
        /// </summary>
        public async Task<DataSet> ItemNameAutoCompleteControl_TextChanged(OtherStockentity stockissuereturn)
        {
            try
            {
                string Batch_Query = "";
                DataSet DS_Batch = new DataSet();
                string strSql;


                // For FirstAidId 1, ISNULL turns a missing quantity into 0. The other branches
                // return the raw value.
                if (stockissuereturn.FirstAidId == 1)
                {
                    // The filter AvailableQuantity > 0 already excludes empty and null quantities,
                    // so every row returned has stock.
                    strSql = "Select  isnull(OTSB.AvailableQuantity,0) as 'Number'  from sProcurement.tStockBatch SB " +
                        "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID " +
                        "  where SB.StockItemId =@rStockItemId " +
                        " AND SB.OrgId=@rOrgId " +
                        " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                        " ANd OtherLocationsourcetypeid=" + (int)SourceType.FirstAidCabinetMaster + " and OTSB.AvailableQuantity > 0";
                    DS_Batch = await clConnObj.getDataSetAsync(strSql, CommandType.Text
                        , new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt,stockissuereturn.StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt,stockissuereturn.DetailFirstAid.ToString())});



                    // The batch query is prepared only when stock exists. Otherwise Batch_Query
                    // stays empty.
                    if (DS_Batch.Tables[0].Rows.Count > 0)
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number from sProcurement.tStockBatch SB " +
                                    " INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                                    " where SB.StockItemId = @rStockItemId " +
                                    " AND SB.OrgId=@rOrgId " +
                                    "AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                                    " ANd OtherLocationsourcetypeid=" + (int)SourceType.FirstAidCabinetMaster + " and OTSB.AvailableQuantity > 0";

                    }
                }
                else if (stockissuereturn.FirstAidId == 2)
                {
                    
                    strSql = "Select OTSB.AvailableQuantity as 'Number' from sProcurement.tStockBatch SB " +
                                " INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                                " where SB.StockItemId = @rStockItemId " +
                                " AND SB.OrgId=@rOrgId " +
                                " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId" +
                                " ANd OtherLocationsourcetypeid=" + (int)SourceType.AmbulanceMaster + " and OTSB.AvailableQuantity > 0";
                    DS_Batch = await clConnObj.getDataSetAsync(strSql, CommandType.Text
                        , new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt,stockissuereturn.StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt,stockissuereturn.DetailFirstAid.ToString())});


                    if (DS_Batch.Tables[0].Rows.Count > 0)
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number as 'Number' from sProcurement.tStockBatch SB " +
                                    "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                                    " where SB.StockItemId = @rStockItemId  " +
                                    " AND SB.OrgId=@rOrgId " +
                                    "AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId" +
                                    " ANd OtherLocationsourcetypeid=" + (int)SourceType.AmbulanceMaster + " and OTSB.AvailableQuantity > 0";
                    }
                }
                else
                {
                    
                    strSql = "Select OTSB.AvailableQuantity as 'Number' from sProcurement.tStockBatch SB " +
                            "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID " +
                            "  where SB.StockItemId =@rStockItemId " +
                            " AND SB.OrgId=@rOrgId " +
                            " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                            " ANd OtherLocationsourcetypeid=" + (int)SourceType.OtherStockLocation + " and OTSB.AvailableQuantity > 0";
                    DS_Batch = await clConnObj.getDataSetAsync(strSql, CommandType.Text
                        , new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt,stockissuereturn.StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt,stockissuereturn.DetailFirstAid.ToString())});



                    if (DS_Batch.Tables[0].Rows.Count > 0)
                    {

                        Batch_Query = "Select OTSB.Id,SB.Number as 'Number' from sProcurement.tStockBatch SB " +
                                   "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID " +
                                   " where SB.StockItemId = @rStockItemId " +
                                   " AND SB.OrgId=@rOrgId " +
                                   " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId" +
                                   " ANd OtherLocationsourcetypeid=" + (int)SourceType.OtherStockLocation + " and OTSB.AvailableQuantity > 0";

                    }
                }


                // Begins empty, with no tables, and is filled only when a batch query was
                // prepared.
                DataSet ds = new DataSet();
                // When no batch has stock, ds keeps no tables. Indexing Tables[0] then throws, so
                // the catch logs and the method returns null instead of a DataSet.
                if (Batch_Query != "")
                {
                    ds = await clConnObj.getDataSetAsync(Batch_Query, CommandType.Text
                        , new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt,stockissuereturn.StockItemId.ToString()),
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt,stockissuereturn.DetailFirstAid.ToString())});

                }

                
                // A DataTable can belong to only one DataSet, so the table is copied before being
                // added to DS_Batch. Table names within a DataSet must be unique, so the copy is
                // renamed Table1.
                DataTable dtTable2 = ds.Tables[0].Copy();
                dtTable2.TableName = "Table1";

                DS_Batch.Tables.Add(dtTable2);
                return DS_Batch;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists the distinct stock items that have stock at the chosen location (DetailFirstAid)
        /// and the session store location. Each item comes with its default frequency and schedule
        /// ids, which the screen can preselect.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DetailDropDownList_SelectedIndexChanged(OtherStockentity stockissuereturn)
        {
            try
            {
                string strSql = "";
                if (stockissuereturn.FirstAidId == 1)
                {
                    strSql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId from sProcurement.tOtherStockBatch oshb " +
                                    " INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                                    " inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId" +
                                    " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.FirstAidCabinetMaster + " and oshb.OtherLocationSourceId=@rOtherLocationSourceId and Oshb.AvailableQuantity > 0 AND SB.StoreLocationId=@rStoreLocationId and sm.IsObsolete = @rIsObsolete";
                }
                else if (stockissuereturn.FirstAidId == 2)
                {
                    strSql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId from sProcurement.tOtherStockBatch oshb " +
                                    " INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                                    " inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId" +
                                    " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.AmbulanceMaster + " and oshb.OtherLocationSourceId=@rOtherLocationSourceId and Oshb.AvailableQuantity > 0 AND SB.StoreLocationId=@rStoreLocationId and sm.IsObsolete = @rIsObsolete";
                }
                else
                {
                    strSql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId from sProcurement.tOtherStockBatch oshb " +
                                    " INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                                    " inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId" +
                                    " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.OtherStockLocation + " and oshb.OtherLocationSourceId=@rOtherLocationSourceId and Oshb.AvailableQuantity > 0 AND SB.StoreLocationId=@rStoreLocationId and sm.IsObsolete = @rIsObsolete";
                }

                // All three branches share the same parameter set, so only the location source
                // type differs between them.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(strSql, CommandType.Text, new SqlParameter[]{
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString())})).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Saves one stock issue made of the lines in stockissuereturn.otherStocks. The header
        /// values come from the entity and the session, and the lines are sent as XML to
        /// pOtherStockIssueAdd. For type 3 locations with IsIntegrateOPD set, it also creates an
        /// OPD examination with its disease and prescription.
        /// </summary>
        public async Task<CommonDataOut> SaveButton_Click(OtherStockentity stockissuereturn)
        {
            CommonDataOut result = new CommonDataOut();
            // Despite its name, this holds the examination id returned by CreateExamination, and
            // later steps use it as that examination's id.
            long SatusCode = 0;
            List<OtherStockentity> ListOfOtherStockIssue = stockissuereturn.otherStocks;
            try
            {
                // Stays 0 when FirstAidId is not 1, 2 or 3, so the procedure then receives 0 as
                // the source location type.
                int SourceTypeId = 0;
                if (stockissuereturn.FirstAidId == 1)
                {
                    SourceTypeId = (int)SourceType.FirstAidCabinetMaster;
                }
                if (stockissuereturn.FirstAidId == 2)
                {
                    SourceTypeId = (int)SourceType.AmbulanceMaster;
                }
                if (stockissuereturn.FirstAidId == 3)
                {
                    SourceTypeId = (int)SourceType.OtherStockLocation;
                }
                string strdetail = string.Empty;
                StringBuilder xmlParam = new StringBuilder();
                xmlParam.Append("<Table>\r\n");
                string sDetailNode;
                // A null otherStocks makes this loop throw. The catch only logs, so the caller
                // gets the default result. Each line becomes one element, for example
                // <OtherStockIssueDetail OtherStockBatchId = '12' Quantity = '2' DurgDosageQty =
                // '1' DrugDosageFrequencyId = '3' DrugDosageScheduleId = '4' />.
                foreach (OtherStockentity OSI in ListOfOtherStockIssue)
                {
                    sDetailNode = "OtherStockIssueDetail";
                    xmlParam.Append("<" + sDetailNode + " ");
                    xmlParam.Append("OtherStockBatchId = '" + OSI.OtherStockBatchId.ToString() + "' ");

                    // The issued quantity comes from QtyLabel. SavePrescriptionDetail uses the
                    // same value for Dosage and Total.
                    xmlParam.Append("Quantity = '" + OSI.QtyLabel.ToString() + "' ");
                    xmlParam.Append("DurgDosageQty = '" + OSI.DurgDosageQty.ToString() + "' ");
                    xmlParam.Append("DrugDosageFrequencyId = '" + OSI.DrugDosageFrequencyId.ToString() + "' ");
                    xmlParam.Append("DrugDosageScheduleId = '" + OSI.DrugDosageScheduleId.ToString() + "' ");
                    xmlParam.Append("/>\r\n");
                }
                xmlParam.Append("</Table>");
                strdetail = xmlParam.ToString();
                // With no lines nothing is written. The result keeps the values CommonDataOut
                // starts with, and StatusMessage is never set to success.
                if (ListOfOtherStockIssue.Count > 0)
                {
                    List<SqlParameter> parameterList = new List<SqlParameter>();

                    parameterList.Add(clConnObj.GetSqlParam("@rIssuedByName", SqlDbType.NVarChar, stockissuereturn.IssuedByTextBox));
                    parameterList.Add(clConnObj.GetSqlParam("@rFromOtherLocationSourceTypeId", SqlDbType.SmallInt, SourceTypeId.ToString()));
                    parameterList.Add(clConnObj.GetSqlParam("@rFromOtherLocationSourceId", SqlDbType.Int, stockissuereturn.DetailFirstAid.ToString()));
                    // SourceTypeCheckBoxList 0 issues to an employee by EmployeeId. A value of 1
                    // issues to another person by name and hidden id. Any other value sends no
                    // issue-to parameters at all.
                    if (stockissuereturn.SourceTypeCheckBoxList == 0)
                    {
                        parameterList.Add(clConnObj.GetSqlParam("@rIssueToSourceTypeId", SqlDbType.Int, 95));
                        parameterList.Add(clConnObj.GetSqlParam("@rIssueToSourceId", SqlDbType.BigInt, stockissuereturn.EmployeeId.ToString()));
                    }
                    if (stockissuereturn.SourceTypeCheckBoxList == 1)
                    {
                        parameterList.Add(clConnObj.GetSqlParam("@rIssueToSourceTypeId", SqlDbType.Int, 1009));
                        parameterList.Add(clConnObj.GetSqlParam("@rIssueToName", SqlDbType.NVarChar, stockissuereturn.EmployeeName??""));
                        parameterList.Add(clConnObj.GetSqlParam("@rIssueToSourceId", SqlDbType.BigInt, stockissuereturn.OtherBenifiteHiddenId.ToString()));
                    }
                    parameterList.Add(clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockissuereturn.Remark));
                    // Only the date part is sent, so any time of day in IssueDate is dropped.
                    parameterList.Add(clConnObj.GetSqlParam("@rIssueDate", SqlDbType.DateTime,stockissuereturn.IssueDate.ToString("yyyy-MM-dd")));
                    parameterList.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()));
                    parameterList.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()));
                    parameterList.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString()));
                    // The XML is passed as plain NVarChar text. The stored procedure is expected
                    // to parse the OtherStockIssueDetail attributes.
                    parameterList.Add(clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, strdetail));
                    parameterList.Add(clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, stockissuereturn.DiseaseId.ToString()));
                    parameterList.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, stockissuereturn.drpCause.ToString()));
                    parameterList.Add(clConnObj.GetSqlParam("@rrefDoctorId", SqlDbType.BigInt, stockissuereturn.refDoctorId.ToString()));

                    // The first cell of the first row is the procedure's status or key. The code
                    // reads it before checking for -101, so an empty or non-numeric result throws
                    // into the catch.
                    DataSet? ds = await clConnObj.getDataSetAsync("sProcurement.pOtherStockIssueAdd", CommandType.StoredProcedure, parameterList.ToArray());
                    // -101 is the procedure's signal that stock is short. The method returns
                    // status 0 with a message, and no OPD records are created.
                    if (long.Parse(ds.Tables[0].Rows[0][0].ToString()) == -101)
                    {
                        result.StatusCode = 0;
                        result.StatusMessage = "Please check Item Stock. Stock is not Avaliable.";
                        return result;
                    }
                    // OPD integration applies only to other stock locations, so FirstAidId 1 and 2
                    // finish here with success.
                    if (stockissuereturn.FirstAidId == 3)
                    {
                        string strSql = "Select IsIntegrateOPD from sProcurement.tOtherStockLocationMaster "
                                       + "  where OrgId=@rOrgId AND Id=@rId";

                        DataSet Ds = await clConnObj.getDataSetAsync(strSql, CommandType.Text
                            , new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),                       
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.OrgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt,stockissuereturn.DetailFirstAid.ToString())});
                        // Defaults to false when the location row is missing. A null
                        // IsIntegrateOPD yields an empty string, which bool.Parse rejects. That
                        // exception is caught after the stock issue has already been saved.
                        bool IsIntegrateOPD = false;
                        if (Ds != null && Ds.Tables[0] != null && Ds.Tables[0].Rows.Count >0) {
                            IsIntegrateOPD =bool.Parse(Ds.Tables[0].Rows[0][0].ToString());
                        }
                        



                        if (IsIntegrateOPD)
                        {
                            // Builds a new examination (Id 0) for the person who received the
                            // stock. It is dated with the issue date and linked to the referring
                            // doctor and cause from the form.
                            LordeFen.Core.Business.ClinicalInformationBE.Examination Data = new LordeFen.Core.Business.ClinicalInformationBE.Examination();
                            Data.Id = 0;
                            Data.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                            Data.SetupId = IdHelper.GetIntIdForOrg(SessionHelper.SecuritySession.UserProfile.OrgId, (int)Setup.OtherStockOPDSetup);
                            Data.MainTypeId = (int)Setup.OtherStockOPDSetup;
                            // A non-positive or missing department becomes 0, so the examination
                            // is stored without a department.
                            if (stockissuereturn.DepartmentId> 0)
                            {
                                Data.DepartmentId = stockissuereturn.DepartmentId;
                            }
                            else
                            {
                                Data.DepartmentId = 0;
                            }
                            // Participant type and id follow the same 0/1 rule as the issue-to
                            // parameters. Other values leave the Examination defaults in place.
                            if(stockissuereturn.SourceTypeCheckBoxList == 0)
                            {
                                Data.ParticipantSourceTypeId = (int)SourceType.Employee;

                            }
                            else if (stockissuereturn.SourceTypeCheckBoxList == 1)
                            {
                                Data.ParticipantSourceTypeId = (int)SourceType.Other;
                            }
                            if(stockissuereturn.SourceTypeCheckBoxList == 0)
                            {
                                Data.ParticipantSourceId = stockissuereturn.EmployeeId;
                            }
                            else if(stockissuereturn.SourceTypeCheckBoxList == 1)
                            {
                                Data.ParticipantSourceId = stockissuereturn.OtherBenifiteHiddenId;
                            }
                            Data.RoundNumber = 0;
                            Data.StatusId = (int)CommonStatus.EntryComplete;
                            Data.ExaminationDate = stockissuereturn.IssueDate;
                            Data.DoctorEmployeeId = stockissuereturn.refDoctorId;
                            Data.CreatedUserId = long.Parse(SessionHelper.SecuritySession.UserProfile.UserId.ToString());
                            Data.CreatedDateTime = System.DateTime.Now;
                            Data.UpdatedUserId = long.Parse(SessionHelper.SecuritySession.UserProfile.UserId.ToString());
                            Data.UpdatedDateTime = System.DateTime.Now;
                            Data.StoreLocationId = SessionHelper.SecuritySession.UserProfile.StoreLocationId;
                            Data.CauseId = Convert.ToInt32(stockissuereturn.drpCause);
                            Data.refDoctorId = Convert.ToInt64(stockissuereturn.refDoctorId);
                            // The returned value is kept as the new examination id, and every
                            // later OPD step keys on it.
                            SatusCode = await ExaminationServiceClient.CreateExamination(Data);

                            // Status 1 is set here before the remaining OPD steps. If a later step
                            // throws, the caller still gets StatusCode 1, but without the success
                            // message.
                            result.StatusCode = 1;
                            // The new issue's id is read from the Id column of the procedure's
                            // first row, the same row that was checked for -101.
                            long OtherStockIssueId = long.Parse(ds.Tables[0].Rows[0]["Id"].ToString());
                            // Links the new examination to this stock issue so that
                            // SelectLinkButton_Click can later load the OPD details through
                            // pOtherStockOPDDetailsGet.
                            await SaveOPDDetails(SatusCode,OtherStockIssueId, (short)SourceType.OtherStockIssue);

                            // Gender and name are stored only for non-employee participants. A
                            // non-positive drpGender is sent as 0.
                            if (Data.ParticipantSourceTypeId == (int)SourceType.Other)
                            {
                                int gender = 0;
                                if(stockissuereturn.drpGender > 0)
                                {
                                    gender = stockissuereturn.drpGender;
                                }
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pUpdateGender]"
                                                         , new SqlParameter[]{clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int,4,gender.ToString()),
                                                        clConnObj.GetSqlParam("@rOtherName", SqlDbType.NVarChar,300,  stockissuereturn.txtOtherName),
                        clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,8,SatusCode.ToString())});
                            }



                            // objset is the header that ties the diseases to the new examination.
                            // Only objset1 goes into the list, so exactly one disease, DiseaseId,
                            // is attached.
                            List<Disease> DiseaseList = new List<Disease>();
                            Disease objset = new Disease();
                            objset.Id = 0;
                            objset.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                            objset.SourceId = SatusCode;
                            objset.SourceTypeId = (int)SourceType.Examination;

                            Disease objset1 = new Disease();
                            objset1.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                            objset1.DetailId = 0;
                            objset1.DiseaseId = stockissuereturn.DiseaseId;
                            objset1.IsObsolete = false;
                            DiseaseList.Add(objset1);

                            await ExaminDiseaseServiceClient.CreateExaminDisease(objset, DiseaseList);


                            // The prescription header has no doctor, is sourced from the new
                            // examination and is marked not dispensed. Its lines come from the
                            // issued stock.
                            long prescriptionid = (long)0;
                            Prescription prescription = new Prescription();
                            prescription.PrescriptionID = (long)0;
                            prescription.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                            prescription.DoctorId = 0;
                            prescription.SourceId = SatusCode;
                            prescription.SourcetypeId = (int)SourceType.Examination;
                            prescription.CreatedUserId = SessionHelper.SecuritySession.UserProfile.UserId;
                            prescription.IsDirect = false;
                            prescription.IsDispensed = false;
                            prescription.Remark = stockissuereturn.Remark;
                            // Runs synchronously and converts every issued line. A non-numeric
                            // DaysLabel throws there, after the examination and disease have
                            // already been saved.
                            var prescriptions = SavePrescriptionDetail(ListOfOtherStockIssue);

                            prescriptionid = await prescriptionExaminationDB.CreatePrescriptionData(prescription, prescriptions);
                            // Runs only once the prescription has been created, using the id
                            // returned for it.
                            await UpdatePrescription(prescriptionid);
                        }
                    }

                    // Reached both on the plain save path and after a completed OPD integration.
                    result.StatusCode = 1;
                    result.StatusMessage = "success";


                }

            }
            catch (Exception ex)
            {
                // Every failure is only logged. The returned result keeps whatever status was set
                // before the exception.
                Serilog.Log.Error(ex, ex.Message);


            }


            return result;
        }

        /// <summary>
        /// Thin pass-through to ExaminationDB. The short argument records which kind of record the
        /// examination came from, which is the stock issue here.
        /// </summary>
        public async Task SaveOPDDetails(long ExaminationId, long OtherStockIssueId,short RecordSorceTypeId)
        {
            await ExaminationServiceClient.SaveOtherStockOPDDetails(ExaminationId, OtherStockIssueId,RecordSorceTypeId);
        }

        /// <summary>
        /// Thin pass-through that applies the examination client's post-creation update to a
        /// prescription.
        /// </summary>
        public async Task UpdatePrescription(long PrescriptionId)
        {
            await ExaminationServiceClient.UpdatePrescription(PrescriptionId);
        }

        /// <summary>
        /// Maps each issued line to a prescription detail row. Dosage and Total both take QtyLabel,
        /// and Duration takes DaysLabel. A null DaysLabel gives a Duration of 0, and non-numeric
        /// text throws FormatException. Lines are marked dispensed because the stock has already
        /// been issued.
        /// </summary>
        public List<Prescription> SavePrescriptionDetail(List<OtherStockentity> StockIssueDetail)
        {
            List<Prescription> prescriptions = new List<Prescription>();
            Prescription objset;
            foreach (OtherStockentity osi in StockIssueDetail)
            {
                if (StockIssueDetail.Count > 0)
                {

                    string duration = osi.DaysLabel;
                    objset = new Prescription();
                    objset.PrescriptionID = 0;
                    objset.PrescriptiondetailId = 0;
                    objset.StockitemId = osi.StockItemId;
                    objset.DrugInstruction = "";
                    objset.DrugFreqId = osi.DrugDosageFrequencyId;
                    objset.DrugQty = osi.DurgDosageQty;
                    objset.DrugScheduleId = osi.DrugDosageScheduleId;
                    Decimal qty = osi.QtyLabel;
                    objset.Dosage = qty;
                    objset.Duration = Convert.ToDecimal(duration);
                    objset.StockItemremark = "";
                    objset.Total = qty;
                    objset.IsAllowDirectIssue = false;
                    objset.IsNotInStore = false;
                    objset.IsObsolete = false;
                    objset.OrgId = SessionHelper.SecuritySession.UserProfile.OrgId;
                    objset.IsDispensed = true;
                    prescriptions.Add(objset);
                }
            }
            return prescriptions;
        }
        /// <summary>
        /// Searches saved issues through pOtherStockIssueGet. Unset filters are sent as empty or 0
        /// values for the procedure to interpret. On failure the empty DataSet created above is
        /// returned rather than null.
        /// </summary>
        public async Task<DataSet> SearchDetailButton_Click(OtherStockentity otherStock)
        {
            DataSet ds = new DataSet();
            try
            {
                // Maps FirstAidId to a location source type in the same way SaveButton_Click does.
                // Any other value sends 0.
                int SourceTypeId = 0;
                if (otherStock.FirstAidId == 1)
                {
                    SourceTypeId = (int)SourceType.FirstAidCabinetMaster;
                }
                if (otherStock.FirstAidId == 2)
                {
                    SourceTypeId = (int)SourceType.AmbulanceMaster;
                }
                if (otherStock.FirstAidId == 3)
                {
                    SourceTypeId = (int)SourceType.OtherStockLocation;
                }

                string StoreProc = "sProcurement.pOtherStockIssueGet";
                // The dates are sent as yyyy-MM-dd text when present. Otherwise an empty string is
                // typed as DateTime. A non-positive location filter becomes 0.
                ds = await clConnObj.getDataSetAsync(StoreProc, CommandType.StoredProcedure
                                                , new SqlParameter[]{otherStock.SearchNumber != "" ? clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, otherStock.SearchNumber) : clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, ""),
                             otherStock.SearchDetailDropDown > 0 ? clConnObj.GetSqlParam("@rFromOtherLocationSourceId", SqlDbType.Int, otherStock.SearchDetailDropDown.ToString()) : clConnObj.GetSqlParam("@rFromOtherLocationSourceId", SqlDbType.Int,0),
                              otherStock.FromDate != null ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Convert.ToDateTime(otherStock.FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rFromDate", SqlDbType.DateTime, ""),
                               otherStock.ToDate != null ? clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, Convert.ToDateTime(otherStock.ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rToDate", SqlDbType.DateTime, ""),
                            clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                            clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.UserId.ToString()),
                            clConnObj.GetSqlParam("@rFromOtherLocationSourceTypeId", SqlDbType.SmallInt, SourceTypeId)});

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);

            }
            return ds;
        }
        /// <summary>
        /// Loads one saved issue for display. DS keeps the issued lines as its first table, and two
        /// tables are added to it: Table1 holds the locations for the chosen kind and Table2 holds
        /// the OPD details linked to the issue.
        /// </summary>
        public async Task<DataSet> SelectLinkButton_Click(OtherStockentity otherStock)
        {
            try
            {
                DataSet ds = new DataSet();
                if (otherStock.FirstAidId == 1)
                {
                    string sqlbox = string.Empty;
                    sqlbox = "SELECT FA.Id,FA.Title from sCommon.tFirstAidMaster FA" +
                       " INNER JOIN sSecurity.tUserAccess UA" +
                       " ON UA.SourceId=FA.Id" +
                       " WHERE IsObsolete = @rIsObsolete " +
                       " AND StoreLocationId = @rStoreLocationId  " +
                       " AND UA.SourcetypeID=" + (int)SourceType.FirstAidCabinetMaster + " AND UA.UserId=@rUserId";
                    ds = await clConnObj.getDataSetAsync(sqlbox, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())});
                }
                if (otherStock.FirstAidId == 2)
                {
                    string sqlbox = string.Empty;
                    // Unlike the dropdown query, AmbulanceCode is not aliased here, so Table1 has
                    // an AmbulanceCode column instead of Title for ambulances.
                    sqlbox = "SELECT Id,AmbulanceCode from sSupport.tAmbulanceMaster AM" +
                        " INNER JOIN sSecurity.tUserAccess UA" +
                        " ON UA.SourceId=AM.ID " +
                        " WHERE IsObsolete = @rIsObsolete " +
                        " AND StoreLocationId = @rStoreLocationId  " +
                        " AND UA.SourceTypeId=" + (int)SourceType.AmbulanceMaster + " AND UA.UserId=@rUserId";
                    ds = await clConnObj.getDataSetAsync(sqlbox, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                        clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.UserId.ToString())});
                }
                if (otherStock.FirstAidId == 3)
                {
                    string sqlbox = string.Empty;
                    // This list is not filtered by user access, unlike the type 3 query in
                    // DetailFirstAidDropDownList_SelectedIndexChanged.
                    sqlbox = "SELECT  Id, Title FROM sProcurement.tOtherStockLocationMaster  " +
                    " WHERE IsObsolete = @rIsObsolete  " +
                    " AND StoreLocationId = @rStoreLocationId";
                    ds = await clConnObj.getDataSetAsync(sqlbox, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                        clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),});
                }



                // Lists the item code, item name, batch number and quantity for each batch drawn
                // by the issue whose Id is otherStock.Id, limited to items of the session
                // location.
                string strSql1 = " select  Sm.Code AS StockItemCode,Sm.Title AS StockItemName,SB.Number,OSIB.Quantity from sProcurement.tOtherStockIssueBatch OSIB " +
                   " INNER JOIN sProcurement.tOtherStockBatch OSB ON OSB.Id= OSIB.OtherStockBatchId " +
                   " INNER JOIN  sProcurement.tStockBatch SB ON SB.Id =OSB.StockBatchId " +
                   "  INNER JOIN sIp.tStockItemMaster SM ON SM.Id= SB.Stockitemid " +
                   " where OtherStockIssueId =@rOtherStockIssueId AND SM.LocationId = @rLocationId";
                DataSet DS = await clConnObj.getDataSetAsync(strSql1, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rOtherStockIssueId", SqlDbType.BigInt,otherStock.Id.ToString()),
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.LocationId.ToString())});


                DataSet ds1 = await clConnObj.getDataSetAsync("[sExamination].[pOtherStockOPDDetailsGet]", CommandType.StoredProcedure,
              new SqlParameter[] { 
                  clConnObj.GetSqlParam("@rOtherStockIssueId", SqlDbType.BigInt,otherStock.Id.ToString())
              });



                // When FirstAidId is not 1, 2 or 3, ds has no tables and this indexing throws, so
                // the method returns null. Both tables are copied because a DataTable cannot
                // belong to two DataSets.
                DataTable dt = ds.Tables[0].Copy();
                DataTable dt1 = ds1.Tables[0].Copy();
                dt.TableName = "Table1";
                dt1.TableName = "Table2";
                DS.Tables.Add(dt);
                DS.Tables.Add(dt1);
                return DS;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Fetches the item's Id, Title and IsBatchWiseTracking flag within the session location,
        /// so the screen can tell whether a batch must be chosen.
        /// </summary>
        public async Task<DataSet> AddToListButton_Click(OtherStockentity otherStock)
        {
            try
            {
                string strSql = "Select ID,IsBatchWiseTracking,Title from sIp.tStockItemMaster where Id=@rId" +
                    "  AND LocationId=@rLocationId";
                return await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{
                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                    clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar,otherStock.StockItemId.ToString()),                        
                    clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt,SessionHelper.SecuritySession.UserProfile.LocationId.ToString())});
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Returns the available quantity of one batch, matched by batch number and item, at one
        /// location of the session store and organisation. Unlike the other methods it has no
        /// try/catch, so database errors reach the caller.
        /// </summary>
        public async Task<DataSet> BatchDropDownListChanged(OtherStockentity otherStock)
        {
            DataSet DS_Batch = new DataSet();
            // When the item or batch id is not positive, the method skips the query and returns an
            // empty DataSet with no tables.
            if (otherStock.StockItemId > 0 && otherStock.OtherStockBatchId > 0)
            {

                int SourceTypeId = 0;
                if (otherStock.FirstAidId == 1)
                {
                    SourceTypeId = (int)SourceType.FirstAidCabinetMaster;

                }
                else if (otherStock.FirstAidId == 2)
                {
                    SourceTypeId = (int)SourceType.AmbulanceMaster;
                }
                else if (otherStock.FirstAidId == 3)
                {
                    SourceTypeId = (int)SourceType.OtherStockLocation;
                }
                else if (otherStock.FirstAidId == 5)
                {
                    SourceTypeId = (int)SourceType.ExternalStore;
                }


                string strSql = "  Select  isnull(OTSB.AvailableQuantity,0) as 'avlqty'  from sProcurement.tStockBatch SB " +
                    "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID   " +
                    "  where Number=@rNumber and StockItemId=@rStockItemId " +
                    " and OTSB.OtherLocationSourceTypeId=@rOtherLocationSourceTypeId" +
                    " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                    " and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId";
                // The location comes from DetailId here, whereas the other lookups use
                // DetailFirstAid, and the location id is sent as VarChar.
                DS_Batch = await clConnObj.getDataSetAsync(strSql, CommandType.Text, new SqlParameter[]{clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar,otherStock.number),
                     clConnObj.GetSqlParam("@rOtherLocationSourceTypeId", SqlDbType.SmallInt, SourceTypeId.ToString()),
                     clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.VarChar, otherStock.DetailId.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, otherStock.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SessionHelper.SecuritySession.UserProfile.OrgId.ToString())});

            }
            return DS_Batch;
        }

    }

}
