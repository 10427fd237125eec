#pragma warning disable 1591

namespace LordeFen.Report.Datasets.ClinicalInformation.Examination {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class HealthCardSmall : global::System.Data.DataSet {
/// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class pRptSmallCardMainDataTable : global::System.Data.TypedTableBase<pRptSmallCardMainRow> {
            
            private global::System.Data.DataColumn columnExaminationId;
            
            private global::System.Data.DataColumn columnCode;
            
            private global::System.Data.DataColumn columnEmployeeName;
            
            private global::System.Data.DataColumn columnExaminationDate;
            
            private global::System.Data.DataColumn columnEmployeeType;
            
            private global::System.Data.DataColumn columnRoundName;
            
            private global::System.Data.DataColumn columnDepartment;
            
            private global::System.Data.DataColumn columnDesignation;
            
            private global::System.Data.DataColumn columnBloodGroup;
            
            private global::System.Data.DataColumn columnAge;
            
            private global::System.Data.DataColumn columnHeight;
            
            private global::System.Data.DataColumn columnWeight;
            
            private global::System.Data.DataColumn columnBMI;
            
            private global::System.Data.DataColumn columnIdentificationMark;
            
            private global::System.Data.DataColumn columnDiagnosisRemark;
            
            private global::System.Data.DataColumn columnRecommendationEnglish;
            
            private global::System.Data.DataColumn columnDisease;
            
            private global::System.Data.DataColumn columnHistory;
            
            private global::System.Data.DataColumn columnAllergy;
            
            private global::System.Data.DataColumn columnPerOfFEV1;
            
            private global::System.Data.DataColumn columnPerOfFEV1ByFVC;
            
            private global::System.Data.DataColumn columnMVVObserved;
            
            private global::System.Data.DataColumn columnPEFRObserved;
            
            private global::System.Data.DataColumn columnXrayServiceRemark;
            
            private global::System.Data.DataColumn columnColorVisionServiceRemark;
            
            private global::System.Data.DataColumn columnECGServiceRemark;
            
            private global::System.Data.DataColumn columnbBloodGroup;
            
            private global::System.Data.DataColumn columnbHB;
            
            private global::System.Data.DataColumn columnbRBCCount;
            
            private global::System.Data.DataColumn columnbHCT;
            
            private global::System.Data.DataColumn columnbMCV;
            
            private global::System.Data.DataColumn columnbMCH;
            
            private global::System.Data.DataColumn columnbTotalCount;
            
            private global::System.Data.DataColumn columnbNEUTROPHILS;
            
            private global::System.Data.DataColumn columnbLYMPHOCYTES;
            
            private global::System.Data.DataColumn columnbEOSINOPHILS;
            
            private global::System.Data.DataColumn columnbMONOCYTES;
            
            private global::System.Data.DataColumn columnbBASOPHILS;
            
            private global::System.Data.DataColumn columnbPREMATURECELLS;
            
            private global::System.Data.DataColumn columnbPLATELETS;
            
            private global::System.Data.DataColumn columnbSMEARSTUDY;
            
            private global::System.Data.DataColumn columnbESR1STHOUR;
            
            private global::System.Data.DataColumn columnbESR2NDHOUR;
            
            private global::System.Data.DataColumn columnbFBS;
            
            private global::System.Data.DataColumn columnbFBS1;
            
            private global::System.Data.DataColumn columnbRBS;
            
            private global::System.Data.DataColumn columnbFUS;
            
            private global::System.Data.DataColumn columnbPPUS;
            
            private global::System.Data.DataColumn columnbRUS;
            
            private global::System.Data.DataColumn columnbHBA1C;
            
            private global::System.Data.DataColumn columnbBLOODUREA;
            
            private global::System.Data.DataColumn columnbSERUMCREATININE;
            
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESSODIUM;
            
            private global::System.Data.DataColumn columnbSERUMELECTROLYTESCHLORIDES;
            
            private global::System.Data.DataColumn columnbCHOLESTEROL;
            
            private global::System.Data.DataColumn columnbTRIGLYCERIDE;
            
            private global::System.Data.DataColumn columnbHDL;
            
            private global::System.Data.DataColumn columnbLDL;
            
