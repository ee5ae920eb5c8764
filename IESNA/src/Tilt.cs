/*
 * Keeps the tilt table of a photometric description: whether tilt data is absent, inline or in a
 * separate file, the lamp geometry, and pairs of tilt angle and multiplying factor held in a
 * DataTable. OpenTilt finds the TILT= line in the shared line list and removes everything before
 * it. For inline data it consumes the following lines through OpenInclude; for a separate file it
 * reads that file and parses it the same way. SaveTilt writes the TILT= line and, through the
 * edition writers, the table either inline or into a separate file. Row events update
 * NumberOfTiltAngles from the row count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using IESNA.Editions;
using IESNA.Exceptions;

namespace IESNA
{
    public class Tilt : Helper.BindableBase
    {
        /// <summary>
        /// Splits a line such as "TILT=INCLUDE" into its key and its value.
        /// </summary>
        private readonly static string[] separator = { "=" };

        /// <summary>
        /// Rows of angle and factor; GetAngle and GetFactor read them in insertion order, while
        /// AnglesView shows them sorted by angle.
        /// </summary>
        private readonly DataTable _angles = new();

        private TiltStatus[] _tiltStatuses;
        private TiltStatus _selectedTiltStatus;
        private string _filePath;
        private int _lampToLuminaireGeometry;
        private int _numberOfTiltAngles;

        public TiltStatus[] TiltStatuses 
        { 
            get => _tiltStatuses; 
            set => SetProperty(ref _tiltStatuses, value); 
        }
        
        /// <summary>
        /// The change callback runs on every assignment, even when the value is unchanged, after
        /// SetProperty has stored it.
        /// </summary>
        public TiltStatus SelectedTiltStatus 
        { 
            get => _selectedTiltStatus;
            set
            {
                SetProperty(ref _selectedTiltStatus, value);
                SelectedTiltStatusChanged?.Invoke(_selectedTiltStatus);
            }
        }


        public string FilePath
        { 
            get => _filePath; 
            set => SetProperty(ref _filePath, value); 
        }

        public int LampToLuminaireGeometry
        { 
            get => _lampToLuminaireGeometry; 
            set => SetProperty(ref _lampToLuminaireGeometry, value); 
        }

        public int NumberOfTiltAngles
        { 
            get => _numberOfTiltAngles; 
            set => SetProperty(ref _numberOfTiltAngles, value); 
        }

        public DataView AnglesView => _angles.DefaultView;

        public delegate void SelectedTiltStatusChangedDelegate(TiltStatus newTiltStatus);
        public SelectedTiltStatusChangedDelegate SelectedTiltStatusChanged;

        /// <summary>
        /// Defines the two numeric columns and sorts the view by angle; the row handlers keep
        /// NumberOfTiltAngles in step when rows are added, edited or deleted.
        /// </summary>
        public Tilt()
        {
            _angles.Columns.Add("angle", typeof(double));
            _angles.Columns.Add("factor", typeof(double));
            _angles.DefaultView.Sort = "angle ASC";
            _angles.RowChanged += Angles_RowChanged;
            _angles.RowDeleted += Angles_RowDeleted;
        }

        private void Angles_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            NumberOfTiltAngles = _angles.Rows.Count;
        }
        private void Angles_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            NumberOfTiltAngles = _angles.Rows.Count;
        }

        /// <summary>
        /// The index refers to the row order of the table, not to the sorted AnglesView.
        /// </summary>
        public double GetAngle(int index)
        {
            return (double)_angles.Rows[index]["angle"];
        }

        public double GetFactor(int index)
        {
            return (double)_angles.Rows[index]["factor"];
        }


        public void Add(double angle, double factor)
        {
            DataRow newRow = _angles.NewRow();
            newRow["angle"] = angle; newRow["factor"] = factor;
            _angles.Rows.Add(newRow);
        }

        public void Remove(DataRow dataRow)
        {
            _angles.Rows.Remove(dataRow);
        }

        /// <summary>
        /// Swaps the tilt modes offered for the new edition; an edition not listed leaves no
        /// choices (null).
        /// </summary>
        public void EditionChanged(Edition newEdition)
        {
            switch (newEdition)
            {
                case Edition.LM632019: TiltStatuses = LM632019.TiltStatus; break;
                case Edition.LM632002: TiltStatuses = LM632002.TiltStatus; break;
                case Edition.LM631995: TiltStatuses = LM631995.TiltStatus; break;
                case Edition.LM631991: TiltStatuses = LM631991.TiltStatus; break;
                case Edition.LM631986: TiltStatuses = LM631986.TiltStatus; break;
                default: TiltStatuses = null; break;
            }
        }

        /// <summary>
        /// Loads a standalone tilt file: spaces and line breaks both separate, so each number
        /// becomes its own entry and OpenInclude counts them one per entry.
        /// </summary>
        public void Open(string tiltFilePath)
        {
            var text = File.ReadAllText(tiltFilePath);
            string[] delimiterStrings = { " ", "\r\n", "\n" };
            var lines = new List<string>(text.Split(delimiterStrings, StringSplitOptions.RemoveEmptyEntries));

            OpenInclude(lines);
        }
        /// <summary>
        /// Writes the table in the given edition's layout, without any TILT= line.
        /// </summary>
        public void Save(Edition edition, string tiltFilePath)
        {
            var text = SaveInclude(edition);
            File.WriteAllText(tiltFilePath, text);
        }

        #region Store
        public void OpenTilt(List<string> lines, string iesFilePath)
        {
            // Every field is reset first so values from an earlier file do not survive this load.
            SelectedTiltStatus = TiltStatus.NONE;
            FilePath = "";
            LampToLuminaireGeometry = 0;
            NumberOfTiltAngles = 0;
            _angles.Rows.Clear();
            
            bool isTilt = false;
            // Iterates over a copy because lines is edited in the loop; every line before the
            // first TILT= line is removed from the caller's list, and later lines are kept.
            foreach (var l in new List<string>(lines))
            {
                if (l.ToUpper().StartsWith("TILT=", StringComparison.CurrentCultureIgnoreCase))
                {
                    isTilt = true;
                }
                else if (!isTilt)
                {
                    lines.Remove(l);
                }
            }

            // The TILT= line is removed too, so for NONE and FILE the list now begins with the
            // line after it; words[1] is the text after "=".
            string[] words = lines[0].Split(separator, StringSplitOptions.RemoveEmptyEntries);
            lines.Remove(lines[0]);

            if (words[1] == "NONE")
            {
                SelectedTiltStatus = TiltStatus.NONE;
                return;
            }
            else if (words[1] == "INCLUDE")
            {
                SelectedTiltStatus = TiltStatus.INCLUDE;

                OpenInclude(lines);
            }
            else
            {
                SelectedTiltStatus = TiltStatus.FILE;

                FilePath = words[1];

                // A relative tilt path is resolved against the IES file's folder: an IES file in
                // /data with TILT=lamp.tlt loads /data/lamp.tlt; an absolute path is used as
                // given.
                var directory = Path.GetDirectoryName(Path.GetFullPath(iesFilePath)) ?? throw new LogicException();
                string filename = Path.GetFullPath(words[1], directory);
                if (!File.Exists(filename)) throw new Exception();
                var text = File.ReadAllText(filename);
                string[] delimiterStrings = { " ", "\r\n", "\n" };
                List<string> tiltFileLines = new List<string>(text.Split(delimiterStrings, StringSplitOptions.RemoveEmptyEntries));

                OpenInclude(tiltFileLines);
            }
        }

        /// <summary>
        /// For FILE the written line names FilePath while the table itself goes to tiltPath; for
        /// INCLUDE the table follows the TILT line directly.
        /// </summary>
        public string SaveTilt(Edition edition, string tiltPath)
        {
            string r = "TILT=";
            switch (SelectedTiltStatus)
            {
                case TiltStatus.NONE:
                    r += "NONE" + Environment.NewLine;
                    break;
                case TiltStatus.INCLUDE:
                    r += "INCLUDE" + Environment.NewLine;
                    r += SaveInclude(edition);
                    break;
                case TiltStatus.FILE:
                    if (string.IsNullOrEmpty(FilePath)) throw new Exception("TILT FilePath is Null or Empty.");
                    r += FilePath + Environment.NewLine;
                    SaveFile(tiltPath, SaveInclude(edition));
                    break;
                default:
                    break;
            }

            return r;
        }

        #endregion

        #region File OPEN/SAVE
        /// <summary>
        /// Consumes entries from the front of lines: geometry, count, then whole entries until at
        /// least count angles are read, then the same for factors. An entry may hold several
        /// space-separated values, so a count of 5 can be met by "0 22.5 45" and "67.5 90".
        /// </summary>
        private void OpenInclude(List<string> lines)
        {
            var delimiter = " ";
            LampToLuminaireGeometry = int.Parse(lines[0]);
            lines.RemoveAt(0);

            int count = int.Parse(lines[0]);
            lines.RemoveAt(0);

            _angles.Rows.Clear();
            var tiltAngles = new List<double>();
            int index = 0;
            while (index < count)
            {
                var angles = lines[0].Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                index += angles.Length;
                for (int i = 0; i < angles.Length; i++)
                {
                    tiltAngles.Add(double.Parse(angles[i], CultureInfo.InvariantCulture));
                }
                lines.RemoveAt(0);
            }

            var tiltFactors = new List<double>();
            index = 0;
            while (index < count)
            {
                var factors = lines[0].Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                index += factors.Length;
                for (int i = 0; i < factors.Length; i++)
                {
                    tiltFactors.Add(double.Parse(factors[i], CultureInfo.InvariantCulture));
                }
                lines.RemoveAt(0);
            }

            // Each row pairs an angle with the factor at the same position; every Add raises
            // RowChanged, which updates NumberOfTiltAngles.
            for (int i = 0; i < tiltAngles.Count; i++)
            {
                DataRow newRow = _angles.NewRow();
                newRow["angle"] = tiltAngles[i]; newRow["factor"] = tiltFactors[i];
                _angles.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Dispatches to the writer of the chosen edition; an edition not listed yields an empty
        /// string.
        /// </summary>
        private string SaveInclude(Edition edition)
        {
            var text = "";

            switch (edition)
            {
                case Edition.LM632019: text = LM632019.SaveTilt(this); break;
                case Edition.LM632002: text = LM632002.SaveTilt(this); break;
                case Edition.LM631995: text = LM631995.SaveTilt(this); break;
                case Edition.LM631991: text = LM631991.SaveTilt(this); break;
                case Edition.LM631986: text = LM631986.SaveTilt(this); break;
                default: break;
            }

            return text;
        }


        #region Save
        /// <summary>
        /// Creates the file, or overwrites it if it exists, with the given text.
        /// </summary>
        private static void SaveFile(string filename, string text)
        {
            using (StreamWriter sw = new(filename))
            {
                sw.Write(text);
                sw.Close();
            }
        }
        #endregion
        #endregion
    }
}
