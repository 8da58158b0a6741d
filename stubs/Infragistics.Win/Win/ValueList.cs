// Stand-in for Infragistics' value lists and embeddable text editor (Infragistics.Win): the
// library can't be had here. A ValueListItem pairs a data value with its display text; a
// collection of them backs combo editors and option sets.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public class ValueListItem
    {
        object dataValue;
        string displayText;

        public ValueListItem() { }
        public ValueListItem(object dataValue, string displayText) { DataValue = dataValue; DisplayText = displayText; }

        public object DataValue { get { return dataValue; } set { dataValue = value; Owner?.OnItemChanged(this); } }
        public string DisplayText { get { return string.IsNullOrEmpty(displayText) ? dataValue?.ToString() ?? "" : displayText; } set { displayText = value; Owner?.OnItemChanged(this); } }
        public CheckState CheckState { get; set; }
        internal ValueListItemsCollection Owner { get; set; }
        public override string ToString() { return DisplayText; }
    }

    public class ValueListItemsCollection : System.Collections.ObjectModel.Collection<ValueListItem>
    {
        internal event EventHandler Changed;

        public ValueListItem Add(object dataValue, string displayText) { var item = new ValueListItem(dataValue, displayText); base.Add(item); return item; }
        public void AddRange(ValueListItem[] items) { foreach (var item in items) base.Add(item); }
        internal ValueListItem ValueListItemFromValue(object value)
        {
            foreach (var item in this) if (Equals(item.DataValue, value)) return item;
            return null;
        }

        protected override void InsertItem(int index, ValueListItem item) { item.Owner = this; base.InsertItem(index, item); OnItemChanged(item); }
        protected override void SetItem(int index, ValueListItem item) { item.Owner = this; base.SetItem(index, item); OnItemChanged(item); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); OnItemChanged(null); }
        protected override void ClearItems() { foreach (var item in this) item.Owner = null; base.ClearItems(); OnItemChanged(null); }
        internal void OnItemChanged(ValueListItem item) { Changed?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>An editor that shows text with buttons beside it (a tree node's editor).</summary>
    public class EmbeddableEditorBase
    {
    }

    public class EditorWithText : EmbeddableEditorBase
    {
        internal EditorWithText(UltraWinEditors.EditorButtonsCollection buttonsRight) { ButtonsRight = buttonsRight; }
        public UltraWinEditors.EditorButtonsCollection ButtonsRight { get; }
    }
}
