/*
 * Handles the data side of issuing stock out of first-aid stores, ambulances and other stock
 * locations, and can also open an OPD examination for the person who received it. Throughout the
 * class, FirstAidId 1, 2 or 3 picks the location kind (FirstAidStore, AmbulanceStore or
 * OtherStore) that queries filter on and that the save records. The lookup methods fill dropdowns
 * and batch lists from master and batch tables, scoped to the session user's organization, store
 * location and tUserAccess grants. SaveButton_Click sends the issued lines as XML to a stored
 * procedure, then may chain examination, disease and prescription records through the Examination
 * DB classes. Every method reads SecuritySession.UserProfile, so a user session must already
 * exist; the lookups log failures through Serilog and most return null.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.MaterialManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Common.History;
using LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA;
using LordeFen.SessionHelper;
using Serilog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace LordeFen.Infrastructure.Business.MaterialManagement.ProcurementDA
{
    /// <summary>
    /// Holds only the two injected option objects; every helper object below is built from them on
    /// demand rather than kept.
    /// </summary>
    public class OtherStockIssueDB
    {
        /// <summary>
        /// Passed unchanged to each clConn and Examination DB helper created below; nothing else
        /// reads it.
        /// </summary>
        private readonly IOptions<ConnectionStrings>? strConnectionString;
        /// <summary>
        /// Used only when constructing the Examination, disease and prescription helpers.
        /// </summary>
        private readonly IOptions<AppSettings> appSetting;

        public OtherStockIssueDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> options)
        {
            this.strConnectionString = _strConnectionString;
            appSetting = options;
        }

        /// <summary>
        /// Each read constructs a new clConn, so a method that touches clConnObj several times
        /// works with several separate instances, and nothing held by one carries over to the next.
        /// </summary>
        public clConn clConnObj { get => new clConn(strConnectionString); }
        /// <summary>
        /// Built fresh on every access like clConnObj; SaveButton_Click, SaveOPDDetails and
        /// UpdatePrescription each get their own instance.
        /// </summary>
        public ExaminationDB ExaminationServiceClient { get => new ExaminationDB(strConnectionString, appSetting); }
        /// <summary>
        /// Used only by SaveButton_Click to attach the diagnosis to a newly created examination.
        /// </summary>
        public ExaminDiseaseDB ExaminDiseaseServiceClient { get => new ExaminDiseaseDB(strConnectionString, appSetting); }
        /// <summary>
        /// Used only by SaveButton_Click to store the prescription header and its detail lines.
        /// </summary>
        public PrescriptionExaminationDB prescriptionExaminationDB { get => new PrescriptionExaminationDB(strConnectionString, appSetting); }
        /// <summary>
        /// Lists active disease systems for the user's organization as Id/Title pairs; a null
        /// result means the query failed, while an empty list means nothing matched.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DiseaseSystemDropdown()
        {
            try
            {
                // IsObsolete and OrgId are bound as parameters, with false sent as its string form
                // against a Bit type.
                string sbsql = " Select  Id,Title from sExamination.tDiseaseSystemMaster  where IsObsolete = @rIsObsolete  AND OrgId=@rOrgId";

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists active dosage frequencies; unlike the disease lists, the SQL text carries no
        /// organization filter, so every organization sees the same rows.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> FrequencyDropdown()
        {
            try
            {
                string sbsql = " select Id,Title from sIp.tDrugDosageFrequencyMaster where IsObsolete = @rIsObsolete";

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists active dosage schedules with the same shape and filtering as FrequencyDropdown.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> ScheduleDropdown()
        {
            try
            {
                string sbsql = " select Id,Title from sIp.tDrugScheduleMaster where IsObsolete = @rIsObsolete";

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, SecuritySession.UserProfile.OrgId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Fills the location dropdown for the chosen location kind at the user's store location,
        /// returning Id/Title pairs or null for any FirstAidId other than 1, 2 or 3.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DetailFirstAidDropDownList_SelectedIndexChanged(OtherStockentity otherStock)
        {
            try
            {
                string sbsql = "";

                // Branches 1 and 2 return from inside their blocks, so the if/else further down is
                // only reached for other values, where 3 runs a query and everything else gives
                // null.
                if (otherStock.FirstAidId == 1)
                {
                    // The first SELECT returns active first-aid stores the user has been granted
                    // through tUserAccess; the UNION adds every obsolete store at the same store
                    // location with no access check, and UNION drops rows that appear in both
                    // halves.
                    sbsql = "SELECT FA.Id,FA.Title,FA.IsObsolete from sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=FA.Id " +
                        "WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId   AND UA.SourcetypeID=" + (int)SourceType.FirstAidStore + " AND UA.UserId=@rUserId  " +
                        "union  " +
                        "SELECT FA.Id,FA.Title,FA.IsObsolete FROM sCommon.tFirstAidMaster FA  WHERE StoreLocationId = @rStoreLocationId AND FA.IsObsolete = 1";

                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    })).ToList();
                }

                if (otherStock.FirstAidId == 2)
                {
                    // Ambulances have no Title column, so AmbulanceCode is aliased to Title to fit
                    // DDlRoundDropDownList.
                    sbsql = "SELECT Id,AmbulanceCode as Title from sSupport.tAmbulanceMaster AM INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=AM.ID " +
                    " WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId   " +
                    "AND UA.SourceTypeId=" + (int)SourceType.AmbulanceStore + " AND UA.UserId=@rUserId";

                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    })).ToList();
                }

                if (otherStock.FirstAidId == 3)
                {
                    // Other stock locations are filtered by the OtherStore access type, using the
                    // same user and store-location parameters as the two branches above.
                    sbsql = "SELECT Id, Title FROM sProcurement.tOtherStockLocationMaster OL " +
                            " INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId = OL.Id " +
                            " WHERE OL.IsObsolete = @rIsObsolete AND " +
                            " OL.StoreLocationId = @rStoreLocationId AND " +
                            " UA.SourceTypeId=" + (int)SourceType.OtherStore + " AND UA.UserId=@rUserId";


                    return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    })).ToList();
                }
                else
                {
                    // Reached for FirstAidId values other than 1, 2 or 3, for example 0 when
                    // nothing is selected yet.
                    return null;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Lists the active diseases that belong to the disease system the user picked, within the
        /// user's organization.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DiseaseSystemDropDownList_SelectedIndexChange(OtherStockentity otherStock)
        {
            try
            {
                string sbsql = "Select  Id,Title from  sExamination.tDiseaseMaster where IsObsolete = @rIsObsolete AND OrgId = @rOrgId" +
                " And DiseaseSystemId = @rDiseaseSystemId";

                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                 clConnObj.GetSqlParam("@rDiseaseSystemId", SqlDbType.BigInt, otherStock.DiseaseSystemId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Builds the batch list for one stock item at the selected location (DetailFirstAid). The
        /// returned DataSet keeps the first query's per-batch quantity rows and gains a copied
        /// table named Table1 from a second run. Which query that second run uses depends on the
        /// location kind and on the first quantity row.
        /// </summary>
        public async Task<DataSet> ItemNameAutoCompleteControl_TextChanged(OtherStockentity stockissuereturn)
        {
            try
            {

                string _Where = "";
                DataSet DS_Batch;
                string Batch_Query;

                // FirstAidId 1 checks that rows exist before reading row 0; the ambulance and
                // other-store branches read row 0 directly, so an empty result there throws and
                // the method returns null.
                if (stockissuereturn.FirstAidId == 1)
                {

                    // This first query sets Batch_Query to a quantity-only SELECT. The check
                    // below then replaces it with a batch Id and Number query, so "Table1"
                    // holds batches either way.
                    Batch_Query = "Select  isnull(OTSB.AvailableQuantity,0) as 'Number'  from sProcurement.tStockBatch SB" +
                   "   INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                    "   where SB.StockItemId =@rStockItemId AND SB.OrgId=@rOrgId" +
                    "  AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId ANd OtherLocationsourcetypeid=" + (int)SourceType.FirstAidStore + "";

                    // DS_Batch becomes the DataSet this method returns, so its first table, the
                    // per-batch quantities, is handed back to the caller alongside Table1.
                    DS_Batch = await clConnObj.getDataSetAsync(Batch_Query, CommandType.Text, new SqlParameter[]
                     {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockissuereturn.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString())                       
                     });

                    // Only row 0 is checked. With several batches, the first batch's quantity
                    // decides whether all batches or only those with stock above zero are listed.
                    if (DS_Batch.Tables[0].Rows.Count > 0 && decimal.Parse(DS_Batch.Tables[0].Rows[0]["Number"].ToString()) > 0)
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number from sProcurement.tStockBatch SB" +
                            "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                      "  where SB.StockItemId = @rStockItemId " +
                      " AND SB.OrgId=@rOrgId" +
                      " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                      " ANd OtherLocationsourcetypeid=" + (int)SourceType.FirstAidStore + " " + _Where + "";
                    }
                    else
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number from sProcurement.tStockBatch SB" +
                            "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                      "  where SB.StockItemId = @rStockItemId " +
                      " AND SB.OrgId=@rOrgId" +
                      " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                      " ANd OtherLocationsourcetypeid=" + (int)SourceType.FirstAidStore + " " + _Where + " and OTSB.AvailableQuantity > 0";
                    }

                }
                else if (stockissuereturn.FirstAidId == 2)
                {
                    // Unlike the first-aid query, AvailableQuantity is not wrapped in isnull here,
                    // so a NULL quantity reaches decimal.Parse as an empty string and throws.
                    Batch_Query = "Select OTSB.AvailableQuantity as 'Number' from sProcurement.tStockBatch SB" +
                   "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                   "  where SB.StockItemId = @rStockItemId AND SB.OrgId=@rOrgId " +
                   " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId ANd OtherLocationsourcetypeid=" + (int)SourceType.AmbulanceStore + " ";

                    DS_Batch = await clConnObj.getDataSetAsync(Batch_Query,
                  CommandType.Text, new SqlParameter[]
                    {
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockissuereturn.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString())                         
                    });

                    // When the first row's quantity is above zero, Batch_Query switches to an
                    // Id/Number listing of all batches; otherwise it still holds the quantity
                    // query, so Table1 ends up as a second copy of the quantities.
                    if (decimal.Parse(DS_Batch.Tables[0].Rows[0]["Number"].ToString()) > 0)
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number as 'Number' from sProcurement.tStockBatch SB" +
                             "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                        "  where SB.StockItemId = @rStockItemId AND SB.OrgId=@rOrgId " +
                        " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId ANd OtherLocationsourcetypeid=" + (int)SourceType.AmbulanceStore + " " + _Where + "";
                    }
                }
                else
                {
                    // Any FirstAidId other than 1 or 2, including 0, is treated as an other-store
                    // lookup.
                    Batch_Query = "Select OTSB.AvailableQuantity as 'Number' from sProcurement.tStockBatch SB" +
                        "   INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                        "   where SB.StockItemId =@rStockItemId AND SB.OrgId=@rOrgId" +
                    "  AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId ANd OtherLocationsourcetypeid=" + (int)SourceType.OtherStore + "";

                    DS_Batch = await clConnObj.getDataSetAsync(Batch_Query,
                    CommandType.Text, new SqlParameter[]
                     {
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockissuereturn.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString())      
                     });

                    // Example: quantities 6 and 0 list both batches in Table1, since only the
                    // first row is checked.
                    if (decimal.Parse(DS_Batch.Tables[0].Rows[0]["Number"].ToString()) > 0)
                    {
                        Batch_Query = "Select OTSB.Id,SB.Number as 'Number' from sProcurement.tStockBatch SB   " +
                        " INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID   " +
                        " where SB.StockItemId = @rStockItemId" +
                         "   AND SB.OrgId=@rOrgId AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                         " ANd OtherLocationsourcetypeid=" + (int)SourceType.OtherStore + " " + _Where + "";
                    }
                    else
                    {
                        // Example: quantities 0 and 4 give two rows, so Table1 lists only the
                        // batch with 4; a single row of 0 leaves Batch_Query as the quantity
                        // query.
                        if (DS_Batch.Tables[0].Rows.Count > 1)
                        {
                            Batch_Query = "Select OTSB.Id,SB.Number as 'Number' from sProcurement.tStockBatch SB" +
                         "   INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID" +
                         "   where SB.StockItemId = @rStockItemId AND SB.OrgId=@rOrgId" +
                         "   AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId ANd OtherLocationsourcetypeid=" + (int)SourceType.OtherStore + " " + _Where + (" and OTSB.AvailableQuantity > 0") + "";
                        }
                    }

                }

                // Runs whichever query was left in Batch_Query with the same four parameters;
                // Copy() is needed because a DataTable already owned by one DataSet cannot be
                // added to another.
                DataTable dtBatch = (await clConnObj.getDataSetAsync(Batch_Query,
              CommandType.Text, new SqlParameter[]
                {
                     clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, stockissuereturn.StockItemId.ToString()),
                     clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                     clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString())     
                })).Tables[0].Copy();

                // The rename lets the copy sit beside the quantity table in DS_Batch under a
                // distinct, fixed name.
                dtBatch.TableName = "Table1";
                DS_Batch.Tables.Add(dtBatch);



                return DS_Batch;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Lists distinct active stock items that have batches at the selected location and the
        /// user's store location. Each item comes with its default frequency and schedule ids so
        /// the caller can prefill dosage fields. FirstAidId 1 and 2 pick first-aid and ambulance
        /// stores; every other value uses OtherStore.
        /// </summary>
        public async Task<List<DDlRoundDropDownList>> DetailDropDownList_SelectedIndexChanged(OtherStockentity stockissuereturn)
        {
            try
            {
                string sbsql = "";

                if (stockissuereturn.FirstAidId == 1)
                {
                    sbsql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId" +
                    " from sProcurement.tOtherStockBatch oshb  INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                    "inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId " +
                    " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.FirstAidStore + "" +
                    "  and oshb.OtherLocationSourceId=@rOtherLocationSourceId  AND SB.StoreLocationId=@rStoreLocationId " +
                    " and sm.IsObsolete = @rIsObsolete";
                }
                else if (stockissuereturn.FirstAidId == 2)
                {
                    sbsql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId" +
                         " from sProcurement.tOtherStockBatch oshb  INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                          "inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId " +
                          " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.AmbulanceStore + "" +
                         "  and oshb.OtherLocationSourceId=@rOtherLocationSourceId  AND SB.StoreLocationId=@rStoreLocationId " +
                         " and sm.IsObsolete = @rIsObsolete";
                }
                else
                {
                    sbsql = "select Distinct sm.Id,Code,Title, sm.DrugDosageFrequencyId AS FrequencyId, sm.DrugDosageScheduleId AS ScheduleId" +
                        " from sProcurement.tOtherStockBatch oshb  INNER JOIN sProcurement.tStockBatch SB ON SB.Id= Oshb.StockBatchId " +
                        "inner join sIp.tStockItemMaster sm on sm.Id= sb.StockItemId " +
                        " where oshb.OtherLocationSourceTypeId=" + (int)SourceType.OtherStore + "" +
                       "  and oshb.OtherLocationSourceId=@rOtherLocationSourceId  AND SB.StoreLocationId=@rStoreLocationId " +
                       " and sm.IsObsolete = @rIsObsolete";
                }

                // One parameter set serves all three branches, because the query texts differ only
                // in the source type number written into them.
                return (await clConnObj.ExecuteSQLAsync<DDlRoundDropDownList>(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString()),
                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                })).ToList();
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Records an issue through sProcurement.pOtherStockIssueAdd. For an other store flagged
        /// IsIntegrateOPD, it then opens an OPD examination with the diagnosis and a prescription
        /// for the issued items. StatusCode stays 0 when the list is empty or an exception occurs
        /// before the issue is stored.
        /// Failures are only logged, so steps already finished are not rolled back.
        /// </summary>
        public async Task<CommonDataOut> SaveButton_Click(OtherStockentity stockissuereturn)
        {
            // Returned as is on every path; the fields set below tell the caller which path was
            // taken.
            CommonDataOut commonDataOut = new CommonDataOut();
            // Holds the new examination id returned by CreateExamination, then used as the
            // examination reference for OPD details, gender, disease and prescription records.
            long SatusCode = 0;
            // Becomes true only after pOtherStockIssueAdd answers with something other than -101,
            // which lets the catch tell a failed issue from a failure in the later OPD steps.
            bool issueStored = false;
            // A null list makes the foreach below throw; the catch logs it and the caller gets the
            // default status.
            List<OtherStockentity> otherStocks = stockissuereturn.otherStocks;
            try
            {
                // Stays 0 when FirstAidId is not 1, 2 or 3, and that 0 is then sent as the
                // from-location type.
                int SourceTypeId = 0;
                if (stockissuereturn.FirstAidId == 1)
                {
                    SourceTypeId = (int)SourceType.FirstAidStore;
                }
                else if (stockissuereturn.FirstAidId == 2)
                {
                    SourceTypeId = (int)SourceType.AmbulanceStore;
                }
                else if (stockissuereturn.FirstAidId == 3)
                {
                    SourceTypeId = (int)SourceType.OtherStore;
                }

                string xmlString = string.Empty;

                StringBuilder stringBuilder = new StringBuilder();
                // Each issued line becomes one self-closing OtherStockIssueDetail element, e.g.
                // batch 12 with QtyLabel 3 gives OtherStockIssueDetail OtherStockBatchId = '12'
                // Quantity = '3' plus the three dosage attributes.
                stringBuilder.Append("<Table>\r\n");

                foreach (OtherStockentity stockentity in otherStocks)
                {
                    // The element and attribute names, including DurgDosageQty as spelled, are the
                    // names pOtherStockIssueAdd receives through @rDetail.
                    string BillServicetag = "OtherStockIssueDetail";

                    stringBuilder.Append("<" + BillServicetag + " ");
                    stringBuilder.Append("OtherStockBatchId = '" + stockentity.OtherStockBatchId + "' ");
                    stringBuilder.Append("Quantity = '" + stockentity.QtyLabel.ToString() + "' ");
                    stringBuilder.Append("DurgDosageQty = '" + stockentity.DurgDosageQty.ToString() + "' ");
                    stringBuilder.Append("DrugDosageFrequencyId = '" + stockentity.DrugDosageFrequencyId.ToString() + "' ");
                    stringBuilder.Append("DrugDosageScheduleId = '" + stockentity.DrugDosageScheduleId.ToString() + "' ");
                    stringBuilder.Append("/>\r\n");
                }
                stringBuilder.Append("</Table>");
                xmlString = stringBuilder.ToString();

                // With an empty list the XML is built but nothing is sent, so the caller gets back
                // an untouched CommonDataOut.
                if (otherStocks.Count > 0)
                {

                    List<SqlParameter> _sqlPar = new List<SqlParameter>();

                    _sqlPar.Add(clConnObj.GetSqlParam("@rIssuedByName", SqlDbType.NVarChar, stockissuereturn.IssuedByTextBox));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rFromOtherLocationSourceTypeId", SqlDbType.SmallInt, SourceTypeId.ToString()));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rFromOtherLocationSourceId", SqlDbType.Int, stockissuereturn.DetailFirstAid.ToString()));

                    // Value 0 issues to an employee by EmployeeId; value 1 issues to an outside
                    // person by name and OtherBenifiteHiddenId; any other value sends no issue-to
                    // parameters at all.
                    if (stockissuereturn.SourceTypeCheckBoxList == 0)
                    {
                        _sqlPar.Add(clConnObj.GetSqlParam("@rIssueToSourceTypeId", SqlDbType.Int, (int)SourceType.Employee));
                        _sqlPar.Add(clConnObj.GetSqlParam("@rIssueToSourceId", SqlDbType.BigInt, stockissuereturn.EmployeeId.ToString()));
                    }

                    if (stockissuereturn.SourceTypeCheckBoxList == 1)
                    {
                        _sqlPar.Add(clConnObj.GetSqlParam("@rIssueToSourceTypeId", SqlDbType.Int, (int)SourceType.Other));
                        // A missing name is sent as an empty string rather than null.
                        _sqlPar.Add(clConnObj.GetSqlParam("@rIssueToName", SqlDbType.NVarChar, (stockissuereturn.EmployeeName == null ? "" : stockissuereturn.EmployeeName)));
                        _sqlPar.Add(clConnObj.GetSqlParam("@rIssueToSourceId", SqlDbType.BigInt, stockissuereturn.OtherBenifiteHiddenId.ToString()));
                    }

                    _sqlPar.Add(clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, stockissuereturn.Remark));
                    // Only the date part is sent, so any time of day on IssueDate is dropped.
                    _sqlPar.Add(clConnObj.GetSqlParam("@rIssueDate", SqlDbType.DateTime, stockissuereturn.IssueDate.ToString("yyyy-MM-dd")));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()));

                    _sqlPar.Add(clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rOrgId", SqlDbType.SmallInt, SecuritySession.UserProfile.OrgId.ToString()));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rDetail", SqlDbType.NVarChar, xmlString));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rDiseaseId", SqlDbType.Int, stockissuereturn.DiseaseId.ToString()));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rCauseId", SqlDbType.Int, stockissuereturn.drpCause.ToString()));
                    _sqlPar.Add(clConnObj.GetSqlParam("@rrefDoctorId", SqlDbType.BigInt, stockissuereturn.refDoctorId.ToString()));

                    // The first cell of the first row carries the outcome, and on success the same
                    // row also has an Id column read later as the new issue id.
                    var ds = await clConnObj.getDataSetAsync("sProcurement.pOtherStockIssueAdd", CommandType.StoredProcedure, _sqlPar.ToArray());

                    // -101 is the procedure's out-of-stock answer; returning here leaves
                    // issueStored false and StatusCode 0.
                    if (long.Parse(ds.Tables[0].Rows[0][0].ToString()) == -101)
                    {
                        commonDataOut.StatusCode = 0;
                        commonDataOut.StatusMessage = "Please check Item Stock. Stock is not Avaliable.";
                        return commonDataOut;
                    }
                    issueStored = true;
                    // Only other stock locations (FirstAidId 3) can be linked to OPD; first-aid
                    // and ambulance issues end after the stock issue is stored.
                    if (stockissuereturn.FirstAidId == 3)
                    {
                        string _Query = "Select IsIntegrateOPD from sProcurement.tOtherStockLocationMaster" +
                      "   where OrgId=@rOrgId AND Id=@rId";
                        DataSet dsOtherBenifiteData = await clConnObj.getDataSetAsync(_Query, CommandType.Text, new SqlParameter[]
                          {
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString()),
                                clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, stockissuereturn.DetailFirstAid.ToString())
                          });

                        bool Intigration = false;
                        // A missing row leaves integration off, and a NULL IsIntegrateOPD would
                        // make bool.Parse throw into the catch after the issue is already stored.
                        if (dsOtherBenifiteData != null && dsOtherBenifiteData.Tables[0] != null && dsOtherBenifiteData.Tables[0].Rows.Count > 0)
                        {
                            Intigration = bool.Parse(dsOtherBenifiteData.Tables[0].Rows[0][0].ToString());
                        }

                        if (Intigration)
                        {

                            // Builds a new OPD examination in Created status for the issue's
                            // recipient, dated on the issue date and tied to the referring doctor
                            // and cause.
                            Examination Data = new Examination();
                            Data.Id = 0;
                            Data.OrgId = SecuritySession.UserProfile.OrgId;
                            Data.SetupId = IdHelper.GetIntIdForOrg(SecuritySession.UserProfile.OrgId, 8);

                            Data.MainTypeId = (short)MainTypes.OPD;

                            // Zero or negative department ids are stored as 0.
                            if (stockissuereturn.DepartmentId > 0)
                                Data.DepartmentId = stockissuereturn.DepartmentId;
                            else
                                Data.DepartmentId = 0;

                            // For SourceTypeCheckBoxList values other than 0 or 1, the participant
                            // type and id keep their defaults.
                            if (stockissuereturn.SourceTypeCheckBoxList == 0)
                            {
                                Data.ParticipantSourceTypeId = (short)SourceType.Employee;
                            }
                            else if (stockissuereturn.SourceTypeCheckBoxList == 1)
                            {
                                Data.ParticipantSourceTypeId = (short)SourceType.Other;
                            }

                            if (stockissuereturn.SourceTypeCheckBoxList == 0)
                            {
                                Data.ParticipantSourceId = (long)stockissuereturn.EmployeeId;
                            }
                            else if (stockissuereturn.SourceTypeCheckBoxList == 1)
                            {
                                Data.ParticipantSourceId = (long)stockissuereturn.OtherBenifiteHiddenId;
                            }

                            Data.RoundNumber = 0;
                            Data.StatusId = (int)OPDStatus.Created;
                            Data.ExaminationDate = stockissuereturn.IssueDate;
                            Data.DoctorEmployeeId = stockissuereturn.refDoctorId;
                            Data.CreatedUserId = long.Parse(SecuritySession.UserProfile.UserId.ToString());
                            Data.CreatedDateTime = DateTime.Now;
                            Data.UpdatedUserId = long.Parse(SecuritySession.UserProfile.UserId.ToString());
                            Data.UpdatedDateTime = DateTime.Now;
                            Data.StoreLocationId = SecuritySession.UserProfile.StoreLocationId;
                            Data.CauseId = stockissuereturn.drpCause;
                            Data.refDoctorId = stockissuereturn.refDoctorId;

                            // The returned id is reused below for the OPD link, the gender update,
                            // the disease header and the prescription source.
                            SatusCode = await ExaminationServiceClient.CreateExamination(Data);

                            commonDataOut.StatusCode = 1;


                            // This Id comes from the pOtherStockIssueAdd result row and links the
                            // new examination back to the stock issue.
                            long id = long.Parse(ds.Tables[0].Rows[0]["Id"].ToString());

                            await SaveOPDDetails(SatusCode, id, (short)SourceType.Store);

                            // Only outside participants get a gender and name written onto the
                            // examination; a gender of zero or less is sent as 0.
                            if (Data.ParticipantSourceTypeId == (short)SourceType.Other)
                            {
                                int Genderid = 0;
                                if (stockissuereturn.drpGender > 0)
                                {
                                    Genderid = stockissuereturn.drpGender;
                                }

                                // This call is not awaited, so it finishes before the disease
                                // records are created.
                                clConnObj.ExecuteNonQuerySQL("[sExamination].[pUpdateGender]", new SqlParameter[]{
                              clConnObj.GetSqlParam("@rGenderId", SqlDbType.Int,4, Genderid.ToString()),
                              clConnObj.GetSqlParam("@rOtherName",SqlDbType.NVarChar,300,stockissuereturn.txtOtherName),
                              clConnObj.GetSqlParam("@rExaminationId", SqlDbType.BigInt,8, SatusCode.ToString())});
                            }

                            // onsetDiseaseData is the header tying the diagnosis to the
                            // examination, and the one-item list carries the single disease picked
                            // on the issue form.
                            List<Disease> onsetDiseasesData = new List<Disease>();
                            Disease onsetDiseaseData = new Disease();
                            onsetDiseaseData.Id = 0;
                            onsetDiseaseData.OrgId = SecuritySession.UserProfile.OrgId;
                            onsetDiseaseData.SourceId = SatusCode;
                            onsetDiseaseData.SourceTypeId = (int)SourceType.Examination;

                            Disease onsetDisease = new Disease();
                            onsetDisease.OrgId = SecuritySession.UserProfile.OrgId;
                            onsetDisease.DetailId = 0;

                            onsetDisease.DiseaseId = stockissuereturn.DiseaseId;

                            onsetDisease.IsObsolete = false;

                            onsetDiseasesData.Add(onsetDisease);
                            await ExaminDiseaseServiceClient.CreateExaminDisease(onsetDiseaseData, onsetDiseasesData);

                            long prescriptionID = 0;

                            // The header is saved with DoctorId 0 and IsDispensed false, while
                            // every detail line from SavePrescriptionDetail has IsDispensed true.
                            Prescription prescription = new Prescription();
                            prescription.PrescriptionID = 0;
                            prescription.OrgId = SecuritySession.UserProfile.OrgId;
                            prescription.DoctorId = 0;
                            prescription.SourceId = SatusCode;
                            prescription.SourcetypeId = (short)SourceType.Examination;
                            prescription.CreatedUserId = SecuritySession.UserProfile.UserId;
                            prescription.IsDirect = false;
                            prescription.IsDispensed = false;
                            prescription.Remark = stockissuereturn.Remark;
                            List<Prescription> prescriptions = SavePrescriptionDetail(otherStocks);

                            // The new prescription id is then handed to UpdatePrescription, so the
                            // two calls must stay in this order.
                            prescriptionID = await prescriptionExaminationDB.CreatePrescriptionData(prescription, prescriptions);
                            await UpdatePrescription(prescriptionID);
                        }
                    }
                    // Reached for every stored issue, with or without OPD integration.
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "success";
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                // A failure before the issue was stored leaves StatusCode 0 and no message; a
                // failure after it reports success with a warning.
                if (issueStored)
                {
                    commonDataOut.StatusCode = 1;
                    commonDataOut.StatusMessage = "Stock issue saved, but the OPD record could not be completed.";
                }
            }
            return commonDataOut;
        }
        /// <summary>
        /// Links an examination to the stock issue through ExaminationDB; there is no catch here,
        /// so errors rise to SaveButton_Click's handler.
        /// </summary>
        public async Task SaveOPDDetails(long ExaminationId, long OtherStockIssueId, short RecordSorceTypeId)
        {
            await ExaminationServiceClient.SaveOtherStockOPDDetails(ExaminationId, OtherStockIssueId, RecordSorceTypeId);
        }
        /// <summary>
        /// Delegates to ExaminationDB without a catch; SaveButton_Click calls it right after
        /// creating the prescription.
        /// </summary>
        public async Task UpdatePrescription(long PrescriptionId)
        {
            await ExaminationServiceClient.UpdatePrescription(PrescriptionId);
        }
        /// <summary>
        /// Maps each issued line to one prescription detail, copying the dosage fields and using
        /// QtyLabel for both Dosage and Total. Example: QtyLabel 10 and DaysLabel 5 give Dosage 10,
        /// Total 10 and Duration 5. An empty input list gives an empty result.
        /// </summary>
        public List<Prescription> SavePrescriptionDetail(List<OtherStockentity> StockIssueDetail)
        {
            Prescription prescription;
            List<Prescription> prescriptions = new List<Prescription>();
            foreach (OtherStockentity Data in StockIssueDetail)
            {
                if (StockIssueDetail.Count > 0)
                {
                    var days = Data.DaysLabel;

                    prescription = new Prescription();
                    prescription.PrescriptionID = 0;
                    prescription.PrescriptiondetailId = 0;
                    prescription.StockitemId = Data.StockItemId;
                    prescription.DrugInstruction = "";
                    prescription.DrugFreqId = Data.DrugDosageFrequencyId;
                    prescription.DrugQty = Data.DurgDosageQty;
                    prescription.DrugScheduleId = Data.DrugDosageScheduleId;

                    var qty = Data.QtyLabel;
                    prescription.Dosage = qty;
                    // DaysLabel goes through Convert.ToDecimal, so it must be convertible to a
                    // number or the whole save falls into the catch.
                    prescription.Duration = Convert.ToDecimal(days);
                    prescription.StockItemremark = "";
                    prescription.Total = qty;
                    prescription.IsAllowDirectIssue = false;
                    prescription.IsNotInStore = false;
                    prescription.IsObsolete = false;
                    prescription.OrgId = SecuritySession.UserProfile.OrgId;
                    prescription.IsDispensed = true;
                    prescriptions.Add(prescription);
                }
            }
            return prescriptions;
        }

        /// <summary>
        /// Searches past issues through pOtherStockIssueGet for the user's store location. Unlike
        /// most lookups here, a failure returns an empty DataSet rather than null.
        /// </summary>
        public async Task<DataSet?> SearchDetailButton_Click(OtherStockentity otherStock)
        {
            DataSet ds = new DataSet();
            try
            {
                int SourceTypeId = 0;
                if (otherStock.FirstAidId == 1)
                {
                    SourceTypeId = (int)SourceType.FirstAidStore;
                }
                else if (otherStock.FirstAidId == 2)
                {
                    SourceTypeId = (int)SourceType.AmbulanceStore;
                }
                else if (otherStock.FirstAidId == 3)
                {
                    SourceTypeId = (int)SourceType.OtherStore;
                }

                // Blank filters are sent as neutral values: an empty number, location 0, and empty
                // strings for missing dates, while set dates go as yyyy-MM-dd text.
                ds = await clConnObj.getDataSetAsync("sProcurement.pOtherStockIssueGet", CommandType.StoredProcedure, new SqlParameter[]
                {
                    (otherStock.SearchNumber != "" ? clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, otherStock.SearchNumber) : clConnObj.GetSqlParam("@rNumber", SqlDbType.NVarChar, "")),
                    (otherStock.SearchDetailDropDown > 0 ? clConnObj.GetSqlParam("@rFromOtherLocationSourceId",SqlDbType.Int, otherStock.SearchDetailDropDown.ToString()) : clConnObj.GetSqlParam("@rFromOtherLocationSourceId",SqlDbType.Int, 0)),
                    (otherStock.FromDate != null ? clConnObj.GetSqlParam("@rFromDate", SqlDbType.NVarChar, Convert.ToDateTime(otherStock.FromDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rFromDate",SqlDbType.DateTime, "")),
                    (otherStock.ToDate != null ? clConnObj.GetSqlParam("@rToDate", SqlDbType.NVarChar, Convert.ToDateTime(otherStock.ToDate).ToString("yyyy-MM-dd")) : clConnObj.GetSqlParam("@rToDate",SqlDbType.DateTime, "")),
                    clConnObj.GetSqlParam("@rStorelocationid", SqlDbType.Int, SecuritySession.UserProfile.StoreLocationId.ToString()),
                    clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString()),
                    clConnObj.GetSqlParam("@rFromOtherLocationSourceTypeId", SqlDbType.SmallInt, SourceTypeId)
                    });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Gathers what is needed to show one stored issue (otherStock.Id): its issued batches, the
        /// location list for the chosen kind, and its OPD details. These come back together in one
        /// DataSet.
        /// </summary>
        public async Task<DataSet?> SelectLinkButton_Click(OtherStockentity otherStock)
        {
            try
            {
                DataSet ds = new DataSet();


                // For FirstAidId values other than 1 to 3, ds stays empty, so ds.Tables[0] below
                // throws and the method returns null.
                if (otherStock.FirstAidId == 1)
                {
                    string sbsql = string.Empty;
                    sbsql = "SELECT FA.Id,FA.Title from sCommon.tFirstAidMaster FA INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=FA.Id " +
                        "WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId   AND UA.SourcetypeID=" + (int)SourceType.FirstAidStore + " AND UA.UserId=@rUserId";

                    ds = await clConnObj.getDataSetAsync(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    });
                }
                else if (otherStock.FirstAidId == 2)
                {
                    string sbsql = string.Empty;
                    sbsql = "SELECT Id,AmbulanceCode from sSupport.tAmbulanceMaster AM INNER JOIN sSecurity.tUserAccess UA ON UA.SourceId=AM.ID " +
                        " WHERE IsObsolete = @rIsObsolete  AND StoreLocationId = @rStoreLocationId   " +
                        "AND UA.SourceTypeId=" + (int)SourceType.AmbulanceStore + " AND UA.UserId=@rUserId";

                    ds = await clConnObj.getDataSetAsync(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                     clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, SecuritySession.UserProfile.UserId.ToString())
                    });
                }
                else if (otherStock.FirstAidId == 3)
                {
                    string sbsql = string.Empty;
                    // Other stock locations are listed here for the whole store location, with no
                    // tUserAccess check.
                    sbsql = "SELECT  Id, Title FROM sProcurement.tOtherStockLocationMaster " +
                            "  WHERE IsObsolete = @rIsObsolete " +
                            "  AND StoreLocationId = @rStoreLocationId";

                    ds = await clConnObj.getDataSetAsync(sbsql, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString())
                    });
                }


                // Lists item code, name, batch number and issued quantity for each batch of the
                // issue, keeping only items that belong to the user's location.
                string sbsqlss = " select  Sm.Code AS StockItemCode,Sm.Title AS StockItemName,SB.Number,OSIB.Quantity from sProcurement.tOtherStockIssueBatch OSIB " +
                "INNER JOIN sProcurement.tOtherStockBatch OSB ON OSB.Id= OSIB.OtherStockBatchId" +
                "  INNER JOIN  sProcurement.tStockBatch SB ON SB.Id =OSB.StockBatchId " +
                "  INNER JOIN sIp.tStockItemMaster SM ON SM.Id= SB.Stockitemid" +
                "  where OtherStockIssueId =@rOtherStockIssueId AND SM.LocationId = @rLocationId";

                DataSet DS = await clConnObj.getDataSetAsync(sbsqlss, CommandType.Text, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                     clConnObj.GetSqlParam("@rOtherStockIssueId", SqlDbType.BigInt, otherStock.Id.ToString()),
                     clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                    });

                DataSet DSOPDDetails = await clConnObj.getDataSetAsync("[sExamination].[pOtherStockOPDDetailsGet]", CommandType.StoredProcedure, new SqlParameter[]
                    {clConnObj.GetSqlParam("@rOtherStockIssueId", SqlDbType.BigInt, otherStock.Id.ToString())});

                // Both tables are copied because each already belongs to its own DataSet and a
                // DataTable cannot be added to a second one.
                DataTable dr = ds.Tables[0].Copy();
                DataTable dr2 = DSOPDDetails.Tables[0].Copy();

                // The batch lines stay as the first table, followed by the location list as Table1
                // and the OPD details as Table2.
                dr.TableName = "Table1";
                dr2.TableName = "Table2";
                DS.Tables.Add(dr);
                DS.Tables.Add(dr2);

                return DS;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }



        /// <summary>
        /// Fetches the item master row, including IsBatchWiseTracking, for the chosen item within
        /// the user's location, or null on failure.
        /// </summary>
        public async Task<DataSet?> AddToListButton_Click(OtherStockentity otherStock)
        {
            try
            {
                string sbsql = "Select ID,IsBatchWiseTracking,Title from sIp.tStockItemMaster where Id=@rId" +
                "  AND LocationId=@rLocationId";


                return await clConnObj.getDataSetAsync(sbsql, CommandType.Text, new SqlParameter[]
                {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                 clConnObj.GetSqlParam("@rId", SqlDbType.NVarChar, otherStock.StockItemId.ToString()),
                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.LocationId.ToString())
                });
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the available quantity of one batch at the selected location. The batch is
        /// matched by its number (otherStock.number), its item, and the user's store location and
        /// organization. OtherStockBatchId only gates the lookup.
        /// </summary>
        public async Task<DataSet?> BatchDropDownListChanged(OtherStockentity otherStock)
        {

            DataSet dtBatch = new DataSet();
            // When either id is zero or less, the empty DataSet with no tables is returned, so
            // callers must check for tables before reading rows.
            if (otherStock.StockItemId > 0 && otherStock.OtherStockBatchId > 0)
            {
                string Batch_Query = "  Select  isnull(OTSB.AvailableQuantity,0) as 'avlqty'  from sProcurement.tStockBatch SB " +
                       "  INNER JOIN sProcurement.tOtherStockBatch OTSB ON SB.Id=OTSB.StockBatchID " +
                        "   where Number=@rNumber and StockItemId=@rStockItemId " +
                       " AND OTSB.OtherLocationSourceId=@rOtherLocationSourceId " +
                        " and StoreLocationId=@rStoreLocationId and OrgId=@rOrgId";


                // There is no try/catch here, so a query failure reaches the caller instead of
                // being logged.
                dtBatch = await clConnObj.getDataSetAsync(Batch_Query, CommandType.Text, new SqlParameter[]
                         {clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, false.ToString()),
                          clConnObj.GetSqlParam("@rNumber", SqlDbType.VarChar, otherStock.number),
                          clConnObj.GetSqlParam("@rOtherLocationSourceId", SqlDbType.VarChar, otherStock.DetailId.ToString()),
                          clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt, otherStock.StockItemId.ToString()),
                          clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.BigInt, SecuritySession.UserProfile.StoreLocationId.ToString()),
                          clConnObj.GetSqlParam("@rOrgId", SqlDbType.BigInt, SecuritySession.UserProfile.OrgId.ToString())
                         });
            }
            return dtBatch;
        }

    }
}
