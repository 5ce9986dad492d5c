/*
 * Abstract base for view models that carry a TrayDesign, set once at construction and exposed
 * read-only.
 */
using Meltalia.Tray.Data.Dto.Publications;

namespace Meltalia.Tray.Publication.ViewModels
{
    internal abstract class DesignAwareViewModel
    {
        protected DesignAwareViewModel(TrayDesign guiDesign)
        {
            GuiDesign = guiDesign;
        }

        public TrayDesign GuiDesign { get; }
    }
}
