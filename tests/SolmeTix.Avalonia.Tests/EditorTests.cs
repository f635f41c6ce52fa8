/*
 * Checks editor frames. Text, hints and maximum length flow between frames and text boxes, combo
 * boxes and autocomplete boxes. Active follows keyboard focus both ways, and selection and Value
 * stay in step with the items list. A second group uses frames alone, with no composition, to
 * check length cutting and index clamping. The last test shows that text set on a box without
 * focus does not reach the frame.
 */
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Xunit;

namespace SolmeTix.Avalonia.Tests
{
    public class EditorTests
    {
        [AvaloniaFact]
        public void TextGoesBothWaysWithTextBox()
        {
            TestApp.Compose();
            var frame = new TextEditorFrame { Hint = "Name", MaxLength = 5 };
            var other = new TextEditorFrame();
            var box = new TextBox();
            var otherBox = new TextBox();
            var window = TestApp.Show(new StackPanel { Children = { box, otherBox } });
            box.BindFrame(frame);
            otherBox.BindFrame(other);
            Assert.Equal("Name", box.Watermark);
            Assert.Equal(5, box.MaxLength);

            // Focusing the box makes its frame active.
            box.Focus();
            Assert.True(frame.Active);
            // Six characters are typed, but MaxLength 5 leaves "hello".
            window.KeyTextInput("hello!");
            Assert.Equal("hello", frame.Text);
            frame.Text = "bye";
            Assert.Equal("bye", box.Text);

            // Activating the other frame moves focus to its box, and the first frame becomes
            // inactive.
            other.Active = true;
            Assert.True(otherBox.IsFocused);
            Assert.False(frame.Active);
        }

        [AvaloniaFact]
        public void SelectorFrameSelectsOnComboBox()
        {
            TestApp.Compose();
            var frame = new AutocompleteFrame<int> { Hint = "Pick", Items = { new SelectorOption<int>(1, "One"), new SelectorOption<int>(2, "Two") } };
            var combo = new ComboBox();
            TestApp.Show(combo);
            combo.BindFrame(frame);
            Assert.Equal("Pick", combo.PlaceholderText);
            frame.Hint = "Choose";
            // A later Hint change also reaches the placeholder.
            Assert.Equal("Choose", combo.PlaceholderText);
            // The combo lists the options by their display texts.
            Assert.Equal(new[] { "One", "Two" }, combo.Items.Select(x => x.ToString()));

            frame.SelectedItemIndex = 1;
            Assert.Equal(1, combo.SelectedIndex);
            combo.SelectedIndex = 0;
            // Selecting index 0 on the combo makes Value the first option's value, 1.
            Assert.Equal(1, frame.Value);
            var changes = new List<string>();
            frame.PropertyChanged += (_, e) => changes.Add(e.PropertyName!);
            // Replacing the items selects the only new option, so Value becomes 3 with a Value
            // change notice and the combo moves to index 0.
            frame.Items = new() { new SelectorOption<int>(3, "Three") };
            Assert.Equal(3, frame.Value);
            Assert.Contains("Value", changes);
            Assert.Equal(0, combo.SelectedIndex);
            frame.Items = null;
            // With no items, Value falls back to the default int 0 and the combo shows no
            // selection (-1).
            Assert.Equal(0, frame.Value);
            Assert.Equal(-1, combo.SelectedIndex);
        }

        [AvaloniaFact]
        public void AutocompleteFrameWorksWithAutoCompleteBox()
        {
            TestApp.Compose();
            var berlin = new SelectorOption<string>("BER", "Berlin");
            var paris = new SelectorOption<string>("PAR", "Paris");
            var frame = new AutocompleteFrame<string>
            {
                Hint = "City",
                MaxLength = 10,
                ItemFilter = (search, item) => item.ToString()!.StartsWith(search ?? ""),
                Items = { berlin, paris },
            };
            var requests = new List<EditorRequestType>();
            frame.ActionRequested += requests.Add;
            var box = new AutoCompleteBox();
            var window = TestApp.Show(box);
            box.BindFrame(frame);
            Assert.Equal("City", box.Watermark);
            Assert.Equal(10, box.MaxLength);
            Assert.Equal(new[] { berlin, paris }, box.ItemsSource!.Cast<object>());
            // The frame's filter is handed to the box as is, so "Par" matches Paris and not
            // Berlin.
            Assert.True(box.ItemFilter!("Par", paris));
            Assert.False(box.ItemFilter!("Par", berlin));

            frame.Active = true;
            // Activating the frame moves keyboard focus into the box.
            Assert.True(box.IsKeyboardFocusWithin);
            window.KeyTextInput("Ber");
            Assert.Equal("Ber", frame.Text);
            frame.Text = "Rome";
            Assert.Equal("Rome", box.Text);

            frame.SelectedItemIndex = 1;
            Assert.Same(paris, box.SelectedItem);
            box.SelectedItem = berlin;
            // Picking Berlin in the box sets Value to its key, "BER".
            Assert.Equal("BER", frame.Value);
            frame.Items = null;
            Assert.Null(box.SelectedItem);
            // Clearing the items clears both the box selection and Value, which falls back to null
            // for string.
            Assert.Null(frame.Value);

            frame.RequestEditorAction(EditorRequestType.Done);
            // An editor action request reaches ActionRequested exactly once with its type.
            Assert.Equal(new[] { EditorRequestType.Done }, requests);
        }

        [AvaloniaFact]
        public void EditorFramesCutTextToMaxLength()
        {
            // No composition is needed here; the frames are used without any view.
            var editor = new TextEditorFrame { Text = "abcdef" };
            var autocomplete = new AutocompleteFrame<int> { Text = "abcdef" };
            editor.MaxLength = 3;
            autocomplete.MaxLength = 3;
            // Lowering MaxLength to 3 cuts the existing "abcdef" to "abc" on both frame types.
            Assert.Equal("abc", editor.Text);
            Assert.Equal("abc", autocomplete.Text);
            editor.Text = "wxyz";
            // Text set after the limit is cut as well: "wxyz" becomes "wxy".
            Assert.Equal("wxy", editor.Text);
        }

        [AvaloniaFact]
        public void SelectionStaysWithinTheItems()
        {
            var frame = new AutocompleteFrame<int> { Items = { new SelectorOption<int>(1, "One"), new SelectorOption<int>(2, "Two") } };
            frame.SelectedItemIndex = 5;
            // With two items, index 5 is clamped to the last index, 1.
            Assert.Equal(1, frame.SelectedItemIndex);
            frame.SelectedItemIndex = -3;
            // Negative indexes become -1, meaning no selection.
            Assert.Equal(-1, frame.SelectedItemIndex);
            // Setting a value that matches no option throws instead of clearing the selection.
            Assert.Throws<ArgumentOutOfRangeException>(() => frame.Value = 3);
        }

        [AvaloniaFact]
        public void InactiveBoxDoesNotWriteIntoTheFrame()
        {
            TestApp.Compose();
            var frame = new TextEditorFrame { Text = "kept" };
            var box = new TextBox();
            box.BindFrame(frame);
            // The box was never focused, so its frame is not active and the new text does not
            // reach the frame.
            box.Text = "typed";
            Assert.Equal("kept", frame.Text);
        }
    }
}
