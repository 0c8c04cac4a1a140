/*
 * Reads and writes the project file with LINQ to XML: each tree child becomes a POB element
 * carrying its key and name as attributes and its document text as content, and loading rebuilds
 * the nodes in file order.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace AMLIDE {
    /// <summary>
    /// The *.aml project file: one POB element per POB with its key and name, holding its text.
    /// </summary>
    public static class Persist {
        public static AMLProject LoadFromStream(Stream stream) {
            AMLProject project = new AMLProject();
            // Whitespace is preserved so indentation and line breaks in POB text come back
            // unchanged.
            foreach (XElement pob in XElement.Load(stream, LoadOptions.PreserveWhitespace).Elements("POB")) {
                POBNode n = new POBNode((string)pob.Attribute("Key"), (string)pob.Attribute("Name"));
                n.Document.Text = pob.Value;
                project.POBs.Nodes.Add(n);
            }
            return project;
        }

        public static void SaveToStream(Stream stream, AMLProject project) {
            XElement root = new XElement("AMLProject");
            foreach (POBNode n in project.POBs.Nodes) {
                root.Add(new XElement("POB", new XAttribute("Key", n.Key), new XAttribute("Name", n.Text), n.Document.Text));
            }
            root.Save(stream);
        }
    }
}
