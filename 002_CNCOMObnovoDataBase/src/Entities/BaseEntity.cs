/*
 * Empty entity base with only a public parameterless constructor.
 */
namespace CN.COM.Obnovo.DataBase.Entities
{
    public class BaseEntity
    {
        public BaseEntity()
        {
            
        }
    }
}
