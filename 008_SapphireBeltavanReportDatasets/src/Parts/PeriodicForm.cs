// The parts of the typed DataSet PeriodicForm that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class PeriodicForm {
        /// <summary>
        /// Holds the DataSet's one typed table. The constructor sets it, and Clone sets it again on
        /// the copy, because a cloned DataSet holds new table objects.
        /// </summary>
        private pRptPeriodicFormDataTable tablepRptPeriodicForm;
        /// <summary>
        /// Returns the cached field with no lookup. It is null on a clone that held no table named
        /// "pRptPeriodicForm".
        /// </summary>
        public pRptPeriodicFormDataTable pRptPeriodicForm { get { return this.tablepRptPeriodicForm; } }
        /// <summary>
        /// The table's constructor names it "pRptPeriodicForm" before it is added to Tables, and
        /// Clone depends on that exact name to find it again.
        /// </summary>
        public PeriodicForm() {
            // BeginInit and EndInit mark the creation and Add of the table as one initialization
            // of the DataSet.
            this.BeginInit();
            this.DataSetName = "PeriodicForm";
            this.tablepRptPeriodicForm = new pRptPeriodicFormDataTable();
            // After Add, the field and Tables["pRptPeriodicForm"] refer to the same table.
            base.Tables.Add(this.tablepRptPeriodicForm);
            this.EndInit();
        }
        /// <summary>
        /// base.Clone copies the schema without rows. The copy's field is then looked up by name,
        /// where an unknown name gives null and skips InitVars. When the table is found, InitVars
        /// rebinds each of its column fields to the copy's own columns by name, as the table-level
        /// Clone below also does.
        /// </summary>
        public override global::System.Data.DataSet Clone() { PeriodicForm cln = ((PeriodicForm)(base.Clone())); cln.tablepRptPeriodicForm = ((pRptPeriodicFormDataTable)(cln.Tables["pRptPeriodicForm"])); if (cln.tablepRptPeriodicForm != null) cln.tablepRptPeriodicForm.InitVars(); return cln; }
        public partial class pRptPeriodicFormDataTable {
            /// <summary>
            /// Each field caches the DataColumn whose name is the field name without the column
            /// prefix, as InitVars assigns them. A field is only as current as the last InitVars
            /// call on this table.
            /// </summary>
            private global::System.Data.DataColumn columnNO;
            private global::System.Data.DataColumn columnSex;
            private global::System.Data.DataColumn columnAge;
            private global::System.Data.DataColumn columnBirthDate;
            private global::System.Data.DataColumn columnName;
            private global::System.Data.DataColumn columnDoctorName;
            private global::System.Data.DataColumn columnJoiningDate;
            private global::System.Data.DataColumn columnYears;
            private global::System.Data.DataColumn columnMonths;
            private global::System.Data.DataColumn columnJobyears;
            /// <summary>
            /// HazardousProcess here and TorrivoHazardousProcess below are read from different
            /// column names, so each field has its own value.
            /// </summary>
            private global::System.Data.DataColumn columnHazardousProcess;
            private global::System.Data.DataColumn columnDangerousOperation;
            private global::System.Data.DataColumn columnDateofLeaving;
            private global::System.Data.DataColumn columnRowMaterialUsed;
            private global::System.Data.DataColumn columnByProduct;
            private global::System.Data.DataColumn columnDepartment;
            private global::System.Data.DataColumn columnOccuption;
            private global::System.Data.DataColumn columnNatureOfTest;
            private global::System.Data.DataColumn columnSignAndSymptoms;
            private global::System.Data.DataColumn columnDateOfTransfer;
            private global::System.Data.DataColumn columnReasonForTransfer;
            private global::System.Data.DataColumn columnFitUnfit;
            private global::System.Data.DataColumn columnFitUnfitTitle;
            /// <summary>
            /// TempWithdrawDuration, WithdrawDuration and TorrivowithdrawlDuration are three
            /// separate columns, each bound to its own field.
            /// </summary>
            private global::System.Data.DataColumn columnTempWithdrawDuration;
            private global::System.Data.DataColumn columnReason;
            private global::System.Data.DataColumn columnDateOfDeclaringUnfit;
            private global::System.Data.DataColumn columnDateofissuefitnesscerti;
            private global::System.Data.DataColumn columnResult;
            private global::System.Data.DataColumn columnExaminationDate;
            private global::System.Data.DataColumn columnExaminationId;
            private global::System.Data.DataColumn columnProcessTypeTitle;
            private global::System.Data.DataColumn columnWithdrawDuration;
            private global::System.Data.DataColumn columnSkillTitle;
            private global::System.Data.DataColumn columnOrganizationName;
            private global::System.Data.DataColumn columnNatureOfTestNonHazardous;
            private global::System.Data.DataColumn columnCompanyName;
            /// <summary>
            /// The Form, ComprehensiveForm and PreComprehensiveForm groups each have their own No,
            /// Title and Detail columns, and none shares a field with another group.
            /// </summary>
            private global::System.Data.DataColumn columnFormNo;
            private global::System.Data.DataColumn columnFormTitle;
            private global::System.Data.DataColumn columnFormDetail;
            private global::System.Data.DataColumn columnComprehensiveFormNo;
            private global::System.Data.DataColumn columnComprehensiveFormTitle;
            private global::System.Data.DataColumn columnComprehensiveFormDetail;
            private global::System.Data.DataColumn columnPreComprehensiveFormNo;
            private global::System.Data.DataColumn columnPreComprehensiveFormTitle;
            private global::System.Data.DataColumn columnPreComprehensiveFormDetail;
            private global::System.Data.DataColumn columnEmployeePermanentAddress;
            private global::System.Data.DataColumn columnEmployeeTemporaryAddress;
            private global::System.Data.DataColumn columnFatherName;
            private global::System.Data.DataColumn columnIdentificationMark1;
            private global::System.Data.DataColumn columnIdentificationMark2;
            private global::System.Data.DataColumn columnLastExaminationDate;
            private global::System.Data.DataColumn columnCompanyAddress;
            private global::System.Data.DataColumn columnEyesightResult;
            private global::System.Data.DataColumn columnNatureoftestsresults;
            private global::System.Data.DataColumn columnDoctorSignature;
            private global::System.Data.DataColumn columnDiagnosis;
            private global::System.Data.DataColumn columnTorrivoHazardousProcess;
            private global::System.Data.DataColumn columnDangerousProcessOperation;
            private global::System.Data.DataColumn columnNatureofjobOccupation;
            private global::System.Data.DataColumn columnTorrivoNatureoftestsandResults;
            private global::System.Data.DataColumn columnTorrivoSignAndSymptoms;
            private global::System.Data.DataColumn columnTorrivoFitReason;
            private global::System.Data.DataColumn columnTorrivoFitDateOfDeclaringUnfit;
            private global::System.Data.DataColumn columnTorrivoUnFitReason;
            private global::System.Data.DataColumn columnTorrivoUnFitDateOfDeclaringUnfit;
            private global::System.Data.DataColumn columnTorrivowithdrawlDuration;
            private global::System.Data.DataColumn columnTorrivoRowMaterialUsed;
            private global::System.Data.DataColumn columnTorrivoOccuption;
            private global::System.Data.DataColumn columnContractorOrRegular;
            private global::System.Data.DataColumn columnSetupFromDate;
            private global::System.Data.DataColumn columnCode;
            /// <summary>
            /// The Left and Right fields come in pairs, and each member of a pair is bound to its
            /// own column name.
            /// </summary>
            private global::System.Data.DataColumn columnLeftNearVision;
            private global::System.Data.DataColumn columnRightNearVision;
            private global::System.Data.DataColumn columnLeftDistantVision;
            private global::System.Data.DataColumn columnRightDistantVision;
            private global::System.Data.DataColumn columnLeftVessels;
            private global::System.Data.DataColumn columnLeftOpticDisc;
            private global::System.Data.DataColumn columnLeftPeripheral;
            private global::System.Data.DataColumn columnLeftMacula;
            private global::System.Data.DataColumn columnLeftColorVision;
            private global::System.Data.DataColumn columnRightVessels;
            private global::System.Data.DataColumn columnRightOpticDisc;
            private global::System.Data.DataColumn columnRightPeripheral;
            private global::System.Data.DataColumn columnRightMacula;
            private global::System.Data.DataColumn columnRightColorVision;
            private global::System.Data.DataColumn columnVisualAcuity;
            private global::System.Data.DataColumn columnColorVision;
            private global::System.Data.DataColumn columnDepthPerception;
            private global::System.Data.DataColumn columnContractor;
            private global::System.Data.DataColumn columnFieldVision;
            private global::System.Data.DataColumn columnAddressOfFactory;
            /// <summary>
            /// Sets the table name before BeginInit, which puts "pRptPeriodicForm" in place for the
            /// DataSet's Clone lookup. InitClass runs between BeginInit and EndInit.
            /// </summary>
            public pRptPeriodicFormDataTable() { this.TableName = "pRptPeriodicForm"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            /// <summary>
            /// Copies only the name of the given table, with none of its columns or rows. Its
            /// Columns collection is still empty when InitVars runs, so every column field becomes
            /// null; for example, Columns["NO"] finds nothing and columnNO is null. The fields gain
            /// real columns only once columns with these names exist and InitVars runs again.
            /// </summary>
            internal pRptPeriodicFormDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            /// <summary>
            /// Rebinds each column field from this table's Columns by exact name. A name with no
            /// matching column gives null for that field instead of throwing. Changing a key such
            /// as "Occuption" or "RowMaterialUsed" without changing the column's name, or the
            /// reverse, leaves that field null with no error. It adds, removes or checks no
            /// columns.
            /// </summary>
            internal void InitVars() {
                this.columnNO = base.Columns["NO"];
                this.columnSex = base.Columns["Sex"];
                this.columnAge = base.Columns["Age"];
                this.columnBirthDate = base.Columns["BirthDate"];
                this.columnName = base.Columns["Name"];
                this.columnDoctorName = base.Columns["DoctorName"];
                this.columnJoiningDate = base.Columns["JoiningDate"];
                this.columnYears = base.Columns["Years"];
                this.columnMonths = base.Columns["Months"];
                this.columnJobyears = base.Columns["Jobyears"];
                this.columnHazardousProcess = base.Columns["HazardousProcess"];
                this.columnDangerousOperation = base.Columns["DangerousOperation"];
                this.columnDateofLeaving = base.Columns["DateofLeaving"];
                this.columnRowMaterialUsed = base.Columns["RowMaterialUsed"];
                this.columnByProduct = base.Columns["ByProduct"];
                this.columnDepartment = base.Columns["Department"];
                this.columnOccuption = base.Columns["Occuption"];
                this.columnNatureOfTest = base.Columns["NatureOfTest"];
                this.columnSignAndSymptoms = base.Columns["SignAndSymptoms"];
                this.columnDateOfTransfer = base.Columns["DateOfTransfer"];
                this.columnReasonForTransfer = base.Columns["ReasonForTransfer"];
                this.columnFitUnfit = base.Columns["FitUnfit"];
                this.columnFitUnfitTitle = base.Columns["FitUnfitTitle"];
                this.columnTempWithdrawDuration = base.Columns["TempWithdrawDuration"];
                this.columnReason = base.Columns["Reason"];
                this.columnDateOfDeclaringUnfit = base.Columns["DateOfDeclaringUnfit"];
                this.columnDateofissuefitnesscerti = base.Columns["Dateofissuefitnesscerti"];
                this.columnResult = base.Columns["Result"];
                this.columnExaminationDate = base.Columns["ExaminationDate"];
                this.columnExaminationId = base.Columns["ExaminationId"];
                this.columnProcessTypeTitle = base.Columns["ProcessTypeTitle"];
                this.columnWithdrawDuration = base.Columns["WithdrawDuration"];
                this.columnSkillTitle = base.Columns["SkillTitle"];
                this.columnOrganizationName = base.Columns["OrganizationName"];
                this.columnNatureOfTestNonHazardous = base.Columns["NatureOfTestNonHazardous"];
                this.columnCompanyName = base.Columns["CompanyName"];
                this.columnFormNo = base.Columns["FormNo"];
                this.columnFormTitle = base.Columns["FormTitle"];
                this.columnFormDetail = base.Columns["FormDetail"];
                this.columnComprehensiveFormNo = base.Columns["ComprehensiveFormNo"];
                this.columnComprehensiveFormTitle = base.Columns["ComprehensiveFormTitle"];
                this.columnComprehensiveFormDetail = base.Columns["ComprehensiveFormDetail"];
                this.columnPreComprehensiveFormNo = base.Columns["PreComprehensiveFormNo"];
                this.columnPreComprehensiveFormTitle = base.Columns["PreComprehensiveFormTitle"];
                this.columnPreComprehensiveFormDetail = base.Columns["PreComprehensiveFormDetail"];
                this.columnEmployeePermanentAddress = base.Columns["EmployeePermanentAddress"];
                this.columnEmployeeTemporaryAddress = base.Columns["EmployeeTemporaryAddress"];
                this.columnFatherName = base.Columns["FatherName"];
                this.columnIdentificationMark1 = base.Columns["IdentificationMark1"];
                this.columnIdentificationMark2 = base.Columns["IdentificationMark2"];
                this.columnLastExaminationDate = base.Columns["LastExaminationDate"];
                this.columnCompanyAddress = base.Columns["CompanyAddress"];
                this.columnEyesightResult = base.Columns["EyesightResult"];
                this.columnNatureoftestsresults = base.Columns["Natureoftestsresults"];
                this.columnDoctorSignature = base.Columns["DoctorSignature"];
                this.columnDiagnosis = base.Columns["Diagnosis"];
                this.columnTorrivoHazardousProcess = base.Columns["TorrivoHazardousProcess"];
                this.columnDangerousProcessOperation = base.Columns["DangerousProcessOperation"];
                this.columnNatureofjobOccupation = base.Columns["NatureofjobOccupation"];
                this.columnTorrivoNatureoftestsandResults = base.Columns["TorrivoNatureoftestsandResults"];
                this.columnTorrivoSignAndSymptoms = base.Columns["TorrivoSignAndSymptoms"];
                this.columnTorrivoFitReason = base.Columns["TorrivoFitReason"];
                this.columnTorrivoFitDateOfDeclaringUnfit = base.Columns["TorrivoFitDateOfDeclaringUnfit"];
                this.columnTorrivoUnFitReason = base.Columns["TorrivoUnFitReason"];
                this.columnTorrivoUnFitDateOfDeclaringUnfit = base.Columns["TorrivoUnFitDateOfDeclaringUnfit"];
                this.columnTorrivowithdrawlDuration = base.Columns["TorrivowithdrawlDuration"];
                this.columnTorrivoRowMaterialUsed = base.Columns["TorrivoRowMaterialUsed"];
                this.columnTorrivoOccuption = base.Columns["TorrivoOccuption"];
                this.columnContractorOrRegular = base.Columns["ContractorOrRegular"];
                this.columnSetupFromDate = base.Columns["SetupFromDate"];
                this.columnCode = base.Columns["Code"];
                this.columnLeftNearVision = base.Columns["LeftNearVision"];
                this.columnRightNearVision = base.Columns["RightNearVision"];
                this.columnLeftDistantVision = base.Columns["LeftDistantVision"];
                this.columnRightDistantVision = base.Columns["RightDistantVision"];
                this.columnLeftVessels = base.Columns["LeftVessels"];
                this.columnLeftOpticDisc = base.Columns["LeftOpticDisc"];
                this.columnLeftPeripheral = base.Columns["LeftPeripheral"];
                this.columnLeftMacula = base.Columns["LeftMacula"];
                this.columnLeftColorVision = base.Columns["LeftColorVision"];
                this.columnRightVessels = base.Columns["RightVessels"];
                this.columnRightOpticDisc = base.Columns["RightOpticDisc"];
                this.columnRightPeripheral = base.Columns["RightPeripheral"];
                this.columnRightMacula = base.Columns["RightMacula"];
                this.columnRightColorVision = base.Columns["RightColorVision"];
                this.columnVisualAcuity = base.Columns["VisualAcuity"];
                this.columnColorVision = base.Columns["ColorVision"];
                this.columnDepthPerception = base.Columns["DepthPerception"];
                this.columnContractor = base.Columns["Contractor"];
                this.columnFieldVision = base.Columns["FieldVision"];
                this.columnAddressOfFactory = base.Columns["AddressOfFactory"];
            }
            /// <summary>
            /// Four typed events whose handlers receive the row as pRptPeriodicFormRow together
            /// with its DataRowAction, so subscribers need no cast from DataRow.
            /// </summary>
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowChanging;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowChanged;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowDeleting;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowDeleted;
            /// <summary>
            /// DataTable calls CreateInstance when it clones or copies the table, so the new table
            /// is a pRptPeriodicFormDataTable and the cast in Clone below holds.
            /// </summary>
            protected override global::System.Data.DataTable CreateInstance() { return new pRptPeriodicFormDataTable(); }
            /// <summary>
            /// InitVars runs on the clone so that each of its column fields points into the clone's
            /// own Columns, not at the columns of this table.
            /// </summary>
            public override global::System.Data.DataTable Clone() { pRptPeriodicFormDataTable cln = ((pRptPeriodicFormDataTable)(base.Clone())); cln.InitVars(); return cln; }
        }
        public partial class pRptPeriodicFormRow : global::System.Data.DataRow {
            private pRptPeriodicFormDataTable tablepRptPeriodicForm;
            /// <summary>
            /// The cast holds only when the builder comes from a pRptPeriodicFormDataTable; a
            /// builder from any other table type would make it throw InvalidCastException.
            /// </summary>
            internal pRptPeriodicFormRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptPeriodicForm = ((pRptPeriodicFormDataTable)(this.Table)); }
        }
        /// <summary>
        /// The handler shape for the four events above: the sender plus args that carry the typed
        /// row.
        /// </summary>
        public delegate void pRptPeriodicFormRowChangeEventHandler(object sender, pRptPeriodicFormRowChangeEvent e);
        public class pRptPeriodicFormRowChangeEvent : global::System.EventArgs {
            /// <summary>
            /// Row and Action are set only here, and the private setters keep them fixed for the
            /// life of the args object.
            /// </summary>
            public pRptPeriodicFormRowChangeEvent(pRptPeriodicFormRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptPeriodicFormRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
