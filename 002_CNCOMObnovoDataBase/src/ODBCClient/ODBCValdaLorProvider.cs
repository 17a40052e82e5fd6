/*
 * Copies data from DBF tables, read over ODBC, into SQL Server tables, one company at a time and
 * all inside a single SQL transaction. startConverting reads the Company table in the given folder
 * and inserts each profile with a fresh id. It then opens each company's own subfolder and imports
 * payees, bank cheque formats, cheques and envelope formats, in that order. Payees and bank
 * formats come back as dictionaries keyed by name, so each cheque row can find its bank and payee;
 * cheques with no match are dropped. Every SQL command runs on the shared transaction, so one
 * failure undoes the whole run.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using CN.COM.Obnovo.DataBase.Entities;
using System.Text;
using System.Data.Odbc;
using System.Data.Common;
using CN.COM.Obnovo.Common;

namespace CN.COM.Obnovo.DataBase.ODBCClient {
    public class ODBCValdaLorProvider : ValdaLorProvider {
        /// <summary>
        /// path is the folder that holds the Company table and one subfolder per company code.
        /// userName is written as CreatedBy on every inserted row. The ODBC connection to the top
        /// folder is only read through by ImportCompanyProfile, and each company's details get
        /// their own connection.
        /// </summary>
        public override void startConverting(string path, string userName)

        {
            Encoding big5Encoding = Encoding.UTF8;
            string strcon = "Dsn=Visual FoxPro Tables;sourcedb=" + path + ";sourcetype=DBF;exclusive=No;backgroundfetch=Yes;collate=Machine;null=Yes;deleted=Yes";

            using (OdbcConnection conn = new OdbcConnection(strcon))
            {
                using (SqlConnection sqlcon = new SqlConnection(ConnectionString))
                {
                    conn.Open();
                    // Both connections must be open before BeginTransaction, because a transaction
                    // can only start on an open SqlConnection.
                    sqlcon.Open();
                    using (SqlTransaction tran = sqlcon.BeginTransaction())
                    {
                        try
                        {
                            // Companies are imported first because the detail import needs the
                            // CompanyId created here, and it finds each company's folder through
                            // CompanyCode.
                            List<CompanyProfile> companies = ImportCompanyProfile(conn, sqlcon, tran, userName);
                            foreach (CompanyProfile company in companies)
                            {
                                ImportDetailTable(company, sqlcon, tran, userName, path);
                            }

                            // Commit happens only after every company's details have been
                            // inserted, so the target tables never hold a partly imported company.
                            tran.Commit();
                        }
                        catch (Exception ex)
                        {
                            // Undoes all inserts of this run, then passes the failure on so the
                            // caller learns the import did not happen.
                            tran.Rollback();
                            throw ex;
                        }
                    }
                }
            }
        }

        #region 处理Company Profile
        /// <summary>
        /// Reads every Company row into memory first, then inserts them all. The existence check
        /// runs during the read, so a code already known to AppProvider aborts the run before this
        /// method inserts anything.
        /// </summary>
        private List<CompanyProfile> ImportCompanyProfile(OdbcConnection odbcCon, SqlConnection sqlCon, SqlTransaction tran, string userName)
        {
            OdbcCommand cmdexe = new OdbcCommand("SELECT * FROM Company", odbcCon);
            IDataReader read = ExecuteReader(cmdexe);

            List<CompanyProfile> companies = new List<CompanyProfile>();

            while (read.Read())
            {
                CompanyProfile profile = new CompanyProfile();
                // Columns are read by position: 0 is the code, 1 the English name, and 2 the
                // Chinese name, which is stored as Big5 bytes.
                profile.CompanyCode = read.GetString(0).Trim();

                profile.CompanyName = read.GetString(1).Trim();

                string name = GetBig5String(read, 2);
                profile.ChineseNameT = name.Trim();
                // The same decoded Big5 text is stored in both ChineseName and ChineseNameT.
                profile.ChineseName = name.Trim();

                // This GUID becomes CompanyId on every payee, format and content row imported for
                // the company.
                profile.CompanyId = Guid.NewGuid().ToString();

                companies.Add(profile);

                if (AppProvider.System.CheckCodeExistence(profile.CompanyCode))
                {
                    throw new Exception("Company code is exists!");
                }
            }
            read.Close();

            foreach (CompanyProfile profile in companies)
            {
                SqlCommand cmd = new SqlCommand("INSERT INTO TB_COMPANYPROFILE(CompanyID,CompanyCode,CompanyName,ChineseName,ChineseNameT,CreatedBy,CreatedOn) VALUES(@CompanyID,@CompanyCode, @CompanyName,@ChineseName, @ChineseNameT,@CreatedBy,@CreatedOn)", sqlCon);
                cmd.Transaction = tran;
                cmd.CommandType = CommandType.Text;

                cmd.Parameters.Add("@CompanyCode", SqlDbType.VarChar).Value = profile.CompanyCode;
                cmd.Parameters.Add("@CompanyName", SqlDbType.NVarChar).Value = profile.CompanyName;
                cmd.Parameters.Add("@ChineseName", SqlDbType.NVarChar).Value = profile.ChineseName;
                cmd.Parameters.Add("@ChineseNameT", SqlDbType.NVarChar).Value = profile.ChineseNameT;
                cmd.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = profile.CompanyId;
                cmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                cmd.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                int i = ExecuteNonQuery(cmd);
            }
            return companies;
        }
        #endregion

        #region 处理详细内容

        /// <summary>
        /// 处理Payee,Bank,Cheque,Envelope详情
        /// </summary>
        /// <param name="path"></param>
        /// <param name="userName"></param>
        private void ImportDetailTable(CompanyProfile profile, SqlConnection sqlCon, SqlTransaction tran, string userName, string path)
        {
            // The company's detail tables sit in a subfolder named after its code; for example,
            // path "D:\data" and code "A01" give "D:\data\A01\".
            string allPath = path + "\\" + profile.CompanyCode + "\\";

            string strcon = " Dsn=Visual FoxPro Database;sourcedb=" + allPath + ";sourcetype=DBF;exclusive=No;backgroundfetch=Yes;collate=Machine;null=Yes;deleted=Yes";

            using (OdbcConnection odbcCon = new OdbcConnection(strcon))
            {
                // This connection serves only this company's four tables and is closed when the
                // using block ends.
                odbcCon.Open();
                // The order matters. ImportCheque looks up each cheque's bank and payee in the
                // dictionaries returned by the two calls before it. Envelopes are independent of
                // both, so they come last.
                Dictionary<string, Payee> payees = ImportPayee(profile, odbcCon, sqlCon, tran, userName);
                Dictionary<string, Format> banks = ImportBank(profile, odbcCon, sqlCon, tran, userName);
                ImportCheque(profile, payees, banks, odbcCon, sqlCon, tran, userName);
                ImportEnvelope(profile, odbcCon, sqlCon, tran, userName);
            }
        }

        #endregion

        #region Payee

        /// <summary>
        /// Turns payee rows into Payee entities with new ids, inserts them all, and returns a
        /// lookup keyed by payee name for the cheque import.
        /// </summary>
        private Dictionary<string, Payee> ImportPayee(CompanyProfile profile, OdbcConnection odbcCon, SqlConnection sqlCon, SqlTransaction tran, string userName)
        {
            OdbcCommand cmdpayee = new OdbcCommand("SELECT cid, cpayee, caddress1, caddress2, ccity, ccountry, ccontactperson FROM  payee", odbcCon);
            IDataReader read = ExecuteReader(cmdpayee);

            List<Payee> payees = new List<Payee>();

            int num = 0;
            while (read.Read())
            {
                //process payee records
                Payee payee = new Payee();
                payee.PayeeCode = read.GetString(0).Trim();
                // A blank code gets a generated one from a counter local to this method, such as
                // "IC00" for the first blank row and "IC01" for the second. The tenth blank row
                // would get "IC09".
                if (string.IsNullOrEmpty(payee.PayeeCode)) { payee.PayeeCode = "IC0" + num; num++; }
                payee.Company = GetBig5String(read, 1);
                payee.Address = GetBig5String(read, 2);
                // Address joins the two address columns with a newline. Each part is already
                // trimmed, so lines "A" and "" give "A\n".
                payee.Address += "\n" + GetBig5String(read, 3);
                payee.ContactPerson = GetBig5String(read, 6);
                payee.PayeeId = Guid.NewGuid().ToString();
                payee.CompanyId = profile.CompanyId;
                payees.Add(payee);
            }
            read.Close();

            //insert payee to sql
            Dictionary<string, Payee> payeeIdList = new Dictionary<string, Payee>();
            foreach (Payee payee in payees)
            {
                //insert payee
                SqlCommand payeecmd = new SqlCommand("INSERT INTO TB_PAYEE (PayeeID , CompanyID ,PayeeCode , Company,Address , ContactPerson ,Phone,Fax, Email, CreatedBy,CreatedOn) VALUES (@PayeeID,@CompanyID,@PayeeCode,@Company,@Address, @ContactPerson,@Phone,@Fax,@Email,@CreatedBy,@CreatedOn)", sqlCon);
                payeecmd.CommandType = CommandType.Text;
                payeecmd.Transaction = tran;
                payeecmd.Parameters.Add("@PayeeID", SqlDbType.VarChar).Value = payee.PayeeId;
                payeecmd.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = payee.CompanyId;
                payeecmd.Parameters.Add("@PayeeCode", SqlDbType.NVarChar).Value = payee.PayeeCode;
                payeecmd.Parameters.Add("@Company", SqlDbType.NVarChar).Value = payee.Company;
                payeecmd.Parameters.Add("@Address", SqlDbType.NVarChar).Value = payee.Address;
                payeecmd.Parameters.Add("@ContactPerson", SqlDbType.NVarChar).Value = payee.ContactPerson;
                payeecmd.Parameters.Add("@Phone", SqlDbType.VarChar).Value = payee.Phone;
                payeecmd.Parameters.Add("@Fax", SqlDbType.VarChar).Value = payee.Fax;
                payeecmd.Parameters.Add("@Email", SqlDbType.VarChar).Value = payee.Email;
                payeecmd.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                payeecmd.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                int i = ExecuteNonQuery(payeecmd);
                // The key is the payee name, not its code, because cheque rows name their payee in
                // the cpayee column. If two payees share a name, both are inserted, but only the
                // first one is ever matched by cheques.
                if (!payeeIdList.ContainsKey(payee.Company))
                    payeeIdList.Add(payee.Company, payee);
            }
            return payeeIdList;
        }

        #endregion

        #region Bank

        /// <summary>
        /// Each bank row becomes a cheque format. Its layout columns (sizes, positions and fonts)
        /// are turned into XML by GenerateBankXml while the reader sits on that row. The method
        /// returns the formats keyed by bank name for cheque matching.
        /// </summary>
        private Dictionary<string, Format> ImportBank(CompanyProfile profile, OdbcConnection odbcCon, SqlConnection sqlCon, SqlTransaction tran, string userName)
        {
            StringBuilder bankSql = new StringBuilder();
            bankSql.Append("SELECT     cbank, caccountno, cdescription, nwidth, nheight, ndateleft, ndatewidth, ndatetop, cdatefont, npayeeleft, npayeewidth, npayeetop, cpayeefont,")
              .Append("ndollarleft, ndollarwidth, ndollartop, cdollarfont, namountleft, namountwidth, namounttop, camountfont, nbearerleft, nbearerwidth, nbearertop,")
              .Append("npayeeonlyleft, npayeeonlytop, npayeeonlywidth, npayeeonlyheight")
              .Append(" FROM bank");

            OdbcCommand cmdformat = new OdbcCommand(bankSql.ToString(), odbcCon);
            IDataReader read = ExecuteReader(cmdformat);

            List<Format> formats = new List<Format>();
            int num = 0;
            while (read.Read())
            {
                Format format = new Format();

                format.FormatId = Guid.NewGuid().ToString();
                // The same fixed FormatInfoId that ImportCheque writes on every cheque content,
                // which links both to one kind of format info.
                format.FormatInfoId = "66E10DA9-7206-4064-8F51-103705D11C91";
                format.CompanyId = profile.CompanyId;
                format.FormatCode = GetBig5String(read, 0);
                if (string.IsNullOrEmpty(format.FormatCode))
                {
                    // A blank bank name gets "FC00", "FC01" and so on. ImportEnvelope keeps its
                    // own counter, so both methods can generate "FC00" for the same company.
                    format.FormatCode = "FC0" + num;
                    num++;
                }

                format.FormatCode1 = GetBig5String(read, 1);
                // Name and Description both take the bank's description column.
                format.Name = format.Description = GetBig5String(read, 2);
                // The reader must still be on the current row here, since GenerateBankXml reads
                // its columns directly.
                format.FormatXml = Assistance.GenerateBankXml(read);
                formats.Add(format);
            }
            read.Close();

            Dictionary<string, Format> bankIdList = new Dictionary<string, Format>();

            foreach (Format format in formats)
            {
                // Only the first format with a given code is inserted, and the rest are skipped.
                // Cheques naming that bank therefore all resolve to the first one.
                if (bankIdList.ContainsKey(format.FormatCode))
                    continue;
                SqlCommand banksqlcon = new SqlCommand("INSERT INTO TB_FORMAT (FormatID , FormatInfoID ,CompanyID , FormatCode,FormatCode1, [Name] , Description ,FormatXml, CreatedBy,CreatedOn) VALUES (@FormatID,@FormatInfoID,@CompanyID,@FormatCode,@FormatCode1,@Name, @Description,@FormatXml,@CreatedBy,@CreatedOn)", sqlCon);
                banksqlcon.CommandType = CommandType.Text;
                banksqlcon.Transaction = tran;
                banksqlcon.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = format.FormatId;
                banksqlcon.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = format.FormatInfoId;
                banksqlcon.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = format.CompanyId;
                banksqlcon.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = format.FormatCode;
                banksqlcon.Parameters.Add("@FormatCode1", SqlDbType.NVarChar).Value = format.FormatCode1;
                banksqlcon.Parameters.Add("@Name", SqlDbType.NVarChar).Value = format.Name;
                banksqlcon.Parameters.Add("@Description", SqlDbType.NVarChar).Value = format.Description;
                banksqlcon.Parameters.Add("@FormatXml", SqlDbType.Xml).Value = format.FormatXml;
                banksqlcon.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                banksqlcon.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                int i = ExecuteNonQuery(banksqlcon);

                // Keyed by FormatCode, which holds the decoded cbank column, so it matches the
                // cbank value ImportCheque reads from each cheque.
                bankIdList.Add(format.FormatCode, format);
            }

            return bankIdList;
        }

        #endregion

        #region Cheque

        /// <summary>
        /// Builds one Content row per cheque whose bank and payee both resolve through the
        /// dictionaries. The whole list is collected first and inserted after the reader closes.
        /// </summary>
        private void ImportCheque(CompanyProfile profile, Dictionary<string, Payee> payeeIds, Dictionary<string, Format> formatIds, OdbcConnection odbcCon, SqlConnection sqlCon, SqlTransaction tran, string userName)
        {
            string ponSql = "SELECT cid, cbank, cchequeno, ddate, cpayee, lbearer, lpayeeonly, yamount, nchange, ccategory, mremark FROM cheque";

            OdbcCommand chequecmd = new OdbcCommand(ponSql, odbcCon);
            IDataReader read = ExecuteReader(chequecmd);

            List<Content> contents = new List<Content>();
            while (read.Read())
            {
                Content content = new Content();
                content.ContentId = Guid.NewGuid().ToString();
                content.FormatInfoId = "66E10DA9-7206-4064-8F51-103705D11C91";
                content.CompanyId = profile.CompanyId;

                string bankName = GetBig5String(read, 1);
                Format format = null;

                // A cheque whose bank name is not in the imported formats is skipped without an
                // error and is never inserted.
                if (formatIds.ContainsKey(bankName))
                {
                    format = formatIds[bankName];
                }
                else { continue; }
                content.FormatId = format.FormatId;

                // The cheque number is read by column name instead of position.
                content.ContentCode = ((IDataRecord)read)["cchequeno"].ToString().Trim();

                string payeeName = GetBig5String(read, 4);
                Payee payee = null;
                // Payees are matched by decoded name. A cheque with an unknown payee is dropped
                // the same way as one with an unknown bank.
                if (payeeIds.ContainsKey(payeeName))
                {
                    payee = payeeIds[payeeName];
                }
                else { continue; }
                content.Content1 = payee.PayeeId;

                // A missing date, or one before 1960, is stored as an empty string. Otherwise the
                // date is formatted with the application's date format; for example, 1959-12-31
                // gives "" and 1960-01-01 gives a formatted date.
                if (((IDataRecord)read)["ddate"] != DBNull.Value)
                {
                    DateTime chequeDate = Convert.ToDateTime(((IDataRecord)read)["ddate"]);

                    if (chequeDate.Year < 1960)
                    {
                        content.Content2 = "";
                    }
                    else
                    {
                        content.Content2 = chequeDate.ToString(Globals.GetDateFormat());
                    }

                }
                else
                {
                    content.Content2 = "";
                }

                // Content3 is "1" only when nchange equals 2; any other value stores "0".
                content.Content3 = Convert.ToInt16(((IDataRecord)read)["nchange"]) == 2 ? "1" : "0";

                bool bearer, payeeonly;
                bearer = Convert.ToBoolean(((IDataRecord)read)["lbearer"]);
                payeeonly = Convert.ToBoolean(((IDataRecord)read)["lpayeeonly"]);
                string value = "";
                // The two flags are packed into one code: both set gives "3", payee-only gives
                // "1", bearer-only gives "2", and neither leaves it "".
                if (payeeonly && bearer) value = "3";
                else if (payeeonly && !bearer) value = "1";
                else if (!payeeonly && bearer) value = "2";

                content.Content4 = value;
                // The amount is held as a double here and sent through a Decimal parameter on
                // insert.
                content.ContentNum = Convert.ToDouble(((IDataRecord)read)["yamount"]);
                content.Category = GetBig5String(read, 9);
                // Remarks store line breaks as "<br>", which is turned back into a newline.
                content.Remark = GetBig5String(read, 10).Replace("<br>", "\n");
                // Runs last because GenerateChequeBankXml receives the finished content together
                // with its format and payee.
                content.ContentXml = Assistance.GenerateChequeBankXml(read, format, payee, content);
                contents.Add(content);
            }
            read.Close();

            foreach (Content content in contents)
            {
                SqlCommand chequecmdcon = new SqlCommand("INSERT INTO TB_CONTENT(ContentID, FormatInfoID ,CompanyID,FormatID, ContentCode ,Content1, Content2 ,Content3,Content4,ContentNum,ContentXml,Category ,Remark, CreatedBy,CreatedOn) VALUES(@ContentID,@FormatInfoID,@CompanyID,@FormatID, @ContentCode, @Content1, @Content2,@Content3,@Content4,@ContentNum , @ContentXml, @Category,@Remark,@CreatedBy,@CreatedOn)", sqlCon);
                chequecmdcon.CommandType = CommandType.Text;
                chequecmdcon.Transaction = tran;
                chequecmdcon.Parameters.Add("@ContentID", SqlDbType.VarChar).Value = content.ContentId;
                chequecmdcon.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = content.FormatInfoId;
                chequecmdcon.Parameters.Add("@CompanyID", SqlDbType.VarChar).Value = content.CompanyId;
                chequecmdcon.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = content.FormatId;
                chequecmdcon.Parameters.Add("@ContentCode", SqlDbType.VarChar).Value = content.ContentCode;
                chequecmdcon.Parameters.Add("@Content1", SqlDbType.NVarChar).Value = content.Content1;
                chequecmdcon.Parameters.Add("@Content2", SqlDbType.NVarChar).Value = content.Content2;
                chequecmdcon.Parameters.Add("@Content3", SqlDbType.NVarChar).Value = content.Content3;
                chequecmdcon.Parameters.Add("@Content4", SqlDbType.NVarChar).Value = content.Content4;
                chequecmdcon.Parameters.Add("@ContentNum", SqlDbType.Decimal).Value = content.ContentNum;
                chequecmdcon.Parameters.Add("@ContentXml", SqlDbType.Xml).Value = content.ContentXml;
                chequecmdcon.Parameters.Add("@Category", SqlDbType.NVarChar).Value = content.Category;
                chequecmdcon.Parameters.Add("@Remark", SqlDbType.NVarChar).Value = content.Remark;
                chequecmdcon.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                chequecmdcon.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                int i = ExecuteNonQuery(chequecmdcon);
            }
        }

        #endregion

        #region Envelope

        /// <summary>
        /// Imports envelope layouts as formats under a different fixed FormatInfoId. Unlike
        /// ImportBank, it inserts rows with duplicate codes and returns nothing, because no cheque
        /// refers to an envelope.
        /// </summary>
        private void ImportEnvelope(CompanyProfile profile, OdbcConnection odbcCon, SqlConnection sqlCon, SqlTransaction tran, string userName)
        {
            StringBuilder enveSql = new StringBuilder();
            enveSql.Append("SELECT     cenvelope, cdescription, nwidth, nheight, naddressleft, naddresstop, naddresswidth, naddressheight, caddressfont, nletterheadleft, nletterheadtop, ")
                .Append("nletterheadwidth, nletterheadheight")
                .Append(" FROM         envelope");
            OdbcCommand cmdenve = new OdbcCommand(enveSql.ToString(), odbcCon);
            IDataReader read = ExecuteReader(cmdenve);
            
            int num = 0;
            List<Format> formats = new List<Format>();
            while (read.Read())
            {
                Format format = new Format();

                format.FormatId = Guid.NewGuid().ToString();
                format.FormatInfoId = "0f94fcb5-bd44-40ea-9833-3b549f0e5f62";
                format.CompanyId = profile.CompanyId;
                format.FormatCode = GetBig5String(read, 0);
                if (string.IsNullOrEmpty(format.FormatCode))
                {
                    format.FormatCode = "FC0" + num;
                    num++;
                }

                // No second code is selected for envelopes, so FormatCode1 is stored empty.
                format.FormatCode1 = "";
                format.Name = format.Description = GetBig5String(read, 1);
                // GenerateEnvelopeXml reads the address and letterhead layout columns from the
                // current row.
                format.FormatXml = Assistance.GenerateEnvelopeXml(read);

                formats.Add(format);
            }
            read.Close();

            foreach (Format format in formats)
            {
                SqlCommand banksqlcon = new SqlCommand("INSERT INTO TB_FORMAT (FormatID , FormatInfoID ,CompanyID , FormatCode,FormatCode1, [Name] , Description ,FormatXml, CreatedBy,CreatedOn) VALUES (@FormatID,@FormatInfoID,@CompanyID,@FormatCode,@FormatCode1,@Name, @Description,@FormatXml,@CreatedBy,@CreatedOn)", sqlCon);
                banksqlcon.CommandType = CommandType.Text;
                banksqlcon.Transaction = tran;
                banksqlcon.Parameters.Add("@FormatID", SqlDbType.VarChar).Value = format.FormatId;
                banksqlcon.Parameters.Add("@FormatInfoID", SqlDbType.VarChar).Value = format.FormatInfoId;
                banksqlcon.Parameters.Add("@CompanyID", SqlDbType.NVarChar).Value = format.CompanyId;
                banksqlcon.Parameters.Add("@FormatCode", SqlDbType.NVarChar).Value = format.FormatCode;
                banksqlcon.Parameters.Add("@FormatCode1", SqlDbType.NVarChar).Value = format.FormatCode1;
                banksqlcon.Parameters.Add("@Name", SqlDbType.NVarChar).Value = format.Name;
                banksqlcon.Parameters.Add("@Description", SqlDbType.NVarChar).Value = format.Description;
                banksqlcon.Parameters.Add("@FormatXml", SqlDbType.Xml).Value = format.FormatXml;
                banksqlcon.Parameters.Add("@CreatedBy", SqlDbType.NVarChar).Value = userName;
                banksqlcon.Parameters.Add("@CreatedOn", SqlDbType.DateTime).Value = DateTime.Now;

                int i = ExecuteNonQuery(banksqlcon);
            }
        }

        #endregion

        /// <summary>
        /// Reads a text column as raw bytes and decodes it as Big5. The first GetBytes call, with a
        /// null buffer, returns the field's length in bytes; the second copies that many bytes into
        /// the array. A 6-byte field, for example, gives a 6-byte array. The result is trimmed
        /// because DBF character fields are padded with spaces.
        /// </summary>
        private string GetBig5String(IDataReader reader, int index)
        {
            long dataIndex = reader.GetBytes(index, 0, null, 0, 0);
            byte[] bytes = new byte[dataIndex];
            reader.GetBytes(index, 0, bytes, 0, (int)dataIndex);
            string result = big5Encoding.GetString(bytes);
            return result.Trim();
        }
        /// <summary>
        /// This instance field, not the unused local of the same name in startConverting, is the
        /// one GetBig5String uses. Payee names and bank names used as dictionary keys all pass
        /// through it, so the lookups match only because both sides are decoded the same way.
        /// </summary>
        Encoding big5Encoding = System.Text.Encoding.GetEncoding("big5");
    }
}
