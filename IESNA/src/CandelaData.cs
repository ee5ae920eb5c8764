/*
 * Keeps a candela grid in three DataTables: an ascending list of vertical angles, an ascending
 * list of horizontal angles, and a value table where column k belongs to vertical angle k and row
 * k belongs to horizontal angle k. OpenCandelaData rebuilds all three from whitespace-separated
 * text. It adds vertical angles first, then horizontal angles, then writes the values, and finally
 * raises OpenedCandelaData. Every add and remove method edits an angle table and the value table
 * together, so this ordinal pairing holds. Saving hands the whole object to a serializer chosen by
 * edition.
 */
using IESNA.Exceptions;
using IESNA.Helper;
using System.Data;
using System.Globalization;

namespace IESNA
{
    public class CandelaData
        : BindableBase
    {

        /// <summary>
        /// Called with no arguments at the end of OpenCandelaData, after every angle and value is
        /// in place; the null-conditional call lets it stay unset.
        /// </summary>
        public CandelaDataReadDelegate OpenedCandelaData = null!;

        /// <summary>
        /// Minimum and maximum read the first and last rows, which works because the add methods
        /// keep angles ascending; both throw if the table has no rows.
        /// </summary>
        public double MinVerticalAngle => (double)_verticalAngles.Rows[0]["vertical"];
        public double MaxVerticalAngle => (double)_verticalAngles.Rows[_verticalAngles.Rows.Count - 1]["vertical"];

        public double MinHorizontalAngle => (double)_horizontalAngles.Rows[0]["horizontal"];
        public double MaxHorizontalAngle => (double)_horizontalAngles.Rows[_horizontalAngles.Rows.Count - 1]["horizontal"];

        public DataView Candela => _candela.DefaultView;

        public int NumberOfVerticalAngles => _verticalAngles.Rows.Count;
        public int NumberOfHorizontalAngles => _horizontalAngles.Rows.Count;

        /// <summary>
        /// The first index selects the horizontal-angle row and the second selects the
        /// vertical-angle column by ordinal. The cast throws on a DBNull cell, which is why every
        /// add method zero-fills the cells it creates.
        /// </summary>
        public double this[int horizontalIndex, int verticalIndex] => (double)_candela.Rows[horizontalIndex][verticalIndex];

        /// <summary>
        /// The two angle tables each have a single double column; the value table has one double
        /// column per vertical angle, named from that angle.
        /// </summary>
        readonly DataTable _candela = new();
        readonly DataTable _verticalAngles = new();
        readonly DataTable _horizontalAngles = new();

        /// <summary>
        /// Starts as a 1×1 grid: both angle lists hold 0.0, and the value table has a column named
        /// "0" with one 0.0 cell. This lets the Min/Max getters and the indexer work before
        /// anything is opened.
        /// </summary>
        public CandelaData()
        {
            _verticalAngles.Columns.Add("vertical", typeof(double));

            var verticalRow = _verticalAngles.NewRow();
            verticalRow["vertical"] = 0.0D;

            _verticalAngles.Rows.Add(verticalRow);

            _horizontalAngles.Columns.Add("horizontal", typeof(double));

            var horizontalRow = _horizontalAngles.NewRow();
            horizontalRow["horizontal"] = 0.0D;

            _horizontalAngles.Rows.Add(horizontalRow);

            _candela.Columns.Add(new DataColumn(0.ToString(), typeof(double)));

            var candelaRow = _candela.NewRow();
            candelaRow[0.ToString()] = 0.0D;

            _candela.Rows.Add(candelaRow);
        }

        public double GetVerticalAngle(int index)
        {
            return (double)_verticalAngles.Rows[index]["vertical"];
        }
        public double GetHorizontalAngle(int index)
        {
            return (double)_horizontalAngles.Rows[index]["horizontal"];
        }

        public void OpenCandelaData(List<string> lines, int numberOfVerticalAngles, int numberOfHorizontalAngles)
        {
            // Rows and columns are cleared, but the angle tables keep their schema, so the add
            // methods below can rebuild from empty.
            _verticalAngles.Rows.Clear();
            _horizontalAngles.Rows.Clear();
            _candela.Rows.Clear();
            _candela.Columns.Clear();

            // Consecutive spaces should be adjusted to one space. (ex. " " " " -> " ")
            var separator = " ";
            for (var i = 0; i < lines.Count; i++)
            {
                lines[i] = lines[i].Replace(separator + separator, separator);
            }

            // Flattens the tokens of every line into one list, so values may wrap across lines;
            // RemoveEmptyEntries drops blanks left by longer space runs.
            var values = new List<string>();
            for (var i = 0; i < lines.Count; i++)
            {
                var split = lines[i].Split(separator, StringSplitOptions.RemoveEmptyEntries);
                for (var j = 0; j < split.Length; j++)
                {
                    values.Add(split[j]);
                }
            }

            // Vertical angles must come first because each adds a value column, and
            // AddHorizontalAngle then creates rows with a zero in every existing column.
            // Duplicates are skipped, and angles are stored sorted, not in file order.
            for (var i = 0; i < numberOfVerticalAngles; i++)
            {
                AddVerticalAngle(double.Parse(values[i], CultureInfo.InvariantCulture));
            }
            for (var i = 0; i < numberOfVerticalAngles; i++)
            {
                values.RemoveAt(0);
            }
            for (var i = 0; i < numberOfHorizontalAngles; i++)
            {
                AddHorizontalAngle(double.Parse(values[i], CultureInfo.InvariantCulture));
            }
            for (var i = 0; i < numberOfHorizontalAngles; i++)
            {
                values.RemoveAt(0);
            }
            // Values come as one block per horizontal angle, each holding one value per vertical
            // angle. With 3 vertical and 2 horizontal angles, the first three tokens fill row 0,
            // columns 0–2, and the next three fill row 1.
            for (var i = 0; i < numberOfHorizontalAngles; i++)
            {
                for (var j = 0; j < numberOfVerticalAngles; j++)
                {
                    _candela.Rows[i][j] = double.Parse(values[0], CultureInfo.InvariantCulture);
                    values.RemoveAt(0);
                }
            }

            OpenedCandelaData?.Invoke();
        }
        /// <summary>
        /// Returns the chosen edition's text for this grid, or an empty string for an edition
        /// outside the five cases.
        /// </summary>
        public string SaveCandelaData(Edition edition)
        {
            var str = "";

            switch (edition)
            {
                case Edition.LM632019:
                    str = Editions.LM632019.SaveCandelaData(this);
                    break;
                case Edition.LM632002:
                    str = Editions.LM632002.SaveCandelaData(this);
                    break;
                case Edition.LM631995:
                    str = Editions.LM631995.SaveCandelaData(this);
                    break;
                case Edition.LM631991:
                    str = Editions.LM631991.SaveCandelaData(this);
                    break;
                case Edition.LM631986:
                    str = Editions.LM631986.SaveCandelaData(this);
                    break;
            }

            return str;
        }

        /// <summary>
        /// Inserts a horizontal angle at its sorted position and an all-zero value row at the same
        /// index, keeping row k of both tables paired. An angle already present, by exact equality,
        /// is ignored. Example: with angles 0 and 90, adding 45 fails both end checks; the loop
        /// finds 0 &lt; 45 &lt; 90 at i = 0 and inserts at index 1.
        /// </summary>
        public void AddHorizontalAngle(double angle)
        {
            var index = GetAngleIndex(angle, _horizontalAngles);
            if (index != null)
            {
                return;
            }

            // For an empty table, the new row gets one zero per current value column; with no
            // columns, the row has no cells.
            if (_horizontalAngles.Rows.Count == 0)
            {
                var data = _horizontalAngles.NewRow();
                data["horizontal"] = angle;
                _horizontalAngles.Rows.Add(data);

                var candela = _candela.NewRow();
                for (var i = 0; i < _candela.Columns.Count; i++)
                {
                    candela[i] = 0.0D;
                }
                _candela.Rows.Add(candela);

                return;
            }

            // With one angle, the new angle goes in front only when strictly smaller; an equal
            // angle was already rejected.
            if (_horizontalAngles.Rows.Count == 1)
            {
                var firstDataAngle = (double)_horizontalAngles.Rows[0]["horizontal"];

                if (angle < firstDataAngle)
                {
                    var data = _horizontalAngles.NewRow();
                    data["horizontal"] = angle;
                    _horizontalAngles.Rows.InsertAt(data, 0);

                    var candela = _candela.NewRow();
                    for (var i = 0; i < _candela.Columns.Count; i++)
                    {
                        candela[i] = 0.0D;
                    }
                    _candela.Rows.InsertAt(candela, 0);
                }
                else
                {
                    var data = _horizontalAngles.NewRow();
                    data["horizontal"] = angle;
                    _horizontalAngles.Rows.Add(data);

                    var candela = _candela.NewRow();
                    for (var i = 0; i < _candela.Columns.Count; i++)
                    {
                        candela[i] = 0.0D;
                    }
                    _candela.Rows.Add(candela);
                }

                return;
            }

            if (angle < (double)_horizontalAngles.Rows[0]["horizontal"])
            {
                var data = _horizontalAngles.NewRow();
                data["horizontal"] = angle;
                _horizontalAngles.Rows.InsertAt(data, 0);

                var candela = _candela.NewRow();
                for (var i = 0; i < _candela.Columns.Count; i++)
                {
                    candela[i] = 0.0D;
                }
                _candela.Rows.InsertAt(candela, 0);

                return;
            }

            if ((double)_horizontalAngles.Rows[_horizontalAngles.Rows.Count - 1]["horizontal"] < angle)
            {
                var data = _horizontalAngles.NewRow();
                data["horizontal"] = angle;
                _horizontalAngles.Rows.Add(data);

                var candela = _candela.NewRow();
                for (var i = 0; i < _candela.Columns.Count; i++)
                {
                    candela[i] = 0.0D;
                }
                _candela.Rows.Add(candela);

                return;
            }

            // Reached only for an angle strictly between the first and last; the strict
            // comparisons find the single gap it fits.
            for (var i = 0; i < _horizontalAngles.Rows.Count - 1; i++)
            {
                var beforeAngle = (double)_horizontalAngles.Rows[i]["horizontal"];
                var afterAngle = (double)_horizontalAngles.Rows[i + 1]["horizontal"];

                if (beforeAngle < angle && angle < afterAngle)
                {
                    var data = _horizontalAngles.NewRow();
                    data["horizontal"] = angle;
                    _horizontalAngles.Rows.InsertAt(data, i + 1);

                    var candela = _candela.NewRow();
                    for (var j = 0; j < _candela.Columns.Count; j++)
                    {
                        candela[j] = 0.0D;
                    }
                    _candela.Rows.InsertAt(candela, i + 1);

                    return;
                }
            }
        }
        /// <summary>
        /// Inserts a vertical angle at its sorted position and a value column at the same ordinal.
        /// It then sets that column to 0.0 in every row, because a column added to existing rows
        /// otherwise holds DBNull and the indexer's cast would throw. The column name is the
        /// angle's text with each period replaced by a look-alike character. Duplicate angles are
        /// ignored.
        /// </summary>
        public void AddVerticalAngle(double angle)
        {
            var index = GetAngleIndex(angle, _verticalAngles);
            if (index != null)
            {
                return;
            }

            if (_verticalAngles.Rows.Count == 0)
            {
                var data = _verticalAngles.NewRow();
                data["vertical"] = angle;
                _verticalAngles.Rows.Add(data);

                var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                _candela.Columns.Add(column);

                // Looks the angle up again to get its new column's ordinal, which equals its row
                // in the angle table; a miss means the tables disagree, and LogicException is
                // thrown.
                index = GetAngleIndex(angle, _verticalAngles);
                if (index == null)
                {
                    throw new LogicException();
                }
                for (var i = 0; i < _candela.Rows.Count; i++)
                {
                    _candela.Rows[i][index.Value] = 0.0D;
                }

                return;
            }

            if (_verticalAngles.Rows.Count == 1)
            {
                var firstDataAngle = (double)_verticalAngles.Rows[0]["vertical"];

                if (angle < firstDataAngle)
                {
                    var data = _verticalAngles.NewRow();
                    data["vertical"] = angle;
                    _verticalAngles.Rows.InsertAt(data, 0);

                    var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                    _candela.Columns.Add(column);
                    // Columns.Add always appends, so SetOrdinal moves the new column to the front
                    // to match the angle row inserted at index 0.
                    _candela.Columns[_candela.Columns.Count - 1].SetOrdinal(0);
                }
                else
                {
                    var data = _verticalAngles.NewRow();
                    data["vertical"] = angle;
                    _verticalAngles.Rows.Add(data);

                    var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                    _candela.Columns.Add(column);
                }

                index = GetAngleIndex(angle, _verticalAngles);
                if (index == null)
                {
                    throw new LogicException();
                }
                for (var i = 0; i < _candela.Rows.Count; i++)
                {
                    _candela.Rows[i][index.Value] = 0.0D;
                }

                return;
            }

            if (angle < (double)_verticalAngles.Rows[0]["vertical"])
            {
                var data = _verticalAngles.NewRow();
                data["vertical"] = angle;
                _verticalAngles.Rows.InsertAt(data, 0);

                var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                _candela.Columns.Add(column);
                _candela.Columns[_candela.Columns.Count - 1].SetOrdinal(0);

                for (var i = 0; i < _candela.Rows.Count; i++)
                {
                    _candela.Rows[i][0] = 0.0D;
                }

                return;
            }

            // There is no return after inserting. On later passes the new angle is one end of the
            // compared pair, so the strict tests fail, and the above-last test below also fails;
            // only one column is added. Example: with angles 0 and 90, adding 45 goes to ordinal
            // 1.
            for (var i = 0; i < _verticalAngles.Rows.Count - 1; i++)
            {
                var beforeAngle = (double)_verticalAngles.Rows[i]["vertical"];
                var afterAngle = (double)_verticalAngles.Rows[i + 1]["vertical"];

                if (beforeAngle < angle && angle < afterAngle)
                {
                    var data = _verticalAngles.NewRow();
                    data["vertical"] = angle;
                    _verticalAngles.Rows.InsertAt(data, i + 1);

                    var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                    _candela.Columns.Add(column);
                    _candela.Columns[_candela.Columns.Count - 1].SetOrdinal(i + 1);

                    index = GetAngleIndex(angle, _verticalAngles);
                    if (index == null)
                    {
                        throw new LogicException();
                    }
                    for (var j = 0; j < _candela.Rows.Count; j++)
                    {
                        _candela.Rows[j][index.Value] = 0.0D;
                    }
                }
            }

            // Appends when the angle exceeds the current maximum; Add puts the column last,
            // matching the appended angle row.
            if ((double)_verticalAngles.Rows[_verticalAngles.Rows.Count - 1]["vertical"] < angle)
            {
                var data = _verticalAngles.NewRow();
                data["vertical"] = angle;
                _verticalAngles.Rows.Add(data);

                var column = new DataColumn(angle.ToString().Replace(".", "․"), typeof(double));
                _candela.Columns.Add(column);

                index = GetAngleIndex(angle, _verticalAngles);
                if (index == null)
                {
                    throw new LogicException();
                }
                for (var i = 0; i < _candela.Rows.Count; i++)
                {
                    _candela.Rows[i][index.Value] = 0.0D;
                }
            }
        }

        /// <summary>
        /// Scans column 0 with exact double equality and returns the row position, or null if
        /// absent; 45.0 and 45.0000001 count as different angles.
        /// </summary>
        static int? GetAngleIndex(double angle, DataTable angleDataTable)
        {
            for (var i = 0; i < angleDataTable.Rows.Count; i++)
            {
                var value = (double)angleDataTable.Rows[i][0];
                if (angle == value)
                {
                    return i;
                }
            }

            return null;
        }

        /// <summary>
        /// Refuses to remove the last remaining angle, so the Min/Max getters and the indexer
        /// always have a row. Otherwise it removes the angle row and the value row at the same
        /// index; an out-of-range index throws.
        /// </summary>
        public void RemoveAtHorizontalAngle(int index)
        {
            if (_horizontalAngles.Rows.Count <= 1)
            {
                return;
            }

            _horizontalAngles.Rows.RemoveAt(index);
            _candela.Rows.RemoveAt(index);
        }
        /// <summary>
        /// Uses the same guard as the horizontal case; removing the value column by ordinal keeps
        /// column k paired with angle row k.
        /// </summary>
        public void RemoveAtVerticalAngle(int index)
        {
            if (_verticalAngles.Rows.Count <= 1)
            {
                return;
            }
            _verticalAngles.Rows.RemoveAt(index);
            _candela.Columns.RemoveAt(index);
        }

        public delegate void CandelaDataReadDelegate();
    }
}
