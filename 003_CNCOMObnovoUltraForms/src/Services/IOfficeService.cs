/*
 * Exports XML content and opens named templates from a path that can be set.
 */
namespace CN.COM.Obnovo.UltraForms.Services
{
    public interface IOfficeService
    {
        bool DoExport(string xmlContent);

        bool OpenTemplate(string templateName);

        void SetTemplatePath(string path);
    }
}
