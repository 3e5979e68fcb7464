using System.Collections.Generic;

namespace Zallavio.Conveyor.Client.Core
{
    public interface IProjectSettingsHolder
    {
        string Get(string key);
    }

    /// <summary>
    /// Holds the product's fixed settings; an unknown key gives null.
    /// </summary>
    public class ProjectSettingsHolder : IProjectSettingsHolder
    {
        private readonly IDictionary<string, string> values;

        public ProjectSettingsHolder(IDictionary<string, string> values)
        {
            this.values = values;
        }

        public string Get(string key)
        {
            return values.TryGetValue(key, out string value) ? value : null;
        }
    }
}
