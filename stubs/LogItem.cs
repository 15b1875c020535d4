// Stand-in for the application framework, which no registry serves: one structured log entry.
using System;
using System.Collections.Generic;

namespace Autodesk.Dorvanex.Diagnostics
{
    public class LogItem
    {
        private readonly List<string> _facets = new List<string>();

        public Dictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        /// <summary>
        /// A new dictionary on every read: the properties, plus "facets" when any are included.
        /// </summary>
        public Dictionary<string, object> CompleteProperties
        {
            get
            {
                var complete = new Dictionary<string, object>(Properties);
                if (_facets.Count > 0)
                {
                    complete["facets"] = _facets.ToArray();
                }

                return complete;
            }
        }

        public void SetProperty(string key, object value) => Properties[key] = value;

        public void SetApiCategory(string name) => SetProperty("api_category", name);

        public void Error(Exception exception)
        {
            SetProperty("error_description", exception.ToString());
            AddIncludedFacet("error");
        }

        public void AddIncludedFacet(string name)
        {
            if (!_facets.Contains(name))
            {
                _facets.Add(name);
            }
        }
    }
}
