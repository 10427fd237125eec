/*
 * Reads and writes order entries and their item batches, and looks up items and service costs, by
 * calling stored procedures in the sOrderEntry schema through clConn. Most methods build a
 * SqlParameter array by turning each value into a string with ToString and pairing it with an
 * SqlDbType, then run ExecuteSQLScalar for writes or ExecuteSQL<T> for reads mapped into the
 * LordeFen.Core types. Add methods use the returned scalar as an int. Modify and delete methods
 * read it as a boolean and report 1 for true and -1 otherwise.
 * ModifyOrderEntryQuantityAfterIssueReturn builds on ModifyOrderEntryDetails, and every method
 * logs an exception through Serilog and rethrows it, so callers still see the failure.
 */
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Options;
using LordeFen.Core;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using LordeFen.Core.Common;
using LordeFen.Core.Business.MaterialManagementBE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace LordeFen.Infrastructure.Business.RevenueCycleManagement.OrderEntryDA
{
    public class OrderEntryDB
    {
        /// <summary>
        /// Connection settings kept from construction; every clConn this class creates is built
        /// from them.
        /// </summary>
        private readonly IOptions<ConnectionStrings> strConnectionString;
        /// <summary>
        /// Schema-qualified stored procedure names, passed to clConn as the command to run.
        /// </summary>
        private const string _CreateOrderEntry = "sOrderEntry.pOrderEntryAdd";
        private const string _GetItemBatchDetails = "sOrderEntry.pOrderEntryItemBatchGet";
        private const string _GetItemDetails = "sOrderEntry.pItemDetailsGet";
        private const string _GetOrderEntryDetails = "sOrderEntry.pOrderEntryGet";
        private const string _GetOrderEntryBatchDetails = "sOrderEntry.pOrderEntryBatchGet";
        private const string _GetOrderEntryBatchUpdationDetails = "sOrderEntry.pOrderEntryBatchGet";
        private const string _ModifyOrderEntryBatchDetail = "sOrderEntry.pOrderEntryBatchModify";
        private const string _ModifyOrderEntryDetails = "sOrderEntry.pOrderEntryModify";
        private const string _GetDailyOrderEntryList = "sOrderEntry.pDailyAutoOrderEntryGet";

        public OrderEntryDB(IOptions<ConnectionStrings> _strConnectionString)
        {
            strConnectionString = _strConnectionString;
        }

        /// <summary>
        /// Builds a fresh clConn from the stored options on every read, so each GetSqlParam and
        /// Execute call in a method works on its own instance.
        /// </summary>
        public clConn clConnObj
        {
            get { return new clConn(strConnectionString); }
        }

        /// <summary>
        /// Inserts each detail in the list with its own scalar call, all under the same orgId. The
        /// int returned is the scalar from the last call only.
        /// </summary>
        public int CreateOrderEntry(int orgId, List<OrderEntryDetail> orderEntryDetailDataList)
        {
            int i = 0;
            try
            {
                // An empty list skips the loop, so no procedure runs and the method returns 0.
                foreach (var orderEntryDetailData in orderEntryDetailDataList)
                {
                    // Each pass overwrites i, so the results of earlier rows are discarded.
                    // Remarks is passed as the raw string, while every other value goes through
                    // ToString.
                    i = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateOrderEntry, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, orderEntryDetailData.SourceTypeId.ToString()),
                                clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, orderEntryDetailData.SourceId.ToString()),
                                clConnObj.GetSqlParam("@rOrderSourceScreenId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceScreenId.ToString()),
                                clConnObj.GetSqlParam("@rOrderSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceTypeId.ToString()),
                                clConnObj.GetSqlParam("@rOrderSourceId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceId.ToString()),
                                clConnObj.GetSqlParam("@rItemSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.ItemSourceTypeId.ToString()),
                                clConnObj.GetSqlParam("@rItemSourceId", SqlDbType.BigInt, orderEntryDetailData.ItemId.ToString()),
                                clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, orderEntryDetailData.DoctorEmployeeId.ToString()),
                                clConnObj.GetSqlParam("@rServiceOrganizationDepartmentId", SqlDbType.BigInt, orderEntryDetailData.ServiceDepartmentId.ToString()),
                                clConnObj.GetSqlParam("@rOrderOrganizationDepartmentId", SqlDbType.BigInt, orderEntryDetailData.OrderDepartmentId.ToString()),
                                clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, orderEntryDetailData.Remarks),
                                clConnObj.GetSqlParam("@rUnitPrice", SqlDbType.Decimal, orderEntryDetailData.UnitPrice.ToString()),
                                clConnObj.GetSqlParam("@rQuantity", SqlDbType.BigInt, orderEntryDetailData.Quantity.ToString()),
                                clConnObj.GetSqlParam("@rPatientAmount", SqlDbType.Decimal, orderEntryDetailData.PatientOrderEntryAmount.ToString()),
                                clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, orderEntryDetailData.IsObsolete.ToString()),
                                clConnObj.GetSqlParam("@rCreatedUserId", SqlDbType.BigInt, orderEntryDetailData.CreatedUserId.ToString())
                                }));
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            // For a list of three details whose calls return 10, 11 and 12, the caller receives
            // 12.
            return i;
        }

        /// <summary>
        /// Saves the batches taken for one order entry and reports the outcome as an int. It
        /// returns 1 when there is nothing to save, -1 when a call returns a non-positive result,
        /// and otherwise the last call's result. It also changes the caller's list: new batches get
        /// their BatchId filled in.
        /// </summary>
        public int CreateOrderEntryBatchDetails(int orgId, long orderEntryId, List<OrderEntryBatchDetail> orderEntryBatchDetailDataList)
        {
            int i = 0;
            try
            {
                // A null or empty list counts as success, with no database call, and returns 1.
                if (orderEntryBatchDetailDataList != null && orderEntryBatchDetailDataList.Count > 0)
                {
                    foreach (var orderEntryBatchDetailData in orderEntryBatchDetailDataList)
                    {
                        // Every batch row carries the same orgId and orderEntryId. Only the batch
                        // source, batch id and quantity taken differ between calls.
                        i = Convert.ToInt32(clConnObj.ExecuteSQLScalar(_CreateOrderEntry, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rOrderEntryId", SqlDbType.BigInt, orderEntryId.ToString()),
                                clConnObj.GetSqlParam("@rBatchSourceTypeId", SqlDbType.BigInt, orderEntryBatchDetailData.BatchSourceTypeId.ToString()),
                                clConnObj.GetSqlParam("@rBatchSourceId", SqlDbType.BigInt, orderEntryBatchDetailData.BatchId.ToString()),
                                 clConnObj.GetSqlParam("@rQuantity", SqlDbType.BigInt, orderEntryBatchDetailData.QuantityTaken.ToString())
                                }));

                        // A BatchId of zero or less marks a batch that has no id yet, so the
                        // scalar is treated as the id to assign to it.
                        if (orderEntryBatchDetailData.BatchId <= 0)
                        {
                            if (i > 0)
                            {
                                // Writes the returned id back into the caller's object. For
                                // example, a batch with BatchId 0 whose call returns 57 leaves
                                // with BatchId 57, and 57 is returned if it is the last row.
                                orderEntryBatchDetailData.BatchId = i;
                            }
                            else
                            {
                                // A non-positive result for a new batch stops the loop at once.
                                // Rows after it are not sent, and the caller gets -1.
                                i = -1;
                                break;
                            }

                        }
                        else if (i <= 0)
                        {
                            // For a batch that already has an id, any non-positive result also
                            // stops the loop and returns -1.
                            i = -1;
                            break;
                        }

                    }
                }
                else
                {
                    // The value that signals success for the empty case.
                    i = 1;
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
            return i;
        }

        /// <summary>
        /// Runs the daily auto order entry procedure with no parameters and returns its rows mapped
        /// to OrderEntryDetail.
        /// </summary>
        public List<OrderEntryDetail> GetDailyAutoOrderEntryList()
        {
            OrderEntryDetail orderEntryDetailData = new OrderEntryDetail();
            var list = new List<OrderEntryDetail>();
            try
            {
                list = clConnObj.ExecuteSQL<OrderEntryDetail>(_GetDailyOrderEntryList, new SqlParameter[] {
                });


                return list;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the batches available for an item against a registration, mapped into
        /// IssueReturnDetail from the material management types. All three keys are sent as Int.
        /// </summary>
        public List<IssueReturnDetail> GetItemBatchDetails(int registrationId, int itemSourceTypeId, int itemId)
        {
            var orderEntryBatchDetailList = new List<IssueReturnDetail>();
            try
            {
                orderEntryBatchDetailList = clConnObj.ExecuteSQL<IssueReturnDetail>(_GetItemBatchDetails, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rRegistrationId",SqlDbType.Int, registrationId.ToString()),
                    clConnObj.GetSqlParam("@rItemSourceTypeId",SqlDbType.Int, itemSourceTypeId.ToString()),
                    clConnObj.GetSqlParam("@rItemId",SqlDbType.Int, itemId.ToString()),
                });

                return orderEntryBatchDetailList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Searches for one item by id, source type, code and description together. Code and
        /// description are passed as raw strings.
        /// </summary>
        public Item GetItemDetails(Item itemSearchData)
        {
            string fromDate = string.Empty;
            string toDate = string.Empty;
            var item = new Item();
            try
            {
                // FirstOrDefault keeps only the first matching row. When no row comes back, the
                // result is the default of Item, not the empty Item created above.
                item = clConnObj.ExecuteSQL<Item>(_GetItemDetails, new SqlParameter[] {
                                clConnObj.GetSqlParam("@rId", SqlDbType.Int, itemSearchData.ItemId.ToString()),
                                clConnObj.GetSqlParam("@rItemSourceTypeId", SqlDbType.Int, itemSearchData.ItemSourceTypeId.ToString()),
                                clConnObj.GetSqlParam("@rItemCode", SqlDbType.VarChar, itemSearchData.ItemCode),
                                clConnObj.GetSqlParam("@rItemDescription", SqlDbType.VarChar, itemSearchData.ItemDescription)
                                }).FirstOrDefault();

                return item;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns the batch rows stored for one order entry.
        /// </summary>
        public List<OrderEntryBatchDetail> GetOrderEntryBatchDetails(long orderEntryId)
        {
            var orderEntryBatchDetailList = new List<OrderEntryBatchDetail>();
            try
            {
                orderEntryBatchDetailList = clConnObj.ExecuteSQL<OrderEntryBatchDetail>(_GetOrderEntryBatchDetails, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrderEntryId",SqlDbType.Int, orderEntryId.ToString()),
                });
                return orderEntryBatchDetailList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        public List<BatchUpdationDetails> GetOrderEntryBatchUpdationDetails(long orderEntryId)
        {
            var batchUpdationDetailList = new List<BatchUpdationDetails>();
            try
            {
                batchUpdationDetailList = clConnObj.ExecuteSQL<BatchUpdationDetails>(_GetOrderEntryBatchUpdationDetails, new SqlParameter[] {
                    clConnObj.GetSqlParam("@rOrderEntryId",SqlDbType.Int, orderEntryId.ToString()),
                });
                return batchUpdationDetailList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        public List<OrderEntryDetail> GetOrderEntryDetails(OrderEntryDetail orderEntryDetailData)
        {
            long i = 0;
            OrderEntryDetail orderEntryDetailObject = new OrderEntryDetail();
            var orderEntryDetailList = new List<OrderEntryDetail>();
            string fromDate = string.Empty;
            string toDate = string.Empty;
            try
            {
                orderEntryDetailList = clConnObj.ExecuteSQL<OrderEntryDetail>(_GetOrderEntryDetails, new SqlParameter[] {                    
                        clConnObj.GetSqlParam("@rRegistrationId", SqlDbType.Int, i.ToString()),
                    });

                return orderEntryDetailList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Updates the quantity taken on one order entry batch, identified by Id, and records the
        /// updating user.
        /// </summary>
        public int ModifyOrderEntryBatchDetail(OrderEntryBatchDetail orderEntryBatchDetailData)
        {
            int i = 0;
            try
            {
                var isSuccess = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_ModifyOrderEntryBatchDetail, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, orderEntryBatchDetailData.Id.ToString()),
                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, orderEntryBatchDetailData.UpdatedUserId.ToString()),
                        clConnObj.GetSqlParam("@rQuantity", SqlDbType.BigInt, orderEntryBatchDetailData.QuantityTaken.ToString())
                    }));

                // Convert.ToBoolean reads a null scalar as false and any nonzero number as true. A
                // returned 1 therefore gives 1, and 0 or no value gives -1.
                if (isSuccess)
                {
                    i = 1;
                }
                else
                {
                    i = -1;
                }

                return i;
            }
            catch (Exception ex)
            {

                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Sends the full editable state of an order entry line: source, item, doctor, department,
        /// remark, pricing and discount, tax, corporate and patient amounts. It also sends the
        /// obsolete and billed flags, the delete reason, the issue-return flag, quantity and the
        /// updating user.
        /// </summary>
        public int ModifyOrderEntryDetails(OrderEntryDetail orderEntryDetailData)
        {
            int i = 0;
            try
            {
                var isSuccess = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_ModifyOrderEntryDetails, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, orderEntryDetailData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceScreenId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceScreenId.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceId.ToString()),
                        clConnObj.GetSqlParam("@rItemSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.ItemSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rItemSourceId", SqlDbType.BigInt, orderEntryDetailData.ItemId.ToString()),
                        clConnObj.GetSqlParam("@rDoctorEmployeeId", SqlDbType.BigInt, orderEntryDetailData.DoctorEmployeeId.ToString()),
                        clConnObj.GetSqlParam("@rServiceOrganizationDepartmentId", SqlDbType.BigInt, orderEntryDetailData.ServiceDepartmentId.ToString()),
                        clConnObj.GetSqlParam("@rRemark", SqlDbType.VarChar, orderEntryDetailData.Remarks),
                        clConnObj.GetSqlParam("@rUnitPrice", SqlDbType.Decimal, orderEntryDetailData.UnitPrice.ToString()),
                        clConnObj.GetSqlParam("@rDiscountPercentage", SqlDbType.Decimal, orderEntryDetailData.DiscountPercentage.ToString()),
                        clConnObj.GetSqlParam("@rDiscountAmount", SqlDbType.Decimal, orderEntryDetailData.DiscountAmount.ToString()),
                        clConnObj.GetSqlParam("@rTaxAmount", SqlDbType.Decimal, orderEntryDetailData.TaxAmount.ToString()),
                        clConnObj.GetSqlParam("@rCorporateAmount", SqlDbType.Decimal, orderEntryDetailData.CorporateOrderEntryAmount.ToString()),
                        clConnObj.GetSqlParam("@rPatientAmount", SqlDbType.Decimal, orderEntryDetailData.PatientOrderEntryAmount.ToString()),
                        clConnObj.GetSqlParam("@rIsObsolete", SqlDbType.Bit, orderEntryDetailData.IsObsolete.ToString()),
                        clConnObj.GetSqlParam("@rReasonId", SqlDbType.BigInt, orderEntryDetailData.DeleteReasonId.ToString()),
                        clConnObj.GetSqlParam("@rIsBilled", SqlDbType.Bit, orderEntryDetailData.IsBilled.ToString()),
                        clConnObj.GetSqlParam("@rIsFromIssueReturn", SqlDbType.Bit, orderEntryDetailData.IsFromIssueReurn.ToString()),

                        clConnObj.GetSqlParam("@rUpdatedUserId", SqlDbType.BigInt, orderEntryDetailData.UpdatedUserId.ToString()),
						clConnObj.GetSqlParam("@rQuantity", SqlDbType.BigInt, orderEntryDetailData.Quantity.ToString())
					}));

                // Same mapping as the batch modify: a true scalar gives 1, anything else gives -1.
                if (isSuccess)
                {
                    i = 1;
                }
                else
                {
                    i = -1;
                }

                return i;
            }
            catch (Exception ex)
            {

                // Unlike the other methods, this one logs the whole exception text as the message
                // rather than passing the exception object.
                Serilog.Log.Error(ex.ToString());
                throw;
            }
        }

        /// <summary>
        /// Pushes an issue or return back onto its order entry line by calling
        /// ModifyOrderEntryDetails with a new OrderEntryDetail. The result is the 1 or -1 from that
        /// call.
        /// </summary>
        public int ModifyOrderEntryQuantityAfterIssueReturn(OrderEntryBatchDetail orderEntryBatchDetailData)
        {
            int i = 0;
            OrderEntryDetail orderEntryDetailData = new OrderEntryDetail();
            try
            {
                // Only the line id, the issue-return flag and the updating user are filled in.
                // Every other parameter goes out as the default value of its property, turned into
                // a string.
                orderEntryDetailData.Id = (long)orderEntryBatchDetailData.OrderEntryDetailId;
                orderEntryDetailData.IsFromIssueReurn = true;
                orderEntryDetailData.UpdatedUserId = orderEntryBatchDetailData.UpdatedUserId;
                // The issue-return flag is sent as @rIsFromIssueReturn, so the procedure can tell
                // this call apart from an ordinary edit.
                i = ModifyOrderEntryDetails(orderEntryDetailData);

                return i;
            }
            catch (Exception ex)
            {

                // A failure inside ModifyOrderEntryDetails is logged there and then logged again
                // here before it is rethrown.
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Looks up the cost of one service for an org and service area. The first row is returned,
        /// or the default of ServiceItem when no row comes back.
        /// </summary>
        public ServiceItem GetServiceCostDetail(int orgId, int serviceId, int serviceAreaId)
        {
            ServiceItem serviceObject = new ServiceItem();

            try
            {
                serviceObject = clConnObj.ExecuteSQL<ServiceItem>("sOrderEntry.pServiceCostDetailGet", new SqlParameter[] {
                                clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                                clConnObj.GetSqlParam("@rServiceId", SqlDbType.BigInt, serviceId.ToString()),
                                clConnObj.GetSqlParam("@rServiceAreaId", SqlDbType.Int, serviceAreaId.ToString())
                                }).FirstOrDefault();

                return serviceObject;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Sends the org, the line id, and the order, item and source identifiers for one order
        /// entry line. It reports 1 when the scalar reads as true and -1 otherwise.
        /// </summary>
        public int DeleteOrderEntryDetails(int orgId, OrderEntryDetail orderEntryDetailData)
        {
            int i = 0;
            try
            {
                var isSuccess = Convert.ToBoolean(clConnObj.ExecuteSQLScalar(_ModifyOrderEntryDetails, new SqlParameter[] {
                        clConnObj.GetSqlParam("@rOrgId", SqlDbType.Int, orgId.ToString()),
                        clConnObj.GetSqlParam("@rId", SqlDbType.BigInt, orderEntryDetailData.Id.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceScreenId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceScreenId.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rOrderSourceId", SqlDbType.BigInt, orderEntryDetailData.OrderSourceId.ToString()),
                        clConnObj.GetSqlParam("@rItemSourceTypeId", SqlDbType.BigInt, orderEntryDetailData.ItemSourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rItemSourceId", SqlDbType.BigInt, orderEntryDetailData.ItemId.ToString()),
                        clConnObj.GetSqlParam("@rSourceTypeId", SqlDbType.Int, orderEntryDetailData.SourceTypeId.ToString()),
                        clConnObj.GetSqlParam("@rSourceId", SqlDbType.BigInt, orderEntryDetailData.SourceId.ToString())
                    }));

                if (isSuccess)
                {
                    i = 1;
                }
                else
                {
                    i = -1;
                }

                return i;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(ex, ex.Message);
                throw;
            }
        }
    }
}
