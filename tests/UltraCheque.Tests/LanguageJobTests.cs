/*
 * Drives the shared program's language menus and its Excel export service. The language test opens
 * the company form from menu 1100 and switches to menus 1302 and 1303 and back to 1301. Each time,
 * the menu item, the open form's caption, a label and a toolbar button must change together. The
 * export test writes a template into a fresh folder under the startup path and checks how
 * SetTemplatePath and OpenTemplate react to wrong names. It then answers the save dialog through
 * OnDialog before DoExport writes the file.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CN.COM.Obnovo.UltraCheque;
using CN.COM.Obnovo.UltraForms.Services;
using Xunit;

namespace UltraCheque.Tests
{
    /// <summary>
    /// The three languages (menus 1301-1303) and the Excel export service.
    /// </summary>
    [Collection("Program")]
    public class LanguageJobTests
    {
        private readonly TestProgram _program;

        public LanguageJobTests(ProgramFixture fixture)
        {
            _program = fixture.Program;
        }

        [Fact]
        public void LanguageMenusSwitchMenusAndOpenForms()
        {
            TestForm form = _program.OpenForm<TestForm>(1100);
            ToolStripMenuItem menu = TestProgram.FindMenu(_program.Window.MainMenuStrip.Items, "menu_1100");
            ToolStrip toolBar = form.Controls.OfType<ToolStrip>().Single();
            try
            {
                _program.ClickMenu(1302);
                Assert.Equal(new[] { "公司资料", "公司资料", "编号", "新建" },
                    new[] { menu.Text, form.Text, form.Get("lblCode"), toolBar.Items["New"].Text });
                _program.ClickMenu(1303);
                Assert.Equal(new[] { "公司資料", "公司資料", "編號", "新增" },
                    new[] { menu.Text, form.Text, form.Get("lblCode"), toolBar.Items["New"].Text });
            }
            finally
            {
                // English is restored in finally so a failed assertion does not leave later tests
                // of the shared program in Chinese.
                _program.ClickMenu(1301);
            }
            Assert.Equal(new[] { "Company Profiles", "Code" }, new[] { menu.Text, form.Get("lblCode") });
            form.Dispose();
        }

        [Fact]
        public void ExportWritesTheTemplateWithTheContentInPlace()
        {
            // A new folder name per run, passed to the service relative to the startup path.
            string folder = "templates" + Guid.NewGuid().ToString("N");
            string dir = Path.Combine(Application.StartupPath, folder);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "report.xls"), "<Workbook>\n  $$$$_REPLACE_$$$$\n</Workbook>\n");
            string target = Path.Combine(dir, "out.xls");
            IOfficeService office = (IOfficeService)_program.App.GetService(typeof(IOfficeService));

            _program.Messages.Clear();
            office.SetTemplatePath(folder + "/missing");
            // A missing template folder is reported as exactly one message.
            Assert.Single(_program.Messages);
            office.SetTemplatePath(folder);
            // An unknown template name raises FormatException instead of returning false.
            Assert.Throws<FormatException>(() => office.OpenTemplate("none.xls"));
            Assert.True(office.OpenTemplate("report.xls"));
            _program.OnDialog<Form>(dialog =>
            {
                // Mono's save dialog: the file name box is the empty combo box.
                dialog.Controls.OfType<ComboBox>().Single(box => box.Text == "").Text = target;
                dialog.Controls.OfType<Button>().Single(button => button.Text == "Save").PerformClick();
            });
            office.DoExport("<Row>1</Row>");
            string written = File.ReadAllText(target);
            Directory.Delete(dir, true);
            // The whole placeholder line, indent and newline included, is replaced by the content.
            Assert.Equal("<Workbook>\n<Row>1</Row></Workbook>\n", written);
        }
    }
}
