/*
 * Collects entries formatted as name 'value' and renders them as a brace-wrapped, comma-separated
 * block for log text. Each Append returns the builder so calls chain, and entries keep insertion
 * order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galritra.Logging
{
    public class ObjectStringBuilder
    {
        private readonly List<string> properties = new List<string>();

        #region Methods
        public ObjectStringBuilder AppendProperty(string name, IEnumerable property)
        {
            try
            {
                if (property == null)
                {
                    properties.Add(name + " 'null'");
                }
                else if (property.GetType() == typeof(string))
                {
                    properties.Add(string.Format("{0} '{1}'", name, property));
                }
                else
                {
                    List<string> propertyList = new List<string>();

                    // Items are joined with ", " and null items become "null". For example, new[]
                    // {1, 2} named Ids gives "Ids '1, 2'", and an empty list gives "Ids ''".
                    foreach (var item in property)
                    {
                        string stringItem = item?.ToString() ?? "null";
                        propertyList.Add(stringItem);
                    }

                    properties.Add(name + " '" + string.Join(", ", propertyList) + "'");
                }
            }
            catch (Exception ex)
            {
                // An exception from enumeration or from an item's ToString becomes an entry naming
                // its type and the property instead of propagating.
                properties.Add(string.Format("{0} in {1} on '{2}'", ex.GetType(), "AppendProperty", name));
            }

            return this;
        }

        public ObjectStringBuilder AppendProperty(string name, object property)
        {
            string stringProperty = property?.ToString() ?? "null";

            properties.Add(name + " '" + stringProperty + "'");
            return this;
        }

        public ObjectStringBuilder AppendPropertyConditionally(string name, object property, bool addToBuilder)
        {
            if (!addToBuilder)
                return this;

            // property is typed object here, so collections go to the object overload and are
            // rendered by their own ToString.
            return AppendProperty(name, property);
        }

        public override string ToString()
        {
            // Entries A '1' and B '2' give "\n{\nA '1',\n B '2'}\n".
            return "\n{\n" + string.Join(",\n ", properties) + "}\n";
        }

        #endregion Methods
    }
}