            private global::System.Data.DataColumn columnbVLDL;
            
            private global::System.Data.DataColumn columnbLDLHDLRATIO;
            
            private global::System.Data.DataColumn columnbCHOLESTEROLEHDLRATIO;
            
            private global::System.Data.DataColumn columnbSGPT;
            
            private global::System.Data.DataColumn columnbSGOT;
            
            private global::System.Data.DataColumn columnbTOTALBILLIRUBIN;
            
            private global::System.Data.DataColumn columnbDIRECTBILLIRUBINCONJUGATED;
            
            private global::System.Data.DataColumn columnbALKALINEPHOSPHATASE;
            
            private global::System.Data.DataColumn columnbTOTALPROTEIN;
            
            private global::System.Data.DataColumn columnbALBUMINHEPATIC;
            
            private global::System.Data.DataColumn columnbGLOBULINECALCULATION;
            
            private global::System.Data.DataColumn columnbAGRATIO;
            
            private global::System.Data.DataColumn columnbGGT;
            
            private global::System.Data.DataColumn columnbSERUMURICACID;
            
            private global::System.Data.DataColumn columnbRATEST;
            
            private global::System.Data.DataColumn columnbCRP;
            
            private global::System.Data.DataColumn columnbT3;
            
            private global::System.Data.DataColumn columnbT4;
            
            private global::System.Data.DataColumn columnbTSH;
            
            private global::System.Data.DataColumn columnbHIV;
            
            private global::System.Data.DataColumn columnbVDRL;
            
            private global::System.Data.DataColumn columnbWIDAL;
            
            private global::System.Data.DataColumn columnbPSA;
            
            private global::System.Data.DataColumn columnuCOLOUR;
            
            private global::System.Data.DataColumn columnuODOUR;
            
            private global::System.Data.DataColumn columnuREACTIONURINE;
            
            private global::System.Data.DataColumn columnuAPPEARANCE;
            
            private global::System.Data.DataColumn columnuSPGRAVITY;
            
            private global::System.Data.DataColumn columnuALBUMINURINE;
            
            private global::System.Data.DataColumn columnuSUGAR;
            
            private global::System.Data.DataColumn columnuKETONEBODIES;
            
            private global::System.Data.DataColumn columnuBILESALT;
            
            private global::System.Data.DataColumn columnuBILEPIGMENT;
            
            private global::System.Data.DataColumn columnuPUSCELLSURINE;
            
            private global::System.Data.DataColumn columnuREDBLOODCELLSURINE;
            
            private global::System.Data.DataColumn columnuEPITHELIALCELLSURINE;
            
            private global::System.Data.DataColumn columnuCRYSTAL;
            
            private global::System.Data.DataColumn columnuCAST;
            
            private global::System.Data.DataColumn columnuBACTERIA;
            
            private global::System.Data.DataColumn columnuTRICHONOMAS;
            
            private global::System.Data.DataColumn columnuAMORPHOUSMATERIAL;
            
            private global::System.Data.DataColumn columnuMICROALBUMINURIA;
            
            private global::System.Data.DataColumn columnstCOLOR;
            
            private global::System.Data.DataColumn columnstCONSISTANCY;
            
            private global::System.Data.DataColumn columnstREACTIONSTOOL;
            
            private global::System.Data.DataColumn columnstMUCOUS;
            
            private global::System.Data.DataColumn columnstBLOOD;
            
            private global::System.Data.DataColumn columnstPARASITES;
            
            private global::System.Data.DataColumn columnstOCCULTBLOOD;
            
            private global::System.Data.DataColumn columnstREDUCINGSUBSTANCE;
            
            private global::System.Data.DataColumn columnstPUSCELLSSTOOL;
            
            private global::System.Data.DataColumn columnstREDBLOODCELLSSTOOL;
            
            private global::System.Data.DataColumn columnstEPITHELIALCELLSSTOOL;
            
            private global::System.Data.DataColumn columnstMACROPHAGE;
            
            private global::System.Data.DataColumn columnstFATDROPLETS;
            
            private global::System.Data.DataColumn columnstVEGETABLES;
            
            private global::System.Data.DataColumn columnstTROPHOZOITES;
            
