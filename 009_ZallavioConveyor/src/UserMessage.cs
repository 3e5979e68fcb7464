namespace Zallavio.Conveyor
{
    public enum UserMessageType
    {
        Info,
        AdvertsToFree,
        Update
    }

    /// <summary>
    /// A message shown in the status window.
    /// </summary>
    public class UserMessage
    {
        public string text;
        public UserMessageType type;

        public UserMessage(string text, UserMessageType type)
        {
            this.text = text;
            this.type = type;
        }
    }
}
