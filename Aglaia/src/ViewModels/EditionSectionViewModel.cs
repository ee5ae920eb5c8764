/*
 * Gives the edition view the shared LM63 and every Edition enum value to pick from.
 */
using IESNA;
using Prism.Mvvm;

namespace Aglaia.ViewModels;
public class EditionSectionViewModel : BindableBase
{
    public EditionSectionViewModel(LM63 lm63)
    {
        LM63 = lm63;

        EditionSource = (Edition[])Enum.GetValues(typeof(Edition));
    }

    public LM63 LM63 { get; private set; }
    public Edition[] EditionSource { get; set; }
}
