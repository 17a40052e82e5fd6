/*
 * Imports an older cheque program's data. The user picks a folder holding Company.Dbf, and the
 * start button passes that path and the current user ID to
 * AppProvider.EasyProvider.startConverting. The form implements IValdaLorAssistance and registers
 * itself as the provider's Assistance. It offers three methods that turn an IDataReader row into
 * layout XML: a bank cheque layout and an envelope layout, both built from schema-only clones of
 * two template DataSets loaded at construction, and a filled cheque built by reading a stored
 * Format's XML back into the bank template. Old measurements are scaled by ten through GetNewSize,
 * and the bank generators step the progress bar, which the start handler sets to 100 once
 * conversion returns.
 */
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraCheque.Common;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace CN.COM.Obnovo.UltraCheque
{
    public partial class FormImport : Form, IValdaLorAssistance
    {
        public FormImport()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the two templates are loaded and the form is
            // registered with the provider before any button can be pressed.
            Initialize();
        }        

        private void Initialize()
        {
            // Both templates are fetched once by fixed schema ID and are never filled themselves.
            // Each generator works on a Clone, which copies tables, columns and relations but no
            // rows, so every call starts from an empty layout.
            _defaultFormat = FormCommon.GetSchemaByID("66E10DA9-7206-4064-8F51-103705D11C91");
            _envelopeFormat = FormCommon.GetSchemaByID("0f94fcb5-bd44-40ea-9833-3b549f0e5f62");

            // Registers this instance as the IValdaLorAssistance held by the provider that
            // btnStart_Click later calls.
            AppProvider.EasyProvider.Assistance = this;
        }
      
        /// <summary>
        /// Template for cheque layouts, used by GenerateBankXml and GenerateChequeBankXml.
        /// </summary>
        private DataSet _defaultFormat;
        /// <summary>
        /// Template for envelope layouts, used only by GenerateEnvelopeXml.
        /// </summary>
        private DataSet _envelopeFormat;

        private void button1_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog leaves the previous path, button state and progress untouched.
            if (fbdOldPath.ShowDialog(this) == DialogResult.OK)
            { 
                // Directory.GetFiles returns full paths built from the same SelectedPath, so
                // comparing against this combined path matches the file inside the chosen folder.
                string fileName = Path.Combine(fbdOldPath.SelectedPath, "Company.Dbf");
                // Mono on Linux: file names are case-sensitive, so the name is compared ignoring
                // case, as Windows does (COMPANY.DBF, Company.dbf).
                if (Array.Find(Directory.GetFiles(fbdOldPath.SelectedPath), f => f.Equals(fileName, StringComparison.OrdinalIgnoreCase)) == null)
                {
                    // A folder without Company.Dbf is rejected. Start stays disabled and the path
                    // box is emptied, so an earlier valid path cannot be reused by mistake.
                    MessageBox.Show("不正確的數據庫資料夾，請重新選擇。");
                    btnStart.Enabled = false;
                    txtOldPath.Text = "";
                }
                else
                {
                    // txtOldPath is read-only, so this assignment is the only way a path reaches
                    // the conversion, and only a folder that passed the check gets here.
                    btnStart.Enabled = true;
                    txtOldPath.Text = fbdOldPath.SelectedPath;
                }               
                // Reset on either outcome, so the next run starts the bar from zero.
                pbBar.Value = 0;
            }
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            try {
                label3.Enabled = true;
                pbBar.Enabled = true;
                pbBar.Value = 0;
                // Close is disabled while converting. startConverting runs directly inside this
                // click handler, so the handler returns only after the whole import has finished.
                btnClose.Enabled = false;
                // Passes the folder shown in txtOldPath and the signed-in user's ID taken from
                // UltraSecurityContext.
                AppProvider.EasyProvider.startConverting(this.txtOldPath.Text, UltraForms.Security.UltraSecurityContext.Current.CurrentUser.UserID);
                // The generators stop the bar at 25 and 91, so it reaches 100 only here, after
                // startConverting returns without throwing.
                pbBar.Value = 100;
                MessageBox.Show("Completion of the conversion");
                // Clearing the path and disabling start force the user to choose a folder again
                // before another import.
                txtOldPath.Text = "";
                btnStart.Enabled = false;
                btnClose.Enabled = true;
            }
            catch (Exception ex){
                // Any failure is passed on to the caller; the finally block still runs first.
                throw ex;
            }
            finally{
                // Runs on success and failure alike, so Close is never left disabled and Start can
                // only be re-enabled by choosing a folder again.
                btnStart.Enabled = false;
                btnClose.Enabled = true;
            }
        }

        #region IValdaLorAssistance Members
        /// <summary>
        /// Builds a new bank layout from one old record: one Format row with the page size, then
        /// one child row per template relation, placed with the record's scaled position columns
        /// and given sample text. The bar grows by 5 only while it is at or below 20, so it tops
        /// out at 25.
        /// </summary>
        public string GenerateBankXml(IDataReader reader)
        {
            ////设置进度条
            if (!(pbBar.Value > 20))
                pbBar.Value += 5;

            DataSet bankFormat = new DataSet();
            // Clone supplies the template's tables and relations with no rows.
            bankFormat = _defaultFormat.Clone();
            DataTable table = bankFormat.Tables["Format"];
            DataRow row = table.NewRow();
            // Page width and height come from nwidth and nheight through GetNewSize. Each filled
            // child row below carries the same format_id of 1.
            row["width"] = GetNewSize(reader, "nwidth");
            row["height"] = GetNewSize(reader, "nheight");
            row["image"] = "";
            row["format_id"] = 1;
            table.Rows.Add(row);
            foreach (DataRelation relation in bankFormat.Relations)
            {

                // Relation names have the form Format_ followed by the table name, so stripping
                // the prefix gives the child table, e.g. Format_date gives date.
                string tableName = relation.RelationName.Replace("Format_", "");
                DataRow childRow = bankFormat.Tables[tableName].NewRow();
                if (tableName.Equals("date"))
                {
                    // Today's date as sample text, in the same dd-MMM-yyyy pattern stored as the
                    // mask. It uses the current culture, unlike the en-US formatting in
                    // GenerateChequeBankXml.
                    childRow["value"] = DateTime.Today.ToString("dd-MMM-yyyy");
                    childRow["x"] = GetNewSize(reader, "ndateleft");
                    childRow["y"] = GetNewSize(reader, "ndatetop");
                    childRow["width"] = GetNewSize(reader, "ndatewidth");
                    childRow["height"] = 6;
                    // The font column is split on commas as name, size, style: "Arial,10,B" gives
                    // Arial, size 10, Bold. An empty value splits to one empty entry, giving
                    // Microsoft Sans Serif, size 12, Regular. Only a third entry of exactly B
                    // gives Bold.
                    string datefontStr = reader["cdatefont"].ToString().Trim();
                    string[] dateFont = datefontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["mask"] = "dd-MMM-yyyy";
                    childRow["ultraType"] = "normal";
                    // The column name is built from the table name, e.g. date_text.
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("payee"))
                {
                    childRow["value"] = "Easy Cheque Bank Format";
                    childRow["x"] = GetNewSize(reader, "npayeeleft");
                    childRow["y"] = GetNewSize(reader, "npayeetop");
                    childRow["width"] = GetNewSize(reader, "npayeewidth");
                    childRow["height"] = 6;
                    // Same name, size and style parsing as the date field, read from cpayeefont.
                    string datefontStr = reader["cpayeefont"].ToString().Trim();
                    string[] dateFont = datefontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("dollar"))
                {
                    childRow["value"] = "Two Handred Eithty";
                    childRow["x"] = GetNewSize(reader, "ndollarleft");
                    childRow["y"] = GetNewSize(reader, "ndollartop");
                    childRow["width"] = GetNewSize(reader, "ndollarwidth");
                    childRow["height"] = 6;
                    // Same font parsing, read from cdollarfont.
                    string datefontStr = reader["cdollarfont"].ToString().Trim();
                    string[] dateFont = datefontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("amount"))
                {
                    // Amount keeps ##,###.00 as its mask, which GenerateChequeBankXml later
                    // applies to the real sum.
                    childRow["value"] = "823,1235.00";
                    childRow["x"] = GetNewSize(reader, "namountleft");
                    childRow["y"] = GetNewSize(reader, "namounttop");
                    childRow["width"] = GetNewSize(reader, "namountwidth");
                    childRow["height"] = 6;
                    string datefontStr = reader["camountfont"].ToString().Trim();
                    string[] dateFont = datefontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["mask"] = "##,###.00";
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("bearer"))
                {
                    // The bearer field has no font column in the old record, so it gets fixed font
                    // settings. Its width grows by 6 scaled units, e.g. nbearerwidth 4.2 gives 42,
                    // then 48.
                    childRow["value"] = "XXXXX";
                    childRow["x"] = GetNewSize(reader, "nbearerleft");
                    childRow["y"] = GetNewSize(reader, "nbearertop");
                    childRow["width"] = GetNewSize(reader, "nbearerwidth")+6;
                    childRow["height"] = 6;
                    
                    childRow["fontName"] = "Microsoft Sans Serif";
                    childRow["fontSize"] = "12";
                    childRow["fontStyle"] = "Regular";
                    
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("acPayee"))
                {
                    // The account-payee mark is an image field: value names a picture file and
                    // ultraType is image. Its top moves down 25 units after scaling, e.g.
                    // npayeeonlytop 3.0 gives 30, then 55.
                    childRow["value"] = "acPayee.png";
                    childRow["x"] = GetNewSize(reader, "npayeeonlyleft");
                    childRow["y"] = GetNewSize(reader, "npayeeonlytop")+25;
                    childRow["width"] = GetNewSize(reader, "npayeeonlywidth");
                    childRow["height"] = GetNewSize(reader, "npayeeonlyheight");
                    childRow["fontName"] = "Microsoft Sans Serif";
                    childRow["fontSize"] = "12";
                    childRow["fontStyle"] = "Regular";
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "image";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("remark"))
                {
                    // Remark gets no row at all. Any other table not named above still gets its
                    // blank new row added.
                    continue;
                }
                bankFormat.Tables[tableName].Rows.Add(childRow);
            }
            // Commits the added rows, then returns them as XML; GetXml writes the data without the
            // schema.
            bankFormat.AcceptChanges();
            return bankFormat.GetXml();
        }

        /// <summary>
        /// Builds an envelope layout the same way as GenerateBankXml, but from the envelope
        /// template and without touching the progress bar. Every relation's table, matched or not,
        /// gets its new row added.
        /// </summary>
        public string GenerateEnvelopeXml(IDataReader reader)
        {
            DataSet envelopeFormat = new DataSet();
            envelopeFormat = _envelopeFormat.Clone();
            DataTable table = envelopeFormat.Tables["Format"];
            DataRow row = table.NewRow();
            row["width"] = GetNewSize(reader, "nwidth");
            row["height"] = GetNewSize(reader, "nheight");
            row["image"] = "";
            row["format_id"] = 1;
            table.Rows.Add(row);
            foreach (DataRelation relation in envelopeFormat.Relations)
            {
                string tableName = relation.RelationName.Replace("Format_", "");
                DataRow childRow = envelopeFormat.Tables[tableName].NewRow();
                if (tableName.Equals("address"))
                {
                    childRow["value"] = "The Ultra Cheque System Address";
                    childRow["x"] = GetNewSize(reader, "naddressleft");
                    childRow["y"] = GetNewSize(reader, "naddresstop");
                    childRow["width"] = GetNewSize(reader, "naddresswidth");
                    childRow["height"] = GetNewSize(reader, "naddressheight");
                    // Address, company and contact all take their font from caddressfont, parsed
                    // as name, size and an optional B for bold.
                    string dateFontStr = reader["caddressfont"].ToString().Trim();
                    string[] dateFont = dateFontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("company"))
                {
                    // Company uses the letterhead box, including its own scaled height.
                    childRow["value"] = "My Company";
                    childRow["x"] = GetNewSize(reader, "nletterheadleft");
                    childRow["y"] = GetNewSize(reader, "nletterheadtop");
                    childRow["width"] = GetNewSize(reader, "nletterheadwidth");
                    childRow["height"] = GetNewSize(reader, "nletterheadheight");
                    string dateFontStr = reader["caddressfont"].ToString().Trim();
                    string[] dateFont = dateFontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                else if (tableName.Equals("contact"))
                {
                    childRow["value"] = "Mr. Cheque";
                    // Contact sits 20 scaled units right of and below the letterhead corner, e.g.
                    // nletterheadleft 5.0 gives 50, then 70, and it has a fixed height of 6.
                    childRow["x"] = GetNewSize(reader, "nletterheadleft") + 20;
                    childRow["y"] = GetNewSize(reader, "nletterheadtop") + 20;
                    childRow["width"] = GetNewSize(reader, "nletterheadwidth");
                    childRow["height"] = 6;
                    string dateFontStr = reader["caddressfont"].ToString().Trim();
                    string[] dateFont = dateFontStr.Split(new char[1] { ',' });
                    childRow["fontName"] = string.IsNullOrEmpty(dateFont[0]) ? "Microsoft Sans Serif" : dateFont[0];
                    childRow["fontSize"] = dateFont.Length > 1 ? dateFont[1] : "12";
                    if (dateFont.Length > 2 && dateFont[2].Equals("B"))
                    {
                        childRow["fontStyle"] = "Bold";
                    }
                    else
                    {
                        childRow["fontStyle"] = "Regular";
                    }
                    childRow["format_id"] = 1;
                    childRow["ultraType"] = "normal";
                    childRow[tableName + "_text"] = "text1";
                }
                envelopeFormat.Tables[tableName].Rows.Add(childRow);
            }
            envelopeFormat.AcceptChanges();
            return envelopeFormat.GetXml();
        }

        /// <summary>
        /// Fills a cheque for one payment. The stored layout in format.FormatXml is read into a
        /// fresh clone of the bank template, then the first row of the payee, date, dollar, amount,
        /// acPayee and bearer tables is overwritten, so each must hold a row or Rows[0] throws. The
        /// bar grows by 1 while at or below 90, stopping at 91.
        /// </summary>
        public string GenerateChequeBankXml(IDataReader dbReader, Format format, Payee payee, Content content)
        {
            ////设置进度条
            if (!(pbBar.Value > 90))
                pbBar.Value += 1;

            DataSet bankFormat = new DataSet();
            bankFormat = _defaultFormat.Clone();
            using (StringReader formatReader = new StringReader(format.FormatXml))
            {
                bankFormat.ReadXml(formatReader);
            }

            bankFormat.Tables["payee"].Rows[0]["value"] = payee.Company;
            // The date mask comes from the stored layout. When it is empty, the format returned by
            // Globals.GetDateFormat is used instead.
            string mask = ((string)CN.COM.Obnovo.Common.Globals.GetRowValue(bankFormat.Tables["date"].Rows[0], "mask"));
            // Formatting with en-US keeps month names in English whatever the machine's culture,
            // e.g. 5 March 2010 with mask dd-MMM-yyyy gives 05-Mar-2010.
            System.Globalization.CultureInfo ct = new System.Globalization.CultureInfo("en-US");
            if (!string.IsNullOrEmpty(content.Content2))
            {
                bankFormat.Tables["date"].Rows[0]["value"] = string.IsNullOrEmpty(mask) ? Convert.ToDateTime(content.Content2).ToString(CN.COM.Obnovo.Common.Globals.GetDateFormat(), ct) : Convert.ToDateTime(content.Content2).ToString(mask, ct.DateTimeFormat);
            }
            else
            {
                // An empty Content2 leaves the date blank rather than keeping the layout's sample
                // date.
                bankFormat.Tables["date"].Rows[0]["value"] = "";
            }
            // The amount in words is written only for positive sums. If the conversion throws, the
            // error is ignored and the layout's stored dollar text stays.
            if (content.ContentNum > 0)
            {
                try
                {
                    bankFormat.Tables["dollar"].Rows[0]["value"] = DecimalToUpper.NumberToString(content.ContentNum);
                }
                catch
                {
                }
            }
            string amountmask = ((string)CN.COM.Obnovo.Common.Globals.GetRowValue(bankFormat.Tables["amount"].Rows[0], "mask"));
            // Without a stored mask, ##,###.00 is used: 1234.5 gives 1,234.50, and 0 gives .00,
            // since # prints no digit for a zero integer part.
            bankFormat.Tables["amount"].Rows[0]["value"] = string.IsNullOrEmpty(amountmask) ? content.ContentNum.ToString("##,###.00") : content.ContentNum.ToString(amountmask);


            // Content4 picks the marks: 1 shows only the account-payee image, 2 only the bearer
            // text, 3 both, and any other value neither.
            if (content.Content4.Equals("3") || content.Content4.Equals("1"))
            {
                bankFormat.Tables["acPayee"].Rows[0]["value"] = "acPayee.png";
            }
            else
            {
                bankFormat.Tables["acPayee"].Rows[0]["value"] = "";
            }

            if (content.Content4.Equals("3") || content.Content4.Equals("2"))
            {
                bankFormat.Tables["bearer"].Rows[0]["value"] = "XXXXXX";
            }
            else
            {
                bankFormat.Tables["bearer"].Rows[0]["value"] = "";
            }

            // Commits the edits and returns the filled layout as XML.
            bankFormat.AcceptChanges();
            return bankFormat.GetXml();
        }
        #endregion
        private int GetNewSize(IDataReader reader, string colName)
        {
            double oldSize = Convert.ToDouble(reader[colName]);
            return (int)(oldSize * 10);
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // btnClose is also the form's CancelButton, so Escape takes this same path, and it is
            // disabled while a conversion runs.
            this.Close();
        }
    }
}
