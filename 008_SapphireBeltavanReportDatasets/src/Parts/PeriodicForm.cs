// The parts of the typed DataSet PeriodicForm that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class PeriodicForm {
        private pRptPeriodicFormDataTable tablepRptPeriodicForm;
        public pRptPeriodicFormDataTable pRptPeriodicForm { get { return this.tablepRptPeriodicForm; } }
        public PeriodicForm() {
            this.BeginInit();
            this.DataSetName = "PeriodicForm";
            this.tablepRptPeriodicForm = new pRptPeriodicFormDataTable();
            base.Tables.Add(this.tablepRptPeriodicForm);
            this.EndInit();
        }
        public override global::System.Data.DataSet Clone() { PeriodicForm cln = ((PeriodicForm)(base.Clone())); cln.tablepRptPeriodicForm = ((pRptPeriodicFormDataTable)(cln.Tables["pRptPeriodicForm"])); if (cln.tablepRptPeriodicForm != null) cln.tablepRptPeriodicForm.InitVars(); return cln; }
        public partial class pRptPeriodicFormDataTable {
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
            public global::System.Data.DataColumn NOColumn { get { return this.columnNO; } }
            public global::System.Data.DataColumn SexColumn { get { return this.columnSex; } }
            public global::System.Data.DataColumn AgeColumn { get { return this.columnAge; } }
            public global::System.Data.DataColumn BirthDateColumn { get { return this.columnBirthDate; } }
            public global::System.Data.DataColumn NameColumn { get { return this.columnName; } }
            public global::System.Data.DataColumn DoctorNameColumn { get { return this.columnDoctorName; } }
            public global::System.Data.DataColumn JoiningDateColumn { get { return this.columnJoiningDate; } }
            public global::System.Data.DataColumn YearsColumn { get { return this.columnYears; } }
            public global::System.Data.DataColumn MonthsColumn { get { return this.columnMonths; } }
            public global::System.Data.DataColumn JobyearsColumn { get { return this.columnJobyears; } }
            public global::System.Data.DataColumn HazardousProcessColumn { get { return this.columnHazardousProcess; } }
            public global::System.Data.DataColumn DangerousOperationColumn { get { return this.columnDangerousOperation; } }
            public global::System.Data.DataColumn DateofLeavingColumn { get { return this.columnDateofLeaving; } }
            public global::System.Data.DataColumn RowMaterialUsedColumn { get { return this.columnRowMaterialUsed; } }
            public global::System.Data.DataColumn ByProductColumn { get { return this.columnByProduct; } }
            public global::System.Data.DataColumn DepartmentColumn { get { return this.columnDepartment; } }
            public global::System.Data.DataColumn OccuptionColumn { get { return this.columnOccuption; } }
            public global::System.Data.DataColumn NatureOfTestColumn { get { return this.columnNatureOfTest; } }
            public global::System.Data.DataColumn SignAndSymptomsColumn { get { return this.columnSignAndSymptoms; } }
            public global::System.Data.DataColumn DateOfTransferColumn { get { return this.columnDateOfTransfer; } }
            public global::System.Data.DataColumn ReasonForTransferColumn { get { return this.columnReasonForTransfer; } }
            public global::System.Data.DataColumn FitUnfitColumn { get { return this.columnFitUnfit; } }
            public global::System.Data.DataColumn FitUnfitTitleColumn { get { return this.columnFitUnfitTitle; } }
            public global::System.Data.DataColumn TempWithdrawDurationColumn { get { return this.columnTempWithdrawDuration; } }
            public global::System.Data.DataColumn ReasonColumn { get { return this.columnReason; } }
            public global::System.Data.DataColumn DateOfDeclaringUnfitColumn { get { return this.columnDateOfDeclaringUnfit; } }
            public global::System.Data.DataColumn DateofissuefitnesscertiColumn { get { return this.columnDateofissuefitnesscerti; } }
            public global::System.Data.DataColumn ResultColumn { get { return this.columnResult; } }
            public global::System.Data.DataColumn ExaminationDateColumn { get { return this.columnExaminationDate; } }
            public global::System.Data.DataColumn ExaminationIdColumn { get { return this.columnExaminationId; } }
            public global::System.Data.DataColumn ProcessTypeTitleColumn { get { return this.columnProcessTypeTitle; } }
            public global::System.Data.DataColumn WithdrawDurationColumn { get { return this.columnWithdrawDuration; } }
            public global::System.Data.DataColumn SkillTitleColumn { get { return this.columnSkillTitle; } }
            public global::System.Data.DataColumn OrganizationNameColumn { get { return this.columnOrganizationName; } }
            public global::System.Data.DataColumn NatureOfTestNonHazardousColumn { get { return this.columnNatureOfTestNonHazardous; } }
            public global::System.Data.DataColumn CompanyNameColumn { get { return this.columnCompanyName; } }
            public global::System.Data.DataColumn FormNoColumn { get { return this.columnFormNo; } }
            public global::System.Data.DataColumn FormTitleColumn { get { return this.columnFormTitle; } }
            public global::System.Data.DataColumn FormDetailColumn { get { return this.columnFormDetail; } }
            public global::System.Data.DataColumn ComprehensiveFormNoColumn { get { return this.columnComprehensiveFormNo; } }
            public global::System.Data.DataColumn ComprehensiveFormTitleColumn { get { return this.columnComprehensiveFormTitle; } }
            public global::System.Data.DataColumn ComprehensiveFormDetailColumn { get { return this.columnComprehensiveFormDetail; } }
            public global::System.Data.DataColumn PreComprehensiveFormNoColumn { get { return this.columnPreComprehensiveFormNo; } }
            public global::System.Data.DataColumn PreComprehensiveFormTitleColumn { get { return this.columnPreComprehensiveFormTitle; } }
            public global::System.Data.DataColumn PreComprehensiveFormDetailColumn { get { return this.columnPreComprehensiveFormDetail; } }
            public global::System.Data.DataColumn EmployeePermanentAddressColumn { get { return this.columnEmployeePermanentAddress; } }
            public global::System.Data.DataColumn EmployeeTemporaryAddressColumn { get { return this.columnEmployeeTemporaryAddress; } }
            public global::System.Data.DataColumn FatherNameColumn { get { return this.columnFatherName; } }
            public global::System.Data.DataColumn IdentificationMark1Column { get { return this.columnIdentificationMark1; } }
            public global::System.Data.DataColumn IdentificationMark2Column { get { return this.columnIdentificationMark2; } }
            public global::System.Data.DataColumn LastExaminationDateColumn { get { return this.columnLastExaminationDate; } }
            public global::System.Data.DataColumn CompanyAddressColumn { get { return this.columnCompanyAddress; } }
            public global::System.Data.DataColumn EyesightResultColumn { get { return this.columnEyesightResult; } }
            public global::System.Data.DataColumn NatureoftestsresultsColumn { get { return this.columnNatureoftestsresults; } }
            public global::System.Data.DataColumn DoctorSignatureColumn { get { return this.columnDoctorSignature; } }
            public global::System.Data.DataColumn DiagnosisColumn { get { return this.columnDiagnosis; } }
            public global::System.Data.DataColumn TorrivoHazardousProcessColumn { get { return this.columnTorrivoHazardousProcess; } }
            public global::System.Data.DataColumn DangerousProcessOperationColumn { get { return this.columnDangerousProcessOperation; } }
            public global::System.Data.DataColumn NatureofjobOccupationColumn { get { return this.columnNatureofjobOccupation; } }
            public global::System.Data.DataColumn TorrivoNatureoftestsandResultsColumn { get { return this.columnTorrivoNatureoftestsandResults; } }
            public global::System.Data.DataColumn TorrivoSignAndSymptomsColumn { get { return this.columnTorrivoSignAndSymptoms; } }
            public global::System.Data.DataColumn TorrivoFitReasonColumn { get { return this.columnTorrivoFitReason; } }
            public global::System.Data.DataColumn TorrivoFitDateOfDeclaringUnfitColumn { get { return this.columnTorrivoFitDateOfDeclaringUnfit; } }
            public global::System.Data.DataColumn TorrivoUnFitReasonColumn { get { return this.columnTorrivoUnFitReason; } }
            public global::System.Data.DataColumn TorrivoUnFitDateOfDeclaringUnfitColumn { get { return this.columnTorrivoUnFitDateOfDeclaringUnfit; } }
            public global::System.Data.DataColumn TorrivowithdrawlDurationColumn { get { return this.columnTorrivowithdrawlDuration; } }
            public global::System.Data.DataColumn TorrivoRowMaterialUsedColumn { get { return this.columnTorrivoRowMaterialUsed; } }
            public global::System.Data.DataColumn TorrivoOccuptionColumn { get { return this.columnTorrivoOccuption; } }
            public global::System.Data.DataColumn ContractorOrRegularColumn { get { return this.columnContractorOrRegular; } }
            public global::System.Data.DataColumn SetupFromDateColumn { get { return this.columnSetupFromDate; } }
            public global::System.Data.DataColumn CodeColumn { get { return this.columnCode; } }
            public global::System.Data.DataColumn LeftNearVisionColumn { get { return this.columnLeftNearVision; } }
            public global::System.Data.DataColumn RightNearVisionColumn { get { return this.columnRightNearVision; } }
            public global::System.Data.DataColumn LeftDistantVisionColumn { get { return this.columnLeftDistantVision; } }
            public global::System.Data.DataColumn RightDistantVisionColumn { get { return this.columnRightDistantVision; } }
            public global::System.Data.DataColumn LeftVesselsColumn { get { return this.columnLeftVessels; } }
            public global::System.Data.DataColumn LeftOpticDiscColumn { get { return this.columnLeftOpticDisc; } }
            public global::System.Data.DataColumn LeftPeripheralColumn { get { return this.columnLeftPeripheral; } }
            public global::System.Data.DataColumn LeftMaculaColumn { get { return this.columnLeftMacula; } }
            public global::System.Data.DataColumn LeftColorVisionColumn { get { return this.columnLeftColorVision; } }
            public global::System.Data.DataColumn RightVesselsColumn { get { return this.columnRightVessels; } }
            public global::System.Data.DataColumn RightOpticDiscColumn { get { return this.columnRightOpticDisc; } }
            public global::System.Data.DataColumn RightPeripheralColumn { get { return this.columnRightPeripheral; } }
            public global::System.Data.DataColumn RightMaculaColumn { get { return this.columnRightMacula; } }
            public global::System.Data.DataColumn RightColorVisionColumn { get { return this.columnRightColorVision; } }
            public global::System.Data.DataColumn VisualAcuityColumn { get { return this.columnVisualAcuity; } }
            public global::System.Data.DataColumn ColorVisionColumn { get { return this.columnColorVision; } }
            public global::System.Data.DataColumn DepthPerceptionColumn { get { return this.columnDepthPerception; } }
            public global::System.Data.DataColumn ContractorColumn { get { return this.columnContractor; } }
            public global::System.Data.DataColumn FieldVisionColumn { get { return this.columnFieldVision; } }
            public global::System.Data.DataColumn AddressOfFactoryColumn { get { return this.columnAddressOfFactory; } }
            public pRptPeriodicFormDataTable() { this.TableName = "pRptPeriodicForm"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            internal pRptPeriodicFormDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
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
            public int Count { get { return this.Rows.Count; } }
            public pRptPeriodicFormRow this[int index] { get { return ((pRptPeriodicFormRow)(this.Rows[index])); } }
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowChanging;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowChanged;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowDeleting;
            public event pRptPeriodicFormRowChangeEventHandler pRptPeriodicFormRowDeleted;
            protected override global::System.Data.DataTable CreateInstance() { return new pRptPeriodicFormDataTable(); }
            public override global::System.Data.DataTable Clone() { pRptPeriodicFormDataTable cln = ((pRptPeriodicFormDataTable)(base.Clone())); cln.InitVars(); return cln; }
        }
        public partial class pRptPeriodicFormRow : global::System.Data.DataRow {
            private pRptPeriodicFormDataTable tablepRptPeriodicForm;
            internal pRptPeriodicFormRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptPeriodicForm = ((pRptPeriodicFormDataTable)(this.Table)); }
        }
        public delegate void pRptPeriodicFormRowChangeEventHandler(object sender, pRptPeriodicFormRowChangeEvent e);
        public class pRptPeriodicFormRowChangeEvent : global::System.EventArgs {
            public pRptPeriodicFormRowChangeEvent(pRptPeriodicFormRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptPeriodicFormRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
