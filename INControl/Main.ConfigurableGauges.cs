using ZALLETO;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DorroBex
{
  /// <summary>
  /// Main user interface form for a controller or drive
  /// </summary>
  public partial class Main : Form, DriveOrControllerUI
  {
    #region Configurable Gauges

    /// <summary>
    /// Builds a popup tree for choosing what the clicked gauge shows. Annotation 1 holds the
    /// parameter name and annotation 0 the units, as upop_Closed also assumes.
    /// </summary>
    private void userGaugeClick(object sender, EventArgs e)
    {
      Infragistics.UltraGauge.Resources.BoxAnnotation box = (sender as Infragistics.Win.UltraWinGauge.UltraGauge).Annotations[1] as Infragistics.UltraGauge.Resources.BoxAnnotation;
      Infragistics.Win.UltraWinTree.UltraTree tree = new Infragistics.Win.UltraWinTree.UltraTree();
      // upop_Closed reads this tag to find which gauge to update once the popup closes.
      tree.Tag = sender;            // save tag on tree control to know which gauge to update

      Infragistics.Win.UltraWinTree.UltraTreeNode none = new Infragistics.Win.UltraWinTree.UltraTreeNode("Display");
      tree.Nodes.Add(none);
      Infragistics.Win.UltraWinTree.UltraTreeNode node = new Infragistics.Win.UltraWinTree.UltraTreeNode("Variables");
      // "None" starts selected, so the tree always has a selection for BringIntoView below.
      none.Nodes.Add("None", "None").Selected = true;
      none.Nodes.Add(node);

      // add categories
      Dictionary<CATEGORY, Infragistics.Win.UltraWinTree.UltraTreeNode> categories = new Dictionary<CATEGORY, Infragistics.Win.UltraWinTree.UltraTreeNode>();
      bool hiddenFound = false;
      Infragistics.Win.UltraWinTree.UltraTreeNode hidden = null;
      foreach (CATEGORY cat in Enum.GetValues(typeof(CATEGORY)))
      {
        string text = ZALLETO.Util.CategoryAsString(cat);
        Infragistics.Win.UltraWinTree.UltraTreeNode category;
        if (text == null)
        {
          // Every category with no display text shares one "AM Hidden" node, created only in
          // engineering mode. Later ones are skipped and never enter the dictionary, so their
          // parameters are not listed.
          if (!MainForm.EngineeringMode || hiddenFound)
          {
            continue;
          }
          category = new Infragistics.Win.UltraWinTree.UltraTreeNode("AM Hidden", "AM Hidden");
          hidden = category;
          hiddenFound = true;
        }
        else
        {
          category = new Infragistics.Win.UltraWinTree.UltraTreeNode(cat.ToString(), text);
        }
        category.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;

        // Only the first text-less category maps to the hidden node, so its non-debug parameters
        // land there as well.
        categories[cat] = category;
        node.Nodes.Add(category);
      }
      node.Override.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;

      // add parameters
      foreach (var p in DriveOrController.Dictionary.Values.ToList())
      {
        // Debug parameters are listed only in engineering mode, and always under the hidden node.
        if ((p.PFlags & ZALLETO.PFLAGS.HIDEUI) == ZALLETO.PFLAGS.HIDEUI)
        {
          if (MainForm.EngineeringMode)
          {
            Infragistics.Win.UltraWinTree.UltraTreeNode n = new Infragistics.Win.UltraWinTree.UltraTreeNode(p.Name, p.Name);
            n.Tag = p;
            hidden.Nodes.Add(n);
            if (p.Name == box.Label.FormatString)
            {
              n.Selected = true;
            }
          }
        }
        else if ((p.PFlags & ZALLETO.PFLAGS.ADVANCED) != ZALLETO.PFLAGS.ADVANCED
            || (p.PFlags & ZALLETO.PFLAGS.BASIC) == ZALLETO.PFLAGS.BASIC)
        {
          if (categories.ContainsKey(p.Category))
          {
            // Writable "@0" parameters are left out unless the name matches R, a digit and one
            // more character.
            if ((p.PFlags & ZALLETO.PFLAGS.WRITEABLE) == ZALLETO.PFLAGS.WRITEABLE && p.Name.Contains("@0")
                && !Regex.IsMatch(p.Name, "R(\\d.)"))
            {
              continue;
            }
            
            Infragistics.Win.UltraWinTree.UltraTreeNode category = categories[p.Category];
            Infragistics.Win.UltraWinTree.UltraTreeNode n = new Infragistics.Win.UltraWinTree.UltraTreeNode(p.Name, p.Name);
            n.Tag = p;
            category.Nodes.Add(n);
            // Preselects the parameter the gauge already shows. This runs before AfterSelect is
            // attached, so it cannot close the popup.
            if (p.Name == box.Label.FormatString)
            {
              n.Selected = true;
            }
          }
        }
      }
      // Holds the count of typed search characters, which is also the key position the next
      // character is compared against. For example, after "VE" it is 2, so the next key checks
      // index 2.
      none.Tag = 0; // number of matches for the keypress filter

      none.ExpandAll();

      tree.BorderStyle = Infragistics.Win.UIElementBorderStyle.Default;
      tree.HideSelection = false;
      tree.Height = tree.Width = 192;

      // make sure something is seen now in case we find text via keyboard filtering
      tree.SelectedNodes[0].BringIntoView();

      // built-in keyboard search tends to cause exceptions, filtering is done in tree_KeyPress
      tree.AllowKeyboardSearch = false;

      // after node selected then close window
      tree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(tree_AfterSelect);

      // keypress on tree control
      tree.KeyPress += new KeyPressEventHandler(tree_KeyPress);

      // hover info 
      tree.MouseEnterElement += delegate(object me_sender, Infragistics.Win.UIElementEventArgs me_e)
      {
        // The node is found from the element's top-left corner. Only parameter nodes get a
        // tooltip, and units are appended only when non-empty.
        Point point = new Point(me_e.Element.Rect.X, me_e.Element.Rect.Y);
        Infragistics.Win.UltraWinTree.UltraTree treeView = me_sender as Infragistics.Win.UltraWinTree.UltraTree;
        Infragistics.Win.UltraWinTree.UltraTreeNode nodeEntered = treeView.GetNodeFromPoint(point);
        if (nodeEntered != null && nodeEntered.Tag is PARAM)
        {
          string text = DescriptionOf(nodeEntered.Text);
          string units = UnitsOf(nodeEntered.Text);
          if (units != null && units.Length > 0)
          {
            text += " (" + units + ")";
          }
          Infragistics.Win.UltraWinToolTip.UltraToolTipInfo msg = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(text, Infragistics.Win.ToolTipImage.Default, string.Empty, Infragistics.Win.DefaultableBoolean.True);
          UTTM.SetUltraToolTip(treeView, msg);
          UTTM.ShowToolTip(treeView);
        }
      };

      // The tree of the previous click is done with, and each opening's handler removes itself.
      upop.PopupControl?.Dispose();
      upop.PopupControl = tree;
      EventHandler opened = null;
      upop.Opened += opened = delegate(object usender, EventArgs uevent)
      {
        upop.Opened -= opened;
        // Focus goes to the tree so typed characters reach tree_KeyPress.
        upop.PopupControl.Focus();
      };
      upop.Show(sender as Control);
    }

    /// <summary>
    /// Narrows the visible parameters as the user types. The root node's text becomes "Search: "
    /// plus the typed characters, and its Tag tracks their count.
    /// </summary>
    private void tree_KeyPress(object sender, KeyPressEventArgs e)
    {
      bool matchFirstTime = true;
      Infragistics.Win.UltraWinTree.UltraTree treeView = upop.PopupControl as Infragistics.Win.UltraWinTree.UltraTree;
      // Input is upper-cased and node keys are compared case-sensitively, so only upper-case
      // letters in a key can match.
      string c = e.KeyChar.ToString().ToUpper();

      if (char.IsDigit(c[0]) || char.IsLetter(c[0]) || c[0] == '.' || c[0] == '$' || c[0] == (char)8)
      {
        if (c[0] == (char)8)
        {
          // A backspace before any search text has been typed is ignored.
          if (!treeView.Nodes[0].Text.StartsWith("Search: "))
          {
            return;
          }
          // backspace character, remove last
          if (treeView.Nodes[0].Text.Equals("Search: "))
          {
            // Backspacing with no search text left closes the popup instead of restoring the full
            // list.
            treeView.Parent.Hide();
            return; // do nothing
          }
          treeView.Nodes[0].Text = treeView.Nodes[0].Text.Substring(0, treeView.Nodes[0].Text.Length - 1);
          if (treeView.Nodes[0].Text.Equals("Search: "))
          {
            treeView.Parent.Hide();
            return;
          }
          // Takes 2 off here because 1 is added again below, so backspace lowers the count by one.
          treeView.Nodes[0].Tag = (int)treeView.Nodes[0].Tag - 2;
        }
        int visibleIndex = (int)treeView.Nodes[0].Tag;
        treeView.Nodes[0].Tag = visibleIndex + 1;

        if (treeView.Nodes[0].Text == "Display")
        {
          // The first accepted key turns the "Display" header into the search field.
          treeView.Nodes[0].Text = "Search: ";
          treeView.Nodes[0].Override.NodeAppearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
          treeView.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.None;
        }

        if (c[0] != (char)8)
        {
          treeView.Nodes[0].Text += c;
        }
        else
        {
          // "Search: " is 8 characters, so this is the remaining search text. Typing can only hide
          // nodes one position at a time, so after a backspace every node is re-evaluated against
          // the whole prefix and may be shown again.
          c = treeView.Nodes[0].Text.Substring(8);

          // now match c with visible node in visibleIndex index position
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode top in treeView.Nodes[0].Nodes)
          {
            top.Override.ItemHeight = 0;
            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode cat in top.Nodes)
            {
              cat.Override.ItemHeight = 0;
              foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in cat.Nodes)
              {
                if (!node.Key.StartsWith(c))
                {
                  node.Visible = false;
                }
                else
                {
                  node.Visible = true;
                  if (matchFirstTime)
                  {
                    node.BringIntoView();
                  }
                  matchFirstTime = false;
                }
              }
            }
          }
          return;
        }

        // matching code
        foreach (Infragistics.Win.UltraWinTree.UltraTreeNode top in treeView.Nodes[0].Nodes)
        {
          top.Override.ItemHeight = 0;
          foreach (Infragistics.Win.UltraWinTree.UltraTreeNode cat in top.Nodes)
          {
            cat.Override.ItemHeight = 0;
            foreach (Infragistics.Win.UltraWinTree.UltraTreeNode node in cat.Nodes)
            {
              // Keys shorter than the typed text cannot match.
              if (node.Key.Length-1 < visibleIndex)
              {
                node.Visible = false;
              }
              else if (!node.Key.Substring(visibleIndex, 1).StartsWith(c))
              {
                node.Visible = false;
              }
              else
              {
                if (matchFirstTime)
                {
                  node.BringIntoView();
                }
                matchFirstTime = false;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The popup closes only when "None" or a parameter is picked. Choosing a header or category
    /// keeps it open.
    /// </summary>
    private void tree_AfterSelect(object sender, Infragistics.Win.UltraWinTree.SelectEventArgs e)
    {
      // do not handle multi selection
      if (e.NewSelections.Count != 1)
      {
        return;
      }

      Infragistics.Win.UltraWinTree.UltraTreeNode node = e.NewSelections[0];

      if (node.Key == "None" || node.Tag is PARAM)
      {
        upop.Close();
      }

    }

    private void upop_Closed(object sender, EventArgs e)
    {
      if (upop.PopupControl is Infragistics.Win.UltraWinTree.UltraTree)
      {
        Infragistics.Win.UltraWinTree.UltraTree tree = upop.PopupControl as Infragistics.Win.UltraWinTree.UltraTree;

        if (tree.Tag is Infragistics.Win.UltraWinGauge.UltraGauge)
        {
          Infragistics.Win.UltraWinGauge.UltraGauge gauge = tree.Tag as Infragistics.Win.UltraWinGauge.UltraGauge;
          Infragistics.UltraGauge.Resources.BoxAnnotation unitann = gauge.Annotations[0] as Infragistics.UltraGauge.Resources.BoxAnnotation;
          Infragistics.UltraGauge.Resources.BoxAnnotation nameann = gauge.Annotations[1] as Infragistics.UltraGauge.Resources.BoxAnnotation;

          // No selection or several selections reset the gauge to its empty "click" state.
          if (tree.SelectedNodes.Count != 1)
          {
            nameann.Label.FormatString = "click";
            unitann.Label.FormatString = string.Empty;
            return; // do nothing
          }

          string text = tree.SelectedNodes[0].Key;
          if (text == "None")
          {
            nameann.Label.FormatString = "click";
            unitann.Label.FormatString = string.Empty;
          }
          else if (tree.SelectedNodes[0].Tag is PARAM)
          {
            nameann.Label.FormatString = text;
            unitann.Label.FormatString = UnitsOf(text);
          }
        }
      }
    }

    /// <summary>
    /// Applies saved gauge names in order. Gauges beyond the list's length are cleared, and entries
    /// beyond eight are ignored.
    /// </summary>
    private void SetGauges(string[] list)
    {
      Infragistics.Win.UltraWinGauge.UltraGauge[] gauges = new Infragistics.Win.UltraWinGauge.UltraGauge[] 
        { user1, user2, user3, user4, user5, user6, user7, user8 };

      for (int i = 0; i < gauges.Length; i++)
      {
        Infragistics.UltraGauge.Resources.BoxAnnotation unit = gauges[i].Annotations[0] as Infragistics.UltraGauge.Resources.BoxAnnotation;
        Infragistics.UltraGauge.Resources.BoxAnnotation name = gauges[i].Annotations[1] as Infragistics.UltraGauge.Resources.BoxAnnotation;

        if (i < list.Length)
        {
          string text = list[i].ToUpper();
          if (text.Equals("NONE"))
          {
            name.Label.FormatString = "click";
            unit.Label.FormatString = string.Empty;
          }
          else
          {
            // On a controller, names without an axis get "@" plus the axis chosen in the Axis
            // Selector.
            string suffix = DriveOrController.IsController ?
              "@" + ZALLETO.Util.GetAxis((UTM.Tools["Axis Selector"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex) : string.Empty;
            if (text.StartsWith("@"))
            {
              text = text.Substring(1);         // assumed @0, etc, not right but not a crash condition
              name.Label.FormatString = text;     
              unit.Label.FormatString = UnitsOf(text);
            }
            else
            {
              // An existing axis suffix is kept. Units are looked up on the bare name, so "VEL@2"
              // shows the units of "VEL".
              name.Label.FormatString = text + (text.Contains("@") ? string.Empty : suffix);

              unit.Label.FormatString = UnitsOf(list[i].Contains("@") ? text.Substring(0, text.IndexOf("@")) : text);
            }
          }
        }
        else
        {
          name.Label.FormatString = "click";
          unit.Label.FormatString = string.Empty;
        }
      }
    }

    private void Main_FormClosing(object sender, FormClosingEventArgs e)
    {
      // Handlers are removed before communications stop. The form is hosted in a TabPage inside
      // a TabControl, whose page is then removed; closing the application closes it once more,
      // after its page is gone.
      RemoveHandlers();

      DriveOrController.StopCommunications();
      ((Parent as TabPage)?.Parent as TabControl)?.TabPages.Remove(Parent as TabPage);
    }

    /// <summary>
    /// Get parameter name without axis/DPRAM suffix. If it does not have a suffix, it just gets the parameter back.
    /// </summary>
    /// <param name="parameter">Parameter to parse on @ character</param>
    /// <returns>Part of parameter before @</returns>
    public string ParameterNameOf(string parameter)
    {
      // Splits at the first "@": "POS@1" gives "POS", and "POS" is returned unchanged.
      string name;
      if (parameter.Contains("@"))
      {
        name = parameter.Substring(0, parameter.IndexOf("@"));
      }
      else
      {
        name = parameter;
      }
      return name;
    }


    #endregion Configurable Gauges

    #region Parameter/Data Passthrough

    /// <summary>
    /// Category of a parameter by its name
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public string CategoryOf(string parameter)
    {
      // Looks up the name exactly as given, without the upper-casing UnitsOf applies.
      return DriveOrController.Dictionary[parameter].Category.ToString();
    }

    /// <summary>
    /// Get the raw value of a parameter by its name (cannot be null)
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public object ValueOf(string parameter)
    {
      return DriveOrController.HashedValueForParameter(parameter);
    }

    /// <summary>
    /// Get units string for a parameter by its name
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public string UnitsOf(string parameter)
    {
      if (DriveOrController.Dictionary.ContainsKey(parameter.ToUpper()))
      {
        PARAM p = DriveOrController.Dictionary[parameter.ToUpper()];
        // HEX takes precedence over UNITLESS. Names not in the dictionary fall through to the
        // database lookup in their original case.
        if ((p.PFlags & ZALLETO.PFLAGS.VIEWHEX) == ZALLETO.PFLAGS.VIEWHEX)
        {
          return "(hex)";
        }
        if ((p.PFlags & ZALLETO.PFLAGS.UNITLESS) == ZALLETO.PFLAGS.UNITLESS)
        {
          return string.Empty;
        }
      }
      return ZALLETO.Util.lookupInDB(DriveOrController, parameter, "units");
    }

    /// <summary>
    /// Get the axis name for a parameter like "Master", "Axis 1", "Axis 2", etc.
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public string AxisNameOf(string parameter)
    {
      string name;
      if (parameter.Contains("@"))
      {
        // Only an exact "0" suffix, or no suffix at all, gives the master name. "@3" gives
        // AXIS_PREFIX + "3", and "@00" gives AXIS_PREFIX + "00".
        if (parameter.Substring(parameter.IndexOf("@") + 1).Equals("0"))
        {
          name = AXIS_MASTER;
        }
        else
        {
          name = AXIS_PREFIX + parameter.Substring(parameter.IndexOf("@") + 1);
        }
      }
      else
      {
        name = AXIS_MASTER;
      }
      return name;
    }

    /// <summary>
    /// Get the description string for a parameter by its name
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public string DescriptionOf(string parameter)
    {
      return ZALLETO.Util.lookupInDB(DriveOrController, parameter, "description");
    }

    /// <summary>
    /// Get the row for the parameter by its name
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public int RowOf(string parameter)
    {
      return ZALLETO.Util.lookupInDBAsInt(DriveOrController, parameter, "row");
    }

    /// <summary>
    /// Get the column for the parameter by its name
    /// </summary>
    /// <param name="parameter">Parameter name from database, may include axis designator</param>
    /// <returns></returns>
    public int ColOf(string parameter)
    {
      return ZALLETO.Util.lookupInDBAsInt(DriveOrController, parameter, "col");
    }

    #endregion

    #region Quick Load Axis Menus

    private void leftaxisQuickLoad_Click(object sender, System.EventArgs e)
    {
      Infragistics.Win.UltraWinToolbars.PopupMenuTool tool = UTM.Tools["Axis Quick Load"] as Infragistics.Win.UltraWinToolbars.PopupMenuTool;
      // Clicking either axis label ("Left Axis", "Right Axis") opens the same popup, tagged with
      // the side that opened it.
      tool.Tag = "left";
      tool.ShowPopup();
    }

    private void rightaxisQuickLoad_Click(object sender, System.EventArgs e)
    {
      Infragistics.Win.UltraWinToolbars.PopupMenuTool tool = UTM.Tools["Axis Quick Load"] as Infragistics.Win.UltraWinToolbars.PopupMenuTool;
      tool.Tag = "right";
      tool.ShowPopup();
    }

    #endregion

    #region Event Handlers
    private void Main_Activated(object sender, EventArgs e)
    {
    }

    private void Main_Deactivate(object sender, EventArgs e)
    {
    }

    private void Main_SizeChanged(object sender, EventArgs e)
    {
      _Main_Toolbars_Dock_Area_Top.Size = new Size(0, 0);
    }

    private void MainForm_EngineeringModeChanged(bool engineeringMode)
    {
      // Tool visibility is updated before the parameter filter is reapplied.
      UpdateEngineeringMode(engineeringMode);
      ParamFilterBy(null);
    }

    private void UpdateEngineeringMode(bool engineeringMode)
    {
      engineeringModeStatus.Visible = engineeringMode;

      UTM.Tools["LLF"].SharedProps.Visible = engineeringMode;
      UTM.Tools["LLF0"].SharedProps.Visible = engineeringMode;
      UTM.Tools["LLF1"].SharedProps.Visible = engineeringMode;
      UTM.Tools["MagAlign"].SharedProps.Visible = engineeringMode;
      UTM.Tools["Sensorless"].SharedProps.Visible = engineeringMode;
      // Frequency stimulus is offered only on controllers, and only in engineering mode.
      UTM.Tools["Freq Stimulus"].SharedProps.Visible = DriveOrController.IsController & engineeringMode;

      // Hidden in both modes.
      UTM.Tools["Update Gauges"].SharedProps.Visible = false;

      UTM.Tools["Update Firmware"].SharedProps.Visible = engineeringMode;
      UTM.Tools["Update Xilinx"].SharedProps.Visible = engineeringMode;
      UTM.Tools["Update Slave FW"].SharedProps.Visible = engineeringMode;

      // Entering engineering mode resets the LLF choice to its first entry.
      if (engineeringMode)
      {
        (UTM.Tools["LLF"] as Infragistics.Win.UltraWinToolbars.ComboBoxTool).SelectedIndex = 0;
      }
    }

    #endregion

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }
  }
}
