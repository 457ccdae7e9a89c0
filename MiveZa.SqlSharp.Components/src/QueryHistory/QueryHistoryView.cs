/*
 * Shows a list of statements and, on double-click, appends the clicked statement to the end of the
 * active editor document. After the insert, a 50 ms WinForms timer looks for the main window by
 * its title and clicks that window's child Button whose caption is the localized "OK" text. _timer
 * and _counter are shared by the double-click and tick handlers. Each double-click resets the
 * counter and starts a new timer.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SqlSharp.Util;
using EnvDTE;
using Microsoft.SqlServer.Management.UI.VSIntegration;

namespace MiveZa.SqlSharp.Components.QueryHistory
{
    public partial class QueryHistoryView : UserControl
    {
        private System.Windows.Forms.Timer _timer;
        private int _counter;

        public QueryHistoryView()
        {
            InitializeComponent();
            listView.ShowItemToolTips = true;
            listView.AutoSize = true;

        }

        /// <summary>
        /// Clears the list, then inserts each item at index 0, so the order is reversed: A, B, C
        /// display as C, B, A. Each tooltip repeats the item's full text.
        /// </summary>
        public void Binding(IEnumerable<string> items)
        {
            listView.Items.Clear();
            foreach (var item in items)
            {
                listView.Items.Insert(0, new ListViewItem() { Text = item, ToolTipText = item });
            }
        }

        private void listView_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            var item = listView.GetItemAt(e.X, e.Y);
            if (item == null || ServiceCache.ExtensibilityModel.Application.ActiveDocument == null)
                return;
            var doc = (TextDocument)ServiceCache.ExtensibilityModel.Application.ActiveDocument.Object(null);
            doc.EndPoint.CreateEditPoint().Insert(Environment.NewLine + item.Text);
            _counter = 0;
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 50;
            _timer.Tick+=_timer_Tick;
            _timer.Start();

        }

        /// <summary>
        /// Stops on the first tick that finds the window, whether or not the button exists. If the
        /// window is never found, it stops on the third tick, about 150 ms after start.
        /// </summary>
        private void _timer_Tick(object sender, EventArgs e)
        {
            IntPtr winStudio = WinAPI.FindWindow(null, "Microsoft SQL Server Management Studio");
            if (winStudio != IntPtr.Zero)
            {
                var ok = Language.en_us.ResourceManager.GetString("OK");
                IntPtr winOK = WinAPI.FindWindowEx(winStudio, IntPtr.Zero, "Button", ok);
                if (winOK != IntPtr.Zero)
                {
                    WinAPI.SendMessage(winOK, WinAPI.BM_CLICK, 0, 0);
                }
                _timer.Stop();
            }
            else
            {
                _counter++;
                if (_counter == 3)
                    _timer.Stop();
            }

        }
    }
}
