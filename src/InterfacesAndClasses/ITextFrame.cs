/*
 * Frame contracts for text, commands, check state, editing and choosing from options.
 * ITextEditorFrame combines text with editor state, and ISelectorFrame adds indexed options on top
 * of it.
 */
namespace SolmeTix
{
    public interface ITextFrame : IFrame
    {
        string Text { get; set; }
        string DisplayText { get; }
    }

    public interface ICommandFrame : IFrame
    {
        void Execute();
    }

    public interface ICheckBoxFrame : ITextFrame
    {
        /// <summary>
        /// Nullable so a third state can be shown besides checked and unchecked.
        /// </summary>
        bool? Checked { get; set; }
    }

    public interface IEditorFrame : IFrame
    {
        bool Active { get; set; }
        string Hint { get; }
        string DisplayHint { get; }
        int MaxLength { get; }
    }

    public interface ITextEditorFrame : ITextFrame, IEditorFrame
    {
    }

    public interface ISelectorOption
    {
        string DisplayText { get; }
    }

    public interface ISelectorFrame : ITextEditorFrame
    {
        IEnumerable<ISelectorOption> Items { get; }
        int ItemsCount { get; }
        ISelectorOption GetItemAtIndex(int index);
        int SelectedItemIndex { get; set; }
    }

    public enum InputType
    {
        Text,
        Number,
        Password,
    }

    public enum EditorRequestType
    {
        None,
        Done,
        Next,
        Search,
    }
}
