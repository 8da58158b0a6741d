// Stand-in for Infragistics' editor controls (Infragistics.Win.UltraWinEditors): the library
// can't be had here. Each editor is the nearest WinForms control doing the work: UltraTextEditor
// a TextBox, UltraComboEditor a ComboBox over ValueListItems, UltraCheckEditor a CheckBox,
// UltraOptionSet a panel of radio buttons, UltraNumericEditor a NumericUpDown, UltraPictureBox a
// PictureBox, UltraFontNameEditor a combo of the installed font families.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;

namespace Infragistics.Win.UltraWinEditors
{
    public enum NumericType { Integer, Double, Decimal }

    public abstract class EditorButtonBase
    {
        public object Tag { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 18;
        public AppearanceBase Appearance { get; set; }
    }

    public class EditorButton : EditorButtonBase
    {
        public UIElementButtonStyle ButtonStyle { get; set; }
        public AppearanceBase PressedAppearance { get; set; }
        public string Text { get; set; }
    }

    public class EditorButtonsCollection : System.Collections.ObjectModel.Collection<EditorButtonBase>
    {
    }

    public class UltraTextEditor : TextBox, ISupportInitialize
    {
        string nullText = "";
        bool showingNull;
        Color foreColor = SystemColors.WindowText;

        public UltraTextEditor()
        {
            TextChanged += (s, e) => { if (!showingNull) ValueChanged?.Invoke(this, EventArgs.Empty); };
            GotFocus += (s, e) => ShowNullText(false);
            LostFocus += (s, e) => ShowNullText(true);
        }

        public event EventHandler ValueChanged;
        public AppearanceBase NullTextAppearance { get; set; }
        /// <summary>
        /// Buttons added here are only collected and never drawn, whereas the Infragistics editor
        /// shows them at its right edge.
        /// </summary>
        public EditorButtonsCollection ButtonsRight { get; } = new EditorButtonsCollection();
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public TextRenderingMode TextRenderingMode { get; set; }
        public bool Nullable { get; set; } = true;

        /// <summary>Text shown greyed while the editor is empty and unfocused.</summary>
        public string NullText { get { return nullText; } set { nullText = value ?? ""; ShowNullText(!Focused); } }

        public override string Text
        {
            get { return showingNull ? "" : base.Text; }
            set { ShowNullText(false); base.Text = value; ShowNullText(!Focused); }
        }

        void ShowNullText(bool show)
        {
            if (show && !showingNull && nullText.Length > 0 && base.Text.Length == 0 && PasswordChar == '\0')
            {
                showingNull = true;
                foreColor = base.ForeColor;
                base.Text = nullText;
                base.ForeColor = NullTextAppearance != null && !NullTextAppearance.ForeColor.IsEmpty ? NullTextAppearance.ForeColor : SystemColors.GrayText;
            }
            else if (!show && showingNull)
            {
                base.Text = "";
                showingNull = false;
                base.ForeColor = foreColor;
            }
        }

