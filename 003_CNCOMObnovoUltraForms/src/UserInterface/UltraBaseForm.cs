/*
 * Base window for record-browsing forms. It builds a toolbar with a fixed set of named buttons and
 * routes their clicks through ToolButton_Click, which does the shared work and then calls virtual
 * hooks such as ReceiveRecordCount, GoToRecord, DeleteRecord, ValidationRecord and OnCommand. The
 * name of the last clicked button is stored as FormMode and decides which buttons are enabled.
 * RecordCount and CurrentRecordNum track a 1-based position among the records. Button captions,
 * label texts and the window title come from an IResourcesService found through the form's service
 * container. Permissions of the assigned Function entity are reapplied after every mode change and
 * whenever FunctionEntity is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.ComponentModel.Design;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.Security;
using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.UltraForms.UserInterface
{
    public class UltraBaseForm : UltraForm , ICommandHandler
    {
        /// <summary>
        /// Images keyed by button name, shared by all instances and loaded once from resources
        /// embedded alongside this type. InitializeToolStrip looks up every entry of
        /// ToolButtonNames here, so each name there needs a key.
        /// </summary>
        private static SortedDictionary<string, Bitmap> ToolButtonImages;
        /// <summary>
        /// Order in which toolbar buttons are created. Each name becomes the button's Name, and the
        /// same name is the key for its image, its resource string and its click handling.
        /// </summary>
        private static string[] ToolButtonNames;
        private IContainer components;
        /// <summary>
        /// Items shown by AddToolButtons, in the order they were requested.
        /// </summary>
        private ToolStripItem[] _toolButtons;
        private ToolStrip _tooBar;
        protected IResourcesService _resourceService;
        protected ErrorProvider BaseErrorProvider;
        private Function _functionEntity;

        /// <summary>
        /// Name of the last toolbar command, or "None" after load. SetToolButtonEnabled writes it,
        /// and OnCancelChange treats "New" or "Edit" as meaning unsaved edits may exist.
        /// </summary>
        protected string FormMode;
        /// <summary>
        /// Count returned by ReceiveRecordCount. When it is zero, the record buttons are disabled
        /// in the Back, Next, Search and Delete modes.
        /// </summary>
        protected int RecordCount;
        /// <summary>
        /// 1-based index of the shown record, or 0 before the first move. Back and Next keep it
        /// within 1..RecordCount.
        /// </summary>
        protected int CurrentRecordNum;

        /// <summary>
        /// 菜单ID
        /// </summary>
        protected int menuId = 0;
        public int MenuId
        {
            get { return menuId; }
            set { menuId = value; }
        }

        static UltraBaseForm()
        {
            ToolButtonImages = new SortedDictionary<string, Bitmap>();
            ToolButtonImages.Add("Back", new Bitmap(typeof(UltraBaseForm), "left.png"));
            ToolButtonImages.Add("Next", new Bitmap(typeof(UltraBaseForm), "right.png"));
            ToolButtonImages.Add("New", new Bitmap(typeof(UltraBaseForm), "new.png"));
            ToolButtonImages.Add("Search", new Bitmap(typeof(UltraBaseForm), "open1.png"));
            ToolButtonImages.Add("Save", new Bitmap(typeof(UltraBaseForm), "save1.png"));
            ToolButtonImages.Add("Delete", new Bitmap(typeof(UltraBaseForm), "delete1.png"));
            ToolButtonImages.Add("Edit", new Bitmap(typeof(UltraBaseForm), "edit1.png"));
            ToolButtonImages.Add("Print", new Bitmap(typeof(UltraBaseForm), "print1.png"));

            ToolButtonNames = new string[] { "Back", "Next", "Search", "New", "Edit", "Save", "Delete", "Print"};
        }

        public UltraBaseForm()
        {
            // The resource service is looked up once, here. If no container is reachable,
            // _resourceService stays null and InitializeToolStrip uses the raw button names as
            // captions.
            IServiceContainer isc = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (isc != null)
            {
                _resourceService =
                    (IResourcesService)isc.GetService(typeof(IResourcesService));
            }

            // The toolbar is built before InitializeComponent, so it is the first control added
            // and BaseErrorProvider does not yet exist during toolbar setup.
            InitializeToolStrip();

            InitializeComponent();
        }

        /// <summary>
        /// Shows only the named buttons. Each name must match an entry of ToolButtonNames.
        /// </summary>
        public UltraBaseForm(string[] toolButtons, bool toolBarVisible)
            : this()
        {
            AddToolButtons(toolButtons);
            _tooBar.Visible = toolBarVisible;
        }

        public virtual void Initialize(string param)
        { 
        }

        public virtual string GetFormParam()
        {
            return "";
        }

        /// <summary>
        /// Captions are localized, inputs locked and the "None" button state applied only when a
        /// service container is present, because ResetLanauage reads from the resource service.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            IServiceContainer container = (IServiceContainer)GetService(typeof(IServiceContainer));
            if (container != null)
            {
                ResetLanauage();
                SetControlReadOnly(this.Controls, true);
                SetToolButtonEnabled("None");
            }
            base.OnLoad(e);
        }

        /// <summary>
        /// Hides every toolbar item, then shows each item whose Name matches an entry of range,
        /// searching child items too. A name with no matching item makes tsbs empty, and indexing
        /// it throws IndexOutOfRangeException.
        /// </summary>
        protected void AddToolButtons(params string[] range)
        {
            //set tooBar
            foreach (ToolStripItem tsb in this._tooBar.Items)
            {
                tsb.Visible = false;
            }
            this._toolButtons = new ToolStripItem[range.Length];
            for (int i = 0; i < range.Length; i++)
            {
                ToolStripItem[] tsbs = this._tooBar.Items.Find(range[i], true);
                tsbs[0].Visible = true;

                this._toolButtons[i] = tsbs[0];
            }
        }

        /// <summary>
        /// Disposing components also disposes BaseErrorProvider, which InitializeComponent
        /// registered in that container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _resourceService = null;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates one ToolStripButton per ToolButtonNames entry, hooks each to ToolButton_Click
        /// and adds the strip to the form. When resources exist, a caption uses the key "ts_" plus
        /// the name; for example, Save reads "ts_Save".
        /// </summary>
        private void InitializeToolStrip()
        {
            this._tooBar = new ToolStrip();
            this._tooBar.SuspendLayout();
            this.SuspendLayout();
            this._tooBar.BackColor = System.Drawing.Color.DimGray;
            this._tooBar.GripStyle = ToolStripGripStyle.Hidden;
            this._tooBar.ImageScalingSize = new System.Drawing.Size(24, 24);
            this._tooBar.Location = new System.Drawing.Point(0, 0);
            this._tooBar.Margin = new System.Windows.Forms.Padding(4);
            this._tooBar.Name = "_tooBar";
            // Uses the system renderer when visual styles are active, otherwise the professional
            // renderer.
            if (IsAppThemed)
            {
                _tooBar.RenderMode = ToolStripRenderMode.System;
            }
            else
            {
                _tooBar.RenderMode = ToolStripRenderMode.Professional;
            }

            //设置工具栏按钮
            foreach (string toolbtnStr in UltraBaseForm.ToolButtonNames)
            {
                ToolStripButton toolbtn = new ToolStripButton();
                toolbtn.ForeColor = System.Drawing.SystemColors.HighlightText;
                toolbtn.Image = ToolButtonImages[toolbtnStr];
                toolbtn.ImageTransparentColor = System.Drawing.Color.Magenta;
                toolbtn.Name = toolbtnStr;
                toolbtn.Size = new System.Drawing.Size(62, 28);
                if (_resourceService != null)
                {
                    toolbtn.Text = _resourceService.GetString("ts_" + toolbtnStr);
                }
                else
                {
                    toolbtn.Text = toolbtnStr;
                }
                toolbtn.Click += new EventHandler(ToolButton_Click);
                this._tooBar.Items.Add(toolbtn);
            }

            this.Controls.Add(this._tooBar);

            this._tooBar.ResumeLayout(false);
            this._tooBar.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Stores formMode and enables buttons to suit it. Example: "New" and "Edit" disable Edit,
        /// New, Delete and Search and leave Back, Next, Save and Print on, while "Save" enables
        /// everything except Save. A mode with no branch, such as "Print", or "Delete" while
        /// records remain, leaves the enabled states as they were.
        /// </summary>
        private void SetToolButtonEnabled(string formMode)
        {
            this.FormMode = formMode;
            if (formMode.Equals("None"))
            {
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if (toolBtn.Name.Equals("Save") || toolBtn.Name.Equals("Edit") ||
                        toolBtn.Name.Equals("Print") || toolBtn.Name.Equals("Delete"))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        toolBtn.Enabled = true;
                    }
                }
            }
            else if (formMode.Equals("New"))
            {
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if (toolBtn.Name.Equals("Edit") || toolBtn.Name.Equals("New") ||
                        toolBtn.Name.Equals("Delete") || toolBtn.Name.Equals("Search"))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        toolBtn.Enabled = true;
                    }
                }
            }
            else if (formMode.Equals("Edit"))
            {
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if (toolBtn.Name.Equals("Edit") || toolBtn.Name.Equals("New") ||
                        toolBtn.Name.Equals("Delete") || toolBtn.Name.Equals("Search"))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        toolBtn.Enabled = true;
                    }
                }
            }
            else if (formMode.Equals("Save"))
            {
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if (toolBtn.Name.Equals("Save"))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        toolBtn.Enabled = true;
                    }
                }
            }
            else if (formMode.Equals("Delete") && (RecordCount == 0))
            {
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if (toolBtn.Name.Equals("Save") || toolBtn.Name.Equals("Edit") ||
                        toolBtn.Name.Equals("Print") || toolBtn.Name.Equals("Delete"))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        toolBtn.Enabled = true;
                    }
                }
            }
            else if (formMode.Equals("Back") || formMode.Equals("Next") || formMode.Equals("Search"))
            {
                //当记录条为0时，禁止Save, Edit, Delete, Print。
                //有记录时，除Save外允许所有的键。
                foreach (ToolStripButton toolBtn in this._tooBar.Items)
                {
                    if ((RecordCount == 0) && (toolBtn.Name.Equals("Save") || toolBtn.Name.Equals("Edit") ||
                        toolBtn.Name.Equals("Print") || toolBtn.Name.Equals("Delete")))
                    {
                        toolBtn.Enabled = false;
                    }
                    else
                    {
                        if (toolBtn.Name.Equals("Save"))
                        {
                            toolBtn.Enabled = false;
                        }
                        else
                        {
                            toolBtn.Enabled = true;
                        }
                    }
                }
            }
           
            // Runs last, so permission rules override the enabling chosen for the mode.
            CheckToolButtonsPermission();
        }

        /// <summary>
        /// Sets Enabled on the first button whose name matches case-insensitively; an unknown name
        /// changes nothing. The next SetToolButtonEnabled call can undo it.
        /// </summary>
        protected void SetToolButtonValid(string buttonName, bool isEnabled)
        {
            foreach (ToolStripButton toolBtn in this._tooBar.Items)
            {
                if (toolBtn.Name.Equals(buttonName, StringComparison.InvariantCultureIgnoreCase))
                {
                    toolBtn.Enabled = isEnabled;
                    break;
                }
            }
        }

        /// <summary>
        /// Does the shared work for the clicked button, then calls OnCommand with its name and
        /// makes that name the new mode. Save and Print return early, skipping OnCommand and the
        /// mode change, when validation fails. Search, Back and Next return early the same way when
        /// the user keeps unsaved New or Edit changes.
        /// </summary>
        private void ToolButton_Click(object sender, EventArgs e)
        {
            ToolStripButton toolBtn = (ToolStripButton)sender;
            if (toolBtn.Name.Equals("New")) //新建
            {
                SetControlReadOnly(this.Controls, false);
                SetControlBlankValue(this.Controls);
            }
            else if (toolBtn.Name.Equals("Edit"))
            {
                //设置编辑模式
                SetControlReadOnly(this.Controls, false);
            }
            else if (toolBtn.Name.Equals("Save"))
            {
                // On a validation failure an error is reported and the controls stay editable in
                // the current mode.
                if (!IsNoError())
                {
                    IUltraUIService uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                    uis.ReportError(_resourceService.GetStringFormat("Validation_Error"), "", true);
                    return;
                }
                //设置只读
                SetControlReadOnly(this.Controls, true);
            }
            else if (toolBtn.Name.Equals("Print"))
            {
                if (!IsNoError())
                {
                    IUltraUIService uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                    uis.ReportError(_resourceService.GetStringFormat("Validation_Error"), "", true);
                    return;
                }
            }
            else if (toolBtn.Name.Equals("Delete"))
            {
                IUltraUIService uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                // Only a confirmed delete reaches DeleteRecord. On success the count is read again
                // and the position clamped; for example, deleting record 5 of 5 gives RecordCount
                // 4 and goes to record 4.
                DialogResult confirmDeleteResult = uis.ShowMessage(_resourceService.GetStringFormat("Record_Delete"),
                    "", MessageBoxIcon.Question, MessageBoxButtons.OKCancel);
                if (confirmDeleteResult == DialogResult.OK)
                {
                    //删除成功时，重取记录条数
                    if (DeleteRecord())
                    {
                        RecordCount = this.ReceiveRecordCount();
                        if (RecordCount == 0)
                        {
                            SetControlBlankValue(this.Controls);
                        }
                        else
                        {
                            if (CurrentRecordNum > RecordCount)
                            {
                                CurrentRecordNum = RecordCount;
                            }
                            this.GoToRecord(this.CurrentRecordNum);
                        }
                    }
                }    
            }
            else if (toolBtn.Name.Equals("Search"))
            {
                if (!this.OnCancelChange())
                {
                    return;
                }
                SetControlReadOnly(this.Controls, true);
                RecordCount  = this.ReceiveRecordCount();
            }
            else if (toolBtn.Name.Equals("Back") || toolBtn.Name.Equals("Next"))
            {
                IUltraUIService uis;
                if (!this.OnCancelChange())
                {
                    return;
                }
                SetControlReadOnly(this.Controls, true);
                RecordCount  = this.ReceiveRecordCount();
                if (RecordCount == 0)
                {
                    uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                    uis.ReportError(_resourceService.GetStringFormat("Record_NoInDB"), "", true);
                }
                else
                {
                    // The first move from position 0 goes to record 1, whichever button was
                    // pressed.
                    if (this.CurrentRecordNum == 0)
                    {
                        this.CurrentRecordNum = 1;
                    }
                    else
                    {
                        // At the first or last record the position stays where it is. The boundary
                        // message is skipped when leaving New or Edit mode, and in every case the
                        // current record is loaded again below.
                        if (toolBtn.Name.Equals("Back") && (this.CurrentRecordNum == 1))
                        {
                            if (!this.FormMode.Equals("New") && !this.FormMode.Equals("Edit"))
                            {
                                uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                                uis.ReportError(_resourceService.GetStringFormat("Record_First"), "", true);
                            }
                        }
                        else if (toolBtn.Name.Equals("Next") && (this.CurrentRecordNum == RecordCount))
                        {
                            if (!this.FormMode.Equals("New") && !this.FormMode.Equals("Edit"))
                            {
                                uis = (IUltraUIService)this.GetService(typeof(IUltraUIService));
                                uis.ReportError(_resourceService.GetStringFormat("Record_Last"), "", true);
                            }
                        }
                        else
                        {
                            if (toolBtn.Name.Equals("Back"))
                            {
                                CurrentRecordNum--;
                            }
                            else
                            {
                                CurrentRecordNum++;
                            }
                        }
                    }
                    // Clears the validation marks of the previous record before the new one is
                    // shown.
                    BaseErrorProvider.Clear();
                    this.GoToRecord(CurrentRecordNum);
                }
            }
            this.OnCommand(toolBtn.Name);
            SetToolButtonEnabled(toolBtn.Name);
        }

        /// <summary>
        /// Overrides should return true only when the record was removed. The base version reports
        /// success without deleting anything.
        /// </summary>
        protected virtual bool DeleteRecord()
        {
            return true;
        }

        /// <summary>
        /// Returns false only when FormMode is New or Edit and the user does not confirm discarding
        /// changes. Any other mode, including null, returns true. Search, Back, Next and OnClosing
        /// all rely on this.
        /// </summary>
        protected virtual bool OnCancelChange()
        {
            bool operationResult = true;
            if (!string.IsNullOrEmpty(this.FormMode) &&  (this.FormMode.Equals("New") || this.FormMode.Equals("Edit")))
            {
                IUltraUIService uis = (IUltraUIService)GetService(typeof(IUltraUIService));
                DialogResult confirmResult = uis.ShowMessage(_resourceService.GetStringFormat("Record_CancelChange"),
                    "", MessageBoxIcon.Question, MessageBoxButtons.OKCancel);
                if (confirmResult != DialogResult.OK)
                {
                    operationResult = false;
                }
            }
            return operationResult;
        }

        /// <summary>
        /// Hook that shows the record at the 1-based rownum. The base version does nothing.
        /// </summary>
        protected virtual void GoToRecord(int rownum)
        {
        }

        /// <summary>
        /// Hook that returns the record total. The base returns 0, so Back and Next report that no
        /// records exist unless a subclass overrides it.
        /// </summary>
        protected virtual int ReceiveRecordCount()
        {
            return 0;
        }

        private bool IsNoError()
        {
            bool isNoError = true;
            if (!this.ValidationRecord())
            {
                isNoError = false;
            }
            return isNoError;
        }

        /// <summary>
        /// Hook consulted before Save and Print; returning false blocks both.
        /// </summary>
        protected virtual bool ValidationRecord()
        {
            return true;
        }

        /// <summary>
        /// Receives the button name after the shared handling and before the button states change
        /// for the new mode.
        /// </summary>
        protected virtual void OnCommand(string commandName)
        {
        }

        #region ICommandHandler Members

        /// <summary>
        /// The three listed command IDs refresh the localized texts before the command is passed on
        /// to the overridable HandleCommand.
        /// </summary>
        bool ICommandHandler.HandleCommand(Command command)
        {
            switch (command.CommandID)
            {
                case 1301:
                case 1302:
                case 1303:
                    this.ResetLanauage();
                    break;
            }

            return HandleCommand(command);
        }

        bool ICommandHandler.UpdateCommand(Command command)
        {
            return UpdateCommand(command);
        }

        #endregion

        #region 各方法的内部实现
        /// <summary>
        /// Reloads every button caption and the window title. The title key is the full type name
        /// with its dots replaced by underscores, so "A.B.Form1" becomes "A_B_Form1". It then
        /// reloads top-level label texts and calls OnResetLanguage. Requires a non-null
        /// _resourceService.
        /// </summary>
        internal void ResetLanauage()
        {
            foreach (ToolStripButton toolBtn in this._tooBar.Items)
            {
                toolBtn.Text = _resourceService.GetString("ts_" + toolBtn.Name);
            }

            this.Text = _resourceService.GetString(this.GetType().ToString().Replace(".","_"));
            ResetLabelText(this.Controls);
            this.OnResetLanguage();
        }

        /// <summary>
        /// Recurses only into GroupBox children; controls inside other containers, such as panels,
        /// are left alone. Text boxes get ReadOnly and a matching back color. Buttons, combo boxes,
        /// date pickers, radio buttons and check boxes are enabled or disabled.
        /// OnSetControlReadOnly runs at the end of every call, so it runs once more for each nested
        /// GroupBox.
        /// </summary>
        protected virtual void SetControlReadOnly(Control.ControlCollection controls, bool isReadOnly)
        {
            foreach (Control control in controls)
            {
                if (control is TextBox)
                {
                    TextBox control2 = control as TextBox;
                    control2.ReadOnly = isReadOnly;
                    control2.BackColor = isReadOnly ? Common.Globals.ReadOnlyColor : Common.Globals.EditableColor;
                }
                else if (control is Button)
                {
                    Button control2 = control as Button;
                    control2.Enabled = !isReadOnly;
                }
                else if (control is ComboBox)
                {
                    ComboBox control2 = control as ComboBox;
                    control2.Enabled = !isReadOnly;
                }
                else if (control is DateTimePicker)
                {
                    DateTimePicker control2 = control as DateTimePicker;
                    control2.Enabled = !isReadOnly;
                }
                else if (control is RadioButton)
                {
                    RadioButton control2 = control as RadioButton;
                    control2.Enabled = !isReadOnly;
                }
                else if (control is GroupBox)
                {
                    GroupBox control2 = control as GroupBox;
                    SetControlReadOnly(control2.Controls, isReadOnly);
                }
                else if (control is CheckBox)
                {
                    CheckBox control2 = control as CheckBox;
                    control2.Enabled = !isReadOnly;
                }
            }
            this.OnSetControlReadOnly();
        }

        protected virtual void OnSetControlReadOnly()
        {
        }

        /// <summary>
        /// Clears only top-level text boxes. Other controls keep their values unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void SetControlBlankValue(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is TextBox)
                {
                    TextBox control2 = control as TextBox;
                    control2.Text = "";
                }
            }
        }

        /// <summary>
        /// Sets each top-level label's text to the resource string keyed by that label's Name.
        /// Labels inside containers are not visited.
        /// </summary>
        protected void ResetLabelText(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is Label)
                {
                    ((Label)control).Text = _resourceService.GetString(control.Name);
                }
            }
        }

        protected virtual void OnResetLanguage()
        { 
        }

        /// <summary>
        /// Reached through ICommandHandler.HandleCommand after any language refresh. Overrides
        /// return true when they handled the command.
        /// </summary>
        protected virtual bool HandleCommand(Command command)
        {
            return false;
        }

        /// <summary>
        /// Reached through ICommandHandler.UpdateCommand. The base returns false for every command.
        /// </summary>
        protected virtual bool UpdateCommand(Command command)
        {
            return false;
        }
        #endregion

        /// <summary>
        /// Setting the entity reapplies permissions at once. Setting null leaves the current button
        /// states as they are.
        /// </summary>
        public Function FunctionEntity
        {
            get { return _functionEntity; }
            set 
            {
                _functionEntity = value;
                CheckToolButtonsPermission();
            }
        }

        /// <summary>
        /// 查看当前角色是否有权限操作文件规定的工具按钮
        /// 若无该按钮权限，则设置工具按钮不能操作
        /// </summary>
        private void CheckToolButtonsPermission()
        {
            // With no entity assigned, every button keeps the state chosen for its mode.
            if (_functionEntity != null)
            {
                foreach (ToolStripItem tsb in this._tooBar.Items)
                {
                    // A button named in the fixed list but absent from FunctionTag is hidden. A
                    // button present in FunctionTag is disabled when the security context denies
                    // the FormAction parsed case-insensitively from the button's name. Both tests
                    // are substring searches, so a name that appears inside a longer text counts
                    // as a match.
                    if ((("Search,New,Edit,Save,Delete,Print").IndexOf(tsb.Name) > -1) &&
                        (_functionEntity.FunctionTag.IndexOf(tsb.Name) < 0))
                    {
                        tsb.Visible = false;
                    }
                    else
                    {
                        if (_functionEntity.FunctionTag.IndexOf(tsb.Name) > -1)
                        {
                            if (!UltraSecurityContext.Current.CheckFormPermission(_functionEntity.FunctionId, (FormAction)Enum.Parse(typeof(FormAction), tsb.Name, true)))
                            {
                                tsb.Enabled = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the component container and an ErrorProvider bound to this form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.BaseErrorProvider = new System.Windows.Forms.ErrorProvider(this.components);((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).BeginInit();
            this.SuspendLayout();
            this.BaseErrorProvider.ContainerControl = this;
            this.BackColor = System.Drawing.Color.Ivory;
            this.ClientSize = new System.Drawing.Size(429, 305);
            this.Name = "UltraBaseForm";
            ((System.ComponentModel.ISupportInitialize)(this.BaseErrorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Cancels the close when the user declines to discard unsaved New or Edit changes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!this.OnCancelChange())
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }
    }
}
