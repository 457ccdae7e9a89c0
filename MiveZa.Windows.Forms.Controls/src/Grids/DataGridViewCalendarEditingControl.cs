/*
 * The date picker serves as the in-place editor for a grid cell. The grid hosts it, applies the
 * cell's style to it, trades its value as text, and asks which keys it keeps. Each change of the
 * picked date flags the edit and marks the grid's current cell dirty, so the grid treats the cell
 * as holding an unsaved edit.
 */
using System;
using System.Windows.Forms;

namespace MiveZa.Windows.Forms.Controls.Grids
{
    /// <summary>
    /// The date picker that edits a DataGridViewCalendarCell in place.
    /// </summary>
    public class DataGridViewCalendarEditingControl : DateTimePicker, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged { get; set; }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        // The cell's formatted value is text; the cell parses it back into a DateTime.
        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            // Input that is not a string or does not parse as a date is ignored, and Value stays
            // as it was.
            set
            {
                DateTime date;
                if (value is string s && DateTime.TryParse(s, out date))
                    Value = date;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Only the font and the calendar's colours are taken from the cell style.
            Font = dataGridViewCellStyle.Font;
            CalendarForeColor = dataGridViewCellStyle.ForeColor;
            CalendarMonthBackground = dataGridViewCellStyle.BackColor;
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // The picker keeps the keys that move within its date parts.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Left:
                case Keys.Up:
                case Keys.Down:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.PageDown:
                case Keys.PageUp:
                    return true;
                // Any other key stays with the picker only when the grid does not want it; for
                // example, a Tab the grid claims moves the grid instead.
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnValueChanged(EventArgs eventargs)
        {
            // Tells the grid that the cell holds an unsaved edit.
            EditingControlValueChanged = true;
            // The grid is null until it assigns itself, so value changes made before hosting mark
            // nothing dirty.
            EditingControlDataGridView?.NotifyCurrentCellDirty(true);
            base.OnValueChanged(eventargs);
        }
    }
}
