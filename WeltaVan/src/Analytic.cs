/*
 * Records a named set of key/value pairs stamped with the current UTC time under "date". Post
 * broadcasts the record to subscribers of the static Posted event. Values become strings when
 * added; nested Hashtables keep their structure but have their leaf values turned into strings in
 * place. ToString renders the record as an indented tree.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace WeltaVan
{
    public class Analytic : IEnumerable
    {
        public readonly String TypeName;
        public readonly Hashtable Data = new Hashtable();

        private static Event<Analytic> _Posted = new Event<Analytic>();
        /// <summary>
        /// Read-only view of the event; only Post raises it.
        /// </summary>
        public static IEventRead<Analytic> Posted = _Posted;

        public Analytic(String typeName)
        {
            TypeName = typeName;
            // Invariant culture keeps the timestamp text the same regardless of the machine's
            // locale.
            String cDateTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fffff Z", System.Globalization.CultureInfo.InvariantCulture);
            this.Add("date", cDateTime);
        }

        public Analytic Add(String key, object data)
        {
            // Hashtable.Add throws on a key already present, including "date". A null value is
            // stored as the text "null".
            this.Data.Add(key, data == null ? "null" : data.ToString());
            return this;
        }

        /// <summary>
        /// Converts in place every value that is neither a string nor a Hashtable. The keys are
        /// copied first because assigning into the table while enumerating its live key collection
        /// would invalidate the enumeration.
        /// </summary>
        void StringifyHashTable(Hashtable data)
        {
            object[] keys = new object[data.Keys.Count];
            data.Keys.CopyTo(keys, 0);
            object val;
            foreach (var key in keys)
            {
                val = data[key];
                if (val is String)
                {
                }
                else if (val is Hashtable)
                {
                    StringifyHashTable((Hashtable)val);
                }
                else
                {
                    data[key] = val == null ? "null" : val.ToString();
                }
            }
        }

        /// <summary>
        /// This overload is chosen over the object one when the argument is typed as Hashtable. The
        /// caller's table is modified and then stored by reference.
        /// </summary>
        public void Add(string key, Hashtable data)
        {
            this.StringifyHashTable(data);
            Data.Add(key, data);
        }

        public void Post()
        {
            _Posted.Notify(this);
        }

        public IEnumerator GetEnumerator()
        {
            return Data.GetEnumerator();
        }

        void NestedString(int nestLevel, Hashtable data, StringBuilder sb)
        {
            foreach (var item in data.Keys)
            {
                sb.Append("\n");
                // Indents with one tab per nesting level; for example, level 2 gives two tabs.
                sb.Append('\t', nestLevel);
                sb.Append(item);
                sb.Append(": ");
                if (data[item] is Hashtable)
                {
                    sb.Append("{");
                    NestedString(nestLevel + 1, (Hashtable)data[item], sb);
                    sb.Append(" }");
                }
                else
                {
                    // Expects a string here, as Add and StringifyHashTable store only strings and
                    // Hashtables.
                    sb.Append((String)data[item]);
                }
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(TypeName);
            sb.Append(": {");
            NestedString(1, this.Data, sb);
            sb.Append("\n}");
            return sb.ToString();
        }
    }
}
