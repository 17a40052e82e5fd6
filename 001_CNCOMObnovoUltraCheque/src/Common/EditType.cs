namespace CN.COM.Obnovo.UltraCheque.Common
{
    /// <summary>
    /// The toolbar's button names, which are also the record forms' modes.
    /// </summary>
    public static class EditType
    {
        public const string Back = "Back";
        public const string Next = "Next";
        public const string Search = "Search";
        public const string New = "New";
        public const string Edit = "Edit";
        public const string Save = "Save";
        public const string Delete = "Delete";
        public const string Print = "Print";
    }
}
