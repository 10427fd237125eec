/*
 * Reads and writes prescription data for a clinical examination module by calling SQL Server
 * stored procedures through clConn. Most methods run one procedure: they build a SqlParameter
 * array from a Prescription, DrugStockItem or Examination, mostly as ToString text, and turn the
 * result into a scalar id, a typed row list, a first row or a DataSet. Creating a prescription
 * takes two phases: a header procedure returns an id, then a line procedure runs once per drug
 * line with that id. An exception inside a method's try block is logged through Serilog, and the
 * method then returns its starting value, such as 0, -1, null, an empty list or an empty DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.ClinicalInformationBE;
using LordeFen.Core.Business.ClinicalInformationBE.OccupationalBE;
using Examination = LordeFen.Core.Business.ClinicalInformationBE.Examination;
using LordeFen.Core.Common;
using LordeFen.Infrastructure.Framework.BaseFrameworkDA.Utilities;
using Serilog;

namespace LordeFen.Infrastructure.Business.ClinicalInformation.ExaminationDA
{
    public class PrescriptionExaminationDB
    {
        /// <summary>
        /// Connection-string options kept from construction. They are the only state the class
        /// holds, and every clConn instance is built from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        public PrescriptionExaminationDB(IOptions<ConnectionStrings> _strConnectionString, IOptions<AppSettings> _appSetting)
        {
            this.strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Returns a new clConn on every read and caches nothing. Within one method, the
        /// customMapper call, each GetSqlParam call and the execute call each get their own
        /// instance built from the same connection strings.
        /// </summary>
        private clConn clConnObj
        {
            get
            {
                clConn objclConn = new clConn(strConnectionString);
                return objclConn;
            }
        }


        /// <summary>
        /// Sends a dispense update for one prescription with all of its drug lines packed into one
        /// XML string, and returns the procedure's scalar as an int. The acting user is taken from
        /// CreatedUserId. The result is 0 when the call throws or the scalar cannot be read as a
        /// number, so a 0 cannot be told apart from a failure.
        /// </summary>
        public async Task<int> Dispense(int orgId, Prescription prescriptionData)
        {
            int ReturnCode = 0;
            try
            {
                // When the drug list is null or empty, @rPrescriptionDetails is sent as an empty
                // string instead of XML, so the procedure gets the header fields without lines. A
                // list of, say, two PrescriptionDrugDetails becomes one XML document built by
                // XMLHelper.CreateXMLDocFrmList.
                string result = await clConnObj.ExecuteSQLScalarAsync("[sExamination].[pPrescriptionDispenseModify]", CommandType.StoredProcedure,
                                new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                                   clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.Int, prescriptionData.PrescriptionID.ToString()),
                                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, prescriptionData.CreatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rIsDispensed", SqlDbType.Bit, prescriptionData.IsDispensed.ToString()),
                                                   (prescriptionData.PrescriptionDrugDetailsList != null && prescriptionData.PrescriptionDrugDetailsList.Count > 0 ) ? clConnObj.GetSqlParam("@rPrescriptionDetails", SqlDbType.NVarChar, XMLHelper.CreateXMLDocFrmList<PrescriptionDrugDetails>(prescriptionData.PrescriptionDrugDetailsList)) :  clConnObj.GetSqlParam("@rPrescriptionDetails", SqlDbType.NVarChar, "")
                                                    });
                // Convert.ToInt32 turns a null string into 0. Non-numeric text throws a
                // FormatException, which the catch below logs before 0 is returned.
                ReturnCode = Convert.ToInt32(result);

            }
            catch (Exception ex)
            {
                // Only the exception and its message are logged, not the parameters sent, so the
                // log alone does not show which prescription was involved.
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Marks a prescription as dispensed through a different procedure from Dispense. It sends
        /// no drug lines, only the organisation, prescription, user (from CreatedUserId) and queue
        /// type ids, and returns the scalar as an int, or 0 on a caught failure.
        /// </summary>
        public async Task<int> PrescriptionDispense(int orgId, Prescription prescriptionData)
        {
            int ReturnCode = 0;
            try
            {
                string result = await clConnObj.ExecuteSQLScalarAsync("sExamination.pPrescriptionDispense", CommandType.StoredProcedure,
                                new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                                   clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, prescriptionData.PrescriptionID.ToString()),
                                                   clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, prescriptionData.CreatedUserId.ToString()),
                                                   clConnObj.GetSqlParam("@rQueueTypeId", SqlDbType.Int, prescriptionData.QueueTypeId.ToString())

                                                    });
                ReturnCode = Convert.ToInt32(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ReturnCode;
        }


        /// <summary>
        /// Searches stock items for prescribing, filtered by organisation, name text, subgroup
        /// code, location, subgroup, category, user and store location, and returns the rows as
        /// DrugStockItem objects. The result is never null: it starts as an empty list, and ToList
        /// always yields a list.
        /// </summary>
        public async Task<List<DrugStockItem>> GetStockitemPrescriptions(DrugStockItem stockItemobject)
        {
            List<DrugStockItem> StockItemDataList = new List<DrugStockItem>();
            string _StockItemListGetList = "sIp.pStockItemForPrescriptionGet";
            try
            {
                // Name pairs such as StockItemName/Title, Remark/DrugRemark and
                // ItemSubGroupId/SubgroupId are registered with customMapper for DrugStockItem
                // just before the query that produces DrugStockItem rows.
                var Properties = new Dictionary<string, string>
                        {
                            { "Id", "id" },
                            { "StockItemName", "Title" },
                            { "DrugInstruction", "Drugistruction" },
                            { "DrugInstructionId", "DruginstructionId" },
                            {"Remark","DrugRemark" },
                            {"ItemSubGroupId","SubgroupId" }
                        };
                clConnObj.customMapper<DrugStockItem>(Properties);
                // Null text filters (Alphabet, SubgroupCode, LocationId, StoreLocationId) become
                // empty strings through ??, so GetSqlParam never gets a null for them.
                // MedicineType supplies @rSubGroupId, and numbers go as text, so an OrgId of 3 is
                // sent as "3".
                IEnumerable<DrugStockItem> EmpObjects = await clConnObj.ExecuteSQLAsync<DrugStockItem>(_StockItemListGetList, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockItemobject.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rStockitemName", SqlDbType.NVarChar, stockItemobject.Alphabet??""),
                                                 clConnObj.GetSqlParam("@rSubgroupCode", SqlDbType.NVarChar, stockItemobject.SubgroupCode??""),
                                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, stockItemobject.LocationId??""),
                                                 clConnObj.GetSqlParam("@rSubGroupId", SqlDbType.Int, stockItemobject.MedicineType.ToString()),
                                                 clConnObj.GetSqlParam("@rStockItemCategoryId", SqlDbType.Int, stockItemobject.StockItemCategoryId.ToString()),
                                                 clConnObj.GetSqlParam("@rUserId", SqlDbType.BigInt, stockItemobject.UserId.ToString()),
                                                 clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.NVarChar, stockItemobject.StoreLocationId??"")
                                                 });
                StockItemDataList = EmpObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockItemDataList;
        }

        /// <summary>
        /// Calls the same stock-item procedure as GetStockitemPrescriptions, but takes name,
        /// subgroup code and location as separate arguments, sends only those and the organisation,
        /// and returns the raw DataSet. After a caught failure the empty DataSet created up front
        /// is returned, so callers get zero tables rather than null.
        /// </summary>
        public async Task<DataSet> GetStockitemPrescriptionsDs(DrugStockItem stockItemobject, string Alphabet, string SubgroupCode, int LocationId)
        {
            DataSet ds = new DataSet();
            string _StockItemListGetList = "sIp.pStockItemForPrescriptionGet";
            try
            {
                ds = await clConnObj.getDataSetAsync(_StockItemListGetList, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, stockItemobject.OrgId.ToString()),
                                                clConnObj.GetSqlParam("@rStockitemName", SqlDbType.NVarChar, Alphabet),
                                                 clConnObj.GetSqlParam("@rSubgroupCode", SqlDbType.NVarChar, SubgroupCode),
                                                 clConnObj.GetSqlParam("@rLocationId", SqlDbType.NVarChar, LocationId)

                                                 });
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return ds;
        }

        /// <summary>
        /// Lists item subgroups for an organisation through a prescription-specific procedure,
        /// reusing DrugStockItem as the row type with no name pairs registered first. Returns an
        /// empty list on failure.
        /// </summary>
        public async Task<List<DrugStockItem>> GetSubGroupStokItem(int OrgId)
        {
            List<DrugStockItem> StockItemDataList = new List<DrugStockItem>();
            string _StockItemListGetList = "sIp.pItemSubGroupMasterForPrescriptionGet";
            try
            {
                IEnumerable<DrugStockItem> EmpObjects = await clConnObj.ExecuteSQLAsync<DrugStockItem>(_StockItemListGetList, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, OrgId.ToString()) });
                StockItemDataList = EmpObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StockItemDataList;
        }

        // Get Presciption Favoraite Data (1a.18)
        public async Task<List<Prescription>> GetPrescriptionFavoraite(Prescription Prescriptionobject)
        {
            // Loads the rows of the favourite selected by PrescriptionFavorateId, with NOOfDays
            // sent as @rDays, as Prescription objects. Returns an empty list on failure.
            List<Prescription> PresccriptionFavoratelist = new List<Prescription>();
            string _DoctorPrescriptionFavorite = "sExamination.pPrescriptionFavoriteGet";
            try
            {
                // Other methods in this class register different pair sets for the same
                // Prescription type before their own queries, so each query is preceded by its own
                // registration.
                var Properties = new Dictionary<string, string>
                        {
                            { "StockItem", "StockitemName" },
                            { "NoOfDays", "Duration" },
                            { "Remark", "StockItemremark" },
                            {"ItemSubGroupId","SubgroupId" }
                        };
                // This registers mappings for Prescription, the type the query below
                // materialises.
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(_DoctorPrescriptionFavorite, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Prescriptionobject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rDoctorPrescriptionFavoriteId", SqlDbType.BigInt, Prescriptionobject.PrescriptionFavorateId.ToString()),
                                                    clConnObj.GetSqlParam("@rDays", SqlDbType.Int,Prescriptionobject.NOOfDays.ToString())
                                                    });
                PresccriptionFavoratelist = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PresccriptionFavoratelist;
        }

        // Get Prescription Instruction Data (1a.16)


        public async Task<Prescription> GetIstructionForPrescriptions(Prescription Prescriptionobject)
        {
            // Fetches instruction data for one stock item from its item id, number of days
            // (Duration), title and location. Only the first row is returned, and the result is
            // null when the procedure returns no rows or the call fails, so callers must check for
            // null.
            Prescription PrescriptionInstructionData = null;
            string _DrugInstructionForPrescriptionGet = "sExamination.pInstructionForPrescriptionGet";
            try
            {
                // Seven pairs are registered for Prescription here, among them
                // DrugInstructionId/DruginstructionId, StokItem/StockitemName and
                // Reminder/DrugReminder.
                var Properties = new Dictionary<string, string>
                        {
                            {"DrugInstructionId","DruginstructionId" },
                            {"StockItemId","StockitemId" },
                            { "StokItem", "StockitemName" },
                            { "NoOfDays", "Duration" },
                            { "Remark", "StockItemremark" },
                            {"ItemSubGroupId","SubGroupId"},
                            { "Reminder", "DrugReminder" }
                        };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(_DrugInstructionForPrescriptionGet, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, Prescriptionobject.OrgId.ToString()),
                                                 clConnObj.GetSqlParam("@rStockItemId", SqlDbType.BigInt,Prescriptionobject.StockitemId.ToString()),
                                                  clConnObj.GetSqlParam("@rNoOfdays", SqlDbType.Int,Prescriptionobject.Duration.ToString()),
                                                clConnObj.GetSqlParam("@rTitle", SqlDbType.NVarChar,Prescriptionobject.Title),
                                                clConnObj.GetSqlParam("@rLocationId",SqlDbType.Int, Prescriptionobject.LocationId.ToString())
                                                    });
                // FirstOrDefault drops any extra rows: with three rows returned, only the first
                // becomes the result.
                PrescriptionInstructionData = dataObjects.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionInstructionData;
        }


        // Create Prescription(1a.16)


        public async Task<long> CreatePrescriptionData(Prescription PrescriptiondataObject, List<Prescription> PrescriptionList)
        {
            // Creates a prescription header, then its drug lines, and returns a positive value or
            // -1. Result starts as the header scalar. If it is positive and the list has lines,
            // Result is replaced by CreatePrescriptionDetaile's return, which is the last line's
            // scalar. StatusHistoryDetail records whether the line step gave a positive value, and
            // is set to 1 when there were no lines to write.
            long Result = 0;
            // Stays 0 if an exception is thrown before the branch below sets it, which forces the
            // -1 result.
            long StatusHistoryDetail = 0;
            string _PrescriptionDataAdd = "sExamination.pPrescriptionDataAdd";
            try
            {

                string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDataAdd, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PrescriptiondataObject.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PrescriptiondataObject.PrescriptionID.ToString()),
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, PrescriptiondataObject.SourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rSourcetypeId", SqlDbType.Int, PrescriptiondataObject.SourcetypeId.ToString()),
                                                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, PrescriptiondataObject.DoctorId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, PrescriptiondataObject.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, PrescriptiondataObject.DirectIssueCount.ToString()),
                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, PrescriptiondataObject.Remark),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PrescriptiondataObject.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDirect", SqlDbType.Bit, PrescriptiondataObject.IsDirect.ToString()),
                                                    });
                // A null scalar converts to 0 and skips the lines. Non-numeric text throws and is
                // caught, leaving Result at 0. Either way the method ends with -1.
                Result = Convert.ToInt64(result);

                // PrescriptionList must not be null. A null list throws here after the header
                // procedure has already run, and the catch leaves StatusHistoryDetail at 0, so -1
                // is returned.
                if (Result > 0 && PrescriptionList.Count > 0)
                {
                    // Every line is tied to the header id. Result is then overwritten with the
                    // line step's return value, so whenever lines exist the caller receives a
                    // line-level scalar, not the header id.
                    Result = await CreatePrescriptionDetaile(PrescriptionList, Result);

                    StatusHistoryDetail = Result;
                }
                else
                {
                    // With no lines, or a header result of 0 or less, the line step counts as
                    // passed, so the outcome rests on Result alone.
                    StatusHistoryDetail = 1;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Traced: a header returning 57 with an empty list gives StatusHistoryDetail 1, so 57
            // is returned. A header of 57 whose last of three lines returns 210 gives 210. A
            // header of 0 gives -1, and a line step returning 0 also gives -1.
            if (Result > 0 && StatusHistoryDetail > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }


        // Prescription Detailes Create 


        public async Task<long> CreatePrescriptionDetaile(List<Prescription> PrescriptionList, long PrescriptionId)
        {
            // Writes each line in list order, one procedure call apiece, all tied to
            // PrescriptionId, and returns the scalar from the last call. Each line's own OrgId is
            // sent, not the header's. An exception stops the loop: a failing first line gives 0,
            // but a later failure returns the previous line's scalar with the earlier lines
            // already written. An empty list returns 0.
            long Result = 0;
            string _PrescriptionDetailAdd = "[sExamination].[pPrescriptionDetailAdd]";
            try
            {
                foreach (var item in PrescriptionList)
                {
                    // The remark comes from StockItemremark, the direct-issue flag from
                    // IsAllowDirectIssue, and the frequency and schedule ids from DrugFreqId and
                    // DrugScheduleId.
                    string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDetailAdd, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, PrescriptionId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, item.PrescriptiondetailId.ToString()),
                                                   clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, item.Dosage.ToString()),
                                                   clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, item.Duration.ToString()),
                                                   clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, item.StockItemremark),
                                                    clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, item.Total.ToString()),
                                                    clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Int, item.StockitemId.ToString()),
                                                    clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, item.DrugInstruction),
                                                    clConnObj.GetSqlParam("@rIsNotInStore", SqlDbType.Bit, item.IsNotInStore.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDirectIssue", SqlDbType.Bit, item.IsAllowDirectIssue.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, item.CreatedUserId.ToString()),
                                                     clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int, item.DrugFreqId.ToString()),
                                                     clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int, item.DrugScheduleId.ToString())


                                                    });
                    // Each pass overwrites Result, so lines returning 11, 12 and 13 make the
                    // method return 13.
                    Result = Convert.ToInt64(result);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Reads the duration units for prescriptions with an empty parameter array. Unlike the
        /// other list readers here, it returns null, not an empty list, when no rows come back or
        /// the call fails, so callers must handle null.
        /// </summary>
        public async Task<List<DurationUnit>> GetDurationDetailList()
        {
            List<DurationUnit> ListObject = new List<DurationUnit>();
            string spGetDurationDetailListMaster = "sCommon.pDurationMasterForPrescriptionGet";
            try
            {
                IEnumerable<DurationUnit> dataObjects = await clConnObj.ExecuteSQLAsync<DurationUnit>(spGetDurationDetailListMaster, CommandType.StoredProcedure,
                              new SqlParameter[] {

                              });
                ListObject = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }

            // Count cannot be negative, so this test means zero rows, whether the result was empty
            // or an exception was caught.
            if (ListObject.Count <= 0)
            {
                return null;
            }
            return ListObject;
        }

        public async Task<List<Prescription>> GetPrescriptionHistoryDetails(Prescription PrescriptionData)
        {
            var _PrescriptionHistoryGetDetails = "sExamination.pPrescriptionDetailGet";
            var PrescriptionList = new List<Prescription>();
            try
            {
                // Fourteen pairs are registered for Prescription, e.g. PrescribedQuantity/Total
                // and IsDirectIssue/IsAllowDirectIssue. GetLastPrescription registers the same set
                // with StockItem in place of StokItem, plus PrescriptionId/PrescriptionID.
                var Properties = new Dictionary<string, string>
                        {
                            { "StockItemId", "StockitemId" },
                            { "StokItem", "StockitemName" },
                            { "PrescribedQuantity", "Total" },
                            { "Remark", "StockItemremark" },
                            { "IsDirectIssue", "IsAllowDirectIssue" },
                            { "Reminder", "DrugReminder" },
                            {"ItemSubGroupId","SubGroupId"},
                            { "DurgDosageQty", "DrugQty" },
                            { "DrugDosageScheduleId", "DrugScheduleId" },
                            { "DrugDosageFrequencyId", "DrugFreqId" },
                              { "DurgQuantity", "DrugFreqQty" },
                              { "Title", "DrugQtyText" },
                              { "FreqText", "DrugFrequencyText" },
                              { "SchedText", "DrugScheduleText" }
                        };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(_PrescriptionHistoryGetDetails, CommandType.StoredProcedure,
                               new SqlParameter[] {clConnObj.GetSqlParam("@rRegId", SqlDbType.BigInt,PrescriptionData.SourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,PrescriptionData.OrgId.ToString())});
                PrescriptionList = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }

        public async Task<List<Prescription>> GetLastPrescription(Examination ExaminationData)
        {
            var _PrescriptionLastGetDetails = "sExamination.pLastMedicinGet";
            var PrescriptionList = new List<Prescription>();
            try
            {
                var Properties = new Dictionary<string, string>
                        {
                            { "PrescriptionId", "PrescriptionID" },
                            { "StockItemId", "StockitemId" },
                            { "StockItem", "StockitemName" },
                            { "PrescribedQuantity", "Total" },
                            { "Remark", "StockItemremark" },
                            { "IsDirectIssue", "IsAllowDirectIssue" },
                            { "Reminder", "DrugReminder" },
                            {"ItemSubGroupId","SubGroupId"},
                            { "DurgDosageQty", "DrugQty" },
                            { "DrugDosageScheduleId", "DrugScheduleId" },
                            { "DrugDosageFrequencyId", "DrugFreqId" },
                              { "DurgQuantity", "DrugFreqQty" },
                              { "Title", "DrugQtyText" },
                              { "FreqText", "DrugFrequencyText" },
                              { "SchedText", "DrugScheduleText" }
                        };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(_PrescriptionLastGetDetails, CommandType.StoredProcedure,
                               new SqlParameter[] {clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,ExaminationData.Id.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt,ExaminationData.ParticipantSourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int,ExaminationData.ParticipantSourceTypeId.ToString()),
                                                   clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,ExaminationData.OrgId.ToString()),
                                                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,ExaminationData.LocationId.ToString())});
                PrescriptionList = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }
        /// <summary>
        /// Returns the first header row for an organisation, source and PrescriptionID, or null
        /// when there is none or the call fails. No name pairs are registered before this query.
        /// </summary>
        public async Task<Prescription> GetPrescriptionData(Prescription PrescriptionData)
        {
            string spPrescriptionDataGet ="[sExamination].[pPrescriptionDataGet]";
            Prescription PrescriptionDataObject = null;
            try
            {
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(spPrescriptionDataGet, CommandType.StoredProcedure,
                              new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,PrescriptionData.OrgId.ToString()),
                                                  clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt,PrescriptionData.SourceId.ToString()),
                                                  clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt,(PrescriptionData.PrescriptionID.ToString()))});
                 // FirstOrDefault yields null for zero rows and ignores any second row.
                 PrescriptionDataObject = dataObjects.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionDataObject;
        }
        /// <summary>
        /// Lists issue and return rows for an employee and prescription. It reads PrescriptionId, a
        /// member distinct from the PrescriptionID used by the other methods (C# names are
        /// case-sensitive), so callers must fill that one. Returns an empty list on failure.
        /// </summary>
        public async Task<List<Prescription>> GetPrescriptionIssueReturnData(Prescription PrescriptionData)
        {
            string spPrescriptionDataGet = "[sExamination].[pPrescriptionIssueReturnDataGet]";
            List<Prescription> PrescriptionDataList = new List<Prescription>();
            try
            {
                // EmployeeId is paired with ParticipantSourceId and StokItem with StockitemName
                // for Prescription.
                var Properties = new Dictionary<string, string>
                {
                    { "EmployeeId", "ParticipantSourceId" },
                    { "StokItem", "StockitemName" },
                };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(spPrescriptionDataGet, CommandType.StoredProcedure,
                              new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,PrescriptionData.OrgId.ToString()),
                                                  clConnObj.GetSqlParam("@rEmployeeId", SqlDbType.BigInt,PrescriptionData.EmployeeId.ToString()),
                                                   clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt,PrescriptionData.PrescriptionId.ToString())});
                PrescriptionDataList = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionDataList;
        }

        /// <summary>
        /// Removes a prescription by id alone, with no organisation or user parameter. The int id
        /// is sent as BigInt text, and the procedure's scalar comes back as a long, which is 0 when
        /// the call fails or the scalar is null.
        /// </summary>
        public async Task<long> DeletePrescription(int PrescriptionId)
        {
            var _PrescriptionDataRemove = "sExamination.pPrescriptionRemove";
            var StatusCode = (long)0;
            try
            {
                //Removing Prescription
                string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDataRemove, CommandType.StoredProcedure,
                                new SqlParameter[] { clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, PrescriptionId.ToString())

                                                    });
                StatusCode = Convert.ToInt64(result);
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return StatusCode;
        }

        /// <summary>
        /// Follows the same two-phase flow and return rule as CreatePrescriptionData, for direct
        /// prescriptions. The header is keyed by participant source and store location and carries
        /// an issued date and issued count, and the lines go through
        /// CreatePrescriptionDirectDetaile. Returns the last line's scalar when there are lines,
        /// the header id when there are none, and -1 when either step gives 0 or less or the list
        /// is null.
        /// </summary>
        public async Task<long> CreatePrescriptionDirectData(Prescription PrescriptiondataObject, List<Prescription> PrescriptionList)
        {
            long Result = 0;
            long StatusHistoryDetail = 0;
            string _PrescriptionDataAdd = "sExamination.pPrescriptionDirectDataAdd";
            try
            {

                string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDataAdd, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, PrescriptiondataObject.OrgId.ToString()),
                                                      clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, PrescriptiondataObject.ParticipantSourceTypeId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, PrescriptiondataObject.ParticipantSourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rDirectIssuedDate", SqlDbType.DateTime, PrescriptiondataObject.DirectIssuedDate.ToString()),
                                                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, PrescriptiondataObject.DoctorId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, PrescriptiondataObject.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, PrescriptiondataObject.DirectIssueCount.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssuedCount", SqlDbType.Int, PrescriptiondataObject.DirectIssuedCount.ToString()),
                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, PrescriptiondataObject.Remark),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, PrescriptiondataObject.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, PrescriptiondataObject.StoreLocationId.ToString()),
                                                    });
                Result = Convert.ToInt64(result);

                // As in CreatePrescriptionData, the header id is replaced by the line step's
                // result when lines exist.
                if (Result > 0 && PrescriptionList.Count > 0)
                {
                    Result = await CreatePrescriptionDirectDetaile(PrescriptionList, Result);

                    StatusHistoryDetail = Result;
                }
                else
                {
                    StatusHistoryDetail = 1;
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            // Example: a header id of 40 with no lines returns 40. With two lines whose calls
            // return 5 and 6, it returns 6.
            if (Result > 0 && StatusHistoryDetail > 0)
            {
                return Result;
            }
            else
            {
                return -1;
            }
        }


        // Prescription Detailes Create 


        public async Task<long> CreatePrescriptionDirectDetaile(List<Prescription> PrescriptionList, long PrescriptionId)
        {
            // Writes each direct line in order, tied to the header through @rPrescriptionDirectId,
            // and returns the last call's scalar. It stops at the first exception and returns the
            // previous line's value, which is 0 if the first line fails or the list is empty.
            // @rIsObsolete takes its value from IsDelete, and a Unit text is also sent.
            long Result = 0;
            string _PrescriptionDetailAdd = "[sExamination].[pPrescriptionDirectDetailAdd]";
            try
            {
                foreach (var item in PrescriptionList)
                {
                    string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDetailAdd, CommandType.StoredProcedure,
                               new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, item.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rPrescriptionDirectId", SqlDbType.BigInt, PrescriptionId.ToString()),

                                                   clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, item.Dosage.ToString()),
                                                   clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, item.Duration.ToString()),
                                                   clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, item.IsDelete.ToString()),
                                                   clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, item.StockItemremark),
                                                    clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, item.Total.ToString()),
                                                    clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Decimal, item.StockitemId.ToString()),
                                                    clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, item.DrugInstruction),
                                                     clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int, item.DrugFreqId),
                                                     clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int, item.DrugScheduleId),
                                                     clConnObj.GetSqlParam("@rUnit", SqlDbType.NVarChar, item.Unit)


                                                    });
                    // Only the final call's scalar is kept, as in CreatePrescriptionDetaile.
                    Result = Convert.ToInt64(result);
                }

            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return Result;
        }

        /// <summary>
        /// Returns the first direct header row for an organisation, store location and participant,
        /// or null. PrescriptionDirectId is paired with PrescriptionID, the member the regular
        /// header methods read and write.
        /// </summary>
        public async Task<Prescription> GetPrescriptionDirectData(Prescription PrescriptionData)
        {
            string spPrescriptionDataGet = "[sExamination].[pPrescriptionDirectDataGet]";
            Prescription PrescriptionDataObject = null;
            try
            {
                var Properties = new Dictionary<string, string>
                        {
                            { "PrescriptionDirectId", "PrescriptionID" },
                        };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(spPrescriptionDataGet, CommandType.StoredProcedure,
                              new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,PrescriptionData.OrgId.ToString()),
                                                  clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int,PrescriptionData.StoreLocationId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt,PrescriptionData.ParticipantSourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.BigInt,PrescriptionData.ParticipantSourceTypeId.ToString())});
                PrescriptionDataObject = dataObjects.FirstOrDefault();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionDataObject;
        }
        /// <summary>
        /// Lists the direct drug lines for a participant, filtered by LocationId where
        /// GetPrescriptionDirectData uses StoreLocationId. It registers thirteen pairs, among them
        /// PrescriptionDirectId/PrescriptionID and PrescriptionDetailId/PrescriptiondetailId.
        /// Returns an empty list on failure.
        /// </summary>
        public async Task<List<Prescription>> GetPrescriptionDirectDetails(Prescription PrescriptionData)
        {
            var _PrescriptionHistoryGetDetails = "sExamination.pPrescriptionDirectDetailGet";
            var PrescriptionList = new List<Prescription>();
            try
            {
                var Properties = new Dictionary<string, string>
                        {
                            { "PrescriptionDirectId", "PrescriptionID" },
                            { "PrescriptionDetailId", "PrescriptiondetailId" },
                            { "StockItemId", "StockitemId" },
                            { "StockItem", "StockitemName" },
                            { "PrescribedQuantity", "Total" },
                            { "Remark", "StockItemremark" },
                            { "DurgDosageQty", "DrugQty" },
                            { "DrugDosageScheduleId", "DrugScheduleId" },
                            { "DrugDosageFrequencyId", "DrugFreqId" },
                              { "DurgQuantity", "DrugFreqQty" },
                              { "Title", "DrugQtyText" },
                              { "FreqText", "DrugFrequencyText" },
                              { "SchedText", "DrugScheduleText" }
                        };
                clConnObj.customMapper<Prescription>(Properties);
                IEnumerable<Prescription> dataObjects = await clConnObj.ExecuteSQLAsync<Prescription>(_PrescriptionHistoryGetDetails, CommandType.StoredProcedure,
                               new SqlParameter[] {clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int,PrescriptionData.OrgId.ToString()),
                                                   clConnObj.GetSqlParam("@rLocationId", SqlDbType.Int,PrescriptionData.LocationId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt,PrescriptionData.ParticipantSourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int,PrescriptionData.ParticipantSourceTypeId.ToString())});
                PrescriptionList = dataObjects.ToList();
            }
            catch (Exception ex)
            {
                Log.Error(ex, ex.Message);
            }
            return PrescriptionList;
        }
        #region Create Prescription
        /// <summary>
        /// For BioMedical and Direct Prescription
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<long> CreatePrescription(Prescription obj)
        {
            // Creates only a header and picks the procedure by obj.flag. With flag 1 it calls the
            // regular header procedure and also passes the flag. With flag 2 it calls the direct
            // header procedure. Any other flag returns 0 without calling the database. A failure
            // gives 0, not CreatePrescriptionData's -1, so callers test for 0 here. obj must not
            // be null, since flag is read outside the try blocks.
            long res = 0;
            long Result;
            if (obj.flag == 1)
            {
                Result = (long)Convert.ToInt64(0);
                string _PrescriptionDataAdd = "sExamination.pPrescriptionDataAdd";
                try
                {
                    // @rIsDirect is always sent as True in this branch, whatever obj.IsDirect
                    // holds.
                    string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDataAdd, CommandType.StoredProcedure,
                                   new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                                                   clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, obj.SourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rSourcetypeId", SqlDbType.Int, obj.SourcetypeId.ToString()),
                                                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, obj.DoctorId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, obj.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, obj.DirectIssueCount.ToString()),
                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.Remark),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDirect", SqlDbType.Bit, true.ToString()),
                                                    clConnObj.GetSqlParam("@rflag", SqlDbType.Int, obj.flag.ToString()),
                                                        });
                    // The procedure's scalar becomes the returned id; a failed call leaves 0.
                    Result = Convert.ToInt64(result);

                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
                return (Result);
            }
            else if (obj.flag == 2)
            {
                Result = 0;
                string _PrescriptionDataAdd = "sExamination.pPrescriptionDirectDataAdd";
                try
                {
                    // This call adds @rSourceId, which CreatePrescriptionDirectData does not send
                    // to the same procedure.
                    string result = await clConnObj.ExecuteSQLScalarAsync(_PrescriptionDataAdd, CommandType.StoredProcedure,
                          new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                                                      clConnObj.GetSqlParam("@rParticipantSourceTypeId", SqlDbType.Int, obj.ParticipantSourceTypeId.ToString()),
                                                   clConnObj.GetSqlParam("@rParticipantSourceId", SqlDbType.BigInt, obj.ParticipantSourceId.ToString()),
                                                   clConnObj.GetSqlParam("@rDirectIssuedDate", SqlDbType.DateTime, obj.DirectIssuedDate.ToString()),
                                                    clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, obj.DoctorId.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Int, obj.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssueCount", SqlDbType.Int, obj.DirectIssueCount.ToString()),
                                                    clConnObj.GetSqlParam("@rDirectIssuedCount", SqlDbType.Int, obj.DirectIssuedCount.ToString()),
                                                    clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.Remark),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                                                    clConnObj.GetSqlParam("@rStoreLocationId", SqlDbType.Int, obj.StoreLocationId.ToString()),
                                                    clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, obj.SourceId.ToString()),
                                                   }); ;
                    // The procedure's scalar becomes the returned id; a failed call leaves 0.
                    Result = Convert.ToInt64(result);
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
                return (Result);
            }
            // Reached only for a flag other than 1 or 2.
            return res;
        }

        /// <summary>
        /// For BioMedical and Direct Prescription
        /// </summary>
        /// <param name="obj"></param>
        public void CreatePrescriptionDetails(Prescription obj)
        {
            // Writes one drug line and returns nothing, so the caller cannot see the procedure's
            // result, and failures are only logged. With flag 1 it uses the regular line procedure
            // with the full parameter set, with flag 2 the direct line procedure with nine
            // parameters, and any other flag does nothing. The header id is read from
            // obj.PrescriptionID, so that member has to hold the header's id before this runs.
            if (obj.flag == 1)
            {
                string _PrescriptionDetailAdd = "[sExamination].[pPrescriptionDetailAdd]";
                try
                {
                    clConnObj.ExecuteNonQuerySQL(_PrescriptionDetailAdd,
                                           new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, obj.PrescriptiondetailId.ToString()),
                                                   clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, obj.Dosage.ToString()),
                                                   clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, obj.Duration.ToString()),
                                                   clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.StockItemremark),
                                                    clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, obj.Total.ToString()),
                                                    clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Int, obj.StockitemId.ToString()),
                                                    clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, obj.DrugInstruction),
                                                    clConnObj.GetSqlParam("@rIsNotInStore", SqlDbType.Bit, obj.IsNotInStore.ToString()),
                                                    clConnObj.GetSqlParam("@rIsDirectIssue", SqlDbType.Bit, obj.IsAllowDirectIssue.ToString()),
                                                    clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, obj.IsObsolete.ToString()),
                                                    clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, obj.CreatedUserId.ToString()),
                                                     clConnObj.GetSqlParam("@rDrugDosageFrequencyId", SqlDbType.Int, obj.DrugFreqId.ToString()),
                                                     clConnObj.GetSqlParam("@rDrugDosageScheduleId", SqlDbType.Int, obj.DrugScheduleId.ToString())


                                                   });
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }

            }
            else if (obj.flag == 2)
            {
                string _PrescriptionDetailAdd = "[sExamination].[pPrescriptionDirectDetailAdd]";
                try
                {
                    // No frequency, schedule, obsolete, user or unit value is sent in this branch.
                    clConnObj.ExecuteNonQuerySQL(_PrescriptionDetailAdd,
                                           new SqlParameter[] { clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, obj.OrgId.ToString()),
                                                    clConnObj.GetSqlParam("@rPrescriptionId", SqlDbType.BigInt, obj.PrescriptionID.ToString()),
                                                    clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, obj.PrescriptiondetailId.ToString()),
                                                   clConnObj.GetSqlParam("@rDosage", SqlDbType.Decimal, obj.Dosage.ToString()),
                                                   clConnObj.GetSqlParam("@rDuration", SqlDbType.Int, obj.Duration.ToString()),
                                                   clConnObj.GetSqlParam("@rRemark", SqlDbType.NVarChar, obj.StockItemremark),
                                                    clConnObj.GetSqlParam("@rTotal", SqlDbType.Decimal, obj.Total.ToString()),
                                                    clConnObj.GetSqlParam("@rStockitemId", SqlDbType.Int, obj.StockitemId.ToString()),
                                                    clConnObj.GetSqlParam("@rInstruction", SqlDbType.NVarChar, obj.DrugInstruction)
                                                   });
                }
                catch (Exception ex)
                {
                    Log.Error(ex, ex.Message);
                }
            }
        }
        #endregion
    }
}
