/*
 * Loads one ResourceManager per application module from resources embedded in the executing
 * assembly, and serves localized strings to pages by key. SetResourceManager must run before any
 * lookup: it fills each still-null static field through GetResourceManager, which builds the base
 * name under LordeFen.Web.Resources. Lookups go through the GetStringValue extension, which hands
 * the key to GetStringFromResource. That method picks a module manager from the key's first three
 * letters, ignoring case, and asks it for the whole key. Unknown prefixes, missing keys and empty
 * values come back as a fixed placeholder text instead of null or empty.
 */
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;

namespace LordeFen.Web.Pages.Pages
{
    /// <summary>
    /// Shared, process-wide state: the fields are static, start null, and once assigned are reused
    /// by every later lookup.
    /// </summary>
    public static class GlobalizationManager
    {
        /// <summary>
        /// Each of these module fields is read by exactly one prefix branch in
        /// GetStringFromResource. A field stays null until SetResourceManager assigns it, so a
        /// lookup whose prefix routes to a still-null field throws NullReferenceException.
        /// </summary>
        static ResourceManager _AuditTrialResourceManager;
        static ResourceManager _ConfigurationResourceManager;
        static ResourceManager _ExceptionAndLoggingResourceManager;
        static ResourceManager _GlobalizationLocalizationResourceManager;
        static ResourceManager _SecurityResourceManager;
        static ResourceManager _AlertManagementResourceManager;
        static ResourceManager _CommonMasterResourceManager;
        static ResourceManager _RegistrationResourceManager;
        static ResourceManager _AppointmentResourceManager;
        static ResourceManager _CommonSearchResourceManager;
        static ResourceManager _LaboratoryResourceManager;
        static ResourceManager _RadiologyResourceManager;
        static ResourceManager _InPatientObservationResourceManager;
        static ResourceManager _ConsultantWorkBenchResourceManager;
        static ResourceManager _DischargeBedTransferResourceManager;
        static ResourceManager _HEDPResourceManager;
        static ResourceManager _InventoryPlanningResourceManager;
        static ResourceManager _PharmacyResourceManager;
        static ResourceManager _OperationTheatreResourceManager;
        static ResourceManager _OrderEntryResourceManager;
        static ResourceManager _AccountingResourceManager;
        static ResourceManager _CollectionResourceManager;
        static ResourceManager _TaxResourceManager;
        static ResourceManager _NotesResourceManager;
        static ResourceManager _FinanceCommonManager;
        static ResourceManager _ProcurementManager;
        static ResourceManager _AccountsProcessingManager;
        static ResourceManager _FixedAssetManager;
        static ResourceManager _AccountsPayable;
        static ResourceManager _CashManagement;
        static ResourceManager _DoctorFee;
        static ResourceManager _Housekeeping;
        static ResourceManager _Diet;
        static ResourceManager _CSSD;
        static ResourceManager _HumanResourceManagement;
        static ResourceManager _Package;
        static ResourceManager _Linen;
        static ResourceManager _MRO;


        /// <summary>
        /// Kept apart from the module managers: no prefix in GetStringFromResource routes here, so
        /// callers reach it only through the MessageResourceManager property.
        /// </summary>
        static ResourceManager _MessageResourceManager;
        /// <summary>
        /// Returns null until SetResourceManager has run and Startup.MessageResourceFile held a
        /// non-empty name.
        /// </summary>
        public static ResourceManager MessageResourceManager
        {
            get
            {
                return _MessageResourceManager;
            }
        }

