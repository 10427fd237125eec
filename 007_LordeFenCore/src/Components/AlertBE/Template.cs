/*
 * Describes an alert template and its settings: message text, mail subject, template XML, column
 * names, module and event ids, send flags and created/updated stamps. Template extends Event, so
 * it also carries whatever Event declares. Some members are auto-properties and others wrap
 * explicit private fields, but none does more than store and return its value.
 */
using System;

namespace LordeFen.Core.Components.AlertBE
{
    public class Template:Event
    {
        public string AsgForChk { get; set; }
        /// <summary>
        /// MessageLength and SMSCount are long here, while SMSPredefine declares them as short, so
        /// copying them into SMSPredefine needs an explicit narrowing cast.
        /// </summary>
        public long MessageLength { get; set;}
        public long SMSCount { get; set; }
        public int OrgGroupId { get; set; }
        public int OrgId { get; set; }

        /// <summary>
        /// IsAllowAutoSend and IsAutoSend are separate booleans, so one can be true while the other
        /// is false.
        /// </summary>
        public bool IsAllowAutoSend { get; set; }
        public bool isTextDisabled { get; set; }

        private int _IdentifierId;
        public int IdentifierId
        {
            get { return _IdentifierId; }
            set { _IdentifierId = value; }
        }

        private bool _IsAutoSend;
        public bool IsAutoSend
        {
            get { return _IsAutoSend; }
            set { _IsAutoSend = value; }
        }


        private string _AlertMessage;
        public string AlertMessage
        {
            get { return _AlertMessage; }
            set { _AlertMessage = value; }
        }


        private string _EvtTmpXML;
        public string EvtTmpXML
        {
            get { return _EvtTmpXML; }
            set { _EvtTmpXML = value; }
        }

        private int _AlertId;
        public int AlertId
        {
            get { return _AlertId; }
            set { _AlertId = value; }
        }

        /// <summary>
        /// The initializer sets 0, which is already the default for int, so new instances read 0
        /// either way.
        /// </summary>
        private int _ORGINAL_POSITION = 0;
        public int ORGINAL_POSITION
        {
            get { return _ORGINAL_POSITION; }
            set { _ORGINAL_POSITION = value; }
        }

        /// <summary>
        /// ColumnNames is one string; this class does not define how names inside it are separated.
        /// </summary>
        private string _ColumnNames;
        public string ColumnNames
        {
            get { return _ColumnNames; }
            set { _ColumnNames = value; }
        }


        private int _TemplateId;
        public int TemplateId
        {
            get { return _TemplateId; }
            set { _TemplateId = value; }
        }

        private string _TemplateName;
        public string TemplateName
        {
            get { return _TemplateName; }
            set { _TemplateName = value; }
        }

        private string _Title;
        public string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        private string _Remark;
        public string Remark
        {
            get { return _Remark; }
            set { _Remark = value; }
        }

        /// <summary>
        /// AlertModeId is int here but short in SMSPredefine and Int16 in SMSLog, so moving it into
        /// those types needs a narrowing cast; for example, 40000 would not fit in a short.
        /// </summary>
        private int _AlertModeId;
        public int AlertModeId
        {
            get { return _AlertModeId; }
            set { _AlertModeId = value; }
        }

        private int _EventId;
        public int EventId
        {
            get { return _EventId; }
            set { _EventId = value; }
        }

        private string _ContentValue;
        public string ContentValue
        {
            get { return _ContentValue; }
            set { _ContentValue = value; }
        }

        private bool _IsObsolete;
        public bool IsObsolete
        {
            get { return _IsObsolete; }
            set { _IsObsolete = value; }
        }

        private long _CreatedUserId;
        public long CreatedUserId
        {
            get { return _CreatedUserId; }
            set { _CreatedUserId = value; }
        }

        /// <summary>
        /// CreatedDateTime and UpdatedDateTime read as DateTime.MinValue until assigned.
        /// </summary>
        private DateTime _CreatedDateTime;
        public DateTime CreatedDateTime
        {
            get { return _CreatedDateTime; }
            set { _CreatedDateTime = value; }
        }

        private long _UpdatedUserId;
        public long UpdatedUserId
        {
            get { return _UpdatedUserId; }
            set { _UpdatedUserId = value; }
        }

        private DateTime _UpdatedDateTime;
        public DateTime UpdatedDateTime
        {
            get { return _UpdatedDateTime; }
            set { _UpdatedDateTime = value; }
        }

        private string _FieldName;
        public string FieldName
        {
            get { return _FieldName; }
            set { _FieldName = value; }
        }

        private string _ModuleName;
        public string ModuleName
        {
            get { return _ModuleName; }
            set { _ModuleName = value; }
        }

        private int _ModuleId;
        public int ModuleId
        {
            get { return _ModuleId; }
            set { _ModuleId = value; }
        }

        private string _MailSubject;
        public string MailSubject
        {
            get { return _MailSubject; }
            set { _MailSubject = value; }
        }

    }
}