        internal EditorWithText Editor { get { return new EditorWithText(ButtonsRight); } }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class UltraComboEditor : ComboBox, ISupportInitialize
    {
        bool syncing;
        object lastValue;

        public UltraComboEditor()
        {
            Items.Changed += (s, e) => SyncItems();
            base.DropDownStyle = ComboBoxStyle.DropDown;
            SelectedIndexChanged += (s, e) => RaiseValueChanged();
            TextChanged += (s, e) => RaiseValueChanged();
        }

        public event EventHandler ValueChanged;
        public new ValueListItemsCollection Items { get; } = new ValueListItemsCollection();
        public TextRenderingMode TextRenderingMode { get; set; }

        public new DropDownStyle DropDownStyle
        {
            get { return base.DropDownStyle == ComboBoxStyle.DropDownList ? DropDownStyle.DropDownList : DropDownStyle.DropDown; }
            set { base.DropDownStyle = value == DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown; }
        }

        public new ValueListItem SelectedItem
        {
            get { return base.SelectedItem as ValueListItem; }
            set { base.SelectedItem = value; }
        }

        /// <summary>The selected item's data value; with no item selected, the typed text (or null).</summary>
        public object Value
        {
            get
            {
                if (SelectedItem != null) return SelectedItem.DataValue;
                return DropDownStyle == DropDownStyle.DropDownList || base.Text.Length == 0 ? null : base.Text;
            }
            set
            {
                ValueListItem item = Items.ValueListItemFromValue(value);
                if (item == null && value != null)
                    foreach (var i in Items) if (i.DisplayText == value.ToString()) { item = i; break; }
                if (item != null) SelectedItem = item;
                else { SelectedIndex = -1; if (DropDownStyle != DropDownStyle.DropDownList) base.Text = value?.ToString() ?? ""; }
            }
        }

        bool settingText;

        /// <summary>Setting the text selects the item showing it, if any.</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                if (settingText) { base.Text = value; return; }
                settingText = true;
                try
                {
                    ValueListItem match = null;
                    foreach (var i in Items) if (i.DisplayText == value) { match = i; break; }
                    if (match != null) SelectedItem = match;
                    else { SelectedIndex = -1; base.Text = value; }
                }
                finally { settingText = false; }
            }
        }

        public void CloseUp() { DroppedDown = false; }
        public void DropDown() { DroppedDown = true; }

        void SyncItems()
        {
            syncing = true;
            object value = Value;
            base.Items.Clear();
            foreach (var item in Items) base.Items.Add(item);
            syncing = false;
            if (value != null) Value = value;
        }

