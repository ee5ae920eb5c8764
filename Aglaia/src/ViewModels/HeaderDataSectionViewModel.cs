/*
 * Keeps the label of one header field in step with the file edition: it listens to the edition
 * section of the shared LM63 model and switches the label text whenever the edition changes.
 */
using Prism.Mvvm;

using IESNA;

namespace Aglaia.ViewModels
{
    public class HeaderDataSectionViewModel : BindableBase
    {
        private static readonly string FutureUseText = "Future Use";
        private static readonly string FileGenerationTypeText = "File Generation Type";
        /// <summary>
        /// Starts with the LM-63-19 label and changes only when an edition event arrives.
        /// </summary>
        private string _futureUse = FileGenerationTypeText;

        public string FutureUse
        {
            get { return _futureUse; }
            set { SetProperty(ref _futureUse, value); }
        }
        public LM63 LM63 { get; set; }

        public HeaderDataSectionViewModel(LM63 lm63)
        {
            LM63 = lm63;
            LM63.EditionSection.EditionChanged += EditionSection_EditionChanged;
        }
        private void EditionSection_EditionChanged(Edition newEdition)
        {
            FutureUse = newEdition == Edition.LM632019 ? FileGenerationTypeText : FutureUseText;
        }
    }
}