        /// <summary>
        /// Idempotent initializer. Only null fields are assigned, so repeated calls keep the
        /// existing managers and only retry those still missing. It returns true on every path, so
        /// the result carries no success or failure information.
        /// </summary>
        public static bool SetResourceManager()
        {
            if (_MessageResourceManager == null)
            {
                // The message resource name comes from startup configuration rather than a
                // literal. If it is null or empty, GetResourceManager returns null, the field
                // stays null, and the next call tries again.
                string resourceFileName = Startup.MessageResourceFile;
                _MessageResourceManager = GetResourceManager(resourceFileName);
            }

            if (_AuditTrialResourceManager == null)
            {
                // Each literal below is the last segment of an embedded resource base name, so it
                // must match the resource file's name exactly. A typo is not caught here; the
                // failure only appears on the first GetString for that module.
                _AuditTrialResourceManager = GetResourceManager("AuditTrial");
            }
            if (_ConfigurationResourceManager == null)
            {
                _ConfigurationResourceManager = GetResourceManager("Configuration");
            }
            if (_ExceptionAndLoggingResourceManager == null)
            {
                _ExceptionAndLoggingResourceManager = GetResourceManager("ExceptionAndLogging");
            }
            if (_GlobalizationLocalizationResourceManager == null)
            {
                _GlobalizationLocalizationResourceManager = GetResourceManager("GlobalizationLocalization");
            }
            if (_SecurityResourceManager == null)
            {
                _SecurityResourceManager = GetResourceManager("Security");
            }
            if (_AlertManagementResourceManager == null)
            {
                _AlertManagementResourceManager = GetResourceManager("AlertManagement");
            }
            if (_CommonMasterResourceManager == null)
            {
                _CommonMasterResourceManager = GetResourceManager("CommonMaster");
            }
            if (_RegistrationResourceManager == null)
            {
                _RegistrationResourceManager = GetResourceManager("Registration");
            }
            if (_AppointmentResourceManager == null)
            {
                _AppointmentResourceManager = GetResourceManager("Appointment");
            }
            if (_CommonSearchResourceManager == null)
            {
                _CommonSearchResourceManager = GetResourceManager("CommonSearch");
            }
            if (_LaboratoryResourceManager == null)
            {
                _LaboratoryResourceManager = GetResourceManager("Laboratory");
            }
            if (_RadiologyResourceManager == null)
            {
                _RadiologyResourceManager = GetResourceManager("Radiology");
            }
            if (_InPatientObservationResourceManager == null)
            {
                _InPatientObservationResourceManager = GetResourceManager("InPatientObservation");
            }
            if (_ConsultantWorkBenchResourceManager == null)
            {
                _ConsultantWorkBenchResourceManager = GetResourceManager("ConsultantWorkBench");
            }
            if (_DischargeBedTransferResourceManager == null)
            {
                _DischargeBedTransferResourceManager = GetResourceManager("DischargeBedTransfer");
            }
            if (_HEDPResourceManager == null)
            {
                _HEDPResourceManager = GetResourceManager("HEDP");
            }
            if (_InventoryPlanningResourceManager == null)
            {
                _InventoryPlanningResourceManager = GetResourceManager("InventoryPlanning");
            }
            if (_PharmacyResourceManager == null)
            {
                _PharmacyResourceManager = GetResourceManager("Pharmacy");
            }
            if (_OperationTheatreResourceManager == null)
            {
                _OperationTheatreResourceManager = GetResourceManager("OperationTheatre");
            }
            if (_OrderEntryResourceManager == null)
            {
                _OrderEntryResourceManager = GetResourceManager("OrderEntry");
            }
            if (_AccountingResourceManager == null)
            {
                _AccountingResourceManager = GetResourceManager("Accounting");
            }
            if (_CollectionResourceManager == null)
            {
                _CollectionResourceManager = GetResourceManager("Collection");
            }
            if (_TaxResourceManager == null)
            {
                _TaxResourceManager = GetResourceManager("Tax");
            }
            if (_NotesResourceManager == null)
            {
                _NotesResourceManager = GetResourceManager("Notes");
            }
            if (_FinanceCommonManager == null)
            {
                _FinanceCommonManager = GetResourceManager("FinanceCommon");
            }
            if (_ProcurementManager == null)
            {
                _ProcurementManager = GetResourceManager("Procurement");
            }
            if (_AccountsProcessingManager == null)
            {
                _AccountsProcessingManager = GetResourceManager("AccountsProcessing");
            }
            if (_FixedAssetManager == null)
            {
                _FixedAssetManager = GetResourceManager("FixedAsset");
            }
            if (_AccountsPayable == null)
            {
                _AccountsPayable = GetResourceManager("AccountsPayable");
            }
            if (_CashManagement == null)
            {
                _CashManagement = GetResourceManager("CashManagement");
            }
            if (_DoctorFee == null)
            {
                _DoctorFee = GetResourceManager("DoctorFee");
            }
            if (_Housekeeping == null)
            {
                _Housekeeping = GetResourceManager("Housekeeping");
            }
            if (_Diet == null)
            {
                _Diet = GetResourceManager("Diet");
            }
            if (_CSSD == null)
            {
                _CSSD = GetResourceManager("CSSD");
            }

            if (_HumanResourceManagement == null)
            {
                _HumanResourceManagement = GetResourceManager("HumanResourceManagement");
            }
            if (_Package == null)
            {
                _Package = GetResourceManager("Package");
            }
            if (_Linen == null)
            {
                _Linen = GetResourceManager("Linen");
            }
            if (_MRO == null)
            {
                _MRO = GetResourceManager("MRO");
            }
            // Constructing a ResourceManager does not open the resources, so reaching this point
            // does not prove any of the named resources exist.
            return true;
        }