        void RaiseValueChanged()
        {
            if (syncing) return;
            object value = Value;
            if (Equals(value, lastValue)) return;
            lastValue = value;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A combo listing the installed font family names.</summary>
    public class UltraFontNameEditor : UltraComboEditor
    {
        public UltraFontNameEditor()
        {
            foreach (FontFamily family in FontFamily.Families) Items.Add(family.Name, family.Name);
        }
    }

    public class UltraCheckEditor : CheckBox, ISupportInitialize
    {
        readonly AppearanceSlot appearance;

        public UltraCheckEditor()
        {
            appearance = new AppearanceSlot(this);
            CheckedChanged += (s, e) => CheckedValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler CheckedValueChanged;
        public new AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }

        /// <summary>Check shows a check box; Button shows the state as a toggle button.</summary>
        public EditCheckStyle Style
        {
            get { return base.Appearance == System.Windows.Forms.Appearance.Button ? EditCheckStyle.Button : EditCheckStyle.Check; }
            set { base.Appearance = value == EditCheckStyle.Button ? System.Windows.Forms.Appearance.Button : System.Windows.Forms.Appearance.Normal; }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>A set of radio buttons, one per item; CheckedIndex and Value follow the checked one.</summary>
    public class UltraOptionSet : Panel, ISupportInitialize
    {
        readonly AppearanceSlot appearance;
        int checkedIndex = -1;
        bool building;

        public UltraOptionSet()
        {
            appearance = new AppearanceSlot(this);
            Items.Changed += (s, e) => Rebuild();
        }

        public event EventHandler ValueChanged;
        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public ValueListItemsCollection Items { get; } = new ValueListItemsCollection();
        /// <summary>
        /// Stored but never drawn here, whereas Infragistics draws the border style set here around
        /// the option set.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }
        public Color BackColorInternal { get { return BackColor; } set { BackColor = value; } }
        public int ItemSpacingHorizontal { get; set; }
        public int ItemSpacingVertical { get; set; }

        public int CheckedIndex
        {
            get { return checkedIndex; }
            set
            {
                if (value == checkedIndex) return;
                checkedIndex = value;
                for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        ValueListItem CheckedItem
        {
            get { return checkedIndex >= 0 && checkedIndex < Items.Count ? Items[checkedIndex] : null; }
            set { CheckedIndex = value == null ? -1 : Items.IndexOf(value); }
        }

        public object Value
        {
            get { return CheckedItem?.DataValue; }
            set { CheckedItem = Items.ValueListItemFromValue(value); }
        }

        void Rebuild()
        {
            if (building) return;
            building = true;
            Controls.Clear();
            // Items flow left to right and wrap to the next line when the set is too narrow.
            int x = 0, y = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                int index = i;
                var radio = new RadioButton { Text = Items[i].DisplayText, AutoSize = true, Checked = i == checkedIndex, BackColor = Color.Transparent };
                Size size = radio.PreferredSize;
                if (x > 0 && x + size.Width > Width)
                {
                    x = 0;
                    y += size.Height + ItemSpacingVertical;
                }
                radio.Bounds = new Rectangle(new Point(x, y), size);
                x += size.Width + ItemSpacingHorizontal;
                radio.CheckedChanged += (s, e) => { if (radio.Checked) CheckedIndex = index; };
                Controls.Add(radio);
                if (Items[i].CheckState == CheckState.Checked && checkedIndex < 0) checkedIndex = i;
            }
            for (int i = 0; i < Controls.Count; i++) ((RadioButton)Controls[i]).Checked = i == checkedIndex;
            building = false;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Rebuild();
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class UltraNumericEditor : NumericUpDown
    {
        NumericType numericType;

        public UltraNumericEditor() { Minimum = int.MinValue; Maximum = int.MaxValue; }

        public TextRenderingMode TextRenderingMode { get; set; }
        /// <summary>
        /// FormatString, NullText and PromptChar are stored but never applied in this stub, whereas
        /// the Infragistics numeric editor formats its shown value with FormatString.
        /// </summary>
        public string FormatString { get; set; }
        public string NullText { get; set; }
        public char PromptChar { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public object SpinIncrement { get { return Increment; } set { Increment = Convert.ToDecimal(value); } }
        public object MinValue { get { return Minimum; } set { Minimum = Convert.ToDecimal(value); } }
        public object MaxValue { get { return Maximum; } set { Maximum = Convert.ToDecimal(value); } }

        /// <summary>Integer shows whole numbers; Double and Decimal show two decimal places.</summary>
        public NumericType NumericType
        {
            get { return numericType; }
            set { numericType = value; DecimalPlaces = value == NumericType.Integer ? 0 : 2; }
        }

        /// <summary>The value as an int, double or decimal by NumericType; out-of-range values are clamped.</summary>
        public new object Value
        {
            get
            {
                switch (numericType)
                {
                    case NumericType.Integer: return (int)base.Value;
                    case NumericType.Double: return (double)base.Value;
                    default: return base.Value;
                }
            }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToDecimal(value ?? 0))); }
        }
    }

    public class UltraPictureBox : PictureBox
    {
        readonly AppearanceSlot appearance;
        public UltraPictureBox() { appearance = new AppearanceSlot(this); SizeMode = PictureBoxSizeMode.CenterImage; }

        public AppearanceBase Appearance { get { return appearance.Value; } set { appearance.Value = value; } }
        public bool UseAppStyling { get; set; } = true;
        public Color BorderShadowColor { get; set; }
        /// <summary>
        /// Stored but never applied here, whereas Infragistics draws pixels of this colour in the
        /// image as transparent.
        /// </summary>
        public Color ImageTransparentColor { get; set; }
        /// <summary>
        /// Stored but never drawn here, whereas Infragistics draws the border style set here around
        /// the picture box.
        /// </summary>
        public new UIElementBorderStyle BorderStyle { get; set; }
        public new Size Padding { get { return new Size(base.Padding.Left, base.Padding.Top); } set { base.Padding = new Padding(value.Width, value.Height, value.Width, value.Height); } }

        /// <summary>The picture; an Image or null.</summary>
        public new object Image { get { return base.Image; } set { base.Image = value as Image; } }

        public ScaleImage ScaleImage
        {
            get { return SizeMode == PictureBoxSizeMode.Zoom ? ScaleImage.Always : ScaleImage.Never; }
            set { SizeMode = value == ScaleImage.Never ? PictureBoxSizeMode.CenterImage : PictureBoxSizeMode.Zoom; }
        }
    }
}
