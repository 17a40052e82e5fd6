/*
 * Logs a user in, holds the current user, and answers whether that user may perform an action on a
 * form.
 */
using CN.COM.Obnovo.DataBase.Entities;

namespace CN.COM.Obnovo.UltraForms.Security
{
    public interface ISecurityContext
    {
        UltraUser LoginUser(string userId, string password);

        void AuthorizeUser(UltraUser user);

        UltraUser CurrentUser { get; }

        bool CheckFormPermission(string formId, FormAction action);
    }
}
