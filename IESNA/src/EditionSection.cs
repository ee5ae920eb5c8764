/*
 * Tracks which edition of the format is in use and notifies two subscribers whenever it is set.
 * OpenEdition reads the edition marker off the front of the caller's line list. Setting
 * SelectedEdition there calls the keyword and tilt handlers passed to the constructor, in that
 * order. SaveEdition writes the marker back for the current edition.
 */
using IESNA.Exceptions;
using IESNA.Helper;

namespace IESNA
{
    public class EditionSection
        : BindableBase
    {
        public delegate void EditionChangedDelegate(Edition newEdition);
        public event EditionChangedDelegate EditionChanged = null!;

        public Edition[] Editions = (Edition[])Enum.GetValues(typeof(Edition));

        private Edition _selectedEdition;
        public Edition SelectedEdition
        {
            get => _selectedEdition;

            // The event fires on every assignment, even when the value does not change, because
            // the call ignores SetProperty's result.
            set
            {
                SetProperty(ref _selectedEdition, value);

                EditionChanged?.Invoke(_selectedEdition);
            }
        }

        public EditionSection(EditionChangedDelegate forKeywords, EditionChangedDelegate forTilts)
        {
            EditionChanged += forKeywords;
            EditionChanged += forTilts;
        }

        /// <summary>
        /// Drops lines from the front until one matches a known marker exactly, ignoring case;
        /// leading or trailing spaces prevent a match. The marker line is then removed and the
        /// edition set, which runs both handlers. If nothing matches, the list ends up empty and
        /// NotIESNAFileException is thrown.
        /// </summary>
        public void OpenEdition(List<string> lines)
        {
            while (lines.Count > 0)
            {
                if (lines[0].Equals("IES", StringComparison.CurrentCultureIgnoreCase))
                {
                    lines.Remove(lines[0]);
                    SelectedEdition = Edition.LM631986;
                    return;
                }
                else if (lines[0].Equals("IESNA:LM-63-1991", StringComparison.CurrentCultureIgnoreCase))
                {
                    lines.Remove(lines[0]);
                    SelectedEdition = Edition.LM631991;
                    return;
                }
                else if (lines[0].Equals("IESNA:LM-63-1995", StringComparison.CurrentCultureIgnoreCase))
                {
                    lines.Remove(lines[0]);
                    SelectedEdition = Edition.LM631995;
                    return;
                }
                else if (lines[0].Equals("IESNA:LM-63-2002", StringComparison.CurrentCultureIgnoreCase))
                {
                    lines.Remove(lines[0]);
                    SelectedEdition = Edition.LM632002;
                    return;
                }
                else if (lines[0].Equals("IESNA:LM-63-2019", StringComparison.CurrentCultureIgnoreCase))
                {
                    lines.Remove(lines[0]);
                    SelectedEdition = Edition.LM632019;
                    return;
                }

                lines.RemoveAt(0);
            }

            throw new NotIESNAFileException();
        }
        /// <summary>
        /// Any edition outside the first four cases, 2019 included, writes the 2019 marker; every
        /// result ends with a newline.
        /// </summary>
        public string SaveEdition()
        {
            string str;

            switch (SelectedEdition)
            {
                case Edition.LM631986:
                    str = "IES" + Environment.NewLine;
                    break;
                case Edition.LM631991:
                    str = "IESNA:LM-63-1991" + Environment.NewLine;
                    break;
                case Edition.LM631995:
                    str = "IESNA:LM-63-1995" + Environment.NewLine;
                    break;
                case Edition.LM632002:
                    str = "IESNA:LM-63-2002" + Environment.NewLine;
                    break;
                default:
                    str = "IESNA:LM-63-2019" + Environment.NewLine;
                    break;
            }

            return str;
        }
    }
}
