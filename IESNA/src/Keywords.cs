/*
 * Stores keyword lines as rows of a two-column string table and writes them back. OpenKeywords
 * takes lines off the front of the shared list up to the first line starting with TILT=, which it
 * leaves for the next reader. SaveKeywords rebuilds each bracketed line and passes it through the
 * serializer of the requested edition. EditionChanged swaps in that edition's reserved keyword
 * list.
 */
using IESNA.Exceptions;
using IESNA.Helper;
using System.Data;

namespace IESNA
{
    public class Keywords
        : BindableBase
    {
        private string[] _reservedKeywords = null!;
        public string[] ReservedKeywords
        {
            get => _reservedKeywords;

            set => SetProperty(ref _reservedKeywords, value);
        }

        public DataTable DataTable
        {
            get => _dataTable;

            set => SetProperty(ref _dataTable, value);
        }
        private DataTable _dataTable = new();

        public bool IsLengthRule
        {
            get => _isLengthRule;

            set => SetProperty(ref _isLengthRule, value);
        }
        private bool _isLengthRule = true;

        public bool IsUpperRule
        {
            get => _isUpperRule;

            set => SetProperty(ref _isUpperRule, value);
        }
        private bool _isUpperRule = true;

        public bool IsSpaceRule
        {
            get => _isSpaceRule;

            set => SetProperty(ref _isSpaceRule, value);
        }
        private bool _isSpaceRule = true;

        public bool IsReservedRule 
        {
            get => _isReservedRule;

            set => SetProperty(ref _isReservedRule, value);
        }
        private bool _isReservedRule = true;

        public bool IsDuplicationRule
        {
            get => _isDuplicationRule;

            set => SetProperty(ref _isDuplicationRule, value);
        }
        private bool _isDuplicationRule = true;

        public bool IsUserDefineRule
        {
            get => _isUserDefineRule;

            set => SetProperty(ref _isUserDefineRule, value);
        }
        private bool _isUserDefineRule = true;


        /// <summary>
        /// Defines the two string columns that every other method reads and writes by name.
        /// </summary>
        public Keywords()
        {
            DataTable.Columns.Add("keyword", typeof(string));
            DataTable.Columns.Add("value", typeof(string));
        }

        /// <summary>
        /// An edition outside the five cases leaves ReservedKeywords null.
        /// </summary>
        public void EditionChanged(Edition newEdition)
        {
            switch (newEdition)
            {
                case Edition.LM632019:
                    ReservedKeywords = Editions.LM632019.ReservedKeywords;
                    break;
                case Edition.LM632002:
                    ReservedKeywords = Editions.LM632002.ReservedKeywords;
                    break;
                case Edition.LM631995:
                    ReservedKeywords = Editions.LM631995.ReservedKeywords;
                    break;
                case Edition.LM631991:
                    ReservedKeywords = Editions.LM631991.ReservedKeywords;
                    break;
                case Edition.LM631986:
                    ReservedKeywords = Editions.LM631986.ReservedKeywords;
                    break;
                default:
                    ReservedKeywords = null!;
                    break;
            }
        }

        /// <summary>
        /// Each line must start with '[', because the keyword length is taken as secondBracketPos -
        /// 1, which is its true length only when the first bracket is at index 0. Example:
        /// "[TEST]ABC" gives brackets at 0 and 5, keyword Substring(1, 4) = "TEST", and value from
        /// index 6, "ABC". Earlier rows are cleared first. If no TILT= line appears, lines[0]
        /// eventually throws.
        /// </summary>
        public void OpenKeywords(List<string> lines)
        {
            DataTable.Rows.Clear();

            // StartsWith without a comparison argument is case-sensitive, so a line beginning
            // "tilt=" does not end the loop.
            while (!lines[0].StartsWith("TILT="))
            {
                var firstBracketPos = lines[0].IndexOf('[');
                var secondBracketPos = lines[0].IndexOf(']');
                var keyword = lines[0].Substring(firstBracketPos + 1, secondBracketPos - 1);
                var value = lines[0].Substring(keyword.Length + 2, lines[0].Length - keyword.Length - 2);

                var data = DataTable.NewRow();
                data["keyword"] = keyword;
                data["value"] = value;
                DataTable.Rows.Add(data);
                lines.RemoveAt(0);
            }
        }

        /// <summary>
        /// Builds "[keyword]value" for each row in table order and appends what the edition
        /// serializer returns for it, so line endings come from that serializer; an unmatched
        /// edition adds nothing. A keyword longer than 18 characters throws
        /// KeywordLengthTooLongException and the whole result is lost.
        /// </summary>
        public string SaveKeywords(Edition edition)
        {
            var str = "";

            for (var i = 0; i < DataTable.Rows.Count; i++)
            {
                if (((string)DataTable.Rows[i]["keyword"]).Length > 18)
                {
                    throw new KeywordLengthTooLongException();
                }

                var line = $"[{(string)DataTable.Rows[i]["keyword"]}]{(string)DataTable.Rows[i]["value"]}";

                switch (edition)
                {
                    case Edition.LM632019:
                        str = $"{str}{Editions.LM632019.SaveKeyword(line)}";
                        break;
                    case Edition.LM632002:
                        str = $"{str}{Editions.LM632002.SaveKeyword(line)}";
                        break;
                    case Edition.LM631995:
                        str = $"{str}{Editions.LM631995.SaveKeyword(line)}";
                        break;
                    case Edition.LM631991:
                        str = $"{str}{Editions.LM631991.SaveKeyword(line)}";
                        break;
                    case Edition.LM631986:
                        str = $"{str}{Editions.LM631986.SaveKeyword(line)}";
                        break;
                }
            }

            return str;
        }

        /// <summary>
        /// Fills the blank row with empty strings rather than DBNull, so the string casts in
        /// SaveKeywords succeed on it.
        /// </summary>
        public void AddRow()
        {
            var row = DataTable.NewRow();
            row["keyword"] = string.Empty;
            row["value"] = string.Empty;
            DataTable.Rows.Add(row);
        }

        public void Add(string keyword, string value)
        {
            var row = DataTable.NewRow();
            row["keyword"] = keyword;
            row["value"] = value;
            DataTable.Rows.Add(row);
        }
    }
}
