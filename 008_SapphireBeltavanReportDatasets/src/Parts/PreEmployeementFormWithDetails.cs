// The parts of the typed DataSet PreEmployeementFormWithDetails that its pieces use and none of them holds (fields, constructors, row class).
namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    public partial class PreEmployeementFormWithDetails {
        private pRptPreEmployeementFormWithDetailsDataTable tablepRptPreEmployeementFormWithDetails;
        public pRptPreEmployeementFormWithDetailsDataTable pRptPreEmployeementFormWithDetails { get { return this.tablepRptPreEmployeementFormWithDetails; } }
        public PreEmployeementFormWithDetails() {
            this.BeginInit();
            this.DataSetName = "PreEmployeementFormWithDetails";
            this.tablepRptPreEmployeementFormWithDetails = new pRptPreEmployeementFormWithDetailsDataTable();
            base.Tables.Add(this.tablepRptPreEmployeementFormWithDetails);
            this.EndInit();
        }
        public override global::System.Data.DataSet Clone() { PreEmployeementFormWithDetails cln = ((PreEmployeementFormWithDetails)(base.Clone())); cln.tablepRptPreEmployeementFormWithDetails = ((pRptPreEmployeementFormWithDetailsDataTable)(cln.Tables["pRptPreEmployeementFormWithDetails"])); if (cln.tablepRptPreEmployeementFormWithDetails != null) cln.tablepRptPreEmployeementFormWithDetails.InitVars(); return cln; }
        public partial class pRptPreEmployeementFormWithDetailsDataTable {
            private global::System.Data.DataColumn columnBvplohcHazardousProcess;
            private global::System.Data.DataColumn columnBvplohcAge;
            private global::System.Data.DataColumn columnBvplohcDepartment;
            private global::System.Data.DataColumn columnBvplohcSignAndSymptoms;
            private global::System.Data.DataColumn columnBvplohcUnFitReason;
            public global::System.Data.DataColumn CodeColumn { get { return this.columnCode; } }
            public global::System.Data.DataColumn EmployeeNameColumn { get { return this.columnEmployeeName; } }
            public global::System.Data.DataColumn MiddleNameColumn { get { return this.columnMiddleName; } }
            public global::System.Data.DataColumn DoctorNameColumn { get { return this.columnDoctorName; } }
            public global::System.Data.DataColumn ExaminationDateColumn { get { return this.columnExaminationDate; } }
            public global::System.Data.DataColumn DateOfJoiningColumn { get { return this.columnDateOfJoining; } }
            public global::System.Data.DataColumn RowMaterialUsedColumn { get { return this.columnRowMaterialUsed; } }
            public global::System.Data.DataColumn ByProductColumn { get { return this.columnByProduct; } }
            public global::System.Data.DataColumn sexColumn { get { return this.columnsex; } }
            public global::System.Data.DataColumn DateOfBirthColumn { get { return this.columnDateOfBirth; } }
            public global::System.Data.DataColumn DepartmentColumn { get { return this.columnDepartment; } }
            public global::System.Data.DataColumn DesignationColumn { get { return this.columnDesignation; } }
            public global::System.Data.DataColumn HazardousProcessColumn { get { return this.columnHazardousProcess; } }
            public global::System.Data.DataColumn ProcessTypeColumn { get { return this.columnProcessType; } }
            public global::System.Data.DataColumn DangerousOperationColumn { get { return this.columnDangerousOperation; } }
            public global::System.Data.DataColumn IdentificationMarkColumn { get { return this.columnIdentificationMark; } }
            public global::System.Data.DataColumn IdentificationMark2Column { get { return this.columnIdentificationMark2; } }
            public global::System.Data.DataColumn FitColumn { get { return this.columnFit; } }
            public global::System.Data.DataColumn ResultColumn { get { return this.columnResult; } }
            public global::System.Data.DataColumn ReasonColumn { get { return this.columnReason; } }
            public global::System.Data.DataColumn FactoryNameColumn { get { return this.columnFactoryName; } }
            public global::System.Data.DataColumn AddressOfFactoryColumn { get { return this.columnAddressOfFactory; } }
            public global::System.Data.DataColumn ResidentialAddressColumn { get { return this.columnResidentialAddress; } }
            public global::System.Data.DataColumn EmployeeCodeColumn { get { return this.columnEmployeeCode; } }
            public global::System.Data.DataColumn ExaminationIdColumn { get { return this.columnExaminationId; } }
            public global::System.Data.DataColumn AgeColumn { get { return this.columnAge; } }
            public global::System.Data.DataColumn FirstNameColumn { get { return this.columnFirstName; } }
            public global::System.Data.DataColumn NatureofJobColumn { get { return this.columnNatureofJob; } }
            public global::System.Data.DataColumn OrganizationNameColumn { get { return this.columnOrganizationName; } }
            public global::System.Data.DataColumn ResiAddreessColumn { get { return this.columnResiAddreess; } }
            public global::System.Data.DataColumn PreFormNoColumn { get { return this.columnPreFormNo; } }
            public global::System.Data.DataColumn PreFormTitleColumn { get { return this.columnPreFormTitle; } }
            public global::System.Data.DataColumn PreFormDetailColumn { get { return this.columnPreFormDetail; } }
            public global::System.Data.DataColumn PreComprehensiveFormNoColumn { get { return this.columnPreComprehensiveFormNo; } }
            public global::System.Data.DataColumn PreComprehensiveFormTitleColumn { get { return this.columnPreComprehensiveFormTitle; } }
            public global::System.Data.DataColumn PreComprehensiveFormDetailColumn { get { return this.columnPreComprehensiveFormDetail; } }
            public global::System.Data.DataColumn FatherNameColumn { get { return this.columnFatherName; } }
            public global::System.Data.DataColumn TorrivoHazardousProcessColumn { get { return this.columnTorrivoHazardousProcess; } }
            public global::System.Data.DataColumn DangerousProcessOperationColumn { get { return this.columnDangerousProcessOperation; } }
            public global::System.Data.DataColumn TorrivoAgeColumn { get { return this.columnTorrivoAge; } }
            public global::System.Data.DataColumn TorrivoDepartmentColumn { get { return this.columnTorrivoDepartment; } }
            public global::System.Data.DataColumn TorrivoSignAndSymptomsColumn { get { return this.columnTorrivoSignAndSymptoms; } }
            public global::System.Data.DataColumn TorrivoUnFitReasonColumn { get { return this.columnTorrivoUnFitReason; } }
            public global::System.Data.DataColumn DateofissuefitnesscertiColumn { get { return this.columnDateofissuefitnesscerti; } }
            public global::System.Data.DataColumn SignatureOrThumbColumn { get { return this.columnSignatureOrThumb; } }
            public global::System.Data.DataColumn DoctorSignatureOrThumbColumn { get { return this.columnDoctorSignatureOrThumb; } }
            public global::System.Data.DataColumn CompanyNameColumn { get { return this.columnCompanyName; } }
            public global::System.Data.DataColumn TemporaryCodeColumn { get { return this.columnTemporaryCode; } }
            public global::System.Data.DataColumn TEmp1Column { get { return this.columnTEmp1; } }
            public global::System.Data.DataColumn IdentificationMarkExaminationColumn { get { return this.columnIdentificationMarkExamination; } }
            public global::System.Data.DataColumn EmployeeTargetGroupNameColumn { get { return this.columnEmployeeTargetGroupName; } }
            public global::System.Data.DataColumn UIDNumberColumn { get { return this.columnUIDNumber; } }
            public global::System.Data.DataColumn QualificationColumn { get { return this.columnQualification; } }
            public global::System.Data.DataColumn JobDescriptionColumn { get { return this.columnJobDescription; } }
            public global::System.Data.DataColumn HabitsColumn { get { return this.columnHabits; } }
            public global::System.Data.DataColumn ExistingDiseaseColumn { get { return this.columnExistingDisease; } }
            public global::System.Data.DataColumn AccidentsColumn { get { return this.columnAccidents; } }
            public global::System.Data.DataColumn OperationColumn { get { return this.columnOperation; } }
            public global::System.Data.DataColumn HistoryMotherColumn { get { return this.columnHistoryMother; } }
            public global::System.Data.DataColumn HistoryFatherColumn { get { return this.columnHistoryFather; } }
            public global::System.Data.DataColumn EmployeeSignColumn { get { return this.columnEmployeeSign; } }
            public global::System.Data.DataColumn HeightColumn { get { return this.columnHeight; } }
            public global::System.Data.DataColumn WeightColumn { get { return this.columnWeight; } }
            public global::System.Data.DataColumn BMIColumn { get { return this.columnBMI; } }
            public global::System.Data.DataColumn BPSysColumn { get { return this.columnBPSys; } }
            public global::System.Data.DataColumn BPDiaColumn { get { return this.columnBPDia; } }
            public global::System.Data.DataColumn RespColumn { get { return this.columnResp; } }
            public global::System.Data.DataColumn PulseColumn { get { return this.columnPulse; } }
            public global::System.Data.DataColumn ChestExpColumn { get { return this.columnChestExp; } }
            public global::System.Data.DataColumn ChestInspColumn { get { return this.columnChestInsp; } }
            public global::System.Data.DataColumn LeftNearVisionColumn { get { return this.columnLeftNearVision; } }
            public global::System.Data.DataColumn RightNearVisionColumn { get { return this.columnRightNearVision; } }
            public global::System.Data.DataColumn LeftDistantVisionColumn { get { return this.columnLeftDistantVision; } }
            public global::System.Data.DataColumn RightDistantVisionColumn { get { return this.columnRightDistantVision; } }
            public global::System.Data.DataColumn ColorVisionColumn { get { return this.columnColorVision; } }
            public global::System.Data.DataColumn RespiratorySystemColumn { get { return this.columnRespiratorySystem; } }
            public global::System.Data.DataColumn RespiratorySystemRemarkColumn { get { return this.columnRespiratorySystemRemark; } }
            public global::System.Data.DataColumn CardioVascularSystemColumn { get { return this.columnCardioVascularSystem; } }
            public global::System.Data.DataColumn CardioVascularSystemRemarkColumn { get { return this.columnCardioVascularSystemRemark; } }
            public global::System.Data.DataColumn NervousSystemColumn { get { return this.columnNervousSystem; } }
            public global::System.Data.DataColumn NervousSystemRemarkColumn { get { return this.columnNervousSystemRemark; } }
            public global::System.Data.DataColumn GenitorUrinarySystemColumn { get { return this.columnGenitorUrinarySystem; } }
            public global::System.Data.DataColumn GenitorUrinarySystemRemarkColumn { get { return this.columnGenitorUrinarySystemRemark; } }
            public global::System.Data.DataColumn MusculoskeletalSystemColumn { get { return this.columnMusculoskeletalSystem; } }
            public global::System.Data.DataColumn MusculoskeletalSystemRemarkColumn { get { return this.columnMusculoskeletalSystemRemark; } }
            public global::System.Data.DataColumn CreatedDateTimeColumn { get { return this.columnCreatedDateTime; } }
            public global::System.Data.DataColumn FitUnFitIdColumn { get { return this.columnFitUnFitId; } }
            public global::System.Data.DataColumn MESquintColumn { get { return this.columnMESquint; } }
            public global::System.Data.DataColumn MESquintRemarkColumn { get { return this.columnMESquintRemark; } }
            public global::System.Data.DataColumn MEOthersColumn { get { return this.columnMEOthers; } }
            public global::System.Data.DataColumn MEOthersRemarkColumn { get { return this.columnMEOthersRemark; } }
            public global::System.Data.DataColumn MEAnemiaColumn { get { return this.columnMEAnemia; } }
            public global::System.Data.DataColumn MEAnemiaRemarkColumn { get { return this.columnMEAnemiaRemark; } }
            public global::System.Data.DataColumn MELymphNodesColumn { get { return this.columnMELymphNodes; } }
            public global::System.Data.DataColumn MELymphNodesRemarkColumn { get { return this.columnMELymphNodesRemark; } }
            public global::System.Data.DataColumn MEMenstrualHistoryColumn { get { return this.columnMEMenstrualHistory; } }
            public global::System.Data.DataColumn MEOtherGynaecIssueColumn { get { return this.columnMEOtherGynaecIssue; } }
            public global::System.Data.DataColumn ObstetricHistoryColumn { get { return this.columnObstetricHistory; } }
            public global::System.Data.DataColumn BvplohcHazardousProcessColumn { get { return this.columnBvplohcHazardousProcess; } }
            public global::System.Data.DataColumn BvplohcAgeColumn { get { return this.columnBvplohcAge; } }
            public global::System.Data.DataColumn BvplohcDepartmentColumn { get { return this.columnBvplohcDepartment; } }
            public global::System.Data.DataColumn BvplohcSignAndSymptomsColumn { get { return this.columnBvplohcSignAndSymptoms; } }
            public global::System.Data.DataColumn BvplohcUnFitReasonColumn { get { return this.columnBvplohcUnFitReason; } }
            public pRptPreEmployeementFormWithDetailsDataTable() { this.TableName = "pRptPreEmployeementFormWithDetails"; this.BeginInit(); this.InitClass(); this.EndInit(); }
            internal pRptPreEmployeementFormWithDetailsDataTable(global::System.Data.DataTable table) { this.TableName = table.TableName; this.InitVars(); }
            public int Count { get { return this.Rows.Count; } }
            public pRptPreEmployeementFormWithDetailsRow this[int index] { get { return ((pRptPreEmployeementFormWithDetailsRow)(this.Rows[index])); } }
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowChanging;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowChanged;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowDeleting;
            public event pRptPreEmployeementFormWithDetailsRowChangeEventHandler pRptPreEmployeementFormWithDetailsRowDeleted;
            protected override global::System.Data.DataTable CreateInstance() { return new pRptPreEmployeementFormWithDetailsDataTable(); }
            public override global::System.Data.DataTable Clone() { pRptPreEmployeementFormWithDetailsDataTable cln = ((pRptPreEmployeementFormWithDetailsDataTable)(base.Clone())); cln.InitVars(); return cln; }
        }
        public partial class pRptPreEmployeementFormWithDetailsRow : global::System.Data.DataRow {
            private pRptPreEmployeementFormWithDetailsDataTable tablepRptPreEmployeementFormWithDetails;
            internal pRptPreEmployeementFormWithDetailsRow(global::System.Data.DataRowBuilder rb) : base(rb) { this.tablepRptPreEmployeementFormWithDetails = ((pRptPreEmployeementFormWithDetailsDataTable)(this.Table)); }
        }
        public delegate void pRptPreEmployeementFormWithDetailsRowChangeEventHandler(object sender, pRptPreEmployeementFormWithDetailsRowChangeEvent e);
        public class pRptPreEmployeementFormWithDetailsRowChangeEvent : global::System.EventArgs {
            public pRptPreEmployeementFormWithDetailsRowChangeEvent(pRptPreEmployeementFormWithDetailsRow row, global::System.Data.DataRowAction action) { this.Row = row; this.Action = action; }
            public pRptPreEmployeementFormWithDetailsRow Row { get; private set; }
            public global::System.Data.DataRowAction Action { get; private set; }
        }
    }
}
