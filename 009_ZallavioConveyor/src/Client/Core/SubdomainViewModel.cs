using System.Runtime.Serialization;

namespace Zallavio.Conveyor.Client.Core
{
    /// <summary>
    /// A subdomain reserved for a project.
    /// </summary>
    [DataContract]
    public class SubdomainViewModel
    {
        [DataMember]
        public string ProjectGUID { get; set; }

        [DataMember]
        public string ProjectName { get; set; }

        [DataMember]
        public string Subdomain { get; set; }
    }
}
