/*
 * Reads and writes XML by copying entries through a temporary SerializableSortedDictionary, which
 * does the parsing and writing. ReadXml parses into the copy, then adds each entry to this
 * dictionary. WriteXml copies this dictionary's entries into a fresh copy and lets it write them.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALLETO
{
    /// <summary>
    /// Dictionary that XmlSerializer can handle, in the same item/key/value form as its sorted
    /// sibling, which does the reading and writing.
    /// </summary>
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue>
       : Dictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            var items = new SerializableSortedDictionary<TKey, TValue>();
            items.ReadXml(reader);
            foreach (KeyValuePair<TKey, TValue> item in items)
            {
                // Add throws ArgumentException for a key already present, so reading into a
                // non-empty instance fails on any shared key.
                this.Add(item.Key, item.Value);
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            var items = new SerializableSortedDictionary<TKey, TValue>();
            foreach (KeyValuePair<TKey, TValue> item in this)
            {
                items.Add(item.Key, item.Value);
            }
            items.WriteXml(writer);
        }
        #endregion
    }
}
