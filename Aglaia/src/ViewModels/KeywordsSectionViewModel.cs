/*
 * Edits the keyword table of the shared LM63 model. The add commands insert a keyword with an
 * empty value, named either after the clicked menu item or with the placeholder "_". Removal
 * happens in two steps: RemoveCommand only publishes a parameterless event on a process-wide
 * aggregator, and the row to delete is given to RemoveDataTableRow separately by index.
 */
using System.Data;
using System.Windows.Controls;

using IESNA;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace Aglaia.ViewModels
{
    public class RemoveKeywordCommandMessage : EventAggregator
    {
        public RemoveKeywordCommandMessage() { }

        /// <summary>
        /// A single static instance shared by every publisher and subscriber, separate from the
        /// application's injected aggregator.
        /// </summary>
        private static RemoveKeywordCommandMessage _instance = new RemoveKeywordCommandMessage();
        public static RemoveKeywordCommandMessage Instance
        {
            get { return _instance; }
        }
    }
    public class KeywordsSectionViewModel : BindableBase
    {
        public LM63 LM63 { get; private set; }
        public DataTable DataTable { get; private set; }
        public DelegateCommand<MenuItem> AddKeywordCommand { get; }
        public DelegateCommand AddUserDefineCommand { get; }
        public DelegateCommand RemoveCommand { get; }
        public KeywordsSectionViewModel(LM63 lm63)
        {
            LM63 = lm63;
            // The grid binds to the keyword collection's own table, so edits there change the
            // model directly.
            DataTable = LM63.Keywords.DataTable;
            AddKeywordCommand = new DelegateCommand<MenuItem>(AddKeywordCommandExecute);
            AddUserDefineCommand = new DelegateCommand(AddUserDefineCommandExecute);
            RemoveCommand = new DelegateCommand(RemoveCommandExecute);
        }

        private void RemoveCommandExecute()
        {
            RemoveKeywordCommandMessage.Instance.GetEvent<PubSubEvent>().Publish();
        }
        public void RemoveDataTableRow(int index)
        {
            // A negative index, such as -1 for no selection, is ignored.
            if (index < 0)
            {
                return;
            }
            DataTable.Rows.RemoveAt(index);
        }
        private void AddUserDefineCommandExecute()
        {
            LM63.Keywords.Add("_", string.Empty);
        }
        private void AddKeywordCommandExecute(MenuItem menuItem)
        {
            if (menuItem is null)
            {
                return;
            }
            // The menu item's header must be a string; it becomes the keyword name.
            LM63.Keywords.Add((string)menuItem.Header, string.Empty);
        }
    }
}
