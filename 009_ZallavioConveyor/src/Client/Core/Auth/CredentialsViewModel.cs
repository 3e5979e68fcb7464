using System.Runtime.Serialization;

namespace Zallavio.Conveyor.Client.Core.Auth
{
    /// <summary>
    /// The e-mail address and password of a Conveyor account.
    /// </summary>
    [DataContract]
    public class CredentialsViewModel
    {
        [DataMember]
        public string Email { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
