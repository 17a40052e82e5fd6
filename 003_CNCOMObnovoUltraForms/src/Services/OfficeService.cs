/*
 * Exports XML content to an Excel file by splicing it into a template read from disk, then opens
 * the result. The expected order is SetTemplatePath, then OpenTemplate to resolve and verify
 * _fullPath, then DoExport. DoExport clears _fullPath at the end, so each export needs its own
 * OpenTemplate call. Error texts come from IResourcesService, looked up through the provider given
 * to the constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.IO;
using CN.COM.Obnovo.UltraForms.Application;
using CN.COM.Obnovo.UltraForms.UserInterface;

namespace CN.COM.Obnovo.UltraForms.Services
{
    public class OfficeService : CN.COM.Obnovo.UltraForms.Services.IOfficeService, IDisposable
    {
        private string _templatePath;

        private string _templateName;

        private string _fullPath;

        public OfficeService(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        #region IOfficeService Members
        /// <summary>
        /// 導出到Excel并打開
        /// </summary>
        public bool DoExport(string xmlContent)
        {
            //判斷模板是否存在
            if(!string.IsNullOrEmpty(_fullPath))
            {
                System.Windows.Forms.SaveFileDialog flgDialog = new SaveFileDialog();
                flgDialog.Filter = "Excel files (*.xls)|*.xls";
                
                // If the dialog is cancelled, nothing is written, but _fullPath is still cleared
                // and true is returned.
                if(flgDialog.ShowDialog().Equals( System.Windows.Forms.DialogResult.OK ))
                {
                    System.Text.StringBuilder sb=new StringBuilder();
                    using( System.IO.StreamReader myReader=new StreamReader(_fullPath) )
                    {
                        //Read XML Content
                        string strLine=null;
                        // Copies the template line by line. A line whose trimmed text equals the
                        // marker, ignoring case, is replaced by xmlContent, appended without a
                        // trailing newline. Every other line keeps its newline.
                        while((strLine = myReader.ReadLine() )!=null)
                        {
                            if(strLine.Trim().Equals("$$$$_REPLACE_$$$$",  StringComparison.InvariantCultureIgnoreCase ))
                            {
                                sb.Append(xmlContent);
                            }else
                                sb.AppendLine(strLine);
                        }
                    }
                    // Creates or overwrites the file chosen in the dialog with the spliced text.
                    using( System.IO.StreamWriter myWriter=new StreamWriter(flgDialog.FileName) )
                    {
                        myWriter.Write(sb.ToString() ); 
                    }
                    try
                        {
                            // Opens the file with its shell association. Any failure is swallowed,
                            // so the export still reports true.
                            System.Diagnostics.Process.Start( flgDialog.FileName );
                        }
                        catch
                        {
                        }
                }
            }else
            {
                // No template has been opened, or the last one was already consumed by a previous
                // export.
                IResourcesService resourcesService =(IResourcesService) _serviceProvider.GetService(typeof(IResourcesService));
                throw new System.FormatException(resourcesService.GetString("Path_Error"));
            }
            
            _fullPath="";
            return true;
        }
        /// <summary>
        /// 打開模板
        /// </summary>
        public bool OpenTemplate(string templateName)
        {
            _templateName=templateName;
            // The template is resolved relative to the application's startup folder, under the
            // folder set by SetTemplatePath.
            _fullPath= System.IO.Path.Combine(System.Windows.Forms .Application.StartupPath, _templatePath +"\\" +_templateName);
            
            if(!System.IO.File.Exists(_fullPath))//路徑不存在
            {
                IResourcesService resourcesService =(IResourcesService) _serviceProvider.GetService(typeof(IResourcesService));
                // _fullPath keeps the missing path after this throw.
                throw new System.FormatException(resourcesService.GetString("Path_Error"));
            }
            return true;
        }

        /// <summary>
        /// 設置模板所在路徑
        /// </summary>
        public void SetTemplatePath(string path)
        {
            string strMe=System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath ,path);
            // A missing folder is reported through IUltraUIService instead of thrown, and
            // _templatePath keeps its previous value.
            if(!System.IO.Directory.Exists(strMe)) //不存在
            {
                IUltraUIService ultraUIService=(IUltraUIService)_serviceProvider.GetService(typeof(IUltraUIService));
                IResourcesService resourcesService =(IResourcesService) _serviceProvider.GetService(typeof(IResourcesService));
                ultraUIService.ReportError(resourcesService.GetString("Path_Error"),"",true);
            }else
                _templatePath=path;
            
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Error paths resolve services through this field, so they must not run after Dispose.
            _serviceProvider=null;
        }

        #endregion

          private IServiceProvider _serviceProvider;


    }
}
