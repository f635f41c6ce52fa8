/*
 * Registers a fixed list of binder and controller factories with the composition batch when the
 * module's services are requested. Each registration hands over a lambda rather than a built
 * object, so no binder is constructed while this method runs. Blank lines only group the calls
 * visually; nothing in this code makes one registration depend on another.
 */
using SolmeTix.Presentation.Bindings;
using SolmeTix.Presentation.Controllers;

namespace SolmeTix
{
    public class BindingsModule : Module
    {
        /// <summary>
        /// Every call passes a parameterless factory, so when and how often each binder is created
        /// is left to the batch.
        /// </summary>
        public override void RegisterServices(ICompositionBatch batch)
        {
            batch.RegisterController(() => new FrameWithUIElementBinder());
            batch.RegisterController(() => new FrameWithControlBinder());

            batch.RegisterController(() => new FocusableWithInputBinder());
            batch.RegisterController(() => new ButtonFrameWithButtonBinder());
            batch.RegisterController(() => new CommandFrameWithUIElementBinder());
            batch.RegisterController(() => new ImageViewFrameWithImageBinder());
            batch.RegisterController(() => new TextFrameWithTextBlockBinder());
            batch.RegisterController(() => new TextFrameWithRunBinder());
            batch.RegisterController(() => new StringWithTextBlockBinder());
            batch.RegisterController(() => new ListFrameWithItemsControlBinder());
            batch.RegisterController(() => new ListFrameWithListBoxBinder());
            batch.RegisterController(() => new ListFrameWithContextMenuBinder());
            batch.RegisterController(() => new ProgressBarFrameWithProgressBarBinder());
            batch.RegisterController(() => new ProgressBarWithIndicatorFrameBinder());
            batch.RegisterController(() => new ProgressIndicatorFrameWithProgressBarBinder());
            batch.RegisterController(() => new TextEditorFrameWithTextBoxBinder());
            batch.RegisterController(() => new CheckBoxFrameWithToggleButtonBinder());
            batch.RegisterController(() => new CheckBoxFrameWithCheckBoxBinder());
            batch.RegisterController(() => new ToggleSwitchFrameWithToggleSwitchBinder());
            batch.RegisterController(() => new UnbindableViewBinder());

            batch.RegisterController(() => new PageWithFrameworkElementDataContextBinder()); 
            batch.RegisterController(() => new WindowWithFrameworkElementDataContextBinder()); 
            batch.RegisterController(() => new ViewModelWithFrameworkElementDataContextBinder());

            batch.RegisterController(() => new ButtonFrameWithMenuItemBinding());
            batch.RegisterController(() => new CheckBoxFrameWithMenuItemBinding());

            batch.RegisterController(() => new TextFrameWithMenuItemBinder());

            batch.RegisterController(() => new SelectorFrameWithComboboxBinder());
            batch.RegisterController(() => new AutocompleteFrameWithAutocompleteBoxBinding());

            // These two are registered through the same call as the binders above, with no
            // separate registration path.
            batch.RegisterController(() => new SwitchFrameLanguageController());
            batch.RegisterController(() => new ListFramePositionsController());
        }
    }
}
