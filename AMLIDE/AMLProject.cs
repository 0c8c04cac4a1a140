using System;
using System.Text.RegularExpressions;
using Infragistics.Win.UltraWinTree;

namespace AMLIDE {
    /// <summary>
    /// A project of POBs: the "POBs" tree node whose children are POBNodes keyed by GUID.
    /// </summary>
    public class AMLProject {
        public UltraTreeNode POBs { get; private set; }

        public AMLProject() {
            this.POBs = new UltraTreeNode("POBs", "POBs");
        }

        /// <summary>
        /// Shows this project's tree in the IDE in place of the previous project's.
        /// </summary>
        public AMLProject Attach(IDE ide) {
            ide.projectTree.Nodes.Clear();
            ide.projectTree.Nodes.Add(this.POBs);
            this.POBs.Expanded = true;
            return this;
        }

        /// <summary>
        /// The first of POB1, POB2, ... that no POB of the project uses.
        /// </summary>
        public string UniquePOBName {
            get {
                for (int n = 1; ; n++) {
                    string name = "POB" + n;
                    if (CountNamed(name) == 0) {
                        return name;
                    }
                }
            }
        }

        /// <summary>
        /// A name is valid when it is an identifier (it becomes the file name NAME.POB) and no
        /// other POB has it. The node being named already carries the name, so one use is allowed.
        /// </summary>
        public bool IsInvalidName(string name) {
            return !Regex.IsMatch(name, "^[A-Z_][A-Z0-9_]*$") || CountNamed(name) > 1;
        }

        private int CountNamed(string name) {
            int count = 0;
            foreach (POBNode n in this.POBs.Nodes) {
                if (n.Text == name) {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Tree node for a POB; it holds the POB's document.
    /// </summary>
    public class POBNode : UltraTreeNode {
        public POBNode(string key, string text) : base(key, text) {
            this.Document = new AMLEditorDocument();
        }

        public AMLEditorDocument Document { get; private set; }
    }
}
