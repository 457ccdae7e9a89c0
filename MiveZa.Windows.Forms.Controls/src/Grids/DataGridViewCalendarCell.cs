/*
 * A grid cell that holds DateTime values and is edited with a DataGridViewCalendarEditingControl.
 * Each time editing starts, InitializeEditingControl copies three things into that control: the
 * cell value, the style's format string and the owning column's ShowUpDown setting.
 */
using System;
using System.Windows.Forms;

namespace MiveZa.Windows.Forms.Controls.Grids
{
    public class DataGridViewCalendarCell : DataGridViewTextBoxCell
    {
        public override object DefaultNewRowValue
        {
            // New rows start with the current local date and time.
            get { return DateTime.Now; }
        }

        public override Type EditType
        {
            get { return typeof (DataGridViewCalendarEditingControl); }
        }
        //取得单元格的类型
        public override Type ValueType
        {
            get { return typeof (DateTime); }
        }
        //当编辑单元格时的时间控件初始化（当形成可编辑复杂控件时触发）
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue,
                                                      DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
            var editingControl = DataGridView.EditingControl as DataGridViewCalendarEditingControl;
            // A null or DBNull value starts the picker at the current date, as a new row does.
            editingControl.Value = Value is DateTime ? (DateTime) Value : DateTime.Now;
            // The Custom format is needed for the picker to apply the CustomFormat taken from the
            // cell style.
            editingControl.Format = DateTimePickerFormat.Custom;
            editingControl.CustomFormat = dataGridViewCellStyle.Format;
            // The cast requires the cell to sit in a DataGridViewCalendarColumn.
            editingControl.ShowUpDown = ((DataGridViewCalendarColumn) OwningColumn).ShowUpDown;
        }
    }
}