        /// <summary>
        /// Builds a manager for one module. A null or empty name yields null instead of throwing,
        /// which leaves the caller's field null.
        /// </summary>
        private static ResourceManager GetResourceManager(string resourceFileName)
        {
            ResourceManager resourceManager = null;
            if (!string.IsNullOrEmpty(resourceFileName))
            {
                // The base name must match the embedded resource's full name in this assembly,
                // e.g. "Laboratory" becomes "LordeFen.Web.Resources.Laboratory". If no resources
                // exist under that name, GetString throws MissingManifestResourceException when it
                // is called.
                resourceManager = new ResourceManager("LordeFen.Web.Resources." + resourceFileName, Assembly.GetExecutingAssembly());
            }
            return resourceManager;
        }

        /// <summary>
        /// Extension method, so it can be called as someManager.GetStringValue(key). The receiver
        /// is never read: the key's prefix alone decides which module manager answers. A call on a
        /// null receiver therefore behaves the same as a call on a non-null one.
        /// </summary>
        public static string GetStringValue(this ResourceManager resourceManager, string resourcekey)
        {
            string value = GetStringFromResource(resourcekey);

            // Covers three cases: an unrecognized prefix (empty string), a key absent from an
            // existing resource set (GetString returns null), and a key whose stored value is
            // empty.
            if (string.IsNullOrEmpty(value))
            {
                // Callers never receive null or empty from this method. A failed lookup shows up
                // as this marker text, for example in a rendered page.
                value = "****Unable to find resource value******";
            }
            return value;
        }
        /// <summary>
        /// Dispatches on the key's prefix and passes the full, unmodified key to the chosen
        /// manager. For example, "lab_TestName" gives prefix "lab", which becomes "LAB", and
        /// _LaboratoryResourceManager.GetString("lab_TestName") is returned. The resource entry
        /// must therefore be named with the prefix included.
        /// </summary>
        private static string GetStringFromResource(string resourcekey)
        {
            string resourceValue = null;
            // Requires a non-null key at least three characters long. A null key throws
            // NullReferenceException, and "AB" throws ArgumentOutOfRangeException; neither is
            // caught here or in GetStringValue.
            string resource = resourcekey.Substring(0, 3);
            // Upper-casing makes prefix matching case-insensitive. Only the prefix is changed, and
            // ResourceManager.GetString itself is case-sensitive by default, so "lab_x" and
            // "LAB_x" still name different entries.
            resource = resource.ToUpper();

            if (resource == "AUD")
            {
                // Branches are tested in order, but each compares the whole three-letter prefix,
                // so their order does not change which branch wins.
                resourceValue = _AuditTrialResourceManager.GetString(resourcekey);
            }
            else if (resource == "CON")
            {
                resourceValue = _ConfigurationResourceManager.GetString(resourcekey);
            }
            else if (resource == "EXE")
            {
                resourceValue = _ExceptionAndLoggingResourceManager.GetString(resourcekey);
            }
            else if (resource == "GLO")
            {
                resourceValue = _GlobalizationLocalizationResourceManager.GetString(resourcekey);
            }
            else if (resource == "SEC")
            {
                resourceValue = _SecurityResourceManager.GetString(resourcekey);
            }
            else if (resource == "ALE")
            {
                resourceValue = _AlertManagementResourceManager.GetString(resourcekey);
            }
            else if (resource == "COM")
            {
                // "COM", "COL" and "CON" differ only in the last letter and go to three different
                // managers, so a new key's prefix must be spelled exactly.
                resourceValue = _CommonMasterResourceManager.GetString(resourcekey);
            }
            else if (resource == "REG")
            {
                resourceValue = _RegistrationResourceManager.GetString(resourcekey);
            }
            else if (resource == "APP")
            {
                resourceValue = _AppointmentResourceManager.GetString(resourcekey);
            }
            else if (resource == "CSH")
            {
                // The prefix string does not always repeat the field name's initials: "CSH" routes
                // to the common search manager, and "CSS" further down routes to a separate field.
                resourceValue = _CommonSearchResourceManager.GetString(resourcekey);
            }
            else if (resource == "LAB")
            {
                resourceValue = _LaboratoryResourceManager.GetString(resourcekey);
            }
            else if (resource == "RAD")
            {
                resourceValue = _RadiologyResourceManager.GetString(resourcekey);
            }
            else if (resource == "IPO")
            {
                resourceValue = _InPatientObservationResourceManager.GetString(resourcekey);
            }
            else if (resource == "CWB")
            {
                resourceValue = _ConsultantWorkBenchResourceManager.GetString(resourcekey);
            }
            else if (resource == "DBT")
            {
                resourceValue = _DischargeBedTransferResourceManager.GetString(resourcekey);
            }
            else if (resource == "HED")
            {
                resourceValue = _HEDPResourceManager.GetString(resourcekey);
            }
            else if (resource == "IPL")
            {
                resourceValue = _InventoryPlanningResourceManager.GetString(resourcekey);
            }
            else if (resource == "PHA")
            {
                resourceValue = _PharmacyResourceManager.GetString(resourcekey);
            }
            else if (resource == "OTH")
            {
                // "OTH" routes to the operation theatre manager, and "ORE" below to order entry.
                // Both start with "O" but are separate branches.
                resourceValue = _OperationTheatreResourceManager.GetString(resourcekey);
            }
            else if (resource == "ORE")
            {
                resourceValue = _OrderEntryResourceManager.GetString(resourcekey);
            }
            else if (resource == "ACC")
            {
                // "ACC" and "ACP" route to different managers, as do "APP" and "APA", so these
                // prefixes must not be treated as interchangeable.
                resourceValue = _AccountingResourceManager.GetString(resourcekey);
            }
            else if (resource == "COL")
            {
                resourceValue = _CollectionResourceManager.GetString(resourcekey);
            }
            else if (resource == "TAX")
            {
                resourceValue = _TaxResourceManager.GetString(resourcekey);
            }
            else if (resource == "NOT")
            {
                resourceValue = _NotesResourceManager.GetString(resourcekey);
            }
            else if (resource == "FIC")
            {
                resourceValue = _FinanceCommonManager.GetString(resourcekey);
            }
            else if (resource == "PRO")
            {
                resourceValue = _ProcurementManager.GetString(resourcekey);
            }
            else if (resource == "ACP")
            {
                resourceValue = _AccountsProcessingManager.GetString(resourcekey);
            }
            else if (resource == "FAC")
            {
                resourceValue = _FixedAssetManager.GetString(resourcekey);
            }
            else if (resource == "APA")
            {
                resourceValue = _AccountsPayable.GetString(resourcekey);
            }
            else if (resource == "CAS")
            {
                resourceValue = _CashManagement.GetString(resourcekey);
            }
            else if (resource == "DOF")
            {
                resourceValue = _DoctorFee.GetString(resourcekey);
            }
            else if (resource == "SHK")
            {
                // Some prefixes carry a leading letter that the field name lacks: "SHK", "SDT" and
                // "SLN" reach _Housekeeping, _Diet and _Linen.
                resourceValue = _Housekeeping.GetString(resourcekey);
            }
            else if (resource == "SDT")
            {
                resourceValue = _Diet.GetString(resourcekey);
            }
            else if (resource == "CSS")
            {
                resourceValue = _CSSD.GetString(resourcekey);
            }
            else if (resource == "HRM")
            {
                resourceValue = _HumanResourceManagement.GetString(resourcekey);
            }
            else if (resource == "PKG")
            {
                resourceValue = _Package.GetString(resourcekey);
            }
            else if (resource == "SLN")
            {
                resourceValue = _Linen.GetString(resourcekey);
            }
            else if (resource == "MRO")
            {
                resourceValue = _MRO.GetString(resourcekey);
            }
            else
            {
                // An unrecognized prefix yields an empty string rather than throwing or trying
                // another manager. GetStringValue then turns it into the placeholder text.
                resourceValue = "";
            }


            // May be null when the chosen manager's resources exist but lack the key. If no
            // resources exist under the manager's base name, GetString throws before this point.
            return resourceValue;
        }
    }
}