            private global::System.Data.DataColumn columnstCYST;
            
            private global::System.Data.DataColumn columnstOVA;
            
            private global::System.Data.DataColumn columnNV;
            
            private global::System.Data.DataColumn columnNVLEFT;
            
            private global::System.Data.DataColumn columnNVRIGHT;
            
            private global::System.Data.DataColumn columnDV;
            
            private global::System.Data.DataColumn columnDVLEFT;
            
            private global::System.Data.DataColumn columnDVRIGHT;
            
            private global::System.Data.DataColumn columnFUNDUS;
            
            private global::System.Data.DataColumn columnDEPTHPERCEPTION;
            
            private global::System.Data.DataColumn columnSONOGRAPHY;
            
            private global::System.Data.DataColumn columnMAMMOGRAPHY;
            
            private global::System.Data.DataColumn columnECHO;
            
            private global::System.Data.DataColumn columnTMT;
            
            private global::System.Data.DataColumn columnANGIOGRAPHY;
            
            private global::System.Data.DataColumn columnPEPSSMEAR;
            
            private global::System.Data.DataColumn columnBloodPressureSystolic;
            
            private global::System.Data.DataColumn columnBloodPressureDiastolic;
            
            private global::System.Data.DataColumn columnbPPBS;
            
            private global::System.Data.DataColumn columnXrayVal;
            
            private global::System.Data.DataColumn columnECGVal;

            private global::System.Data.DataColumn columnAcuityVal;

            private global::System.Data.DataColumn columnColorVisionVal;

