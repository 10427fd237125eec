/*
 * Keeps order-entry working data for the current user in ASP.NET Core session, with each static
 * property bound to its own fixed key. Every getter goes through GetFromSession_Obj, which reads
 * the key's text and deserializes it from JSON. Every setter goes through SetInSession, which
 * serializes a non-null value to JSON or removes the key when given null. The accessor lives in a
 * static field on SessionWrapper, so an OrderEntrySession or another SessionWrapper must be
 * constructed before any property is used. Each read returns a freshly deserialized object, so
 * changes to a returned list persist only once the list is assigned back.
 */
using Microsoft.AspNetCore.Http;
using LordeFen.Core.Business.RevenueCycleManagementBE;
using System.Collections.Generic;

namespace LordeFen.SessionHelper
{
    public class OrderEntrySession : SessionWrapper
    {
       
        /// <summary>
        /// Only forwards the accessor. The base constructor overwrites the shared static field, so
        /// the most recently constructed wrapper of any subclass supplies the context for all these
        /// properties.
        /// </summary>
        public OrderEntrySession(IHttpContextAccessor httpContextAccessor) : base(httpContextAccessor)
        {
        }
        /// <summary>
        /// Reads null when the key is absent or was cleared by assigning null. For example,
        /// TestDataList.Add(x) on its own is lost, because Add works on a deserialized copy;
        /// assigning back a list that contains x persists it.
        /// </summary>
        public static List<Service> TestDataList
        {
            get
            {
                return GetFromSession_Obj<List<Service>>("OrderEntry_TestMaster_TestDataList");
            }
            set
            {
                SetInSession("OrderEntry_TestMaster_TestDataList", value);
            }
        }

        /// <summary>
        /// A single Service, serialized whole and stored apart from TestDataList. Editing the
        /// selected item does not update the matching entry in the list, and editing the list does
        /// not update this item.
        /// </summary>
        public static Service SelectedTest
        {
            get
            {
                return GetFromSession_Obj<Service>("OrderEntry_TestMaster_SelectedTest");
            }
            set
            {
                SetInSession("OrderEntry_TestMaster_SelectedTest", value);
            }
        }

        public static List<ServiceCategory> ServiceCategoryDataList
        {
            get
            {
                return GetFromSession_Obj<List<ServiceCategory>>("OrderEntry_ServiceCategoryMaster_ServiceCategoryDataList");
            }
            set
            {
                SetInSession("OrderEntry_ServiceCategoryMaster_ServiceCategoryDataList", value);
            }
        }

        public static ServiceCategory SelectedServiceCategory
        {
            get
            {
                return GetFromSession_Obj<ServiceCategory>("OrderEntry_ServiceCategoryMaster_SelectedServiceCategory");
            }
            set
            {
                SetInSession("OrderEntry_ServiceCategoryMaster_SelectedServiceCategory", value);
            }
        }
        public static List<ServiceItem> TestItemMaster_TestItemDataList
        {
            get
            {
                return GetFromSession_Obj<List<ServiceItem>>("OrderEntry_ServiceItemMaster_TestItemDataList");
            }
            set
            {
                SetInSession("OrderEntry_ServiceItemMaster_TestItemDataList", value);
            }
        }

        public static List<ServiceItemParameterWise> TestItemMaster_TestItemDataParameterList
        {
            get
            {
                return GetFromSession_Obj<List<ServiceItemParameterWise>>("OrderEntry_ServiceItemMaster_TestItemDataParameterList");
            }
            set
            {
                SetInSession("OrderEntry_ServiceItemMaster_TestItemDataParameterList", value);
            }
        }


        public static List<TestParameter> TestParameterList
        {
            get
            {
                return GetFromSession_Obj<List<TestParameter>>("OrderEntry_TestParameter_TestparameterList");
            }
            set
            {
                SetInSession("OrderEntry_TestParameter_TestparameterList", value);
            }
        }

        public static List<TestParameterDetail> TestParameterDetailList
        {
            get
            {
                return GetFromSession_Obj<List<TestParameterDetail>>("OrderEntry_TestParameter_TestParameterDetail");
            }
            set
            {
                SetInSession("OrderEntry_TestParameter_TestParameterDetail", value);
            }
        }

        /// <summary>
        /// A value type, so a missing key deserializes to default(int) and reads 0, the same as a
        /// stored 0. Setting 0 still writes "0", because SetInSession removes the key only for
        /// null, which an int cannot be.
        /// </summary>
        public static int Orderentry_TestParameterModify
        {
            get
            {
                return GetFromSession_Obj<int>("Orderentry_TestParameterModify");
            }
            set
            {
                SetInSession("Orderentry_TestParameterModify", value);
            }
        }

        public static List<TestMaster> TestMasterList
        {
            get
            {
                return GetFromSession_Obj<List<TestMaster>>("OrderEntry_TestMaster_TestMasterList");
            }
            set
            {
                SetInSession("OrderEntry_TestMaster_TestMasterList", value);
            }
        }

        /// <summary>
        /// The key ends in TestDetail_TestDetail rather than echoing the property name. Any code
        /// reading this entry straight from the session must use that exact key.
        /// </summary>
        public static List<TestMasterDetails> TestMasterDetailsList
        {
            get
            {
                return GetFromSession_Obj<List<TestMasterDetails>>("OrderEntry_TestDetail_TestDetail");
            }
            set
            {
                SetInSession("OrderEntry_TestDetail_TestDetail", value);
            }
        }
        /// <summary>
        /// Has the same int behaviour as Orderentry_TestParameterModify but uses a separate key, so
        /// the two modify values do not overwrite each other.
        /// </summary>
        public static int Orderentry_TestMasterModify
        {
            get
            {
                return GetFromSession_Obj<int>("Orderentry_TestMasterModify");
            }
            set
            {
                SetInSession("Orderentry_TestMasterModify", value);
            }
        }
        public static List<IssueReturnDetail> IssueReturnDetailDataList
        {
            get
            {
                return GetFromSession_Obj<List<IssueReturnDetail>>("OrderEntry_IssueReturnDetailDataList");
            }
            set
            {
                SetInSession("OrderEntry_IssueReturnDetailDataList", value);
            }
        }

        public static List<ListValueMaster> ListValueMasterList
        {
            get
            {
                return GetFromSession_Obj<List<ListValueMaster>>("OrderEntry_ListValueMaster");
            }
            set
            {
                SetInSession("OrderEntry_ListValueMaster", value);
            }
        }
        /// <summary>
        /// Uses its own key, separate from ListValueMasterList, so both ListValueMaster lists can
        /// be kept at once. The key text must stay exactly as written, or entries already stored
        /// are no longer found.
        /// </summary>
        public static List<ListValueMaster> ListValueMasterFinalList
        {
            get
            {
                return GetFromSession_Obj<List<ListValueMaster>>("OrderEntry_ListValueMasterFinalListr");
            }
            set
            {
                SetInSession("OrderEntry_ListValueMasterFinalListr", value);
            }
        }

        public static List<ListValueTypeMaster> ListValueTypeMasterList
        {
            get
            {
                return GetFromSession_Obj<List<ListValueTypeMaster>>("OrderEntry_ListValueTypeMaster");
            }
            set
            {
                SetInSession("OrderEntry_ListValueTypeMaster", value);
            }
        }


    }
}
