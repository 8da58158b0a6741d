using System;
using System.Windows.Forms;
using Pribedex.PrintableCal.Common;

namespace Pribedex.PrintableCal.UI.Controls
{
  /// <summary>
  /// A Combo Editor that closes its drop down when you re-click on it.
  /// </summary>
  public class ControlComboEditor : Infragistics.Win.UltraWinEditors.UltraComboEditor
  {
    /// <summary>
    /// Hooking the click here gives every instance the close-on-reclick behavior without designer
    /// wiring.
    /// </summary>
    public ControlComboEditor()
    {
      this.MouseClick += new MouseEventHandler(ControlComboEditor_MouseClick);
    }

    #region Event Handlers
    void ControlComboEditor_MouseClick(object sender, MouseEventArgs e)
    {
      try
      {
        if (this.DroppedDown)
        {
          // A click on an already open list closes it instead of leaving it open.
          this.CloseUp();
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
