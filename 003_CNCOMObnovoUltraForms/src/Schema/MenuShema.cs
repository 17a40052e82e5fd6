/*
 * A hand-built typed DataSet for menu definitions: one MenuItems table of seven columns, whose
 * rows are MenuItemsRow objects with typed getters. The table overrides GetRowType and
 * NewRowFromBuilder, so every row it makes, whether by NewRow or while XML is read into the set,
 * is a MenuItemsRow and can be cast to one.
 */
using System;
using System.Data;

namespace CN.COM.Obnovo.UltraForms.Schema
{
    /// <summary>
    /// The typed DataSet of SystemMenus.xml: one table MenuItems, a row per menu.
    /// </summary>
    public class MenuShema : DataSet
    {
        private MenuItemsDataTable _tableMenuItems;

        public MenuShema()
        {
            DataSetName = "MenuShema";
            _tableMenuItems = new MenuItemsDataTable();
            Tables.Add(_tableMenuItems);
        }

        public MenuItemsDataTable MenuItems
        {
            get { return _tableMenuItems; }
        }

        public class MenuItemsDataTable : DataTable
        {
            public MenuItemsDataTable()
                : base("MenuItems")
            {
                Columns.Add("MenuID", typeof(int));
                Columns.Add("MenuName", typeof(string));
                Columns.Add("MenuType", typeof(string));
                Columns.Add("MenuAction", typeof(string));
                Columns.Add("ParentID", typeof(int));
                Columns.Add("Sort", typeof(int));
                Columns.Add("ActionParamters", typeof(string));
            }

            protected override Type GetRowType()
            {
                return typeof(MenuItemsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new MenuItemsRow(builder);
            }
        }

        public class MenuItemsRow : DataRow
        {
            internal MenuItemsRow(DataRowBuilder builder)
                : base(builder)
            {
            }

            /// <summary>
            /// The MenuID, ParentID and Sort getters cast straight to int, so a row with an empty
            /// value there throws InvalidCastException when read.
            /// </summary>
            public int MenuID
            {
                get { return (int)this["MenuID"]; }
            }

            /// <summary>
            /// MenuName and MenuAction use as, so an empty value reads as null. MenuType and
            /// ActionParamters cast instead and throw on an empty value, which is why
            /// IsActionParamtersNull exists.
            /// </summary>
            public string MenuName
            {
                get { return this["MenuName"] as string; }
            }

            public string MenuType
            {
                get { return (string)this["MenuType"]; }
            }

            public string MenuAction
            {
                get { return this["MenuAction"] as string; }
            }

            public int ParentID
            {
                get { return (int)this["ParentID"]; }
            }

            public int Sort
            {
                get { return (int)this["Sort"]; }
            }

            public string ActionParamters
            {
                get { return (string)this["ActionParamters"]; }
            }

            public bool IsActionParamtersNull()
            {
                return IsNull("ActionParamters");
            }
        }
    }
}
