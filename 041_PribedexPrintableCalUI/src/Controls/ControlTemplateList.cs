/*
 * Shows calendar templates in an explorer bar, with one group per template type, a Favorites group
 * pinned first and a Custom group pinned last, and keeps the list in step with the user template
 * folder. Initialize stores the template plugins, settings and add-in type, points the file
 * watcher at the user-defined folder and builds the list; each later Changed, Created, Deleted or
 * Renamed event for an .xltp file there rebuilds it through RefreshTemplateList. The selection is
 * the bar's active item, whose Tag holds the TemplateFile that SelectedTemplate returns. The
 * settings object records the default template title and the favorite titles. A gear drop-down
 * button follows the active item and opens a context menu whose clicks are dispatched by tool key.
 */
namespace Pribedex.PrintableCal.UI.Controls
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;
  using Infragistics.Win.UltraWinExplorerBar;
  using Infragistics.Win.UltraWinToolbars;
  using Pribedex.PrintableCal.Data.Utilities;
  using Pribedex.PrintableCal.Data;
  using Pribedex.PrintableCal.Interfaces;
  using Pribedex.PrintableCal.UI.Properties;
  using Pribedex.PrintableCal.Common;
  using Pribedex.PrintableCal.Common.Licensing;
  using Pribedex.PrintableCal.UI.Forms;

  public partial class ControlTemplateList : UserControl
  {
    #region Constants

    private const string COL_THUMBNAIL = "Thumbnail";
    private const string COL_TYPE = "Type";
    private const string COL_TITLE = "Title";
    private const string COL_TEMPLATE = "Template";

    /// <summary>
    /// These must equal the keys given to the ButtonTools in InitializeComponent, because ToolClick
    /// switches on e.Tool.Key and the Tools[...] lookups index by key.
    /// </summary>
    private const string KEY_ADD_TO_FAVORITES = "Add to Favorites";
    private const string KEY_REMOVE_FROM_FAVORITES = "Remove from Favorites";
    private const string KEY_REMOVE = "Remove";
    private const string KEY_EDIT = "Edit";
    private const string KEY_EXPORT = "Export";
    private const string KEY_IMPORT = "Import";
    private const string KEY_MORE = "More Templates";
    /// <summary>
    /// The Favorites group, the Custom group and its single request item are found by these keys,
    /// which keeps them apart from type groups, whose key is the template type string.
    /// </summary>
    private const string KEY_FAVORITES_GROUP = "{EC843B66-3245-4066-AB7C-3711A47AAACC}";
    private const string KEY_CUSTOM_GROUP = "{148DED32-DB1C-404D-8C4C-7619BEEB9BF5}";
    private const string KEY_CUSTOM_ITEM = "{B93FBE5B-79EA-41DB-8D99-2C4065486316}";
    
    #endregion

    #region Fields
    
    /// <summary>
    /// Null until Initialize runs. RefreshTemplateList checks for null, but the favorites, import
    /// and selection handlers use it directly, so Initialize must run before the user can interact
    /// with the list.
    /// </summary>
    private ProgramSettings m_settings;
    private AddInType m_addInType;
    /// <summary>
    /// Used only to find a header icon for a newly created type group. Reading item.Value creates
    /// the plugin instance.
    /// </summary>
    private IEnumerable<Lazy<ITemplate, ITemplateType>> m_templates;

    #endregion

    #region Events

    /// <summary>
    /// TemplateDoubleClicked and SelectedTemplateChanged are raised with null EventArgs.
    /// EditTemplateCommanded carries SelectedTemplate, which may be null.
    /// </summary>
    public delegate void EditTemplateEventHandler(object sender, TemplateEventArgs e);
    public event EditTemplateEventHandler EditTemplateCommanded;
    public event EventHandler TemplateDoubleClicked;
    public event EventHandler SelectedTemplateChanged;

    #endregion

    #region Public Properties
    
    /// <summary>
    /// Gets a reference to the currently selected template file.
    /// </summary>
    public TemplateFile SelectedTemplate {
      // Null when nothing is active, or when the active item's Tag is not a TemplateFile, as with
      // the Custom request item, which never gets a Tag.
      get
      {
        TemplateFile template = null;
        if (ultraExplorerBar.ActiveItem != null && ultraExplorerBar.ActiveItem.Tag is TemplateFile)
        {
          template = (TemplateFile)ultraExplorerBar.ActiveItem.Tag;
        }
        return template;
      }
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Filled by MouseEnterElement and read by timerTooltip_Tick, so the balloon shows the item the
    /// pointer entered one timer interval earlier.
    /// </summary>
    private string m_tooltipText = "";
    private string m_tooltipTitle = "";

    #endregion

    #region Ctor

    public ControlTemplateList()
    {
      this.InitializeComponent();
      // Set after InitializeComponent because the toolbars manager only exists from that point on.
      this.ultraToolbarsManager.DrawFilter = new DrawFilterToolbar(System.Drawing.Color.FromArgb(77, 130, 184), System.Drawing.Color.White);
    }

    /// <summary>
    /// Closes both popups. It is called on every mouse-down and selection change so a menu opened
    /// for an earlier item does not stay open.
    /// </summary>
    private void HideContextMenu()
    {
      ((PopupMenuTool)this.ultraToolbarsManager.Tools["ContextMenu"]).ClosePopup();
      ((PopupMenuTool)this.ultraToolbarsManager.Tools["ContextMenuNoSelection"]).ClosePopup();
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// The fields are set before RefreshTemplateList because it reads m_templates and m_settings.
    /// Hiding Edit through SharedProps hides every instance of that key, including the one in the
    /// context menu.
    /// </summary>
    public void Initialize(IEnumerable<Lazy<ITemplate, ITemplateType>> templates, ProgramSettings settings, AddInType addInType)
    {
      m_templates = templates;
      m_addInType = addInType;
      m_settings = settings;
      this.fileSystemWatcher.Path = FileUtils.TemplatePathUserDefined;
      this.RefreshTemplateList();
      if (addInType == AddInType.Word)
      {
        this.ultraToolbarsManager.Tools[KEY_EDIT].SharedProps.Visible = false;
      }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Rebuilds the bar without clearing it. It reuses existing groups and items, swaps in freshly
    /// loaded TemplateFile objects, adds new titles, removes titles no longer on disk, restores
    /// expansion, then reselects the default template.
    /// </summary>
    private void RefreshTemplateList()
    {
      // Set whenever a group or item is added; only then are the groups sorted.
      bool foundNewItem = false;
      // Starts with every item title in the type groups and loses each title found again on disk,
      // so the leftovers are titles that disappeared. Example: the bar held A and B and the disk
      // has A and C; the list ends as [B], C is added and B is removed.
      List<string> processedItems = new List<string>();
      // Expansion is remembered by group text. Groups not in this list, including ones created in
      // this pass, end up collapsed.
      List<string> expandedGroups = new List<string>();
      foreach (UltraExplorerBarGroup group in this.ultraExplorerBar.Groups)
      {
        if (group.Expanded)
        {
          expandedGroups.Add(group.Text);
        }
        if (group.Key != KEY_FAVORITES_GROUP && group.Key != KEY_CUSTOM_GROUP)
        {
          foreach (UltraExplorerBarItem item in group.Items)
          {
            processedItems.Add(item.Text);
          }
        }
      }

      UltraExplorerBarGroup favoritesGroup = null;
      UltraExplorerBarGroup customGroup = null;
      // Get-or-create for the two special groups. The later code needs both references even on the
      // first call.
      if (!this.ultraExplorerBar.Groups.Exists(KEY_FAVORITES_GROUP))
      {
        favoritesGroup = this.ultraExplorerBar.Groups.Add(KEY_FAVORITES_GROUP, "Favorites");
        favoritesGroup.Settings.AppearancesSmall.HeaderAppearance.Image = Resources.star32;
      }
      else
      {
        favoritesGroup = this.ultraExplorerBar.Groups[KEY_FAVORITES_GROUP];
      }
      if (!this.ultraExplorerBar.Groups.Exists(KEY_CUSTOM_GROUP))
      {
        customGroup = this.ultraExplorerBar.Groups.Add(KEY_CUSTOM_GROUP, "Custom");
        customGroup.Settings.AppearancesSmall.HeaderAppearance.Image = Resources.custom32;
      }
      else
      {
        customGroup = this.ultraExplorerBar.Groups[KEY_CUSTOM_GROUP];
      }


      // pcTemplates is keyed by title. Invalid templates are skipped, and only the first valid
      // template for a title is listed; later ones with the same title are ignored.
      List<TemplateFile> templateFiles = DataUtils.GetTemplateFiles();
      Dictionary<string, TemplateFile> pcTemplates = new Dictionary<string, TemplateFile>();

      foreach (TemplateFile template in templateFiles)
      {
        if (template.IsValid && !pcTemplates.ContainsKey(template.Title))
        {
          pcTemplates.Add(template.Title, template);

          UltraExplorerBarGroup group = null;
          // A type group's key and text are both the template type. Its icon comes from the first
          // plugin whose Metadata.Style equals the type; if none matches, the header has no image.
          if (this.ultraExplorerBar.Groups.Exists(template.Type))
          {
            group = this.ultraExplorerBar.Groups[template.Type];
          }
          else
          {
            foundNewItem = true;
            group = this.ultraExplorerBar.Groups.Add(template.Type, template.Type);
            foreach (Lazy<ITemplate, ITemplateType> item in m_templates)
            {
              if (item.Metadata.Style == template.Type)
              {
                group.Settings.AppearancesSmall.HeaderAppearance.Image = item.Value.Icon;
                break;
              }
            }
          }

          // The title already has an item, so that item is searched for in this type group only.
          // Its old TemplateFile is disposed and replaced by the newly loaded one.
          if (processedItems.Contains(template.Title))
          {
            processedItems.Remove(template.Title);

            foreach (UltraExplorerBarItem item in group.Items)
            {
              if (item.Text == template.Title)
              {
                ((TemplateFile)item.Tag).Dispose();
                item.Tag = template;
                break;
              }
            }
          }
          else
          {
            foundNewItem = true;

            UltraExplorerBarItem explorerItem = group.Items.Add(template.Title, template.Title);
            explorerItem.Settings.AppearancesSmall.Appearance.Image = null;
            explorerItem.Tag = template;
          }

          // Update the item that is listed in the favorites.
          foreach (UltraExplorerBarItem item in favoritesGroup.Items)
          {
            if (item.Text == template.Title)
            {
              ((TemplateFile)item.Tag).Dispose();
              item.Tag = template;
              break;
            }
          }
        }
      }


      // A stored favorite appears only if a valid template with that title was loaded in this pass
      // and it is not already in Favorites. Titles of missing templates stay in the settings but
      // are not shown.
      if (m_settings != null)
      {
        foreach (string title in m_settings.FavoriteTemplateTitles)
        {
          if (!processedItems.Contains(title) && pcTemplates.ContainsKey(title))
          {
            if (!favoritesGroup.Items.Exists(title))
            {
              TemplateFile template = pcTemplates[title];

              foundNewItem = true;
              UltraExplorerBarItem explorerItem = favoritesGroup.Items.Add(template.Title, template.Title);
              explorerItem.Settings.AppearancesSmall.Appearance.Image = null;
              explorerItem.Tag = template;
            }
          }
        }
      }

      // The Custom group holds one placeholder item with no Tag, created once. Its hand cursor
      // marks it as a link rather than a template.
      if (customGroup.Items.Count == 0)
      {
        UltraExplorerBarItem explorerItem = customGroup.Items.Add(KEY_CUSTOM_ITEM, "Get a professionally-developed custom template...");
        explorerItem.Settings.AppearancesSmall.Appearance.Image = null;
        explorerItem.Settings.AppearancesSmall.Appearance.Cursor = Cursors.Hand;
      }

      

      if (foundNewItem)
      {
        // Favorites and Custom are repositioned afterwards, so the sort cannot leave them out of
        // place.
        this.ultraExplorerBar.Groups.Sort(SortOrder.Ascending);
      }

      // For each vanished title, scans groups and items from last to first so indexes stay valid
      // after Remove. It removes only the first match and drops a group left empty.
      foreach (string name in processedItems)
      {
        bool childFound = false;
        for (int i = this.ultraExplorerBar.Groups.Count - 1; i >= 0; i--)
        {
          UltraExplorerBarGroup group = this.ultraExplorerBar.Groups[i];

          for (int itemIndex = group.Items.Count - 1; itemIndex >= 0; itemIndex--)
          {
            UltraExplorerBarItem item = group.Items[itemIndex];

            if (item.Text == name)
            {
              group.Items.Remove(item);
              if (group.Items.Count == 0)
              {
                this.ultraExplorerBar.Groups.Remove(group);
              }
              childFound = true;

              break;
            }
          }

          if (childFound)
          {
            break;
          }
        }
      }
      // Any favorites copy of a vanished title is also removed.
      foreach (string name in processedItems)
      {
        
        if (favoritesGroup.Items.Exists(name))
        {
          favoritesGroup.Items.Remove(favoritesGroup.Items[name]);
        }
        
      }
      

      // Only toggles Expanded when the state differs, to avoid needless expand or collapse events,
      // which reposition the gear button and raise SelectedTemplateChanged.
      foreach (UltraExplorerBarGroup group in ultraExplorerBar.Groups)
      {
        if (expandedGroups.Contains(group.Text))
        {
          if (!group.Expanded)
          {
            group.Expanded = true;
          }
        }
        else
        {
          if (group.Expanded)
          {
            group.Expanded = false;
          }
        }
      }

      // Pins Favorites to the top and Custom to the bottom whatever the sort produced.
      this.ultraExplorerBar.Groups.Reposition(favoritesGroup, 0);
      this.ultraExplorerBar.Groups.Reposition(customGroup, this.ultraExplorerBar.Groups.Count - 1);

      // An empty Favorites group gets a hint tooltip. A non-empty one is expanded on every
      // refresh, overriding the restored state.
      if (favoritesGroup.Items.Count == 0)
      {
        favoritesGroup.ToolTipText = "You don't have any favorite templates yet. To add a template to your favorites list,\nclick the gear button next to the template name and select \"Add to Favorites\".";
      }
      else
      {
        favoritesGroup.Expanded = true;
        favoritesGroup.ToolTipText = "";
      }

      if (m_settings != null)
      {
        // Falls back to a built-in template title on first use.
        if (string.IsNullOrEmpty(m_settings.DefaultTemplateTitle))
        {
          m_settings.DefaultTemplateTitle = "Default Month Template";
        }

        bool done = false;
        // Groups are scanned in display order, so when the default template is also a favorite,
        // its Favorites copy is the one activated. Activating fires ActiveItemChanged, which
        // writes the title back and raises SelectedTemplateChanged.
        foreach (UltraExplorerBarGroup group in this.ultraExplorerBar.Groups)
        {
          foreach (UltraExplorerBarItem item in group.Items)
          {
            if (m_settings.DefaultTemplateTitle.Length == 0 || item.Text == m_settings.DefaultTemplateTitle)
            {
              group.EnsureGroupHeaderInView();
              group.Expanded = true;
              // Exceptions from activating or scrolling are swallowed here, so the refresh still
              // finishes.
              try
              {
                item.Active = true;
                item.EnsureItemInView(true);
              }
              catch
              {

              }
              done = true;
              break;
            }
          }

          if (done)
          {
            break;
          }
        }
      }
    }

    /// <summary>
    /// Keeps the gear button at the right edge of the active item, vertically centered. Example: an
    /// item rect with Right 447, Top 100 and Height 31, and a 32x20 button, gives X = 447 - 32 - 2
    /// = 413 and Y = 100 + round(5.5) = 106. The button is hidden when there is no active item,
    /// when the Custom item is active, or when the item has no UI element or is scrolled fully out
    /// of view.
    /// </summary>
    private void PositionSettingsButton()
    {
      
      if (this.ultraExplorerBar.ActiveItem != null)
      {
        if (ultraExplorerBar.ActiveItem.Key == KEY_CUSTOM_ITEM)
        {
          this.ultraDropDownButton.Visible = false;
          return;
        }
        Infragistics.Win.UIElement itemUI = this.ultraExplorerBar.ActiveItem.UIElement;
        if (itemUI != null)
        {
          Rectangle rect = itemUI.Rect;

          // A partly visible item still counts: its bottom is below the bar's top edge and its top
          // is above the bar's bottom edge.
          if (rect.Bottom > 0 && rect.Top < this.ultraExplorerBar.Height)
          {
            this.ultraDropDownButton.Location = new Point(rect.Right - this.ultraDropDownButton.Width - 2, rect.Top + Convert.ToInt32( (rect.Height - this.ultraDropDownButton.Height) / 2.0));
            this.ultraDropDownButton.Visible = true;
          }
          else 
          {
            this.ultraDropDownButton.Visible = false;
          }
        }
        else
        {
          this.ultraDropDownButton.Visible = false;
        }
      }
      else
      {
        this.ultraDropDownButton.Visible = false;
      }
    }

    /// <summary>
    /// Without the ExportTemplates feature, an upgrade dialog owned by this control is shown
    /// instead. LicenseValidator.Instance is put into the message as a string. With nothing
    /// selected, Export does nothing.
    /// </summary>
    private void ExportTemplate()
    {
      // Export needs the export feature. Import below needs the import feature.
      if (!LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ExportTemplates))
      {
        using (FormUpgrade form = new FormUpgrade("The ability to export customized templates is not available in " + LicenseValidator.Instance + ". Would you like to upgrade?", FeatureType.ExportTemplates))
        {
          form.ShowDialog(this);
        }
      }
      else
      {
        TemplateFile template = this.SelectedTemplate;
        if (template != null)
        {
          template.Export();
        }
      }
    }

    /// <summary>
    /// This has no try block; the ToolClick handler that calls it catches and reports errors. The
    /// list gains new entries only through RefreshTemplateList, which the watcher runs for .xltp
    /// changes in the user template folder.
    /// </summary>
    private void ImportTemplate()
    {
      if (!LicenseValidator.Instance.IsFeatureAvailable(FeatureType.ImportTemplates))
      {
        using (FormUpgrade form = new FormUpgrade("The ability to import templates is not available in " + LicenseValidator.Instance + ". Would you like to upgrade?", FeatureType.ImportTemplates))
        {
          form.ShowDialog();
        }
      }
      else if (Pribedex.PrintableCal.Data.Utilities.DataUtils.ImportTemplate(m_settings))
      {
        // After a successful import, activates the first item whose text equals the current
        // default title. m_settings was handed to the import call.
        bool done = false;
        foreach (UltraExplorerBarGroup group in this.ultraExplorerBar.Groups)
        {
          foreach (UltraExplorerBarItem item in group.Items)
          {
            if (m_settings.DefaultTemplateTitle.Length == 0 || item.Text == m_settings.DefaultTemplateTitle)
            {
              group.Expanded = true;
              item.Active = true;
              done = true;
              break;
            }
          }
          if (done)
          {
            break;
          }
        }
        MessageBox.Show("The template has been successfully imported.", "Template Imported", MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
    }

    #endregion

    #region Events

    /// <summary>
    /// Three cases. With no active item, the gear is hidden. The Custom item opens a contact web
    /// page. A template is remembered as the default so the next refresh reselects it.
    /// SelectedTemplateChanged is raised in every case, including while RefreshTemplateList
    /// activates items.
    /// </summary>
    private void ultraExplorerBar_ActiveItemChanged(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
    {
      try
      {
        if (this.ultraExplorerBar.ActiveItem == null)
        {
          this.ultraDropDownButton.Visible = false;
        }
        else if (this.ultraExplorerBar.ActiveItem.Key == KEY_CUSTOM_ITEM)
        {
          WebUtils.OpenWebPage("http://www.calendar-maker.example/Contact-Us");
        }
        else
        {
          PositionSettingsButton();
          m_settings.DefaultTemplateTitle = this.ultraExplorerBar.ActiveItem.Text;
        }
        HideContextMenu();

        if (this.SelectedTemplateChanged != null)
        {
          this.SelectedTemplateChanged(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Raised only while a template is active; the Custom item and empty selection are ignored.
    /// </summary>
    private void ultraExplorerBar_ItemDoubleClick(object sender, Infragistics.Win.UltraWinExplorerBar.ItemEventArgs e)
    {
      try
      {
        if (this.SelectedTemplate != null && this.TemplateDoubleClicked != null)
        {
          this.TemplateDoubleClicked(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// The check is on the active item, not on what was clicked, so a double-click on a header or
    /// empty area also raises the event while a template is active.
    /// </summary>
    private void ultraExplorerBar_DoubleClick(object sender, EventArgs e)
    {
      try
      {
        if (this.SelectedTemplate != null && this.TemplateDoubleClicked != null)
        {
          this.TemplateDoubleClicked(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// A right-click hit-tests the pointer. Over an item, the item is activated first, so the menu
    /// and SelectedTemplate refer to it, then the full ContextMenu is shown. Elsewhere, the reduced
    /// menu with Import and More Templates is shown.
    /// </summary>
    private void ultraExplorerBar_MouseDown(object sender, MouseEventArgs e)
    {
      try
      {
        this.HideContextMenu();
        Point pt = new Point(e.X, e.Y);
        if (e.Button == MouseButtons.Right)
        {
          UltraExplorerBarItem item = ((Infragistics.Win.UltraWinExplorerBar.UltraExplorerBar)sender).UIElement.ElementFromPoint(pt).GetContext(typeof(UltraExplorerBarItem)) as UltraExplorerBarItem;
          if (item != null)
          {
            item.Active = true;
            this.ultraToolbarsManager.ShowPopup("ContextMenu");
          }
          else
          {
            this.ultraToolbarsManager.ShowPopup("ContextMenuNoSelection");
          }
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Runs before any of the manager's popups opens, including the one opened by the gear button.
    /// The favorites pair is toggled so that only one applies. The Remove tool is relabeled for
    /// templates that have an installed original. With no selection, the previous settings stay.
    /// </summary>
    private void ultraToolbarsManager_BeforeToolDropdown(object sender, Infragistics.Win.UltraWinToolbars.BeforeToolDropdownEventArgs e)
    {
      try
      {
        if (this.SelectedTemplate != null)
        {
          bool showAdd = true;
          if (this.ultraExplorerBar.Groups.Exists(KEY_FAVORITES_GROUP))
          {
            UltraExplorerBarGroup favoritesGroup = this.ultraExplorerBar.Groups[KEY_FAVORITES_GROUP];
            if (favoritesGroup.Items.Exists(this.SelectedTemplate.Title))
            {
              showAdd = false;
            }
          }

          this.ultraToolbarsManager.Tools[KEY_ADD_TO_FAVORITES].SharedProps.Visible = showAdd;
          this.ultraToolbarsManager.Tools[KEY_REMOVE_FROM_FAVORITES].SharedProps.Visible = !showAdd;


          if (this.CanTemplateBeRestored(this.SelectedTemplate))
          {
            this.ultraToolbarsManager.Tools[KEY_REMOVE].SharedProps.Caption = "Restore to Original";

          }
          else
          {
            this.ultraToolbarsManager.Tools[KEY_REMOVE].SharedProps.Caption = KEY_REMOVE;
          }
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Errors inside the tool actions are reported here, since ExportTemplate and ImportTemplate do
    /// not catch them.
    /// </summary>
    private void ultraToolbarsManager_ToolClick(object sender, Infragistics.Win.UltraWinToolbars.ToolClickEventArgs e)
    {
      try
      {
        switch (e.Tool.Key)
        {
          case KEY_ADD_TO_FAVORITES:
            if (this.SelectedTemplate != null)
            {
              this.AddTemplateToFavorites();
            }
            break;
          case KEY_REMOVE_FROM_FAVORITES:
            if (this.SelectedTemplate != null)
            {
              this.RemoveTemplateFromFavorites();
            }
            break;
          case KEY_REMOVE:
            if (this.SelectedTemplate != null)
            {
              // Restore or remove is decided again at click time, with the same test that set the
              // caption.
              if (this.CanTemplateBeRestored(this.SelectedTemplate))
              {
                this.RestoreTemplate();
              }
              else
              {
                this.RemoveTemplate();
              }
            }
            break;
          case KEY_EDIT:
            // The event is raised even when SelectedTemplate is null, so handlers must accept a
            // null template.
            if (this.EditTemplateCommanded != null)
            {
              EditTemplateCommanded(this, new TemplateEventArgs(this.SelectedTemplate));
            }
            break;
          case KEY_EXPORT:
            this.ExportTemplate();
            break;
          case KEY_IMPORT:
            this.ImportTemplate();
            break;
          case KEY_MORE:
            try
            {
              Pribedex.PrintableCal.Data.Utilities.WebUtils.OpenWebPage("http://www.calendar-maker.example/Forums/g/topics/f/4/Templates.aspx");
            }
            catch (Exception ex)
            {
              FormError.ShowError(ex);
            }
            break;
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Creates Favorites if it is missing and reuses an existing item with the title. The item's
    /// Tag shares the selected TemplateFile instance. Activating the Favorites copy fires
    /// ActiveItemChanged. The title is added to the settings only once.
    /// </summary>
    private void AddTemplateToFavorites()
    {
      try
      {
        TemplateFile template = this.SelectedTemplate;

        UltraExplorerBarGroup favoritesGroup = null;
        if (!this.ultraExplorerBar.Groups.Exists(KEY_FAVORITES_GROUP))
        {
          favoritesGroup = this.ultraExplorerBar.Groups.Add(KEY_FAVORITES_GROUP, "Favorites");
          favoritesGroup.Settings.AppearancesSmall.HeaderAppearance.Image = Resources.star32;
        }
        else
        {
          favoritesGroup = this.ultraExplorerBar.Groups[KEY_FAVORITES_GROUP];
        }

        UltraExplorerBarItem item = null;
        if (favoritesGroup.Items.Exists(template.Title))
        {
          item = favoritesGroup.Items[template.Title];
        }
        else
        {
          item = favoritesGroup.Items.Add(template.Title, template.Title);
        }
        favoritesGroup.Expanded = true;
        item.Settings.AppearancesSmall.Appearance.Image = null;
        item.Tag = template;
        item.Active = true;
        favoritesGroup.EnsureGroupHeaderInView();

        if (!m_settings.FavoriteTemplateTitles.Contains(template.Title))
        {
          m_settings.FavoriteTemplateTitles.Add(template.Title);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Removes both the visible item and the stored title, each only if present, so repeated calls
    /// do nothing.
    /// </summary>
    private void RemoveTemplateFromFavorites()
    {
      try
      {
        TemplateFile template = this.SelectedTemplate;

        UltraExplorerBarGroup favoritesGroup = null;
        if (this.ultraExplorerBar.Groups.Exists(KEY_FAVORITES_GROUP))
        {
          favoritesGroup = this.ultraExplorerBar.Groups[KEY_FAVORITES_GROUP];
          if (favoritesGroup.Items.Exists(template.Title))
          {
            UltraExplorerBarItem item = favoritesGroup.Items[template.Title];
            favoritesGroup.Items.Remove(item);
          }
        }

        if (m_settings.FavoriteTemplateTitles.Contains(template.Title))
        {
          m_settings.FavoriteTemplateTitles.Remove(template.Title);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// True only when the file sits directly in the user-defined folder and a file with the same
    /// name exists at the top level of the default folder. Example: user\Month.xltp plus
    /// default\Month.xltp gives true. The folder test is an ordinal, case-sensitive string
    /// comparison, so paths that differ only in case or form give false.
    /// </summary>
    private bool CanTemplateBeRestored(TemplateFile template)
    {
      bool isRestorable = false;

      System.IO.FileInfo file = new System.IO.FileInfo(template.Filename);

      if (file.DirectoryName == FileUtils.TemplatePathUserDefined)
      {
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(FileUtils.TemplatePathDefault);

        isRestorable = (di.GetFiles(file.Name, System.IO.SearchOption.TopDirectoryOnly).Length > 0);
      }

      return isRestorable;
    }

    /// <summary>
    /// Restore and remove both call Delete after an OK confirmation and differ only in the message.
    /// Neither touches the list. If Delete removes a file in the watched folder, the watcher's
    /// event rebuilds the list.
    /// </summary>
    private void RestoreTemplate()
    {
      try
      {
        TemplateFile template = this.SelectedTemplate;
        if (MessageBox.Show("Modifications to the template named '" + template.Title + "' will be undone. The template will be restored to the originally installed version.\n\nClick OK to continue restoring the template.", "Restore Template", MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
          template.Delete();
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    private void RemoveTemplate()
    {
      try
      {
        TemplateFile template = this.SelectedTemplate;
        if (MessageBox.Show("The template named '" + template.Title + "' will be removed from the list of available templates.\n\nClick OK to continue removing the template.", "Remove Template", MessageBoxButtons.OKCancel) == DialogResult.OK)
        {
          template.Delete();
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// The designer sets SynchronizingObject to this control, so these events arrive on the UI
    /// thread, where RefreshTemplateList may touch controls. One save can raise several events, and
    /// each runs a full refresh.
    /// </summary>
    private void fileSystemWatcher_Changed(object sender, System.IO.FileSystemEventArgs e)
    {
      try
      {
        this.RefreshTemplateList();
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// A separate handler because Renamed uses a different delegate type. It does the same full
    /// refresh.
    /// </summary>
    private void fileSystemWatcher_Renamed(object sender, System.IO.RenamedEventArgs e)
    {
      try
      {
        this.RefreshTemplateList();
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Each entry restarts the delay timer. The tooltip text is captured now and shown on Tick.
    /// Template descriptions are passed to StringUtils.WordWrap with width 60, and the Custom item
    /// gets fixed text. Leaving every item clears both strings.
    /// </summary>
    private void ultraExplorerBar_MouseEnterElement(object sender, Infragistics.Win.UIElementEventArgs e)
    {
      try
      {
        this.timerTooltip.Stop();
        UltraExplorerBarItem item = e.Element.GetContext(typeof(UltraExplorerBarItem)) as UltraExplorerBarItem;
        if (item != null)
        {


          this.timerTooltip.Enabled = true;
          this.timerTooltip.Start();
          if (item.Key != KEY_CUSTOM_ITEM)
          {

            TemplateFile templateFile = item.Tag as TemplateFile;
            if (templateFile != null)
            {
              this.m_tooltipText = StringUtils.WordWrap(templateFile.Description, 60);
              this.m_tooltipTitle = item.Text;
            }
            else
            {
              this.m_tooltipText = "";
              this.m_tooltipTitle = "";
            }
          }
          else
          {
            this.m_tooltipText = "If none of the other templates meet your needs, you can get a professionally-developed\n" +
              "template directly from the creators of PrintableCal. Please contact us with details about\n" +
              "what you're looking for. We'd be happy to help!";
            this.m_tooltipTitle = item.Text;
          }
        }
        else
        {
          this.m_tooltipText = "";
          this.m_tooltipTitle = "";
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Stops a pending timer and removes the tooltip from the bar, so a balloon queued for the
    /// element just left never appears.
    /// </summary>
    private void ultraExplorerBar_MouseLeaveElement(object sender, Infragistics.Win.UIElementEventArgs e)
    {
      try
      {
        this.timerTooltip.Enabled = false;
        this.timerTooltip.Stop();
        this.ultraToolTipManager.HideToolTip();
        this.ultraToolTipManager.SetUltraToolTip(this.ultraExplorerBar, null);
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// One-shot: the timer disables itself, then builds and shows the balloon for the last entered
    /// item. The designer sets a 600 ms delay and a 30000 ms auto-pop.
    /// </summary>
    private void timerTooltip_Tick(object sender, EventArgs e)
    {
      try
      {
        this.timerTooltip.Enabled = false;
        this.timerTooltip.Stop();
        Infragistics.Win.UltraWinToolTip.UltraToolTipInfo info = new Infragistics.Win.UltraWinToolTip.UltraToolTipInfo(this.m_tooltipText, Infragistics.Win.ToolTipImage.Info, this.m_tooltipTitle, Infragistics.Win.DefaultableBoolean.True);
        this.ultraToolTipManager.SetUltraToolTip(this.ultraExplorerBar, info);
        this.ultraToolTipManager.ShowToolTip(this.ultraExplorerBar);
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Collapsing moves rows, so the gear button is realigned and listeners are notified, even
    /// though the active item is unchanged.
    /// </summary>
    private void ultraExplorerBar_GroupCollapsed(object sender, Infragistics.Win.UltraWinExplorerBar.GroupEventArgs e)
    {
      try
      {
        this.PositionSettingsButton();
        if (this.SelectedTemplateChanged != null)
        {
          this.SelectedTemplateChanged(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    private void ultraExplorerBar_GroupExpanded(object sender, Infragistics.Win.UltraWinExplorerBar.GroupEventArgs e)
    {
      try
      {
        this.PositionSettingsButton();
        if (this.SelectedTemplateChanged != null)
        {
          this.SelectedTemplateChanged(this, null);
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    /// <summary>
    /// Runs on every repaint, including after scrolling, which keeps the gear button on its item.
    /// Unlike the other handlers, it has no try block.
    /// </summary>
    private void ultraExplorerBar_Paint(object sender, PaintEventArgs e)
    {
      this.PositionSettingsButton();
    }

    /// <summary>
    /// Any move shows the button again while a template is selected.
    /// </summary>
    private void ultraDropDownButton_LocationChanged(object sender, EventArgs e)
    {
      try
      {
        if (this.SelectedTemplate != null)
        {
          this.ultraDropDownButton.Visible = true;
        }
      }
      catch (Exception ex)
      {
        FormError.ShowError(ex);
      }
    }

    #endregion
  }
}
