/*
 * Plain data holders for chat: ChatEntity describes a message between two users, with an optional
 * file, and ChatMessage pairs text with a connection id and a timestamp.
 */
namespace LordeFen.Portal.Portal.Entity
{
    public class ChatEntity
    {
        public long ToUserId { get; set; }
        public long FromUserId { get; set; }
        public bool HasFile { get; set; }
        public string message { get; set; }
        public string FileName { get; set; }
    }

    public class ChatMessage
    {
        public string Text { get; set; }
        public string ConnectionId { get; set; }
        public DateTime DateTime { get; set; }

    }
}
