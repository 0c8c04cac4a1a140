using Infragistics.Win.UltraWinTree;
using System;

namespace DorroBex {
    /// <summary>
    /// Tree node for a connection port; its Tag holds the connection type.
    /// </summary>
    internal class PortNode : UltraTreeNode {
        /// <summary>
        /// The key goes to the base node; the type is stored in Tag, so readers cast Tag back to
        /// Type.
        /// </summary>
        public PortNode(string key, Type type) : base(key) {
            Tag = type;
        }
    }
}
