/*
 * Lets the user pick public calendars from a list downloaded as XML and keeps the shared calendar
 * collection in step with those picks. Loading the form builds a two-level tree, with category
 * nodes over check-box calendar nodes keyed by URL, and pre-checks every calendar whose URL
 * matches the CalendarId of an existing source of this source type. Pressing OK compares the check
 * marks with the collection: it adds a new source for each newly checked calendar and removes the
 * sources whose calendars were unchecked. Selecting a calendar shows its details, and clicking a
 * category expands or collapses it, guarded by a flag shared with the tree's expand and collapse
 * events.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Pribedex.PrintableCal.Common;
using Pribedex.PrintableCal.Interfaces;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinTree;
using Infragistics.Win.FormattedLinkLabel;


namespace Pribedex.PrintableCal.Addins.CalendarSources.PublicCalendarSource
{
  /// <summary>
  /// Form to provide an easy way for the user to choose one or more public calendars.
  /// </summary>
  public class FormSelectPublicCalendars : System.Windows.Forms.Form
  {

    #region private members
    private Dictionary<string, UltraTreeNode> m_groupNodes = new Dictionary<string, UltraTreeNode>();
    /// <summary>
    /// The collection passed to the constructor; Load reads it and the OK handler changes it in
    /// place, while Cancel has no handler and leaves it as it was.
    /// </summary>
    private ICalendarCollection m_calendars;
    private System.ComponentModel.IContainer components = null;
    private UltraButton ultraButtonOK;
    private UltraButton ultraButtonCancel;
    private UltraTree ultraTreeCalendars;
    private UltraLabel ultraLabelInstructions;
    private UltraFormattedLinkLabel ultraFormattedLinkLabelDetails;
    private System.Windows.Forms.Panel FormSelectPublicCalendars_Fill_Panel;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Panel panel4;
    private System.Windows.Forms.Panel panel3;
    private System.Windows.Forms.Panel panel2;
    private UltraSplitter ultraSplitter1;
    #endregion

    #region Constructor
    /// <summary>
    /// Constructor
    /// </summary>
    public FormSelectPublicCalendars(ICalendarCollection calendars)
    {
      InitializeComponent();
      m_calendars = calendars;
    }
    #endregion


    #region Event Handlers

    /// <summary>
    /// Download the list of available calendar sources and check the ones already in use.
    /// </summary>
    private void FormSelectPublicCalendars_Load(object sender, EventArgs e)
    {
      // The wait cursor is put back in the outer finally, so it is reset on success, on a download
      // error and on any other failure.
      Cursor.Current = Cursors.WaitCursor;

      try
      {
        // These ids are matched against node keys, which are calendar URLs, to decide which nodes
        // start checked.
        List<string> ExistingCalendarURLS = new List<string>();

        foreach (ICalendarSource calendarSource in m_calendars)
        {
          // Only sources with exactly this SourceName count as already added.
          if (calendarSource.SourceName == PublicCalendarSource.SOURCE_NAME)
          {
            ExistingCalendarURLS.Add(calendarSource.CalendarId);
          }
        }

        WebDownload client = null;
        System.IO.Stream stream = null;
        // Download and parse failures are caught just below and shown as a message box, so the
        // form still opens with an empty tree; other failures reach the outer handler.
        try
        {
          client = new WebDownload(8000);
          stream = client.OpenRead(new Uri("http://www.calendars.example/calendars/calendars.xml"));

          try
          {
            List<CalendarDataStruct> calendarlist = new List<CalendarDataStruct>();

            XmlDocument doc = new XmlDocument();
            // With no resolver, loading the document fetches no external DTDs or entities it
            // references.
            doc.XmlResolver = null;
            doc.Load(stream);
            XmlNodeList calendarnodes = doc.GetElementsByTagName("calendar");

            foreach (XmlNode cal in calendarnodes)
            {
              CalendarDataStruct ds = new CalendarDataStruct();

              // A calendar element without a name attribute keeps a null Name.
              foreach (XmlAttribute att in cal.Attributes)
              {
                if (att.Name == "name")
                {
                  ds.Name = att.Value.ToString();
                }
              }

              // Only these four child element names are read and others are ignored; if a name
              // repeats, the last value wins.
              foreach (XmlNode child in cal.ChildNodes)
              {
                switch (child.Name)
                {
                  case "category":
                    ds.Category = child.InnerText;
                    break;

                  case "url":
                    ds.URL = child.InnerText;
                    break;

                  case "description":
                    ds.Description = child.InnerText;
                    break;

                  case "source":
                    ds.Source = child.InnerText;
                    break;
                }
              }

              calendarlist.Add(ds);
            }

            // Layout and all tree events are switched off while nodes are added and checked, so
            // the build raises none of the handlers below.
            ultraTreeCalendars.SuspendLayout();
            ultraTreeCalendars.EventManager.SetEnabled(EventGroups.AllEvents, false);
            foreach (var ds in calendarlist)
            {
              UltraTreeNode parent = null;

              // Category nodes are keyed and labelled by the category text, so every calendar in
              // the same category shares one parent.
              if (ultraTreeCalendars.Nodes.Exists(ds.Category))
              {
                parent = ultraTreeCalendars.Nodes[ds.Category];
              }

              if (parent == null)
              {
                parent = ultraTreeCalendars.Nodes.Add(ds.Category);
                parent.Override.NodeStyle = NodeStyle.Standard;
              }

              UltraTreeNode treenode = parent.Nodes.Add(ds.URL, ds.Name);
              treenode.Tag = ds;
              // Calendar nodes get plain check boxes and category nodes get the Standard style,
              // overriding the tree-wide tri-state default, so only calendars can be checked.
              treenode.Override.NodeStyle = NodeStyle.CheckBox;

              if (ExistingCalendarURLS.Contains(ds.URL))
              {
                treenode.CheckedState = System.Windows.Forms.CheckState.Checked;
              }
            }

            ultraTreeCalendars.ResumeLayout();
            ultraTreeCalendars.EventManager.SetEnabled(EventGroups.AllEvents, true);
            // Applies the ascending sort set in the designer after the whole tree is filled.
            ultraTreeCalendars.RefreshSort();
          }
          finally
          {
            // The stream is disposed whether or not parsing succeeded.
            if (stream != null) stream.Dispose();
          }
        }
        catch (Exception ex)
        {
          MessageBox.Show("An error occurred while attempting to download the list of public calendars:\n" + ex.Message,
                          "Error Downloading Calendar List", MessageBoxButtons.OK, MessageBoxIcon.Hand);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    /// <summary>
    /// Create an ICalendarSource for every checked node
    /// </summary>
    private void ultraButtonOK_Click(object sender, EventArgs e)
    {
      try
      {
        // Worked case: the collection holds A and B, and the user keeps A checked, unchecks B and
        // checks C. A is struck from this list, C becomes a new source, B goes to the unticked
        // list, and the final loop removes B.
        List<string> ExistingCalendarURLS = new List<string>();
        List<string> UntickedCalendarURLS = new List<string>();

        foreach (ICalendarSource calendarSource in m_calendars)
        {
          if (calendarSource.SourceName == PublicCalendarSource.SOURCE_NAME)
          {
            ExistingCalendarURLS.Add(calendarSource.CalendarId);
          }
        }

        // Only two levels are walked, the categories and the calendars under them.
        foreach (UltraTreeNode grpNode in ultraTreeCalendars.Nodes)
        {
          foreach (UltraTreeNode node in grpNode.Nodes)
          {
            if (node.CheckedState == System.Windows.Forms.CheckState.Checked)
            {
              // A checked calendar that is already a source is struck from the list, so it is not
              // added a second time.
              if (ExistingCalendarURLS.Contains(node.Key))
              {
                ExistingCalendarURLS.Remove(node.Key);
              }
              else
              {
                PublicCalendarSource calendar = new PublicCalendarSource();
                // Each new source gets a random display appearance.
                calendar.ItemAppearance = DrawUtils.GetRandomAppearance();
                // The URL serves as both data location and id, which is what Load compares against
                // the next time the form opens.
                calendar.DataLocation = node.Key;
                calendar.CalendarId = node.Key;
                calendar.CalendarName = node.Text;
                m_calendars.Add(calendar);
              }
            }
            else if (ExistingCalendarURLS.Contains(node.Key))
            {
              UntickedCalendarURLS.Add(node.Key);
            }
          }
        }

        // Walking the indexes backwards lets Remove shift only items that have already been
        // visited. Any source whose CalendarId is in the unticked list is removed.
        for (int i = m_calendars.Count - 1; i >= 0; i--)
        {
          ICalendarSource sel_calendar = m_calendars[i];
          if (UntickedCalendarURLS.Contains(sel_calendar.CalendarId))
          {
            m_calendars.Remove(sel_calendar);
          }
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }


    /// <summary>
    /// When a node is selected display the details
    /// </summary>
    private void ultraTreeCalendars_AfterSelect(object sender, SelectEventArgs e)
    {
      try
      {
        // Category nodes carry no Tag, so selecting one shows the prompt instead of details.
        if ((e.NewSelections.Count == 0) || (e.NewSelections[0].Tag == null))
        {
          this.ultraFormattedLinkLabelDetails.Text = "Click a calendar's name to see more information about that calendar.";
        }
        else
        {
          // The Tag holds the boxed struct set when the tree was built.
          CalendarDataStruct ds = (CalendarDataStruct)e.NewSelections[0].Tag;
          this.ultraFormattedLinkLabelDetails.Value = "<strong>" + ds.Name + "</strong><br/>" +
                                                      ds.Description +
                                                      "<br/><br/>Source: <a href=\"" + ds.Source + "\">" + ds.Source + "</a>";
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    
    /// <summary>
    /// Expand/Contract Categories but don't open the details page
    /// </summary>
    private bool m_processEvents = true;
    /// <summary>
    /// A BeforeExpand or BeforeCollapse raised ahead of this click clears the flag, so the click
    /// does nothing but reset it; this keeps a click that already toggled the node from toggling it
    /// back. Otherwise, clicking a node that has children expands or collapses it with all of its
    /// descendants.
    /// </summary>
    private void ultraTreeCalendars_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        if (m_processEvents)
        {
          m_processEvents = false;
          UltraTreeNode node = ultraTreeCalendars.GetNodeFromPoint(e.Location);          
          if ((node != null) && (node.HasNodes))
          {
            if (node.Expanded)
            {
              node.CollapseAll();
            }
            else
            {
              node.ExpandAll();
            }
          }
        }

        // Reset unconditionally, so the next click is handled, including after ExpandAll or
        // CollapseAll cleared the flag through their own before-events.
        m_processEvents = true;
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Clears the flag so that the MouseClick handler which follows does not toggle the node a
    /// second time.
    /// </summary>
    private void ultraTreeCalendars_BeforeExpand(object sender, CancelableNodeEventArgs e)
    {
      m_processEvents = false;
    }

    private void ultraTreeCalendars_BeforeCollapse(object sender, CancelableNodeEventArgs e)
    {
      m_processEvents = false;
    }

    #endregion Event Handlers


    #region Designer

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The OK button is the accept button and returns DialogResult.OK after its Click handler runs.
    /// The splitter lets the details label at the bottom be resized against the tree.
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
      Infragistics.Win.UltraWinTree.Override _override1 = new Infragistics.Win.UltraWinTree.Override();
      Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectPublicCalendars));
      this.ultraButtonOK = new Infragistics.Win.Misc.UltraButton();
      this.ultraButtonCancel = new Infragistics.Win.Misc.UltraButton();
      this.ultraTreeCalendars = new Infragistics.Win.UltraWinTree.UltraTree();
      this.ultraLabelInstructions = new Infragistics.Win.Misc.UltraLabel();
      this.ultraFormattedLinkLabelDetails = new Infragistics.Win.FormattedLinkLabel.UltraFormattedLinkLabel();
      this.FormSelectPublicCalendars_Fill_Panel = new System.Windows.Forms.Panel();
      this.panel1 = new System.Windows.Forms.Panel();
      this.ultraSplitter1 = new Infragistics.Win.Misc.UltraSplitter();
      this.panel4 = new System.Windows.Forms.Panel();
      this.panel3 = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      this.FormSelectPublicCalendars_Fill_Panel.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // ultraButtonOK
      // 
      this.ultraButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraButtonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.ultraButtonOK.Location = new System.Drawing.Point(220, 9);
      this.ultraButtonOK.Name = "ultraButtonOK";
      this.ultraButtonOK.Size = new System.Drawing.Size(85, 27);
      this.ultraButtonOK.TabIndex = 0;
      this.ultraButtonOK.Text = "OK";
      this.ultraButtonOK.Click += new System.EventHandler(this.ultraButtonOK_Click);
      // 
      // ultraButtonCancel
      // 
      this.ultraButtonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.ultraButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.ultraButtonCancel.Location = new System.Drawing.Point(311, 9);
      this.ultraButtonCancel.Name = "ultraButtonCancel";
      this.ultraButtonCancel.Size = new System.Drawing.Size(85, 27);
      this.ultraButtonCancel.TabIndex = 1;
      this.ultraButtonCancel.Text = "Cancel";
      // 
      // ultraTreeCalendars
      // 
      this.ultraTreeCalendars.AllowDrop = true;
      this.ultraTreeCalendars.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
      this.ultraTreeCalendars.ColumnSettings.AutoFitColumns = Infragistics.Win.UltraWinTree.AutoFitColumns.None;
      appearance1.BackColor = System.Drawing.Color.FromArgb(224, 224, 224);
      this.ultraTreeCalendars.ColumnSettings.CellAppearance = appearance1;
      this.ultraTreeCalendars.DisplayStyle = Infragistics.Win.UltraWinTree.UltraTreeDisplayStyle.WindowsVista;
      this.ultraTreeCalendars.Dock = System.Windows.Forms.DockStyle.Fill;
      this.ultraTreeCalendars.FullRowSelect = true;
      this.ultraTreeCalendars.HideExpansionIndicators = Infragistics.Win.UltraWinTree.HideExpansionIndicators.Never;
      this.ultraTreeCalendars.ImageTransparentColor = System.Drawing.Color.Transparent;
      this.ultraTreeCalendars.Location = new System.Drawing.Point(12, 57);
      this.ultraTreeCalendars.Name = "ultraTreeCalendars";
      this.ultraTreeCalendars.NodeConnectorColor = System.Drawing.SystemColors.ControlDark;
      this.ultraTreeCalendars.NodeConnectorStyle = Infragistics.Win.UltraWinTree.NodeConnectorStyle.Dotted;
      _override1.NodeStyle = Infragistics.Win.UltraWinTree.NodeStyle.CheckBoxTriState;
      _override1.Sort = Infragistics.Win.UltraWinTree.SortType.Ascending;
      _override1.TipStyleNode = Infragistics.Win.UltraWinTree.TipStyleNode.Hide;
      this.ultraTreeCalendars.Override = _override1;
      this.ultraTreeCalendars.Size = new System.Drawing.Size(384, 313);
      this.ultraTreeCalendars.TabIndex = 3;
      this.ultraTreeCalendars.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this.ultraTreeCalendars_AfterSelect);
      this.ultraTreeCalendars.BeforeCollapse += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.ultraTreeCalendars_BeforeCollapse);
      this.ultraTreeCalendars.BeforeExpand += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.ultraTreeCalendars_BeforeExpand);
      this.ultraTreeCalendars.MouseClick += new System.Windows.Forms.MouseEventHandler(this.ultraTreeCalendars_MouseClick);
      // 
      // ultraLabelInstructions
      // 
      appearance2.BackColor = System.Drawing.Color.Transparent;
      this.ultraLabelInstructions.Appearance = appearance2;
      this.ultraLabelInstructions.Dock = System.Windows.Forms.DockStyle.Top;
      this.ultraLabelInstructions.Location = new System.Drawing.Point(12, 0);
      this.ultraLabelInstructions.Name = "ultraLabelInstructions";
      this.ultraLabelInstructions.Padding = new System.Drawing.Size(0, 12);
      this.ultraLabelInstructions.Size = new System.Drawing.Size(384, 57);
      this.ultraLabelInstructions.TabIndex = 1;
      this.ultraLabelInstructions.Text = "Expand a category and then use the checkboxes to pick the desired calendars.";
      // 
      // ultraFormattedLinkLabelDetails
      // 
      appearance3.BackColor = System.Drawing.Color.Transparent;
      appearance3.FontData.BoldAsString = "False";
      appearance3.FontData.ItalicAsString = "False";
      appearance3.FontData.Name = "Microsoft Sans Serif";
      appearance3.FontData.SizeInPoints = 8.25F;
      appearance3.FontData.StrikeoutAsString = "False";
      appearance3.FontData.UnderlineAsString = "False";
      this.ultraFormattedLinkLabelDetails.Appearance = appearance3;
      this.ultraFormattedLinkLabelDetails.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.ultraFormattedLinkLabelDetails.Location = new System.Drawing.Point(12, 378);
      this.ultraFormattedLinkLabelDetails.Name = "ultraFormattedLinkLabelDetails";
      this.ultraFormattedLinkLabelDetails.Padding = new System.Drawing.Size(0, 8);
      this.ultraFormattedLinkLabelDetails.ScrollBarDisplayStyle = Infragistics.Win.UltraWinScrollBar.ScrollBarDisplayStyle.Never;
      this.ultraFormattedLinkLabelDetails.Size = new System.Drawing.Size(384, 116);
      this.ultraFormattedLinkLabelDetails.TabIndex = 5;
      this.ultraFormattedLinkLabelDetails.TabStop = true;
      this.ultraFormattedLinkLabelDetails.Value = "Click a calendar's name to see more information about that calendar.";
      // 
      // FormSelectPublicCalendars_Fill_Panel
      // 
      this.FormSelectPublicCalendars_Fill_Panel.Controls.Add(this.panel1);
      this.FormSelectPublicCalendars_Fill_Panel.Controls.Add(this.panel2);
      this.FormSelectPublicCalendars_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
      this.FormSelectPublicCalendars_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.FormSelectPublicCalendars_Fill_Panel.Location = new System.Drawing.Point(0, 0);
      this.FormSelectPublicCalendars_Fill_Panel.Name = "FormSelectPublicCalendars_Fill_Panel";
      this.FormSelectPublicCalendars_Fill_Panel.Size = new System.Drawing.Size(408, 542);
      this.FormSelectPublicCalendars_Fill_Panel.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.ultraTreeCalendars);
      this.panel1.Controls.Add(this.ultraSplitter1);
      this.panel1.Controls.Add(this.ultraFormattedLinkLabelDetails);
      this.panel1.Controls.Add(this.ultraLabelInstructions);
      this.panel1.Controls.Add(this.panel4);
      this.panel1.Controls.Add(this.panel3);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(408, 494);
      this.panel1.TabIndex = 20;
      // 
      // ultraSplitter1
      // 
      this.ultraSplitter1.BackColor = System.Drawing.SystemColors.Window;
      this.ultraSplitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.ultraSplitter1.Location = new System.Drawing.Point(12, 370);
      this.ultraSplitter1.Name = "ultraSplitter1";
      this.ultraSplitter1.RestoreExtent = 116;
      this.ultraSplitter1.Size = new System.Drawing.Size(384, 8);
      this.ultraSplitter1.TabIndex = 4;
      // 
      // panel4
      // 
      this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
      this.panel4.Location = new System.Drawing.Point(396, 0);
      this.panel4.Name = "panel4";
      this.panel4.Size = new System.Drawing.Size(12, 494);
      this.panel4.TabIndex = 2;
      // 
      // panel3
      // 
      this.panel3.Dock = System.Windows.Forms.DockStyle.Left;
      this.panel3.Location = new System.Drawing.Point(0, 0);
      this.panel3.Name = "panel3";
      this.panel3.Size = new System.Drawing.Size(12, 494);
      this.panel3.TabIndex = 0;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.ultraButtonOK);
      this.panel2.Controls.Add(this.ultraButtonCancel);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel2.Location = new System.Drawing.Point(0, 494);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(408, 48);
      this.panel2.TabIndex = 0;
      // 
      // FormSelectPublicCalendars
      // 
      this.AcceptButton = this.ultraButtonOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.White;
      this.ClientSize = new System.Drawing.Size(408, 542);
      this.Controls.Add(this.FormSelectPublicCalendars_Fill_Panel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormSelectPublicCalendars";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "Add Calendar Source - Holidays, Sports, More";
      this.Load += new System.EventHandler(this.FormSelectPublicCalendars_Load);
      this.FormSelectPublicCalendars_Fill_Panel.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    #endregion Designer


    #region Helper Classes

    /// <summary>
    /// One entry from the downloaded list; a copy is stored in each calendar node's Tag for the
    /// details view.
    /// </summary>
    private struct CalendarDataStruct
    {
      public string Name;
      public string Category;
      /// <summary>
      /// Used as the node key and as the CalendarId of sources created from it.
      /// </summary>
      public string URL;
      public string Description;
      public string Source;
    }

    #endregion Helper Classes

  }
}
