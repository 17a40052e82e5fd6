using System.Windows.Forms;

namespace UltraCheque.Tests
{
    /// <summary>
    /// What a user does on a form: click a tool button, type into a control, read it.
    /// </summary>
    public static class FormDriver
    {
        public static void Press(this Form form, string button)
        {
            foreach (Control control in form.Controls)
            {
                ToolStrip strip = control as ToolStrip;
                if (strip != null && strip.Items.ContainsKey(button))
                {
                    strip.Items[button].PerformClick();
                    Application.DoEvents();
                    return;
                }
            }
            ((Button)form.Controls.Find(button, true)[0]).PerformClick();
            Application.DoEvents();
        }

        /// <summary>
        /// The record form's mode (UltraBaseForm.FormMode): New, Edit, Save, ...
        /// </summary>
        public static string Mode(this Form form)
        {
            return (string)typeof(CN.COM.Obnovo.UltraForms.UserInterface.UltraBaseForm)
                .GetField("FormMode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// Selects the search grid's row whose column shows the value, and presses OK.
        /// </summary>
        public static void Pick(this Form search, string column, string value)
        {
            DataGridView grid = (DataGridView)search.Controls.Find("dgCompany", true)[0];
            foreach (DataGridViewRow row in grid.Rows)
                row.Selected = value.Equals(row.Cells[column].Value);
            search.Press("btnOK");
        }

        public static Form Set(this Form form, string name, string text)
        {
            form.Controls.Find(name, true)[0].Text = text;
            return form;
        }

        public static string Get(this Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }
    }
}
