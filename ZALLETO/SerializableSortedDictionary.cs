/*
 * Makes a SortedDictionary that XmlSerializer can write and read as a series of item elements,
 * each holding a key element and a value element. The content of each is produced by a separate
 * XmlSerializer, one for the key type and one for the value type. WriteXml writes only the items,
 * because the caller has already opened the outer element. ReadXml reads the outer element itself,
 * including its end tag.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ZALLETO
{
    [XmlRoot("dictionary")]
    public class SerializableSortedDictionary<TKey, TValue>
       : SortedDictionary<TKey, TValue>, IXmlSerializable
    {
        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // An empty outer element such as <dictionary/> has no end tag, so the method returns
            // right after Read; calling ReadEndElement would consume the parent's next node.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                // Move to the 'key' element
                reader.ReadStartElement("key");
                TKey key = (TKey)keySerializer.Deserialize(reader);

                // Move past the end element of key
                reader.ReadEndElement();

                // Move to the value element
                reader.ReadStartElement("value");
                TValue value = (TValue)valueSerializer.Deserialize(reader);

                // Move past the end element of value
                reader.ReadEndElement();

                // Entries are added to whatever the dictionary already holds, and a duplicate key
                // makes Add throw.
                Add(key, value);

                // Move past end element of item
                reader.ReadEndElement();
                // Skips whitespace so the loop condition sees the next item or the outer end tag.
                reader.MoveToContent();
            }
            // Consumes the outer end tag so the caller continues after the dictionary.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

            // SortedDictionary enumerates keys in comparer order, so the written items come out
            // sorted.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }
        #endregion
    }
}