            private global::System.Data.DataColumn columnDoctorSignature;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn bPPBSColumn {
                get {
                    return this.columnbPPBS;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn XrayValColumn {
                get {
                    return this.columnXrayVal;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn ECGValColumn {
                get {
                    return this.columnECGVal;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn AcuityValColumn {
                get {
                    return this.columnAcuityVal;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn ColorVisionValColumn {
                get {
                    return this.columnColorVisionVal;
                }
            }

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public global::System.Data.DataColumn DoctorSignatureColumn {
                get {
                    return this.columnDoctorSignature;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public pRptSmallCardMainRow this[int index] {
                get {
                    return ((pRptSmallCardMainRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowChanging;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowChanged;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowDeleting;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void AddpRptSmallCardMainRow(pRptSmallCardMainRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public pRptSmallCardMainRow AddpRptSmallCardMainRow(string ExaminationId, string Code, string EmployeeName, string ExaminationDate, string EmployeeType, string RoundName, string Department, string Designation, string BloodGroup, string Age, string Height, string Weight, string BMI, string IdentificationMark, string DiagnosisRemark, string RecommendationEnglish, string Disease, string History, string Allergy, string PerOfFEV1, string PerOfFEV1ByFVC, string MVVObserved, string PEFRObserved, string XrayServiceRemark, string ColorVisionServiceRemark, string ECGServiceRemark, string bBloodGroup, string bHB, string bRBCCount, string bHCT, string bMCV, string bMCH, string bTotalCount, string bNEUTROPHILS, string bLYMPHOCYTES, string bEOSINOPHILS, string bMONOCYTES, string bBASOPHILS, string bPREMATURECELLS, string bPLATELETS, string bSMEARSTUDY, string bESR1STHOUR, string bESR2NDHOUR, string bFBS, string bFBS1, string bRBS, string bFUS, string bPPUS, string bRUS, string bHBA1C, string bBLOODUREA, string bSERUMCREATININE, string bSERUMELECTROLYTESSODIUM, string bSERUMELECTROLYTESCHLORIDES, string bCHOLESTEROL, string bTRIGLYCERIDE, string bHDL, string bLDL, string bVLDL, string bLDLHDLRATIO, string bCHOLESTEROLEHDLRATIO, string bSGPT, string bSGOT, string bTOTALBILLIRUBIN, string bDIRECTBILLIRUBINCONJUGATED, string bALKALINEPHOSPHATASE, string bTOTALPROTEIN, string bALBUMINHEPATIC, string bGLOBULINECALCULATION, string bAGRATIO, string bGGT, string bSERUMURICACID, string bRATEST, string bCRP, string bT3, string bT4, string bTSH, string bHIV, string bVDRL, string bWIDAL, string bPSA, string uCOLOUR, string uODOUR, string uREACTIONURINE, string uAPPEARANCE, string uSPGRAVITY, string uALBUMINURINE, string uSUGAR, string uKETONEBODIES, string uBILESALT, string uBILEPIGMENT, string uPUSCELLSURINE, string uREDBLOODCELLSURINE, string uEPITHELIALCELLSURINE, string uCRYSTAL, string uCAST, string uBACTERIA, string uTRICHONOMAS, string uAMORPHOUSMATERIAL, string uMICROALBUMINURIA, string stCOLOR, string stCONSISTANCY, string stREACTIONSTOOL, string stMUCOUS, string stBLOOD, string stPARASITES, string stOCCULTBLOOD, string stREDUCINGSUBSTANCE, string stPUSCELLSSTOOL, string stREDBLOODCELLSSTOOL, string stEPITHELIALCELLSSTOOL, string stMACROPHAGE, string stFATDROPLETS, string stVEGETABLES, string stTROPHOZOITES, string stCYST, string stOVA, string NV, string NVLEFT, string NVRIGHT, string DV, string DVLEFT, string DVRIGHT, string FUNDUS, string DEPTHPERCEPTION, string SONOGRAPHY, string MAMMOGRAPHY, string ECHO, string TMT, string ANGIOGRAPHY, string PEPSSMEAR, string BloodPressureSystolic, string BloodPressureDiastolic, string bPPBS, string XrayVal, string ECGVal, string AcuityVal, string ColorVisionVal, string DoctorSignature) {
                pRptSmallCardMainRow rowpRptSmallCardMainRow = ((pRptSmallCardMainRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        ExaminationId,
                        Code,
                        EmployeeName,
                        ExaminationDate,
                        EmployeeType,
                        RoundName,
                        Department,
                        Designation,
                        BloodGroup,
                        Age,
                        Height,
                        Weight,
                        BMI,
                        IdentificationMark,
                        DiagnosisRemark,
                        RecommendationEnglish,
                        Disease,
                        History,
                        Allergy,
                        PerOfFEV1,
                        PerOfFEV1ByFVC,
                        MVVObserved,
                        PEFRObserved,
                        XrayServiceRemark,
                        ColorVisionServiceRemark,
                        ECGServiceRemark,
                        bBloodGroup,
                        bHB,
                        bRBCCount,
                        bHCT,
                        bMCV,
                        bMCH,
                        bTotalCount,
                        bNEUTROPHILS,
                        bLYMPHOCYTES,
                        bEOSINOPHILS,
                        bMONOCYTES,
                        bBASOPHILS,
                        bPREMATURECELLS,
                        bPLATELETS,
                        bSMEARSTUDY,
                        bESR1STHOUR,
                        bESR2NDHOUR,
                        bFBS,
                        bFBS1,
                        bRBS,
                        bFUS,
                        bPPUS,
                        bRUS,
                        bHBA1C,
                        bBLOODUREA,
                        bSERUMCREATININE,
                        bSERUMELECTROLYTESSODIUM,
                        bSERUMELECTROLYTESCHLORIDES,
                        bCHOLESTEROL,
                        bTRIGLYCERIDE,
                        bHDL,
                        bLDL,
                        bVLDL,
                        bLDLHDLRATIO,
                        bCHOLESTEROLEHDLRATIO,
                        bSGPT,
                        bSGOT,
                        bTOTALBILLIRUBIN,
                        bDIRECTBILLIRUBINCONJUGATED,
                        bALKALINEPHOSPHATASE,
                        bTOTALPROTEIN,
                        bALBUMINHEPATIC,
                        bGLOBULINECALCULATION,
                        bAGRATIO,
                        bGGT,
                        bSERUMURICACID,
                        bRATEST,
                        bCRP,
                        bT3,
                        bT4,
                        bTSH,
                        bHIV,
                        bVDRL,
                        bWIDAL,
                        bPSA,
                        uCOLOUR,
                        uODOUR,
                        uREACTIONURINE,
                        uAPPEARANCE,
                        uSPGRAVITY,
                        uALBUMINURINE,
                        uSUGAR,
                        uKETONEBODIES,
                        uBILESALT,
                        uBILEPIGMENT,
                        uPUSCELLSURINE,
                        uREDBLOODCELLSURINE,
                        uEPITHELIALCELLSURINE,
                        uCRYSTAL,
                        uCAST,
                        uBACTERIA,
                        uTRICHONOMAS,
                        uAMORPHOUSMATERIAL,
                        uMICROALBUMINURIA,
                        stCOLOR,
                        stCONSISTANCY,
                        stREACTIONSTOOL,
                        stMUCOUS,
                        stBLOOD,
                        stPARASITES,
                        stOCCULTBLOOD,
                        stREDUCINGSUBSTANCE,
                        stPUSCELLSSTOOL,
                        stREDBLOODCELLSSTOOL,
                        stEPITHELIALCELLSSTOOL,
                        stMACROPHAGE,
                        stFATDROPLETS,
                        stVEGETABLES,
                        stTROPHOZOITES,
                        stCYST,
                        stOVA,
                        NV,
                        NVLEFT,
                        NVRIGHT,
                        DV,
                        DVLEFT,
                        DVRIGHT,
                        FUNDUS,
                        DEPTHPERCEPTION,
                        SONOGRAPHY,
                        MAMMOGRAPHY,
                        ECHO,
                        TMT,
                        ANGIOGRAPHY,
                        PEPSSMEAR,
                        BloodPressureSystolic,
                        BloodPressureDiastolic,
                        bPPBS,
                        XrayVal,
                        ECGVal,
                        AcuityVal,
                        ColorVisionVal,
                        DoctorSignature};
                rowpRptSmallCardMainRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowpRptSmallCardMainRow);
                return rowpRptSmallCardMainRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                pRptSmallCardMainDataTable cln = ((pRptSmallCardMainDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new pRptSmallCardMainDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal void InitVars() {
                this.columnExaminationId = base.Columns["ExaminationId"];
                this.columnCode = base.Columns["Code"];
                this.columnEmployeeName = base.Columns["EmployeeName"];
                this.columnExaminationDate = base.Columns["ExaminationDate"];
                this.columnEmployeeType = base.Columns["EmployeeType"];
                this.columnRoundName = base.Columns["RoundName"];
                this.columnDepartment = base.Columns["Department"];
                this.columnDesignation = base.Columns["Designation"];
                this.columnBloodGroup = base.Columns["BloodGroup"];
                this.columnAge = base.Columns["Age"];
                this.columnHeight = base.Columns["Height"];
                this.columnWeight = base.Columns["Weight"];
                this.columnBMI = base.Columns["BMI"];
                this.columnIdentificationMark = base.Columns["IdentificationMark"];
                this.columnDiagnosisRemark = base.Columns["DiagnosisRemark"];
                this.columnRecommendationEnglish = base.Columns["RecommendationEnglish"];
                this.columnDisease = base.Columns["Disease"];
                this.columnHistory = base.Columns["History"];
                this.columnAllergy = base.Columns["Allergy"];
                this.columnPerOfFEV1 = base.Columns["PerOfFEV1"];
                this.columnPerOfFEV1ByFVC = base.Columns["PerOfFEV1ByFVC"];
                this.columnMVVObserved = base.Columns["MVVObserved"];
                this.columnPEFRObserved = base.Columns["PEFRObserved"];
                this.columnXrayServiceRemark = base.Columns["XrayServiceRemark"];
                this.columnColorVisionServiceRemark = base.Columns["ColorVisionServiceRemark"];
                this.columnECGServiceRemark = base.Columns["ECGServiceRemark"];
                this.columnbBloodGroup = base.Columns["bBloodGroup"];
                this.columnbHB = base.Columns["bHB"];
                this.columnbRBCCount = base.Columns["bRBCCount"];
                this.columnbHCT = base.Columns["bHCT"];
                this.columnbMCV = base.Columns["bMCV"];
                this.columnbMCH = base.Columns["bMCH"];
                this.columnbTotalCount = base.Columns["bTotalCount"];
                this.columnbNEUTROPHILS = base.Columns["bNEUTROPHILS"];
                this.columnbLYMPHOCYTES = base.Columns["bLYMPHOCYTES"];
                this.columnbEOSINOPHILS = base.Columns["bEOSINOPHILS"];
                this.columnbMONOCYTES = base.Columns["bMONOCYTES"];
                this.columnbBASOPHILS = base.Columns["bBASOPHILS"];
                this.columnbPREMATURECELLS = base.Columns["bPREMATURECELLS"];
                this.columnbPLATELETS = base.Columns["bPLATELETS"];
                this.columnbSMEARSTUDY = base.Columns["bSMEARSTUDY"];
                this.columnbESR1STHOUR = base.Columns["bESR1STHOUR"];
                this.columnbESR2NDHOUR = base.Columns["bESR2NDHOUR"];
                this.columnbFBS = base.Columns["bFBS"];
                this.columnbFBS1 = base.Columns["bFBS1"];
                this.columnbRBS = base.Columns["bRBS"];
                this.columnbFUS = base.Columns["bFUS"];
                this.columnbPPUS = base.Columns["bPPUS"];
                this.columnbRUS = base.Columns["bRUS"];
                this.columnbHBA1C = base.Columns["bHBA1C"];
                this.columnbBLOODUREA = base.Columns["bBLOODUREA"];
                this.columnbSERUMCREATININE = base.Columns["bSERUMCREATININE"];
                this.columnbSERUMELECTROLYTESSODIUM = base.Columns["bSERUMELECTROLYTESSODIUM"];
                this.columnbSERUMELECTROLYTESCHLORIDES = base.Columns["bSERUMELECTROLYTESCHLORIDES"];
                this.columnbCHOLESTEROL = base.Columns["bCHOLESTEROL"];
                this.columnbTRIGLYCERIDE = base.Columns["bTRIGLYCERIDE"];
                this.columnbHDL = base.Columns["bHDL"];
                this.columnbLDL = base.Columns["bLDL"];
                this.columnbVLDL = base.Columns["bVLDL"];
                this.columnbLDLHDLRATIO = base.Columns["bLDLHDLRATIO"];
                this.columnbCHOLESTEROLEHDLRATIO = base.Columns["bCHOLESTEROLEHDLRATIO"];
                this.columnbSGPT = base.Columns["bSGPT"];
                this.columnbSGOT = base.Columns["bSGOT"];
                this.columnbTOTALBILLIRUBIN = base.Columns["bTOTALBILLIRUBIN"];
                this.columnbDIRECTBILLIRUBINCONJUGATED = base.Columns["bDIRECTBILLIRUBINCONJUGATED"];
                this.columnbALKALINEPHOSPHATASE = base.Columns["bALKALINEPHOSPHATASE"];
                this.columnbTOTALPROTEIN = base.Columns["bTOTALPROTEIN"];
                this.columnbALBUMINHEPATIC = base.Columns["bALBUMINHEPATIC"];
                this.columnbGLOBULINECALCULATION = base.Columns["bGLOBULINECALCULATION"];
                this.columnbAGRATIO = base.Columns["bAGRATIO"];
                this.columnbGGT = base.Columns["bGGT"];
                this.columnbSERUMURICACID = base.Columns["bSERUMURICACID"];
                this.columnbRATEST = base.Columns["bRATEST"];
                this.columnbCRP = base.Columns["bCRP"];
                this.columnbT3 = base.Columns["bT3"];
                this.columnbT4 = base.Columns["bT4"];
                this.columnbTSH = base.Columns["bTSH"];
                this.columnbHIV = base.Columns["bHIV"];
                this.columnbVDRL = base.Columns["bVDRL"];
                this.columnbWIDAL = base.Columns["bWIDAL"];
                this.columnbPSA = base.Columns["bPSA"];
                this.columnuCOLOUR = base.Columns["uCOLOUR"];
                this.columnuODOUR = base.Columns["uODOUR"];
                this.columnuREACTIONURINE = base.Columns["uREACTIONURINE"];
                this.columnuAPPEARANCE = base.Columns["uAPPEARANCE"];
                this.columnuSPGRAVITY = base.Columns["uSPGRAVITY"];
                this.columnuALBUMINURINE = base.Columns["uALBUMINURINE"];
                this.columnuSUGAR = base.Columns["uSUGAR"];
                this.columnuKETONEBODIES = base.Columns["uKETONEBODIES"];
                this.columnuBILESALT = base.Columns["uBILESALT"];
                this.columnuBILEPIGMENT = base.Columns["uBILEPIGMENT"];
                this.columnuPUSCELLSURINE = base.Columns["uPUSCELLSURINE"];
                this.columnuREDBLOODCELLSURINE = base.Columns["uREDBLOODCELLSURINE"];
                this.columnuEPITHELIALCELLSURINE = base.Columns["uEPITHELIALCELLSURINE"];
                this.columnuCRYSTAL = base.Columns["uCRYSTAL"];
                this.columnuCAST = base.Columns["uCAST"];
                this.columnuBACTERIA = base.Columns["uBACTERIA"];
                this.columnuTRICHONOMAS = base.Columns["uTRICHONOMAS"];
                this.columnuAMORPHOUSMATERIAL = base.Columns["uAMORPHOUSMATERIAL"];
                this.columnuMICROALBUMINURIA = base.Columns["uMICROALBUMINURIA"];
                this.columnstCOLOR = base.Columns["stCOLOR"];
                this.columnstCONSISTANCY = base.Columns["stCONSISTANCY"];
                this.columnstREACTIONSTOOL = base.Columns["stREACTIONSTOOL"];
                this.columnstMUCOUS = base.Columns["stMUCOUS"];
                this.columnstBLOOD = base.Columns["stBLOOD"];
                this.columnstPARASITES = base.Columns["stPARASITES"];
                this.columnstOCCULTBLOOD = base.Columns["stOCCULTBLOOD"];
                this.columnstREDUCINGSUBSTANCE = base.Columns["stREDUCINGSUBSTANCE"];
                this.columnstPUSCELLSSTOOL = base.Columns["stPUSCELLSSTOOL"];
                this.columnstREDBLOODCELLSSTOOL = base.Columns["stREDBLOODCELLSSTOOL"];
                this.columnstEPITHELIALCELLSSTOOL = base.Columns["stEPITHELIALCELLSSTOOL"];
                this.columnstMACROPHAGE = base.Columns["stMACROPHAGE"];
                this.columnstFATDROPLETS = base.Columns["stFATDROPLETS"];
                this.columnstVEGETABLES = base.Columns["stVEGETABLES"];
                this.columnstTROPHOZOITES = base.Columns["stTROPHOZOITES"];
                this.columnstCYST = base.Columns["stCYST"];
                this.columnstOVA = base.Columns["stOVA"];
                this.columnNV = base.Columns["NV"];
                this.columnNVLEFT = base.Columns["NVLEFT"];
                this.columnNVRIGHT = base.Columns["NVRIGHT"];
                this.columnDV = base.Columns["DV"];
                this.columnDVLEFT = base.Columns["DVLEFT"];
                this.columnDVRIGHT = base.Columns["DVRIGHT"];
                this.columnFUNDUS = base.Columns["FUNDUS"];
                this.columnDEPTHPERCEPTION = base.Columns["DEPTHPERCEPTION"];
                this.columnSONOGRAPHY = base.Columns["SONOGRAPHY"];
                this.columnMAMMOGRAPHY = base.Columns["MAMMOGRAPHY"];
                this.columnECHO = base.Columns["ECHO"];
                this.columnTMT = base.Columns["TMT"];
                this.columnANGIOGRAPHY = base.Columns["ANGIOGRAPHY"];
                this.columnPEPSSMEAR = base.Columns["PEPSSMEAR"];
                this.columnBloodPressureSystolic = base.Columns["BloodPressureSystolic"];
                this.columnBloodPressureDiastolic = base.Columns["BloodPressureDiastolic"];
                this.columnbPPBS = base.Columns["bPPBS"];
                this.columnXrayVal = base.Columns["XrayVal"];
                this.columnECGVal = base.Columns["ECGVal"];
                this.columnAcuityVal = base.Columns["AcuityVal"];
                this.columnColorVisionVal = base.Columns["ColorVisionVal"];
                this.columnDoctorSignature = base.Columns["DoctorSignature"];
            }
        }
    }
}

#pragma warning restore 1591
