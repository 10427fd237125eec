namespace LordeFen.Web {
    
    internal sealed partial class mr {
        
        internal sealed class avqm {
            internal static readonly string s = "समन्वयक";
        }
        
        internal sealed class ajcu {
            internal static readonly string s = "कर्मचारी";
        }
        
        internal sealed class afsd {
            internal static readonly string s = "नोकरी मध्ये येण्यापूर्वी आरोग्य किंवा कल्याण तपासणीची शिफारस केली आहे का?";
        }
        
        internal sealed class aomv {
            internal static readonly string s = "Click here to Login";
        }
        
        internal sealed class ajpa {
            internal static readonly string s = "Visit Type";
        }
        
        internal sealed class arxw {
            internal static readonly string s = "Please upload jpg,gif,png or jpeg files only!!";
        }
        
        internal sealed class aixs {
            internal static readonly string s = "Client Conformation";
        }
        
        internal sealed class aqpm {
            internal static readonly string s = "Physician's Fitness for Duty Exam";
        }
        
        internal sealed class aicl {
            internal static readonly string s = "ईमेल";
        }
        
        internal sealed class ajbd {
            internal static readonly string s = "मूल्यमापन प्रकार";
        }
        
        internal sealed class atnj {
            internal static readonly string s = "तुमच्या जोखमीच्या मूल्यांकनासाठी तुम्ही करून घेणाऱ्या सर्व तपासण्यांची/चाचण्यांची पूर्णपणे वर्णन करणारी यादी तयार करा. तुम्ही सर्व तपशील सारांशात नमूद केले असल्याची खात्री करा.<br /><br /> Listing of All the investigations that we are doing for: तपासण्यांची किंवा चाचण्यांची यादी";
        }
        
        internal sealed class aniq {
            internal static readonly string s = "ही पुष्टी करते की जॉब प्रपोजलमध्ये नोकरीच्या कर्तव्यांचे पूर्णपणे वर्णन केले गेले आहे आणि कर्मचाऱ्याच्या नोकरीच्या कर्तव्यांसाठी क्लिनिशियनला माहिती दिली गेली आहे. कृपया नोकरीच्या जबाबदाऱ्यांची कोणतीही गहाळ माहिती भरा";
        }
        
        internal sealed class anrg {
            internal static readonly string s = "नोकरीच्या कर्तव्यांची पुष्टी करण्यासाठी क्लिनिशियनला प्रस्ताव";
        }
        
        internal sealed class aodu {
            internal static readonly string s = "LordeFen Portal";
        }
        
        internal sealed class atnp {
            internal static readonly string s = "पर्यवेक्षकाकडे जाॅब कर्तव्येyआणि जाॅब classification (सुरक्षा) फाॅर्म पडताळण्यासाठी प्रस्ताव";
        }
        
        internal sealed class arjk {
            internal static readonly string s = "Employer Testings";
        }
        
        internal sealed class atkh {
            internal static readonly string s = "कार्यवाहीसाठी अतिरिक्त टिपा";
        }
        
        internal sealed class aofy {
            internal static readonly string s = "रोजगार सारांश";
        }
        
        internal sealed class akkb {
            internal static readonly string s = "सुविधा";
        }
        
        internal sealed class aquy {
            internal static readonly string s = "शारीरिक परीक्षा";
        }
        
        internal sealed class atas {
            internal static readonly string s = "Reset";
        }
        
        internal sealed class ajse {
            internal static readonly string s = "अ. कर्मचारी माहिती";
        }
        
        internal sealed class agei {
            internal static readonly string s = "तुम्ही जॉब मध्ये येण्यापूर्वी वैद्यकीय निदान किंवा उपचार केले आहे का?";
        }
        
        internal sealed class atkb {
            internal static readonly string s = "प्रॅक्टिस";
        }
        
        internal sealed class auva {
            internal static readonly string s = "तपासणी रिपोर्ट";
        }
        
        internal sealed class aluq {
            internal static readonly string s = "च्याबाबत";
        }
        
        internal sealed class auzl {
            internal static readonly string s = "श्वसन मूल्यांकन";
        }
        
        internal sealed class apas {
            internal static readonly string s = "वयाची प्रमाणपत्रे";
        }
        
        internal sealed class amve {
            internal static readonly string s = "जोखीम मूल्यांकन आणि व्यवस्थापन योजना";
        }
        
        internal sealed class afkb {
            internal static readonly string s = "आडनाम";
        }
        
        internal sealed class aras {
            internal static readonly string s = "वयाचे कारण";
        }
        
        internal sealed class akcp {
            internal static readonly string s = "पर्यवेक्षक";
        }
        
        internal sealed class ajiy {
            internal static readonly string s = "Employee";
        }
        
        internal sealed class anhd {
            internal static readonly string s = "Required Test";
        }
        
        internal sealed class auoq {
            internal static readonly string s = "अर्जदार";
        }
        
        internal sealed class autw {
            internal static readonly string s = "विकासाचा इतिहास";
        }
        
        internal sealed class aiai {
            internal static readonly string s = "चाचणी";
        }
        
        internal sealed class afgs {
            internal static readonly string s = "आरोग्य किंवा कल्याण तपासणीचे कारण";
        }
        
        internal sealed class atif {
            internal static readonly string s = "वजन";
        }
        
        internal sealed class ajmu {
            internal static readonly string s = "जोखीम मूल्यांकन प्रश्नावली";
        }
        
        internal sealed class aoqi {
            internal static readonly string s = "स्वाक्षरी डिजिटल आहे";
        }
        
        internal sealed class acvc {
            internal static readonly string s = "प्रलंबित";
        }
        
        internal sealed class apqb {
            internal static readonly string s = "Dashboard";
        }
        
        internal sealed class aqza {
            internal static readonly string s = "मुख्य संदर्भ";
        }
        
        internal sealed class avhb {
            internal static readonly string s = "Health or Wellness Exam (Frequent Worker)";
        }
        
        internal sealed class avnb {
            internal static readonly string s = "मागील नियोक्ता, तारीख";
        }
        
        internal sealed class asfg {
            internal static readonly string s = "वापरकर्ता नोंदणी";
        }
        
        internal sealed class aqyi {
            internal static readonly string s = "Pre-Employment Exam (Initial Exam)";
        }
        
        internal sealed class argb {
            internal static readonly string s = "नाव";
        }
        
        internal sealed class aebh {
            internal static readonly string s = "लिंग";
        }
        
        internal sealed class ahvf {
            internal static readonly string s = "इनब्रँडिंगची अंतिम तारीख स्क्रीनिंग शेड्यूल करण्याच्या तारखेपूर्वी किमान पाच दिवसांची असावी";
        }
        
        internal sealed class amti {
            internal static readonly string s = "विश्लेषणात्मक स्पष्टीकरण";
        }
        
        internal sealed class anel {
            internal static readonly string s = "व. वैद्यकीय प्रॅक्टिशनरची पुष्टी";
        }
        
        internal sealed class agul {
            internal static readonly string s = "तपासणी";
        }
        
        internal sealed class aqej {
            internal static readonly string s = "Comments";
        }
        
        internal sealed class aqhy {
            internal static readonly string s = "Please click here to Download";
        }
        
        internal sealed class aeue {
            internal static readonly string s = "आता पूर्ण";
        }
        
        internal sealed class avht {
            internal static readonly string s = "कायमस्वरूपी किंवा नवीन इजा आणि कार्यरत स्थिती";
        }
        
        internal sealed class amxj {
            internal static readonly string s = "वैद्यकीय प्रॅक्टिशनरची पुष्टी";
        }
        
        internal sealed class aqtv {
            internal static readonly string s = "प्रकार";
        }
        
        internal sealed class anmj {
            internal static readonly string s = "मागे";
        }
        
        internal sealed class avtf {
            internal static readonly string s = "तपासणी माहिती";
        }
        
        internal sealed class apbj {
            internal static readonly string s = "जोखीमचे मूल्यांकन";
        }
        
        internal sealed class anlr {
            internal static readonly string s = "सर्व फील्ड आवश्यक आहेत";
        }
        
        internal sealed class asgn {
            internal static readonly string s = "जॉब टायटल किंवा पोझिशन";
        }
        
        internal sealed class aoqa {
            internal static readonly string s = "व्यवसायासाठी फिटनेस";
        }
        
        internal sealed class ajko {
            internal static readonly string s = "ही पुष्टी करते की पूर्व-नोकरी प्रश्नावली मिळाली आहे आणि क्लिनिशियनकडे कर्मचाऱ्याची संबंधित पार्श्वभूमी माहिती आहे जी वर्तमान-नियुक्ती तपासणी किंवा कल्याण तपासणीच्या पूर्णतेमध्ये मदत करेल.<br /> कृपया जॉब प्रपोजलच्या संदर्भात नोकरी स्क्रिनिंगच्या आदेशांच्या तपशीलांची पुष्टी करण्यासाठी तुमचा डिजिटल स्वाक्षरी आणि तारीख जोडा आणि पूर्व-वापर साहित्य आणि संबंधित सामुग्रीसह कार्यान्वयन प्रक्रियांचे पुनरावलोकन केले आहे आणि/किंवा कार्यान्वित केले आहे.";
        }
        
        internal sealed class arfu {
            internal static readonly string s = "याची खात्री करा की सर्व फील्ड योग्य माहिती भरा";
        }
        
        internal sealed class agwl {
            internal static readonly string s = "ओळख";
        }
        
        internal sealed class atpt {
            internal static readonly string s = "फुफ्फुसाचे टायपिंग";
        }
        
        internal sealed class artj {
            internal static readonly string s = "मान्यताप्राप्त वापरकर्ता";
        }
        
        internal sealed class aubz {
            internal static readonly string s = "पदनाम";
        }
        
        internal sealed class auql {
            internal static readonly string s = "Email required";
        }
        
        internal sealed class audf {
            internal static readonly string s = "ड्युटी एग्झामीनेशनसाठी क्लिनिशियनला प्रस्ताव";
        }
        
        internal sealed class apjk {
            internal static readonly string s = "555-010-0100 वर फोन करा";
        }
        
        internal sealed class adnv {
            internal static readonly string s = "Questionnaire";
        }
        
        internal sealed class ajjo {
            internal static readonly string s = "निर्जलीकरण";
        }
        
        internal sealed class anid {
            internal static readonly string s = "Company";
        }
        
        internal sealed class adxe {
            internal static readonly string s = "Personal Physician";
        }
        
        internal sealed class acum {
            internal static readonly string s = "ही Telehealth चाचणी कोव्हिड 19 साठी डीएचएस परवाना आवश्यकता आणि वैद्यकीय बोर्ड धोरण यांचे पालन करते आणि त्यानुसारच प्रशासित केली जाते";
        }
        
        internal sealed class aewq {
            internal static readonly string s = "कार्यालय";
        }
        
        internal sealed class ajue {
            internal static readonly string s = "मूल्यांकन पद्धत";
        }
        
        internal sealed class aomb {
            internal static readonly string s = "वजन";
        }
        
        internal sealed class aqkr {
            internal static readonly string s = "ब. विरोधाभास, कर्तव्ये किंवा नोकरीमधील बदलांसाठी प्रतिबंध";
        }
        
        internal sealed class aoif {
            internal static readonly string s = "पर्यवेक्षकाकडे नोकरीची कर्तव्ये आणि नोकरीचे वर्गीकरण (सुरक्षितता) फॉर्म सत्यापित करण्यासाठी प्रस्ताव";
        }
        
        internal sealed class atzi {
            internal static readonly string s = "स्वाक्षरी";
        }
        
        internal sealed class aueh {
            internal static readonly string s = "तुमच्या समाधानासाठी क्लिनिकला सांगण्यासाठी अतिरिक्त माहिती/तपशील";
        }
        
        internal sealed class ajgh {
            internal static readonly string s = "उंची";
        }
        
        internal sealed class ahqd {
            internal static readonly string s = "सामान्य तक्रार किंवा कार्यात्मक कमजोरी";
        }
        
        internal sealed class alsu {
            internal static readonly string s = "न्यूरो परीक्षा";
        }
        
        internal sealed class ahpr {
            internal static readonly string s = "वैवाहिक स्थिती";
        }
        
        internal sealed class ahdw {
            internal static readonly string s = "टेलिमेडिसिन रुग्ण नोंदणी फॉर्म";
        }
        
        internal sealed class afbx {
            internal static readonly string s = "दृष्टी";
        }
        
        internal sealed class aulq {
            internal static readonly string s = "डॉक्टरचे नाव";
        }
        
        internal sealed class andx {
            internal static readonly string s = "शारीरिक परीक्षा";
        }
        
        internal sealed class atei {
            internal static readonly string s = "जोखीम मूल्यांकन प्रश्नावली";
        }
        
        internal sealed class anxv {
            internal static readonly string s = "समक्ष";
        }
        
        internal sealed class aqct {
            internal static readonly string s = "आणीबाणी किंवा पहिल्या मदत संपर्क आणि कर्तव्याच्या स्टेशनला जवळच्या जखमे, गंभीर दुखापत किंवा चिकित्सकाला 15 मिनिटांत कळवणारी इतर गंभीर घटना आणि संबंधित LordeFen 555-010-0200 येथे वैद्यकीय संदर्भावरील 555-010-0100 शी संपर्क साधण्यासाठी निवडलेल्या रुग्णाच्या माहितीवर सहमत आहे, जलद आणि पूर्ण प्रतिसादासाठी";
        }
        
        internal sealed class aspw {
            internal static readonly string s = "शेवटचे नाव, प्रथम नाव";
        }
        
        internal sealed class aqel {
            internal static readonly string s = "उपचार/चाचण्यांसाठी संदर्भित प्रश्नावली";
        }
        
        internal sealed class atbm {
            internal static readonly string s = "शारीरिक मागण्या किंवा कामाच्या अटींशी भेटण्यासाठी व्यक्तीच्या क्षमतेचे स्पष्टीकरणात्मक मूल्यांकन";
        }
        
        internal sealed class adxy {
            internal static readonly string s = "मागे वैद्यकीय प्रॅक्टिशनरची पुष्टी";
        }
        
        internal sealed class agzz {
            internal static readonly string s = "कर्मचाऱ्याच्या गरजेसाठी किंवा आजारपणाच्या कारणासाठी कार्य किंवा पीडित टॅक-इन करणे";
        }
        
        internal sealed class amlo {
            internal static readonly string s = "लिंग मेम्बर्सचे व्यक्तिमत्व आणि वैद्यकीय गोपनीयता सुनिश्चित करणे";
        }
        
        internal sealed class ajlz {
            internal static readonly string s = "पुष्टी करण्यासाठी क्लिनिशियन प्रस्ताव";
        }
        
        internal sealed class ajux {
            internal static readonly string s = "कर्मचाऱ्याच्या गरजेसाठी किंवा आजारपणाच्या कारणासाठी कार्य किंवा पीडित टॅक-इन करणे";
        }
        
        internal sealed class afcq {
            internal static readonly string s = "हे तपासा की रुग्ण";
        }
        
        internal sealed class akdp {
            internal static readonly string s = "व्हॅक्सिनेशन";
        }
        
        internal sealed class amtd {
            internal static readonly string s = "पूर्व-वापर सामग्रीचे पुनरावलोकन करण्यासाठी क्लिनिशियनला प्रस्ताव आणि संबंधित मालीची पुष्टी म्हणून निर्दिष्ट तपासणी करण्यासाठी LordeFen 555-010-0200 वर किंवा 555-010-0100 वर ऑनलाइन वैद्यकीय संदर्भासोबत सल्लामसलत आणि स्क्रीनिंगची गुणवत्ता याबद्दल ऑर्डरिंग सूचना अपलोड/समाविष्ट करण्यासाठी कार्यान्वित केली जाते";
        }
        
        internal sealed class aqqt {
            internal static readonly string s = "फ्लो शीट";
        }
        
        internal sealed class anuh {
            internal static readonly string s = "ईमेलवर पाठवलेला पुष्टीकरण कोड\nकृपया कोड टाका";
        }
        
        internal sealed class aenh {
            internal static readonly string s = "संबंध";
        }
        
        internal sealed class amus {
            internal static readonly string s = "चरबंदी";
        }
        
        internal sealed class assu {
            internal static readonly string s = "TB शारीरिक ट्रायज";
        }
        
        internal sealed class agkq {
            internal static readonly string s = "औषधे आणि ऍलर्जी";
        }
        
        internal sealed class ajmr {
            internal static readonly string s = "क्लिनिकला सांगण्यासाठी अतिरिक्त माहिती/तपशील";
        }
        
        internal sealed class arhr {
            internal static readonly string s = "मौखिक फिटनेस मूल्यांकन";
        }
        
        internal sealed class adbi {
            internal static readonly string s = "अलीकडील आजार";
        }
        
        internal sealed class akkk {
            internal static readonly string s = "पर्यवेक्षक";
        }
        
        internal sealed class aqyu {
            internal static readonly string s = "रूग्णाने स्वतः पूर्ण करावयाची वैद्यकीय माहिती भरावी.\nउदाहरणार्थ:\nलक्षणे/अटी असल्यास पूर्ण करा; नसल्यास रिक्त सोडा";
        }
        
        internal sealed class arne {
            internal static readonly string s = "सक्रिय वैद्यकीय परिस्थिती आणि/किंवा भूतकाळातील लक्षणीय वैद्यकीय स्थिती";
        }
        
        internal sealed class anxl {
            internal static readonly string s = "हे आदेश तुमच्या संस्थेबाहेर क्लिनिशियनकडे परत जातील";
        }
        
        internal sealed class asyk {
            internal static readonly string s = "सक्रिय वैद्यकीय परिस्थिती आणि/किंवा भूतकाळातील लक्षणीय वैद्यकीय स्थिती";
        }
        
        internal sealed class aglq {
            internal static readonly string s = "ही पुष्टी करते की जॉब प्रपोजलमध्ये नोकरीच्या कर्तव्यांचे पूर्णपणे वर्णन केले गेले आहे आणि कर्मचाऱ्याच्या नोकरीच्या कर्तव्यांसाठी क्लिनिशियनला माहिती दिली गेली आहे. कृपया नोकरीच्या जबाबदाऱ्यांची कोणतीही गहाळ माहिती भरा";
        }
        
        internal sealed class acyx {
            internal static readonly string s = "प्रश्नावली फ्लो शीट";
        }
        
        internal sealed class auwn {
            internal static readonly string s = "चाचण्यांचा आदेश द्या";
        }
        
        internal sealed class aoyu {
            internal static readonly string s = "मागील नियोक्ता, तारीख";
        }
        
        internal sealed class alse {
            internal static readonly string s = "कार्यक्षम किंवा नोकरीमध्ये परतावा";
        }
        
        internal sealed class afzf {
            internal static readonly string s = "क्लिनिशियनची पुष्टी";
        }
        
        internal sealed class aiyg {
            internal static readonly string s = "प्रॅक्टिशनर";
        }
        
        internal sealed class avpy {
            internal static readonly string s = "Health and Wellness Exam";
        }
        
        internal sealed class aked {
            internal static readonly string s = "छाती";
        }
        
        internal sealed class atah {
            internal static readonly string s = "क्लिनिशियनला संबोधित जॉब प्रोफाइल किंवा जॉब प्रपोजलची पुष्टी";
        }
        
        internal sealed class agkp {
            internal static readonly string s = "\"माय काउंट्स टू मी\" ट्रेनिंग कम्प्लीशन फॉर्म";
        }
        
        internal sealed class alhk {
            internal static readonly string s = "Telemedicine Questionnaire";
        }
        
        internal sealed class aiyk {
            internal static readonly string s = "प्रास्ताविक मसुदू";
        }
        
        internal sealed class aieq {
            internal static readonly string s;
        }
        
        internal sealed class alka {
            internal static readonly string s;
        }
        
        internal sealed class auzj {
            internal static readonly string s;
        }
        
        internal sealed class ahie {
            internal static readonly string s;
        }
        
        internal sealed class acsy {
            internal static readonly string s;
        }
        
        internal sealed class arim {
            internal static readonly string s;
        }
        
        internal sealed class afpr {
            internal static readonly string s;
        }
        
        internal sealed class amdd {
            internal static readonly string s;
        }
        
        internal sealed class agcq {
            internal static readonly string s;
        }
        
        internal sealed class adsw {
            internal static readonly string s;
        }
        
        internal sealed class aekt {
            internal static readonly string s;
        }
        
        internal sealed class aqrm {
            internal static readonly string s;
        }
        
        internal sealed class agep {
            internal static readonly string s;
        }
        
        internal sealed class ajog {
            internal static readonly string s;
        }
        
        internal sealed class aqow {
            internal static readonly string s;
        }
        
        internal sealed class aqxr {
            internal static readonly string s;
        }
        
        internal sealed class apiw {
            internal static readonly string s;
        }
        
        internal sealed class aocz {
            internal static readonly string s;
        }
        
        internal sealed class amyv {
            internal static readonly string s;
        }
        
        internal sealed class amod {
            internal static readonly string s;
        }
        
        internal sealed class agtn {
            internal static readonly string s;
        }
        
        internal sealed class algm {
            internal static readonly string s;
        }
        
        internal sealed class avaa {
            internal static readonly string s;
        }
        
        internal sealed class asmg {
            internal static readonly string s;
        }
        
        internal sealed class asio {
            internal static readonly string s;
        }
        
        internal sealed class adwr {
            internal static readonly string s;
        }
        
        internal sealed class ajvr {
            internal static readonly string s;
        }
        
        internal sealed class acwg {
            internal static readonly string s;
        }
        
        internal sealed class aokx {
            internal static readonly string s;
        }
        
        internal sealed class admv {
            internal static readonly string s;
        }
        
        internal sealed class ailz {
            internal static readonly string s;
        }
        
        internal sealed class ajik {
            internal static readonly string s;
        }
        
        internal sealed class auvg {
            internal static readonly string s;
        }
        
        internal sealed class anef {
            internal static readonly string s = "ही पुष्टी करते की टेलिहेल्थ दरम्यान समवर्ती क्रियाकलाप किंवा व्यायामाशी जुळवून घेण्यासाठी पुरेशा वैद्यकीय साहित्य आणि क्लिनिशियन टेलिहेल्थ चाचणीच्या तपशीलवार प्रशासनासाठी उपकरणे यांच्याशी निगडीत प्रतिबंधांवर कार्यरत कर्मचाऱ्याच्या आरोग्य अहवालात चर्चा केली आहे.<br /> एकदा हे पूर्ण झाल्यावर, संबंधित व्हिडिओ समर्थनासह प्रास्ताविक LordeFen वर प्राप्त केल्यावर टेलिहेल्थ चाचणी आणि वैद्यकीय संदर्भ सेवांशी टेलिथेल्थ चाचणी प्रशासन सेवा जोडण्यासाठी वैद्यकीय संदर्भ सेवांना सहाय्य केले जाईल";
        }
        
        internal sealed class amzy {
            internal static readonly string s = "वयाची प्रमाणपत्रे";
        }
        
        internal sealed class atxf {
            internal static readonly string s = "Client";
        }
        
        internal sealed class auzs {
            internal static readonly string s = "स्वाक्षरी रेखांकित करा";
        }
        
        internal sealed class arxa {
            internal static readonly string s = "सत्र सुरक्षितता सुनिश्चित करण्यासाठी सत्र रीसेट केले जाते. <br />कृपया सामान्य दस्तऐवजीकरण आणि कार्यवाहीसाठी खालील डेटा भरा";
        }
        
        internal sealed class akll {
            internal static readonly string s = "जॉब प्रस्ताव आणि जॉब क्लासिफिकेशन (सुरक्षा) फॉर्म तपासण्यासाठी वैद्यकीय प्रतिष्ठानला प्रस्ताव";
        }
        
        internal sealed class raldania {
            internal static readonly string s = "फिटनेस घोषणा किंवा पूर्व-परिभाषित प्रतिबंध संबोधित करणारे टिप्पण";
        }
        
        internal sealed class arzz {
            internal static readonly string s = "टेलेहेल्थ आयडी सत्यापन उपलब्ध नाही.\nकृपया NC tf सत्यापन पृष्ठासाठी विनंती करण्यासाठी ईमेल संदेशावरील नोंदणी दुव्यावरून पुन्हा जुळणी फॉर्म सबमिट करा";
        }
        
        internal sealed class alvt {
            internal static readonly string s = "पुन्हा जुळणी";
        }
        
        internal sealed class akwk {
            internal static readonly string s = "सुविधा";
        }
        
        internal sealed class arzg {
            internal static readonly string s = "नेरा थर्मल चेकर";
        }
        
        internal sealed class aohl {
            internal static readonly string s = "इमेज पूर्वावलोकन";
        }
        
        internal sealed class alqj {
            internal static readonly string s = "व्यवसाय";
        }
        
        internal sealed class aryy {
            internal static readonly string s = "ड्युटी एग्झाम फॉर्मची फिजिशियन व्हेरिफिकेशन";
        }
        
        internal sealed class audi {
            internal static readonly string s = "प्रस्ताव परिभाषित करणारी संदर्भ सूची";
        }
        
        internal sealed class ailu {
            internal static readonly string s = "नोकरी मध्ये येण्यापूर्वी कोणतेही दूषित नुकसान किंवा आजार आहे का?";
        }
        
        internal sealed class ajll {
            internal static readonly string s = "टेलिमेडिसिन वापरकर्ता नोंदणी";
        }
        
        internal sealed class asxm {
            internal static readonly string s = "परमानिगम";
        }
        
        internal sealed class asuz {
            internal static readonly string s = "तारीख";
        }
        
        internal sealed class ajty {
            internal static readonly string s = "प्रतिसादकर्ता";
        }
        
        internal sealed class ahhx {
            internal static readonly string s = "लक्ष्य संदर्भ आदेश";
        }
        
        internal sealed class arnp {
            internal static readonly string s = "Or Please click here to View PDF";
        }
        
        internal sealed class ahnd {
            internal static readonly string s = "Recommendations";
        }
        
        internal sealed class aslv {
            internal static readonly string s = "रिपोर्ट प्रक्रिया";
        }
        
        internal sealed class alpw {
            internal static readonly string s = "Client Name";
        }
        
        internal sealed class atzj {
            internal static readonly string s = "Please click here to View PDF";
        }
        
        internal sealed class auzi {
            internal static readonly string s = "Please click here to View PDF";
        }
        
        internal sealed class agye {
            internal static readonly string s = "कर्मचाऱ्याचे नाव";
        }
        
        internal sealed class anjc {
            internal static readonly string s = "भाषा निवडा";
        }
        
        internal sealed class agun {
            internal static readonly string s = "मागील सर्जिकल प्रक्रिया";
        }
        
        internal sealed class aotp {
            internal static readonly string s = "तारीखेची वेळ";
        }
        
        internal sealed class aqrr {
            internal static readonly string s = "तांत्रिक गोपनीयता धोरण";
        }
        
        internal sealed class ajxa {
            internal static readonly string s = "वर्णन";
        }
        
        internal sealed class aucb {
            internal static readonly string s = "टेलीमेडिसिन भेट सारांश";
        }
        
        internal sealed class aovf {
            internal static readonly string s = "एंकर डेट आणि डोस";
        }
        
        internal sealed class ajtx {
            internal static readonly string s = "धुम्रपान";
        }
        
        internal sealed class adcn {
            internal static readonly string s = "उघडपणे धमक्या देणारी यंत्रा नाही";
        }
        
        internal sealed class avqk {
            internal static readonly string s = "लॉग आउट करा";
        }
        
        internal sealed class arpx {
            internal static readonly string s = "दृष्टी परीक्षा";
        }
        
        internal sealed class aeru {
            internal static readonly string s = "समतोल";
        }
        
        internal sealed class asph {
            internal static readonly string s = "मिडवाइफ टेलीवॉल्ड स्क्रीनिंग टेस्ट फॉर्म";
        }
        
        internal sealed class ajfn {
            internal static readonly string s = "1 वर्षाची गहन प्रशासकीय, तांत्रिक आणि भौतिक सुरक्षा उपायांशिवाय सर्व स्क्रीनिंग दस्तऐवजीकरण हटवण्याची LordeFen विनंती";
        }
        
        internal sealed class atkp {
            internal static readonly string s = "जॉड क्लासिफिकेशन (सुरक्षितता) आणि जॉब की-स्ट्रोकवर जॉब प्रपोजलवर पोस्ट-ऑफर यांचे वैद्यकीय पुनरावलोकन किंवा पडताळणी";
        }
        
        internal sealed class avjz {
            internal static readonly string s = "डॉक्टरांच्या कार्यालयाच्या भेटींमुळे किंवा कर्मचाऱ्याला त्यांच्या कामाच्या तासांमध्ये दवाखान्यात पोहोचण्यासाठी प्रशासकीय वेळेची अनुमती";
        }
        
        internal sealed class aoub {
            internal static readonly string s = "पोटॅशियम";
        }
        
        internal sealed class actd {
            internal static readonly string s = "जर्नीमॅन वर्कर्स कॉम्पेन्सेशन किंवा कॉर्पोरेशन कॉर्पोरेट ग्लोव्ससह, वायु गुणवत्ता क्षेत्रासाठी योग्य ग्लोव्ह किंवा नो-ग्लोव्ह किंवा नायट्राइल, लेटेक्स आणि निओप्रीन ग्लोव्स विभागाशी 555-010-0300 वर कामाच्या 48 तासांत लॅबमध्ये नमुना परत करण्यासाठी संपर्क साधा";
        }
        
        internal sealed class algd {
            internal static readonly string s = "वार";
        }
        
        internal sealed class ajsy {
            internal static readonly string s = "हॅलो,";
        }
        
        internal sealed class ahso {
            internal static readonly string s = "जॉब ड्युटीजची पुष्टी किंवा पडताळणी";
        }
        
        internal sealed class acyf {
            internal static readonly string s = "रिकामे किंवा वार्षिक वैद्यकीय दृष्टीकोन";
        }
        
        internal sealed class adcs {
            internal static readonly string s = "स्वतंत्र वैद्यकीय मूल्यांकन / अतिरिक्त वैद्यकीय स्क्रीनिंग आणि तपासणी ज्यावर कर्मचाऱ्याच्या उपस्थित ग्राहकासोबत सहमत आहे";
        }
        
        internal sealed class auis {
            internal static readonly string s = "आपण खेळण्याची गरज नाही की कोणत्याही गेम ओळखा";
        }
        
        internal sealed class asdg {
            internal static readonly string s = "आपण खेळू नाही की कोणत्याही गेम ओळखा";
        }
        
        internal sealed class aovi {
            internal static readonly string s = "अन्न ऍलर्जी";
        }
        
        internal sealed class aonq {
            internal static readonly string s = "टेलिहेल्थ आयडी सत्यापन उपलब्ध नाही.\nकृपया NC tf सत्यापन पृष्ठासाठी विनंती करण्यासाठी ईमेल संदेशावरील नोंदणी दुव्यावरून पुन्हा जुळणी फॉर्म सबमिट करा";
        }
        
        internal sealed class atbk {
            internal static readonly string s = "ड्युटी एग्झामीनेशनसाठी क्लिनिशियनला प्रस्ताव";
        }
        
        internal sealed class adcw {
            internal static readonly string s = "सामायिक विमा अर्ज प्रणाली";
        }
        
        internal sealed class agiw {
            internal static readonly string s = "वरील अल्गोरिदमसह उत्पादित आरोग्य, सुरक्षा किंवा टेलिहेल्थ संदर्भांच्या माहितीवर कर्मचारी";
        }
        
        internal sealed class arwg {
            internal static readonly string s = "कर्मचाऱ्याच्या सर्वोत्तम शारीरिक अहवालाच्या विशेष गरजा आणि टिप्पण्यांच्या फिल्डवरील मजकूरासाठी निर्णयकर्त्याच्या शिफारसी हे खात्री देतात आणि आवश्यकतेनुसार कार्यान्वयनासाठी कर्मचाऱ्याच्या नोकरी कर्तव्याला तोंड देतात";
        }
        
        internal sealed class afbq {
            internal static readonly string s = "न अद्ययावत";
        }
        
        internal sealed class amel {
            internal static readonly string s = "वैद्यकीय प्रशासनाची इशारा तत्त्वे, तांत्रिक नियोजित संरचना आणि टेलेहेल्थ चाचणी उपकरणांची कार्यप्रणाली अंतर्गत दस्तऐवज मध्ये ऑडिट करण्याचा अधिकार LordeFen मध्ये सुरक्षित आहे";
        }
        
        internal sealed class ahjt {
            internal static readonly string s = "टेलिहेल्थ संदर्भांशी प्रतिसाद आणि क्लिनिशियनची पुष्टी";
        }
        
        internal sealed class aftn {
            internal static readonly string s = "वैद्यकीय प्रस्ताव तयार करण्यासाठी क्लिनिशियन परिभाषित संदेश टेम्प्लेट तयार करा";
        }
        
        internal sealed class ainj {
            internal static readonly string s = "सर्व आरोग्य माहितीच्या कारण तपासणीनुसार कर्मचाऱ्याची कर्तव्ये आणि जॉब ड्युटीजची क्षमता";
        }
        
        internal sealed class arac {
            internal static readonly string s = "अलेक्सा वायु गुणवत्ता";
        }
        
        internal sealed class adog {
            internal static readonly string s = "WRAP";
        }
        
        internal sealed class aebl {
            internal static readonly string s = "लाल रंगाने चिन्हांकित केलेल्या सर्व स्पेसमध्ये क्लिनिशियनचा वापर आवश्यक आहे. प्रदान केलेल्या संदर्भ क्रमांकावर कॉल करा किंवा ईमेल करा";
        }
        
        internal sealed class aiev {
            internal static readonly string s = "क्लिनिशियनचा आदर करा मान्य या ऑर्डरमध्ये तुम्हाला नोकरीच्या कर्तव्यांची पुष्टी आणि पडताळणी करण्यासाठी तुम्हाला एका प्रतिष्ठेकडे मार्गदर्शन केले जाईल. टीप: LordeFen सह पोस्ट-रोजगार स्क्रिनिंग सेवांची व्यवस्था नियोक्त्याकडून केली जात असल्याने, नोकरीच्या कर्तव्यांची पुष्टी करण्यासाठी या प्रश्नावली बिंदूमध्ये तुमच्या स्वाक्षरीसह या ऑर्डर विनंत्यांचे पुनरावलोकन करण्याचे किंवा कार्यान्वित करण्याचे तुम्हाला अधिकार प्राप्त आहेत";
        }
        
        internal sealed class akfq {
            internal static readonly string s = "उत्कृष्ट पॅनेल शारीरिक परीक्षा";
        }
        
        internal sealed class afzl {
            internal static readonly string s = "प्रवेश";
        }
        
        internal sealed class ambv {
            internal static readonly string s = "शारीरिक परीक्षा";
        }
        
        internal sealed class adgs {
            internal static readonly string s = "कर्मचाऱ्याच्या लवचिक कामामध्ये किंवा कामाच्या जबाबदारीतील शारीरिक बदलांचे स्पष्टीकरण";
        }
        
        internal sealed class atpk {
            internal static readonly string s = "TB जोखीम प्रश्नावली";
        }
        
        internal sealed class agya {
            internal static readonly string s = "वैद्यकीय क्लिनिशियन तपासणीचे प्रशासन चेकलिस्ट";
        }
        
        internal sealed class apsf {
            internal static readonly string s = "मध्यम कमजोरी. प्रशिक्षण आवश्यक आहे परंतु कामासाठी सुरक्षित आहे";
        }
        
        internal sealed class artd {
            internal static readonly string s = "दिवस";
        }
        
        internal sealed class agoz {
            internal static readonly string s = "Logout करण्यासाठी क्लिक करा!";
        }
        
        internal sealed class afcg {
            internal static readonly string s = "वैद्यकीय माहिती अधिकृत रिलीझ";
        }
        
        internal sealed class afue {
            internal static readonly string s = "जाती";
        }
        
        internal sealed class anix {
            internal static readonly string s = "स्वरूप";
        }
        
        internal sealed class auep {
            internal static readonly string s = "मी पुष्टी करतो की खाली वर्णन केलेली पूर्ण तपासणी संबोधित केलेल्या रुग्णाकडून प्राप्त केली गेली आहे आणि संदर्भाद्वारे रुग्णाच्या पूर्ण तपासणीसाठी किमान 15 मिनिटे लागतात आणि कोणतीही भौतिक लक्षणे किंवा मागील इतिहास नाकारण्यासाठी और आधारासाठी,";
        }
        
        internal sealed class avtb {
            internal static readonly string s = "प्रश्न";
        }
        
        internal sealed class aphw {
            internal static readonly string s = "कर्मचारी वैद्यकीय इतिहास";
        }
        
        internal sealed class anwy {
            internal static readonly string s = "ट्रायजिंगसाठी क्लिनिशियनपर्यंत पोहोचण्यासाठी Thank you आम्हाला लवकरच तुमच्याशी संपर्क साधण्यासाठी";
        }
        
        internal sealed class anyk {
            internal static readonly string s = "रक्त पुरवठा विकार";
        }
        
        internal sealed class aqfx {
            internal static readonly string s = "स्क्रीनिंग आणि तपासणी";
        }
        
        internal sealed class aqhk {
            internal static readonly string s = "आणीबाणीचे परिणाम, तीव्र परिभाषित स्थिती किंवा आरोग्य आणि सुरक्षिततेच्या समस्या, किंवा पर्यवेक्षकाकडे जाॅब कर्तव्ये आणि जाॅब classification (सुरक्षा) फाॅर्म पडताळण्यासाठी प्रस्तावावर चिंता";
        }
        
        internal sealed class aqek {
            internal static readonly string s = "नोकरी करण्यासाठी वैद्यकीय दृष्टीकोन आणि भविष्यातील नोकरीच्या कर्तव्यात निदान केलेल्या कमजोरी आणि क्लिनिशियनने वैद्यकीय दस्तऐवज न बदलता असाइनमेंट क्षमता वाढवण्यासाठी कर्मचाऱ्याला उपचारित केले जाण्यासाठी केलेल्या उपचाराची व्याप्ती सांगितली";
        }
        
        internal sealed class agfl {
            internal static readonly string s = "आपत्कालीन संदेश";
        }
        
        internal sealed class aslh {
            internal static readonly string s = "1-555-010-0300";
        }
        
        internal sealed class amxv {
            internal static readonly string s = "व्यवसाय आणि आरोग्य स्क्रीनिंग आणि तपासणी";
        }
        
        internal sealed class ahfa {
            internal static readonly string s = "डाउनलोड अहवाल";
        }
        
        internal sealed class adqo {
            internal static readonly string s = "मूल्यांकन किंवा दृष्टीकोनाची कारणे तपासण्याची तयारी संदर्भ संक्षिप्त माहिती आणि रिक्त जागांसाठी सूचना";
        }
        
        internal sealed class aqmz {
            internal static readonly string s = "Checker";
        }
        
        internal sealed class amih {
            internal static readonly string s = "प्रश्नाचे उत्तर देणारी व्यक्ती";
        }
        
        internal sealed class agkn {
            internal static readonly string s = "संस्था";
        }
        
        internal sealed class arhl {
            internal static readonly string s = "आम्हाला कर्मचारी काळजी आहे आणि त्यांच्या आरोग्य स्थितीचे सर्वाधिक महत्त्व आहे";
        }
        
        internal sealed class agfn {
            internal static readonly string s = "आणीबाणीच्या सूचना माहिती आणि कामासाठी या प्रशासनाची मूल्यांकन क्षमता आणि कारण निर्धार संबंधित कामाच्या कर्तव्याच्या पुनर्मूल्यांकनासाठी नियोक्त्याकडून आग्रह केला जातो अशा अनन्य प्रगत आरोग्य समस्येची ओळख पटवण्यासाठी आणीबाणीचे लक्ष्य";
        }
        
        internal sealed class aegq {
            internal static readonly string s = "स्पायरोमेट्री";
        }
        
        internal sealed class aqgm {
            internal static readonly string s = "पडताळणी";
        }
        
        internal sealed class ahlt {
            internal static readonly string s = "हे कर्मचाऱ्याचे जॉब प्रोफाइल आणि आरोग्य तपासणीशी संबंधित संलग्न कागदपत्रांची पुष्टी करते";
        }
        
        internal sealed class aecf {
            internal static readonly string s = "प्रश्नावली फ्लो";
        }
        
        internal sealed class artg {
            internal static readonly string s = "ही बायपास किंवा इतर तंबाखू उत्पादने संबोधित करत नाही";
        }
        
        internal sealed class ajuq {
            internal static readonly string s = "चेक-इन/अँकर डेट";
        }
        
        internal sealed class akas {
            internal static readonly string s = "जॉब क्लासिफिकेशन (सुरक्षितता) आणि जॉब की-स्ट्रोक यांची पुष्टी किंवा पडताळणी";
        }
        
        internal sealed class apbv {
            internal static readonly string s = "मिडव्हायरस";
        }
        
        internal sealed class affz {
            internal static readonly string s = "रोजगारासाठी CDL उमेदवार Randamized DOT औषध आणि अल्कोहोल चाचणी";
        }
        
        internal sealed class adpw {
            internal static readonly string s = "यादृच्छिक चाचणी";
        }
        
        internal sealed class akbg {
            internal static readonly string s = "लॅबकॉर्पच्या नेरा थर्मल तापमान चेकर टॉक-भौतिक ट्रायज, ओळख प्रमाणीकरण आणि उपचार क्लिनिकल डेटा कॅप्चरचे अविभाज्य समाधान आहे";
        }
        
        internal sealed class aibj {
            internal static readonly string s = "शेड्युल केलेला दिवस/वेळ किंवा मीटिंग URL लिंक केलेली नाही";
        }
        
        internal sealed class asjz {
            internal static readonly string s = "शिफारशींचे क्लिनिशियन ऑनलाइन पुनरावलोकन दुवा";
        }
        
        internal sealed class ajru {
            internal static readonly string s = "अधिक माहितीसाठी भेट द्या <a href=\"https://portal.example/fitnessfordutyonline/\" target=\"_blank\">https://portal.example/fitnessfordutyonline/</a>";
        }
        
        internal sealed class aicq {
            internal static readonly string s = "कागदपत्र अपलोड आणि सेव्ह केले आहे";
        }
        
        internal sealed class asnd {
            internal static readonly string s = "संगणक गियर आणि वैशिष्ट्य घोषणेची आवश्यकता आहे आणि ती काय आहे ते ओळखा";
        }
        
        internal sealed class argo {
            internal static readonly string s = "Please write to";
        }
        
        internal sealed class ahbe {
            internal static readonly string s = "दवाखान्यात सानुकूलन";
        }
        
        internal sealed class ahmc {
            internal static readonly string s = "वैद्यकीय बोर्ड आणि डीएचएस परवान्यांची आवश्यकता आणि नियोक्त्याकडून सकारात्मक क्लिनिकल वैद्यकीय संदर्भामध्ये अधिकृत परवान्यावर क्लिनिशियन पात्रता तपासणी";
        }
        
        internal sealed class akxw {
            internal static readonly string s = "टेलेहेल्थ उपकरणांद्वारे प्रशासित कोणत्याही चाचणीची नियुक्ती पूर्ण होईपर्यंत उघड्या लॅमिनेटेड तापमान चेकर्स प्रतिजिवनियुक्त LordeFen च्या लॉजिस्टिक अनुपालन सुविधांना परत करणे किंवा किमान 30 सप्टेंबर 2022 किंवा नियामक निर्देशांच्या आगमनानुसार दुहेरी-संक्रामक घटक म्हणजेच मागील टेलेहेल्थ आयडी पुन्हा वापरण्याच्या सर्वसमावेशक निर्देशांपर्यंत";
        }
        
        internal sealed class acuk {
            internal static readonly string s = "ताजेत";
        }
        
        internal sealed class aisq {
            internal static readonly string s = "शस्त्रक्रिया इतिहास";
        }
        
        internal sealed class ajek {
            internal static readonly string s = "मंजूर करा";
        }
        
        internal sealed class avpq {
            internal static readonly string s = "वर्तमान वैद्यकीय इतिहास";
        }
        
        internal sealed class aklo {
            internal static readonly string s = "नाक, घसा, UA चे BILS आणि रोग";
        }
        
        internal sealed class aisz {
            internal static readonly string s = "सामायिक कर्मचारी माहिती";
        }
        
        internal sealed class ajmn {
            internal static readonly string s = "नियोक्त्यासाठी संदर्भ माहिती";
        }
        
        internal sealed class aufd {
            internal static readonly string s = "संगणक आवश्यकता स्वीकृती";
        }
        
        internal sealed class anbw {
            internal static readonly string s = "Telemedicine प्रतिबद्धता आणि सत्यापन";
        }
        
        internal sealed class afye {
            internal static readonly string s = "विनंती प्रकार";
        }
        
        internal sealed class ahxh {
            internal static readonly string s = "सर्व डिव्हाइस आवश्यकता आणि टेलिहेल्थ चाचणी मूल्यमापन शिफारसीची पुष्टी, उपकरणीकरण आणि कर्मचाऱ्याकडून आणि संक्षिप्त माहिती क्लिनिशियनकडून.";
        }
        
        internal sealed class ausl {
            internal static readonly string s = "जॉब प्रोफाइलची पुष्टी किंवा पडताळणी";
        }
        
        internal sealed class apkc {
            internal static readonly string s = "सदस्यता कार्य";
        }
        
        internal sealed class atrc {
            internal static readonly string s = "विकारग्रस्त";
        }
        
        internal sealed class alql {
            internal static readonly string s = "मूल्यमापन माहिती";
        }
        
        internal sealed class aiuu {
            internal static readonly string s = "पुष्टी किंवा पडताळणी";
        }
        
        internal sealed class ajhe {
            internal static readonly string s;
        }
        
        internal sealed class aocw {
            internal static readonly string s;
        }
        
        internal sealed class amfz {
            internal static readonly string s;
        }
        
        internal sealed class anim {
            internal static readonly string s;
        }
        
        internal sealed class alxk {
            internal static readonly string s;
        }
        
        internal sealed class agse {
            internal static readonly string s;
        }
        
        internal sealed class alqq {
            internal static readonly string s;
        }
        
        internal sealed class ajam {
            internal static readonly string s;
        }
        
        internal sealed class ajnl {
            internal static readonly string s;
        }
        
        internal sealed class avnn {
            internal static readonly string s;
        }
        
        internal sealed class akzo {
            internal static readonly string s;
        }
        
        internal sealed class aell {
            internal static readonly string s;
        }
        
        internal sealed class agjz {
            internal static readonly string s;
        }
        
        internal sealed class ajap {
            internal static readonly string s;
        }
        
        internal sealed class aoay {
            internal static readonly string s;
        }
        
        internal sealed class agoq {
            internal static readonly string s;
        }
        
        internal sealed class akys {
            internal static readonly string s;
        }
        
        internal sealed class agir {
            internal static readonly string s;
        }
        
        internal sealed class amoe {
            internal static readonly string s;
        }
        
        internal sealed class aexz {
            internal static readonly string s;
        }
        
        internal sealed class afuu {
            internal static readonly string s;
        }
        
        internal sealed class afpz {
            internal static readonly string s;
        }
        
        internal sealed class atak {
            internal static readonly string s;
        }
        
        internal sealed class ailv {
            internal static readonly string s;
        }
        
        internal sealed class aubj {
            internal static readonly string s;
        }
        
        internal sealed class aggd {
            internal static readonly string s;
        }
        
        internal sealed class aoym {
            internal static readonly string s;
        }
        
        internal sealed class aczo {
            internal static readonly string s;
        }
        
        internal sealed class aqtq {
            internal static readonly string s;
        }
        
        internal sealed class amsm {
            internal static readonly string s;
        }
        
        internal sealed class apko {
            internal static readonly string s;
        }
        
        internal sealed class arkg {
            internal static readonly string s;
        }
        
        internal sealed class appb {
            internal static readonly string s;
        }
        
        internal sealed class alog {
            internal static readonly string s;
        }
        
        internal sealed class aotw {
            internal static readonly string s;
        }
        
        internal sealed class atib {
            internal static readonly string s;
        }
        
        internal sealed class astm {
            internal static readonly string s;
        }
        
        internal sealed class ahpu {
            internal static readonly string s;
        }
        
        internal sealed class aiul {
            internal static readonly string s;
        }
        
        internal sealed class ahoz {
            internal static readonly string s;
        }
        
        internal sealed class ahcu {
            internal static readonly string s;
        }
        
        internal sealed class aplk {
            internal static readonly string s;
        }
        
        internal sealed class aius {
            internal static readonly string s;
        }
        
        internal sealed class autk {
            internal static readonly string s;
        }
        
        internal sealed class auwk {
            internal static readonly string s;
        }
        
        internal sealed class aquo {
            internal static readonly string s;
        }
        
        internal sealed class ahci {
            internal static readonly string s;
        }
        
        internal sealed class akou {
            internal static readonly string s;
        }
        
        internal sealed class adhc {
            internal static readonly string s;
        }
        
        internal sealed class aoik {
            internal static readonly string s;
        }
        
        internal sealed class akjr {
            internal static readonly string s;
        }
        
        internal sealed class auoc {
            internal static readonly string s;
        }
        
        internal sealed class asec {
            internal static readonly string s;
        }
        
        internal sealed class asgy {
            internal static readonly string s;
        }
        
        internal sealed class avlp {
            internal static readonly string s;
        }
        
        internal sealed class acvj {
            internal static readonly string s;
        }
        
        internal sealed class aqmy {
            internal static readonly string s;
        }
        
        internal sealed class allf {
            internal static readonly string s;
        }
        
        internal sealed class atgb {
            internal static readonly string s;
        }
        
        internal sealed class asbg {
            internal static readonly string s;
        }
        
        internal sealed class aqae {
            internal static readonly string s;
        }
        
        internal sealed class aots {
            internal static readonly string s;
        }
        
        internal sealed class aqec {
            internal static readonly string s;
        }
        
        internal sealed class afmk {
            internal static readonly string s;
        }
        
        internal sealed class aqxv {
            internal static readonly string s;
        }
        
        internal sealed class aivi {
            internal static readonly string s;
        }
        
        internal sealed class auof {
            internal static readonly string s;
        }
        
        internal sealed class alpb {
            internal static readonly string s;
        }
        
        internal sealed class aguk {
            internal static readonly string s;
        }
        
        internal sealed class auqw {
            internal static readonly string s;
        }
        
        internal sealed class admu {
            internal static readonly string s;
        }
        
        internal sealed class aull {
            internal static readonly string s;
        }
        
        internal sealed class aehh {
            internal static readonly string s;
        }
        
        internal sealed class arng {
            internal static readonly string s;
        }
        
        internal sealed class aqjc {
            internal static readonly string s;
        }
        
        internal sealed class apyj {
            internal static readonly string s;
        }
        
        internal sealed class antc {
            internal static readonly string s;
        }
        
        internal sealed class afej {
            internal static readonly string s;
        }
        
        internal sealed class avok {
            internal static readonly string s;
        }
        
        internal sealed class aunt {
            internal static readonly string s;
        }
        
        internal sealed class aifw {
            internal static readonly string s;
        }
        
        internal sealed class ante {
            internal static readonly string s;
        }
        
        internal sealed class amii {
            internal static readonly string s;
        }
        
        internal sealed class asmd {
            internal static readonly string s;
        }
        
        internal sealed class admp {
            internal static readonly string s;
        }
        
        internal sealed class adwn {
            internal static readonly string s;
        }
        
        internal sealed class amyu {
            internal static readonly string s;
        }
        
        internal sealed class aloh {
            internal static readonly string s;
        }
        
        internal sealed class ahyi {
            internal static readonly string s;
        }
        
        internal sealed class akti {
            internal static readonly string s;
        }
        
        internal sealed class aoxv {
            internal static readonly string s;
        }
        
        internal sealed class avss {
            internal static readonly string s;
        }
        
        internal sealed class admd {
            internal static readonly string s;
        }
        
        internal sealed class alph {
            internal static readonly string s;
        }
        
        internal sealed class akka {
            internal static readonly string s;
        }
        
        internal sealed class alzl {
            internal static readonly string s;
        }
        
        internal sealed class ajcv {
            internal static readonly string s;
        }
        
        internal sealed class ajmz {
            internal static readonly string s;
        }
        
        internal sealed class ajcf {
            internal static readonly string s;
        }
        
        internal sealed class ahwq {
            internal static readonly string s;
        }
        
        internal sealed class ahcx {
            internal static readonly string s;
        }
        
        internal sealed class augo {
            internal static readonly string s;
        }
        
        internal sealed class agov {
            internal static readonly string s;
        }
        
        internal sealed class armh {
            internal static readonly string s;
        }
        
        internal sealed class aovv {
            internal static readonly string s;
        }
        
        internal sealed class auuk {
            internal static readonly string s;
        }
        
        internal sealed class akku {
            internal static readonly string s;
        }
        
        internal sealed class adbt {
            internal static readonly string s;
        }
        
        internal sealed class acua {
            internal static readonly string s;
        }
        
        internal sealed class aooe {
            internal static readonly string s;
        }
        
        internal sealed class avdh {
            internal static readonly string s;
        }
        
        internal sealed class akog {
            internal static readonly string s;
        }
        
        internal sealed class arbz {
            internal static readonly string s;
        }
        
        internal sealed class akhq {
            internal static readonly string s;
        }
        
        internal sealed class atkg {
            internal static readonly string s;
        }
        
        internal sealed class ahkf {
            internal static readonly string s;
        }
        
        internal sealed class arht {
            internal static readonly string s;
        }
        
        internal sealed class atnh {
            internal static readonly string s;
        }
        
        internal sealed class aovh {
            internal static readonly string s;
        }
        
        internal sealed class amxl {
            internal static readonly string s;
        }
        
        internal sealed class annz {
            internal static readonly string s;
        }
        
        internal sealed class aoov {
            internal static readonly string s;
        }
        
        internal sealed class augn {
            internal static readonly string s;
        }
        
        internal sealed class algj {
            internal static readonly string s;
        }
        
        internal sealed class agoy {
            internal static readonly string s;
        }
        
        internal sealed class anai {
            internal static readonly string s;
        }
        
        internal sealed class amff {
            internal static readonly string s;
        }
        
        internal sealed class aqgy {
            internal static readonly string s;
        }
        
        internal sealed class ampx {
            internal static readonly string s;
        }
        
        internal sealed class arha {
            internal static readonly string s;
        }
        
        internal sealed class affj {
            internal static readonly string s;
        }
        
        internal sealed class atck {
            internal static readonly string s;
        }
        
        internal sealed class atwo {
            internal static readonly string s;
        }
        
        internal sealed class aeep {
            internal static readonly string s;
        }
        
        internal sealed class aicp {
            internal static readonly string s;
        }
        
        internal sealed class amwh {
            internal static readonly string s;
        }
        
        internal sealed class anwm {
            internal static readonly string s;
        }
        
        internal sealed class aowm {
            internal static readonly string s;
        }
        
        internal sealed class aozq {
            internal static readonly string s;
        }
        
        internal sealed class agxt {
            internal static readonly string s;
        }
        
        internal sealed class auic {
            internal static readonly string s;
        }
        
        internal sealed class aogg {
            internal static readonly string s;
        }
        
        internal sealed class aszb {
            internal static readonly string s;
        }
        
        internal sealed class afmj {
            internal static readonly string s;
        }
        
        internal sealed class auec {
            internal static readonly string s;
        }
        
        internal sealed class amqj {
            internal static readonly string s;
        }
        
        internal sealed class acvx {
            internal static readonly string s;
        }
        
        internal sealed class afzu {
            internal static readonly string s;
        }
        
        internal sealed class aehu {
            internal static readonly string s;
        }
        
        internal sealed class afsm {
            internal static readonly string s;
        }
        
        internal sealed class ahvc {
            internal static readonly string s;
        }
        
        internal sealed class alkx {
            internal static readonly string s;
        }
        
        internal sealed class apva {
            internal static readonly string s;
        }
        
        internal sealed class aeim {
            internal static readonly string s;
        }
        
        internal sealed class ausb {
            internal static readonly string s;
        }
        
        internal sealed class ailc {
            internal static readonly string s;
        }
        
        internal sealed class aoxc {
            internal static readonly string s;
        }
        
        internal sealed class amwa {
            internal static readonly string s;
        }
        
        internal sealed class asae {
            internal static readonly string s;
        }
        
        internal sealed class afuv {
            internal static readonly string s;
        }
        
        internal sealed class ajey {
            internal static readonly string s;
        }
        
        internal sealed class ahao {
            internal static readonly string s;
        }
        
        internal sealed class arhd {
            internal static readonly string s;
        }
        
        internal sealed class akxy {
            internal static readonly string s;
        }
        
        internal sealed class aues {
            internal static readonly string s;
        }
        
        internal sealed class anqe {
            internal static readonly string s;
        }
        
        internal sealed class avjd {
            internal static readonly string s;
        }
        
        internal sealed class aeqv {
            internal static readonly string s;
        }
        
        internal sealed class amsb {
            internal static readonly string s;
        }
        
        internal sealed class ahzm {
            internal static readonly string s;
        }
        
        internal sealed class apqy {
            internal static readonly string s;
        }
        
        internal sealed class aibw {
            internal static readonly string s;
        }
        
        internal sealed class audb {
            internal static readonly string s;
        }
        
        internal sealed class afbb {
            internal static readonly string s;
        }
        
        internal sealed class apul {
            internal static readonly string s;
        }
        
        internal sealed class aiym {
            internal static readonly string s;
        }
        
        internal sealed class aewm {
            internal static readonly string s;
        }
        
        internal sealed class affc {
            internal static readonly string s;
        }
        
        internal sealed class ajwk {
            internal static readonly string s;
        }
        
        internal sealed class acug {
            internal static readonly string s;
        }
        
        internal sealed class anwo {
            internal static readonly string s;
        }
        
        internal sealed class asad {
            internal static readonly string s;
        }
        
        internal sealed class aoqn {
            internal static readonly string s;
        }
        
        internal sealed class aghj {
            internal static readonly string s;
        }
        
        internal sealed class aemo {
            internal static readonly string s;
        }
        
        internal sealed class atqe {
            internal static readonly string s;
        }
        
        internal sealed class ajjq {
            internal static readonly string s;
        }
        
        internal sealed class aiwt {
            internal static readonly string s;
        }
        
        internal sealed class adis {
            internal static readonly string s;
        }
        
        internal sealed class ajqm {
            internal static readonly string s;
        }
        
        internal sealed class askd {
            internal static readonly string s;
        }
        
        internal sealed class andu {
            internal static readonly string s;
        }
        
        internal sealed class afdr {
            internal static readonly string s;
        }
        
        internal sealed class alvc {
            internal static readonly string s;
        }
        
        internal sealed class afih {
            internal static readonly string s;
        }
        
        internal sealed class ascq {
            internal static readonly string s;
        }
        
        internal sealed class aobz {
            internal static readonly string s;
        }
        
        internal sealed class alob {
            internal static readonly string s;
        }
        
        internal sealed class apoe {
            internal static readonly string s;
        }
        
        internal sealed class atym {
            internal static readonly string s;
        }
        
        internal sealed class alpl {
            internal static readonly string s;
        }
        
        internal sealed class ahnh {
            internal static readonly string s;
        }
        
        internal sealed class ahrz {
            internal static readonly string s;
        }
        
        internal sealed class asiv {
            internal static readonly string s;
        }
        
        internal sealed class armi {
            internal static readonly string s;
        }
        
        internal sealed class apwi {
            internal static readonly string s;
        }
        
        internal sealed class aicj {
            internal static readonly string s;
        }
        
        internal sealed class afqq {
            internal static readonly string s;
        }
    }
}
