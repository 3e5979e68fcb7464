using System;
using System.Runtime.Serialization;

namespace Zallavio.Conveyor.Client.Core.ReverseProxyService
{
    /// <summary>
    /// Identifies a project across runs (the key of its ports, name and subdomain); two values are equal when
    /// their project GUIDs are, whatever the path.
    /// </summary>
    [DataContract]
    public class ConveyorGUID
    {
        /// <summary>
        /// Equality and hashing use only this, ignoring case, so the same project at another path
        /// is the same key.
        /// </summary>
        [DataMember]
        private string projectGUID;

        /// <summary>
        /// Serialized with the GUID but never compared, and only set through the constructor.
        /// </summary>
        [DataMember]
        private string physicalPath;

        public ConveyorGUID(string projectGUID) : this(projectGUID, null)
        {
        }

        public ConveyorGUID(string projectGUID, string physicalPath)
        {
            this.projectGUID = projectGUID;
            this.physicalPath = physicalPath;
        }

        public string GetProjectGUID()
        {
            return projectGUID;
        }

        public override bool Equals(object obj)
        {
            return obj is ConveyorGUID other && string.Equals(projectGUID, other.projectGUID, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Matches Equals: a null GUID hashes to 0, and "ABC" and "abc" hash alike.
            return projectGUID == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(projectGUID);
        }

        public static bool operator ==(ConveyorGUID a, ConveyorGUID b)
        {
            // Static object.Equals: two nulls are equal, one null is not, otherwise the override
            // decides.
            return Equals(a, b);
        }

        public static bool operator !=(ConveyorGUID a, ConveyorGUID b)
        {
            return !Equals(a, b);
        }

        public override string ToString()
        {
            return projectGUID;
        }
    }
}
