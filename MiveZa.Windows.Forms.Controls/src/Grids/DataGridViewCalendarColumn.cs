using System.Windows.Forms;

namespace MiveZa.Windows.Forms.Controls.Grids
{
    /// <summary>
    /// A column of DataGridViewCalendarCell, edited with a date picker.
    /// </summary>
    public class DataGridViewCalendarColumn : DataGridViewColumn
    {
        public DataGridViewCalendarColumn() : base(new DataGridViewCalendarCell())
        {
        }

        /// <summary>
        /// Whether the picker shows up-down buttons instead of a drop-down calendar.
        /// </summary>
        public bool ShowUpDown { get; set; }
    }
}
