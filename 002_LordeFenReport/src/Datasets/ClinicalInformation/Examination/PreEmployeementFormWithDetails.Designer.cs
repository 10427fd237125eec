#pragma warning disable 1591

namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
    [global::System.Serializable()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    [global::System.ComponentModel.ToolboxItem(true)]
    [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedDataSetSchema")]
    [global::System.Xml.Serialization.XmlRootAttribute("PreEmployeementFormWithDetails")]
    [global::System.ComponentModel.Design.HelpKeywordAttribute("vs.data.DataSet")]
    public partial class PreEmployeementFormWithDetails : global::System.Data.DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
        [global::System.Serializable()]
        [global::System.Xml.Serialization.XmlSchemaProviderAttribute("GetTypedTableSchema")]
        public partial class pRptPreEmployeementFormWithDetailsDataTable : global::System.Data.TypedTableBase<pRptPreEmployeementFormWithDetailsRow> {
            
            private global::System.Data.DataColumn columnCode;
            
            private global::System.Data.DataColumn columnEmployeeName;
            
            private global::System.Data.DataColumn columnMiddleName;
            
            private global::System.Data.DataColumn columnDoctorName;
            
            private global::System.Data.DataColumn columnExaminationDate;
            
            private global::System.Data.DataColumn columnDateOfJoining;
            
            private global::System.Data.DataColumn columnRowMaterialUsed;
            
            private global::System.Data.DataColumn columnByProduct;
            
            private global::System.Data.DataColumn columnsex;
            
            private global::System.Data.DataColumn columnDateOfBirth;
            
            private global::System.Data.DataColumn columnDepartment;
            
            private global::System.Data.DataColumn columnDesignation;
            
            private global::System.Data.DataColumn columnHazardousProcess;
            
            private global::System.Data.DataColumn columnProcessType;
            
            private global::System.Data.DataColumn columnDangerousOperation;
            
            private global::System.Data.DataColumn columnIdentificationMark;
            
            private global::System.Data.DataColumn columnIdentificationMark2;
            
            private global::System.Data.DataColumn columnFit;
            
            private global::System.Data.DataColumn columnResult;
            
            private global::System.Data.DataColumn columnReason;
            
            private global::System.Data.DataColumn columnFactoryName;
            
            private global::System.Data.DataColumn columnAddressOfFactory;
            
            private global::System.Data.DataColumn columnResidentialAddress;
            
            private global::System.Data.DataColumn columnEmployeeCode;
            
            private global::System.Data.DataColumn columnExaminationId;
            
            private global::System.Data.DataColumn columnAge;
            
            private global::System.Data.DataColumn columnFirstName;
            
            private global::System.Data.DataColumn columnNatureofJob;
            
            private global::System.Data.DataColumn columnOrganizationName;
            
            private global::System.Data.DataColumn columnResiAddreess;
            
            private global::System.Data.DataColumn columnPreFormNo;
            
            private global::System.Data.DataColumn columnPreFormTitle;
            
            private global::System.Data.DataColumn columnPreFormDetail;
            
            private global::System.Data.DataColumn columnPreComprehensiveFormNo;
            
            private global::System.Data.DataColumn columnPreComprehensiveFormTitle;
            
            private global::System.Data.DataColumn columnPreComprehensiveFormDetail;
            
            private global::System.Data.DataColumn columnFatherName;
            
            private global::System.Data.DataColumn columnTorrivoHazardousProcess;
            
            private global::System.Data.DataColumn columnDangerousProcessOperation;
            
            private global::System.Data.DataColumn columnTorrivoAge;
            
            private global::System.Data.DataColumn columnTorrivoDepartment;
            
            private global::System.Data.DataColumn columnTorrivoSignAndSymptoms;
            
            private global::System.Data.DataColumn columnTorrivoUnFitReason;
            
            private global::System.Data.DataColumn columnDateofissuefitnesscerti;
            
            private global::System.Data.DataColumn columnSignatureOrThumb;
            
            private global::System.Data.DataColumn columnDoctorSignatureOrThumb;
            
            private global::System.Data.DataColumn columnCompanyName;
            
            private global::System.Data.DataColumn columnTemporaryCode;
            
            private global::System.Data.DataColumn columnTEmp1;
            
            private global::System.Data.DataColumn columnIdentificationMarkExamination;
            
            private global::System.Data.DataColumn columnEmployeeTargetGroupName;
            
            private global::System.Data.DataColumn columnUIDNumber;
            
            private global::System.Data.DataColumn columnQualification;
            
            private global::System.Data.DataColumn columnJobDescription;
            
            private global::System.Data.DataColumn columnHabits;
            
            private global::System.Data.DataColumn columnExistingDisease;
            
            private global::System.Data.DataColumn columnAccidents;
            
            private global::System.Data.DataColumn columnOperation;
            
            private global::System.Data.DataColumn columnHistoryMother;
            
            private global::System.Data.DataColumn columnHistoryFather;
            
            private global::System.Data.DataColumn columnEmployeeSign;
            
            private global::System.Data.DataColumn columnHeight;
            
            private global::System.Data.DataColumn columnWeight;
            
            private global::System.Data.DataColumn columnBMI;
            
            private global::System.Data.DataColumn columnBPSys;
            
            private global::System.Data.DataColumn columnBPDia;
            
            private global::System.Data.DataColumn columnResp;
            
            private global::System.Data.DataColumn columnPulse;
            
            private global::System.Data.DataColumn columnChestExp;
            
            private global::System.Data.DataColumn columnChestInsp;
            
            private global::System.Data.DataColumn columnLeftNearVision;
            
            private global::System.Data.DataColumn columnRightNearVision;
            
            private global::System.Data.DataColumn columnLeftDistantVision;
            
            private global::System.Data.DataColumn columnRightDistantVision;
            
            private global::System.Data.DataColumn columnColorVision;
            
            private global::System.Data.DataColumn columnRespiratorySystem;
            
            private global::System.Data.DataColumn columnRespiratorySystemRemark;
            
            private global::System.Data.DataColumn columnCardioVascularSystem;
            
            private global::System.Data.DataColumn columnCardioVascularSystemRemark;
            
            private global::System.Data.DataColumn columnNervousSystem;
            
            private global::System.Data.DataColumn columnNervousSystemRemark;
            
            private global::System.Data.DataColumn columnGenitorUrinarySystem;
            
            private global::System.Data.DataColumn columnGenitorUrinarySystemRemark;
            
            private global::System.Data.DataColumn columnMusculoskeletalSystem;
            
            private global::System.Data.DataColumn columnMusculoskeletalSystemRemark;
            
            private global::System.Data.DataColumn columnCreatedDateTime;
            
            private global::System.Data.DataColumn columnFitUnFitId;
            
            private global::System.Data.DataColumn columnMESquint;
            
            private global::System.Data.DataColumn columnMESquintRemark;
            
            private global::System.Data.DataColumn columnMEOthers;
            
            private global::System.Data.DataColumn columnMEOthersRemark;
            
            private global::System.Data.DataColumn columnMEAnemia;
            
            private global::System.Data.DataColumn columnMEAnemiaRemark;
            
            private global::System.Data.DataColumn columnMELymphNodes;
            
            private global::System.Data.DataColumn columnMELymphNodesRemark;
            
            private global::System.Data.DataColumn columnMEMenstrualHistory;
            
            private global::System.Data.DataColumn columnMEOtherGynaecIssue;
            
            private global::System.Data.DataColumn columnObstetricHistory;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnCode = base.Columns["Code"];
                this.columnEmployeeName = base.Columns["EmployeeName"];
                this.columnMiddleName = base.Columns["MiddleName"];
                this.columnDoctorName = base.Columns["DoctorName"];
                this.columnExaminationDate = base.Columns["ExaminationDate"];
                this.columnDateOfJoining = base.Columns["DateOfJoining"];
                this.columnRowMaterialUsed = base.Columns["RowMaterialUsed"];
                this.columnByProduct = base.Columns["ByProduct"];
                this.columnsex = base.Columns["sex"];
                this.columnDateOfBirth = base.Columns["DateOfBirth"];
                this.columnDepartment = base.Columns["Department"];
                this.columnDesignation = base.Columns["Designation"];
                this.columnHazardousProcess = base.Columns["HazardousProcess"];
                this.columnProcessType = base.Columns["ProcessType"];
                this.columnDangerousOperation = base.Columns["DangerousOperation"];
                this.columnIdentificationMark = base.Columns["IdentificationMark"];
                this.columnIdentificationMark2 = base.Columns["IdentificationMark2"];
                this.columnFit = base.Columns["Fit"];
                this.columnResult = base.Columns["Result"];
                this.columnReason = base.Columns["Reason"];
                this.columnFactoryName = base.Columns["FactoryName"];
                this.columnAddressOfFactory = base.Columns["AddressOfFactory"];
                this.columnResidentialAddress = base.Columns["ResidentialAddress"];
                this.columnEmployeeCode = base.Columns["EmployeeCode"];
                this.columnExaminationId = base.Columns["ExaminationId"];
                this.columnAge = base.Columns["Age"];
                this.columnFirstName = base.Columns["FirstName"];
                this.columnNatureofJob = base.Columns["NatureofJob"];
                this.columnOrganizationName = base.Columns["OrganizationName"];
                this.columnResiAddreess = base.Columns["ResiAddreess"];
                this.columnPreFormNo = base.Columns["PreFormNo"];
                this.columnPreFormTitle = base.Columns["PreFormTitle"];
                this.columnPreFormDetail = base.Columns["PreFormDetail"];
                this.columnPreComprehensiveFormNo = base.Columns["PreComprehensiveFormNo"];
                this.columnPreComprehensiveFormTitle = base.Columns["PreComprehensiveFormTitle"];
                this.columnPreComprehensiveFormDetail = base.Columns["PreComprehensiveFormDetail"];
                this.columnFatherName = base.Columns["FatherName"];
                this.columnTorrivoHazardousProcess = base.Columns["TorrivoHazardousProcess"];
                this.columnDangerousProcessOperation = base.Columns["DangerousProcessOperation"];
                this.columnTorrivoAge = base.Columns["TorrivoAge"];
                this.columnTorrivoDepartment = base.Columns["TorrivoDepartment"];
                this.columnTorrivoSignAndSymptoms = base.Columns["TorrivoSignAndSymptoms"];
                this.columnTorrivoUnFitReason = base.Columns["TorrivoUnFitReason"];
                this.columnDateofissuefitnesscerti = base.Columns["Dateofissuefitnesscerti"];
                this.columnSignatureOrThumb = base.Columns["SignatureOrThumb"];
                this.columnDoctorSignatureOrThumb = base.Columns["DoctorSignatureOrThumb"];
                this.columnCompanyName = base.Columns["CompanyName"];
                this.columnTemporaryCode = base.Columns["TemporaryCode"];
                this.columnTEmp1 = base.Columns["TEmp1"];
                this.columnIdentificationMarkExamination = base.Columns["IdentificationMarkExamination"];
                this.columnEmployeeTargetGroupName = base.Columns["EmployeeTargetGroupName"];
                this.columnUIDNumber = base.Columns["UIDNumber"];
                this.columnQualification = base.Columns["Qualification"];
                this.columnJobDescription = base.Columns["JobDescription"];
                this.columnHabits = base.Columns["Habits"];
                this.columnExistingDisease = base.Columns["ExistingDisease"];
                this.columnAccidents = base.Columns["Accidents"];
                this.columnOperation = base.Columns["Operation"];
                this.columnHistoryMother = base.Columns["HistoryMother"];
                this.columnHistoryFather = base.Columns["HistoryFather"];
                this.columnEmployeeSign = base.Columns["EmployeeSign"];
                this.columnHeight = base.Columns["Height"];
                this.columnWeight = base.Columns["Weight"];
                this.columnBMI = base.Columns["BMI"];
                this.columnBPSys = base.Columns["BPSys"];
                this.columnBPDia = base.Columns["BPDia"];
                this.columnResp = base.Columns["Resp"];
                this.columnPulse = base.Columns["Pulse"];
                this.columnChestExp = base.Columns["ChestExp"];
                this.columnChestInsp = base.Columns["ChestInsp"];
                this.columnLeftNearVision = base.Columns["LeftNearVision"];
                this.columnRightNearVision = base.Columns["RightNearVision"];
                this.columnLeftDistantVision = base.Columns["LeftDistantVision"];
                this.columnRightDistantVision = base.Columns["RightDistantVision"];
                this.columnColorVision = base.Columns["ColorVision"];
                this.columnRespiratorySystem = base.Columns["RespiratorySystem"];
                this.columnRespiratorySystemRemark = base.Columns["RespiratorySystemRemark"];
                this.columnCardioVascularSystem = base.Columns["CardioVascularSystem"];
                this.columnCardioVascularSystemRemark = base.Columns["CardioVascularSystemRemark"];
                this.columnNervousSystem = base.Columns["NervousSystem"];
                this.columnNervousSystemRemark = base.Columns["NervousSystemRemark"];
                this.columnGenitorUrinarySystem = base.Columns["GenitorUrinarySystem"];
                this.columnGenitorUrinarySystemRemark = base.Columns["GenitorUrinarySystemRemark"];
                this.columnMusculoskeletalSystem = base.Columns["MusculoskeletalSystem"];
                this.columnMusculoskeletalSystemRemark = base.Columns["MusculoskeletalSystemRemark"];
                this.columnCreatedDateTime = base.Columns["CreatedDateTime"];
                this.columnFitUnFitId = base.Columns["FitUnFitId"];
                this.columnMESquint = base.Columns["MESquint"];
                this.columnMESquintRemark = base.Columns["MESquintRemark"];
                this.columnMEOthers = base.Columns["MEOthers"];
                this.columnMEOthersRemark = base.Columns["MEOthersRemark"];
                this.columnMEAnemia = base.Columns["MEAnemia"];
                this.columnMEAnemiaRemark = base.Columns["MEAnemiaRemark"];
                this.columnMELymphNodes = base.Columns["MELymphNodes"];
                this.columnMELymphNodesRemark = base.Columns["MELymphNodesRemark"];
                this.columnMEMenstrualHistory = base.Columns["MEMenstrualHistory"];
                this.columnMEOtherGynaecIssue = base.Columns["MEOtherGynaecIssue"];
                this.columnObstetricHistory = base.Columns["ObstetricHistory"];
            }
        }
    }
}

#pragma warning restore 1591
