namespace Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination {
    public partial class HealthCardSmall : global::System.Data.DataSet {
        public partial class pRptSmallCardMainDataTable : global::System.Data.TypedTableBase<pRptSmallCardMainRow> {
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn PEPSSMEARColumn {
                get {
                    return this.columnPEPSSMEAR;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn BloodPressureSystolicColumn {
                get {
                    return this.columnBloodPressureSystolic;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn BloodPressureDiastolicColumn {
                get {
                    return this.columnBloodPressureDiastolic;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn bPPBSColumn {
                get {
                    return this.columnbPPBS;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn XrayValColumn {
                get {
                    return this.columnXrayVal;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn ECGValColumn {
                get {
                    return this.columnECGVal;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn AcuityValColumn {
                get {
                    return this.columnAcuityVal;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public global::System.Data.DataColumn ColorVisionValColumn {
                get {
                    return this.columnColorVisionVal;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            [global::System.ComponentModel.Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptSmallCardMainRow this[int index] {
                get {
                    return ((pRptSmallCardMainRow)(this.Rows[index]));
                }
            }
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowChanging;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowChanged;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowDeleting;
            
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event pRptSmallCardMainRowChangeEventHandler pRptSmallCardMainRowDeleted;
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void AddpRptSmallCardMainRow(pRptSmallCardMainRow row) {
                this.Rows.Add(row);
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public pRptSmallCardMainRow AddpRptSmallCardMainRow(string ExaminationId, string Code, string EmployeeName, string ExaminationDate, string EmployeeType, string RoundName, string Department, string Designation, string BloodGroup, string Age, string Height, string Weight, string BMI, string IdentificationMark, string DiagnosisRemark, string RecommendationEnglish, string Disease, string History, string Allergy, string PerOfFEV1, string PerOfFEV1ByFVC, string MVVObserved, string PEFRObserved, string XrayServiceRemark, string ColorVisionServiceRemark, string ECGServiceRemark, string bBloodGroup, string bHB, string bRBCCount, string bHCT, string bMCV, string bMCH, string bTotalCount, string bNEUTROPHILS, string bLYMPHOCYTES, string bEOSINOPHILS, string bMONOCYTES, string bBASOPHILS, string bPREMATURECELLS, string bPLATELETS, string bSMEARSTUDY, string bESR1STHOUR, string bESR2NDHOUR, string bFBS, string bFBS1, string bRBS, string bFUS, string bPPUS, string bRUS, string bHBA1C, string bBLOODUREA, string bSERUMCREATININE, string bSERUMELECTROLYTESSODIUM, string bSERUMELECTROLYTESCHLORIDES, string bCHOLESTEROL, string bTRIGLYCERIDE, string bHDL, string bLDL, string bVLDL, string bLDLHDLRATIO, string bCHOLESTEROLEHDLRATIO, string bSGPT, string bSGOT, string bTOTALBILLIRUBIN, string bDIRECTBILLIRUBINCONJUGATED, string bALKALINEPHOSPHATASE, string bTOTALPROTEIN, string bALBUMINHEPATIC, string bGLOBULINECALCULATION, string bAGRATIO, string bGGT, string bSERUMURICACID, string bRATEST, string bCRP, string bT3, string bT4, string bTSH, string bHIV, string bVDRL, string bWIDAL, string bPSA, string uCOLOUR, string uODOUR, string uREACTIONURINE, string uAPPEARANCE, string uSPGRAVITY, string uALBUMINURINE, string uSUGAR, string uKETONEBODIES, string uBILESALT, string uBILEPIGMENT, string uPUSCELLSURINE, string uREDBLOODCELLSURINE, string uEPITHELIALCELLSURINE, string uCRYSTAL, string uCAST, string uBACTERIA, string uTRICHONOMAS, string uAMORPHOUSMATERIAL, string uMICROALBUMINURIA, string stCOLOR, string stCONSISTANCY, string stREACTIONSTOOL, string stMUCOUS, string stBLOOD, string stPARASITES, string stOCCULTBLOOD, string stREDUCINGSUBSTANCE, string stPUSCELLSSTOOL, string stREDBLOODCELLSSTOOL, string stEPITHELIALCELLSSTOOL, string stMACROPHAGE, string stFATDROPLETS, string stVEGETABLES, string stTROPHOZOITES, string stCYST, string stOVA, string NV, string NVLEFT, string NVRIGHT, string DV, string DVLEFT, string DVRIGHT, string FUNDUS, string DEPTHPERCEPTION, string SONOGRAPHY, string MAMMOGRAPHY, string ECHO, string TMT, string ANGIOGRAPHY, string PEPSSMEAR, string BloodPressureSystolic, string BloodPressureDiastolic, string bPPBS, string XrayVal, string ECGVal, string AcuityVal, string ColorVisionVal) {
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
                        ColorVisionVal};
                rowpRptSmallCardMainRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowpRptSmallCardMainRow);
                return rowpRptSmallCardMainRow;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public override global::System.Data.DataTable Clone() {
                global::Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.HealthCardSmall.pRptSmallCardMainDataTable cln = ((global::Sapphire.Beltavan.Report.Datasets.ClinicalInformation.Examination.HealthCardSmall.pRptSmallCardMainDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override global::System.Data.DataTable CreateInstance() {
                return new pRptSmallCardMainDataTable();
            }
            
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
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
            }
        }
    }
}
