/*
 * Carries one alert configuration as a plain settable object. For each linked item (event, mode,
 * module, recipient type, template, trigger and duration format) it keeps a numeric id beside a
 * display string. It also holds the recipient, a duration value, attachment details, an obsolete
 * flag and the creating and updating user ids. No member validates or derives anything, so the
 * class only moves values between the code that fills it and the code that reads it.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class AlertConfiguration
    {
        /// <summary>
        /// Numeric backing fields start at 0, so on a fresh instance every id reads 0 until it is
        /// assigned, while the string fields read null.
        /// </summary>
        private int _AlertId = 0;
        private string _DurationFormat;
        private int _DurationFormatId = 0;
        private int _DurationValue = 0;
        private int _EventId = 0;
        private string _EventName;
        private string _ModeName;
        private int _ModeId = 0;
        private int _ModuleId = 0;
        private string _ModuleName;
        private string _Recipient;
        /// <summary>
        /// RecipientId is long while the other ids here are int, so assigning it to an int needs an
        /// explicit cast and can overflow above int.MaxValue.
        /// </summary>
        private long _RecipientId = 0;
        private string _RecipientType;
        private int _RecipientTypeId = 0;
        private string _TemplateName;
        private int _TemplateId = 0;
        private string _Trigger;
        private int _TriggerId = 0;
        private bool _IsObsolete;
        private long _CreatedBy = 0;
        private long _UpdatedBy = 0;
        /// <summary>
        /// These two are auto-properties without the backing-field pattern used below; they still
        /// default to 0 and null.
        /// </summary>
        public int AttachmentTypeId { get; set; }
        public string AttachmentName { get; set; }
        public int AlertId
        {
            get => _AlertId;
            set => _AlertId = value;
        }
        /// <summary>
        /// Each name and its id are set separately and nothing keeps them in step, so code that
        /// changes one should also change the other.
        /// </summary>
        public string DurationFormat
        {
            get => _DurationFormat;
            set => _DurationFormat = value;
        }
        public int DurationFormatId
        {
            get => _DurationFormatId;
            set => _DurationFormatId = value;
        }
        public int DurationValue
        {
            get => _DurationValue;
            set => _DurationValue = value;
        }
        public int EventId
        {
            get => _EventId;
            set => _EventId = value;
        }
        public string EventName
        {
            get => _EventName;
            set => _EventName = value;
        }
        public string ModeName
        {
            get => _ModeName;
            set => _ModeName = value;
        }
        public int ModeId
        {
            get => _ModeId;
            set => _ModeId = value;
        }
        public int ModuleId
        {
            get => _ModuleId;
            set => _ModuleId = value;
        }
        public string ModuleName
        {
            get => _ModuleName;
            set => _ModuleName = value;
        }
        public string Recipient
        {
            get => _Recipient;
            set => _Recipient = value;
        }
        public long RecipientId
        {
            get => _RecipientId;
            set => _RecipientId = value;
        }
        public string RecipientType
        {
            get => _RecipientType;
            set => _RecipientType = value;
        }
        public int RecipientTypeId
        {
            get => _RecipientTypeId;
            set => _RecipientTypeId = value;
        }
        public string TemplateName
        {
            get => _TemplateName;
            set => _TemplateName = value;
        }
        public int TemplateId
        {
            get => _TemplateId;
            set => _TemplateId = value;
        }
        public string Trigger
        {
            get => _Trigger;
            set => _Trigger = value;
        }
        public int TriggerId
        {
            get => _TriggerId;
            set => _TriggerId = value;
        }
        public bool IsObsolete
        {
            get => _IsObsolete;
            set => _IsObsolete = value;
        }
        public long CreatedBy
        {
            get => _CreatedBy;
            set => _CreatedBy = value;
        }
        public long UpdatedBy
        {
            get => _UpdatedBy;
            set => _UpdatedBy = value;
        }
    }
}
