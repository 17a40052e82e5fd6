/*
 * Runs a record-by-record screen for user accounts, each with a grid of per-function permission
 * flags. Navigation loads a user by row number into the text boxes and binds that user's
 * permission rows. Save either inserts a new user and its rows or updates an existing user and its
 * rows. `_currentUser` and `_listOfUF` carry the shown record between these steps. `New` must
 * build the department list and a fresh grid before `Save`, and `GoToRecord` must set
 * `_currentUser` before `BindDataGrid` reads its `UserID`.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using CN.COM.Obnovo.Common;
using CN.COM.Obnovo.DataBase;
using CN.COM.Obnovo.DataBase.Entities;
using CN.COM.Obnovo.UltraForms;
using CN.COM.Obnovo.UltraForms.UserInterface;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.UltraForms.Application;

namespace CN.COM.Obnovo.UltraCheque
{
    public partial class FormUser : UltraBaseForm
    {
        public FormUser()
        {
            // These button names are the same strings that `OnCommand` compares against for
            // Search, New, Edit and Save.
            AddToolButtons(new string[] { "Back", "Next", "Search", "New", "Edit", "Save", "Delete" });
            InitializeComponent();
        }

        /// <summary>
        /// Holds the user that is shown or was last saved; `BindDataGrid` and `DeleteRecord` read
        /// it, so `GoToRecord` or Save must have set it first.
        /// </summary>
        private UltraUser _currentUser;
        /// <summary>
        /// Data source of the permission grid; Save walks it, and the AllSelect handler reaches the
        /// same list through the grid's `DataSource`.
        /// </summary>
        private BindingList<UserFunction> _listOfUF;

        /// <summary>
        /// Loads the stored permission rows for `_currentUser`, then creates, stores and appends
        /// one all-false row for each function that lacks one. For example, with 10 functions and 7
        /// stored rows, 3 are inserted and the grid shows 10.
        /// </summary>
        public void BindDataGrid()
        {
            List<UserFunction> ufs = AppProvider.Security.GetUserControlFunctions(_currentUser.UserID);

            List<Function> fList = AppProvider.Security.GetFunctionNotExistsInUserFunction(_currentUser.UserID);
            foreach (Function f in fList)
            {
                // The seven false arguments start the row with no permission granted.
                UserFunction uf = new UserFunction(Guid.NewGuid().ToString(), _currentUser.UserID, f.FunctionId, false, false, false, false, false, false, false);
                uf.FunctionName = f.FunctionName;
                AppProvider.Security.InsertUserFunction(uf, UltraSecurityContext.Current.CurrentUser.UserID);
                ufs.Add(uf);
            }

            _listOfUF = new BindingList<UserFunction>(ufs);
            _listOfUF.AllowEdit = true;
            _listOfUF.RaiseListChangedEvents = true;
            dgUserFunction.DataSource = _listOfUF;
        }

        /// <summary>
        /// Builds one unsaved row per function with an empty user id; nothing is written until Save
        /// fills in the id.
        /// </summary>
        public void BindDataGridForNew()
        {
            List<UserFunction> listUF = new List<UserFunction>();

            List<Function> fs = AppProvider.Security.GetFunctionCollection();
            foreach (Function f in fs)
            {
                UserFunction uf = new UserFunction(Guid.NewGuid().ToString(), "", f.FunctionId, false, false, false, false, false, false, false);
                uf.FunctionName = f.FunctionName;
                listUF.Add(uf);
            }

            _listOfUF = new BindingList<UserFunction>(listUF);
            _listOfUF.AllowEdit = true;
            _listOfUF.RaiseListChangedEvents = true;
            dgUserFunction.DataSource = _listOfUF;
        }

        private void BuildList()
        {
            List<string> departments = AppProvider.Users.GetDepartmentCollection();
            // The empty first entry lets no department be chosen; `New` selects it through index
            // 0.
            departments.Insert(0, "");
            BindingSource sourceBindingSource = new BindingSource();
            sourceBindingSource.DataSource = departments;
            cbbDepartment.DataSource = sourceBindingSource;
        }

        /// <summary>
        /// Extends the base read-only switch to the permission grid and recolours its rows to
        /// match.
        /// </summary>
        protected override void SetControlReadOnly(Control.ControlCollection controls, bool isReadOnly)
        {
            base.SetControlReadOnly(controls, isReadOnly);
            dgUserFunction.ReadOnly            = isReadOnly;
            dgUserFunction.RowsDefaultCellStyle.BackColor = isReadOnly ? Globals.ReadOnlyColor : Globals.EditableColor;
        }

        protected override void OnCommand(string commandName)
        {
            if (commandName.Equals("Save"))
            {
                if (FormMode.Equals("New"))
                {
                    // Builds the new user first, because the permission rows from
                    // `BindDataGridForNew` have an empty user id and get this user's id just
                    // before insert.
                    _currentUser = new UltraUser(txtUserName.Text, txtDisplayName.Text, cbbDepartment.Text,  txtEmail.Text);
                    AppProvider.Users.InsertUser(_currentUser, UltraSecurityContext.Current.CurrentUser.UserID, txtPassword.Text);

                    foreach (UserFunction uf in _listOfUF)
                    {
                        uf.UserId = _currentUser.UserID;
                        AppProvider.Security.InsertUserFunction(uf, UltraSecurityContext.Current.CurrentUser.UserID);
                    }
                }
                else
                {
                    // In Edit mode the fields update the existing record, and the password changes
                    // only when the reset box is ticked.
                    UltraUser user = new UltraUser(txtUserName.Text, txtDisplayName.Text, cbbDepartment.Text, txtEmail.Text);
                    AppProvider.Users.SaveUser(user, UltraSecurityContext.Current.CurrentUser.UserID);

                    foreach (UserFunction uf in _listOfUF)
                        AppProvider.Security.SaveUserFunction(uf, UltraSecurityContext.Current.CurrentUser.UserID);

                    if (checkBox1.Checked)
                    {
                        AppProvider.Users.UpdateUserPassword(user, txtPassword.Text);
                    }

                    _currentUser = user;
                }
            }
            else if (commandName.Equals("Search"))
            {
                UserSearch f = new UserSearch();
                IFormManager mgr = (IFormManager)GetService(typeof(IFormManager));
                if (DialogResult.OK == mgr.ShowDialog(f))
                {
                    // The chosen user id is turned into a row number, which becomes the current
                    // record and is then loaded.
                    int index = AppProvider.Users.GetRowNumByUserId(f.SelectedUserId);
                    CurrentRecordNum = index;
                    GoToRecord(index);
                }
            }
            else if (commandName.Equals("New"))
            {
                BuildList();
                BindDataGridForNew();
                cbbDepartment.SelectedIndex = 0;
                // A new user must enter a password anyway, so the reset option is disabled.
                checkBox1.Enabled = false;
            }
            else if (commandName.Equals("Edit"))
            {
                // Entering Edit unticks reset and locks both password boxes until the box is
                // ticked.
                checkBox1.Enabled = true;
                checkBox1.Checked = false;
                SetPasswordReadOnly(false);
            }
            // The base handling runs after the form-specific work for every command.
            base.OnCommand(commandName);
        }

        /// <summary>
        /// Checks every field instead of stopping at the first failure, clears each error that
        /// passes, and returns false if any check failed.
        /// </summary>
        protected override bool ValidationRecord()
        {
            bool returnValue = true;

            if (string.IsNullOrEmpty(txtUserName.Text.Trim()) && !txtUserName.ReadOnly)
            {
                BaseErrorProvider.SetError(txtUserName, _resourceService.GetStringFormat("Validation_Required", lblUserName.Text));
                returnValue = false;
            }
            else
            {
                // The existence check runs only in New mode, so an existing user's own id is not
                // reported as a duplicate.
                if (FormMode.Equals("New") && (AppProvider.Users.CheckUserIdExistence(txtUserName.Text) && !txtUserName.ReadOnly))
                {
                    BaseErrorProvider.SetError(txtUserName, _resourceService.GetStringFormat("Validation_Existence", txtUserName.Text));
                    returnValue = false;
                }
                else
                {
                    BaseErrorProvider.SetError(txtUserName, "");
                }
            }

            if (string.IsNullOrEmpty(txtDisplayName.Text.Trim()) && !txtDisplayName.ReadOnly)
            {
                BaseErrorProvider.SetError(txtDisplayName, _resourceService.GetStringFormat("Validation_Required", lblDisplayName.Text));
                returnValue = false;
            }
            else
            {
                BaseErrorProvider.SetError(txtDisplayName, "");
            }

            
            // Password checks apply only while the boxes are editable, so Edit without a reset
            // skips them.
            if (!txtPassword.ReadOnly && string.IsNullOrEmpty(txtPassword.Text.Trim()))
            {
                BaseErrorProvider.SetError(txtPassword, _resourceService.GetStringFormat("Validation_Required", lblPassword.Text));
                returnValue = false;
            }
            else
            {
                if (!txtPassword.ReadOnly && !txtPassword.Text.Equals(txtConfirmed.Text))
                {
                    BaseErrorProvider.SetError(txtConfirmed, _resourceService.GetString("Validation_Password"));
                    returnValue = false;
                }
                else
                {
                    BaseErrorProvider.SetError(txtPassword, "");
                    BaseErrorProvider.SetError(txtConfirmed, "");
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Gives the record count that bounds the row numbers passed to `GoToRecord`.
        /// </summary>
        protected override int ReceiveRecordCount()
        {
            return AppProvider.Users.GetUserCount();
        }

       protected override void GoToRecord(int rownum)
        {
            // The department list is rebuilt before selecting, so `SelectedItem` is matched
            // against the fresh list.
            BuildList();

            UltraUser user = AppProvider.Users.GetUserByRowNum(rownum);
            
            _currentUser = user;

            txtUserName.Text = user.UserID;
            txtDisplayName.Text = user.Name;
            txtEmail.Text = user.Email;
            cbbDepartment.SelectedItem = user.Department;

            BindDataGrid();
        }

        protected override bool DeleteRecord()
        {
            AppProvider.Users.DeleteUser(_currentUser);
            return true;
        }

       protected override void OnResetLanguage()
       {
           checkBox1.Text = _resourceService.GetString("Reset_Password");
       }

       private void txtCode_Validated(object sender, EventArgs e)
       {
       }

       /// <summary>
       /// A true argument makes both password boxes editable with the editable colour, and false
       /// locks them with the read-only colour.
       /// </summary>
       private void SetPasswordReadOnly(bool readOnly)
       {
           if (readOnly)
           {
               txtPassword.ReadOnly = false;
               txtConfirmed.ReadOnly = false;
               txtPassword.BackColor = Globals.EditableColor;
               txtConfirmed.BackColor = Globals.EditableColor;
           }
           else
           {
               txtPassword.ReadOnly = true;
               txtConfirmed.ReadOnly = true;
               txtPassword.BackColor = Globals.ReadOnlyColor;
               txtConfirmed.BackColor = Globals.ReadOnlyColor;
           }
       }

       private void checkBox1_CheckedChanged(object sender, EventArgs e)
       {
           // A ticked box unlocks the password boxes, and an unticked box locks them again.
           SetPasswordReadOnly(checkBox1.Checked);
        }

      /// <summary>
      /// When an AllSelect cell changes, its value is copied to the six action flags of that row,
      /// and IsAllow is left as it is. Nothing happens while the grid is read-only or unbound.
      /// </summary>
      private void dgUserFunction_CellValueChanged(object sender, DataGridViewCellEventArgs e)
      {
          if (dgUserFunction.ReadOnly) return;
          if (dgUserFunction.DataSource == null) return;
          if (dgUserFunction.Columns[e.ColumnIndex].Name.Equals("AllSelect"))
          {
              BindingList<UserFunction> blUF = (BindingList<UserFunction>)dgUserFunction.DataSource;

              UserFunction uf = blUF[e.RowIndex];

              bool flag = uf.AllSelect; 
              uf.New = flag;
              uf.Print = flag;
              uf.Save = flag;
              uf.Search = flag;
              uf.Delete = flag;
              uf.Edit = flag;

              // Repaints the grid so the flags set in code show at once.
              dgUserFunction.Invalidate();
          }
      }

      private void dgUserFunction_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
      {
          // A DataGridView check box edit is not committed until the cell loses focus. Committing
          // on mouse up makes `CellValueChanged` fire on the click itself.
          dgUserFunction.CommitEdit(DataGridViewDataErrorContexts.Commit);
      }
    }
}
