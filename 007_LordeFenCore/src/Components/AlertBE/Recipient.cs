/*
 * Holds one alert recipient as an id, a display name and a numeric type id. Each value sits in a
 * private backing field behind a plain get/set property, with no checks on what is stored.
 */
namespace LordeFen.Core.Components.AlertBE
{
    public class Recipient
    {
        
            private int _RecipientId;
            public int RecipientId
            {
                get { return _RecipientId; }
                set { _RecipientId = value; }
            }

            private string _RecipientName;
            public string RecipientName
            {
                get { return _RecipientName; }
                set { _RecipientName = value; }
            }

            private int _RecipientTypeId;
            public int RecipientTypeId
            {
                get { return _RecipientTypeId; }
                set { _RecipientTypeId = value; }
            }
        
    }
}
