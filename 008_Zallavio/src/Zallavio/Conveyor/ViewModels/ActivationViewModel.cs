using System.Runtime.Serialization;

namespace Zallavio.Conveyor.ViewModels
{
    /// <summary>
    /// A licence key to activate on this installation.
    /// </summary>
    [DataContract]
    public class ActivationViewModel
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string AnonymousId { get; set; }
    }
}
