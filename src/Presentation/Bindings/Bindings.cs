/*
 * Connects frame view models to Avalonia controls. Each binder pushes the frame's current state
 * into its control in Bind and keeps it current through property-change subscriptions. Where the
 * control is editable, it also writes user changes back to the frame. Two-way binders use lock
 * flags, detached handlers or equality checks so that a value written into one side does not echo
 * straight back. Unbind overrides detach the event handlers their Bind attached before calling the
 * base Unbind. The list binder also binds each generated item control to its item and unbinds it
 * when that control leaves the visual tree.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Platform;
using Avalonia.Threading;
using Avalonia.Markup.Xaml.Templates;
using System.Collections.Generic;
using Avalonia.Controls.Primitives.PopupPositioning;
using SolmeTix.Platform;
using SolmeTix.Presentation;

namespace SolmeTix.Presentation.Bindings
{
    /// <summary>
    /// Feeds an ItemsControl from Frame.DataSource and makes every generated item control bind to
    /// its own item view model.
    /// </summary>
    public class ListFrameWithItemsControlBinder : BindingController<ItemsControl, IListFrame>
    {
        protected override void Bind()
        {
            // Runs again on each DataSource change, so a replaced collection is handed to the
            // control.
            SubscribeOnPropertyChanged(Frame, nameof(Frame.DataSource), OnDataSourceChanged);
            UpdateDataSource();
        }

        protected override void Unbind()
        {
            // Item controls are bound one by one by the wrapper, so they are unbound here too;
            // otherwise they would stay bound after the list itself is unbound.
            if (View.ItemTemplate is DataTemplateSelectorWrapper dataTemplateSelector)
            {
                dataTemplateSelector.UnbindAllViews();
            }
            base.Unbind();
        }
        
        private void UpdateDataSource()
        {
            // Wrapping only once matters: a second wrapper would capture this wrapper as its
            // parent template, and Build would then call itself endlessly.
            if (View.ItemTemplate is not DataTemplateSelectorWrapper)
            {
                // The constructor reads View.ItemTemplate before this assignment replaces it, so
                // the template set on the control is kept as the real builder.
                View.ItemTemplate = new DataTemplateSelectorWrapper(View, Frame);
            }
            View.ItemsSource = Frame.DataSource;
        }

        private void OnDataSourceChanged()
        {
            UpdateDataSource();
        }

        /// <summary>
        /// Delegates building to the control's original item template and tracks which built
        /// controls it has bound, so it can unbind them on detach or when the whole list is
        /// unbound.
        /// </summary>
        private class DataTemplateSelectorWrapper : IDataTemplate
        {
            /// <summary>
            /// Template the ItemsControl had before it was wrapped; it is used first when set.
            /// </summary>
            private readonly IDataTemplate? _parentItemTemplate;
            /// <summary>
            /// Fallback source: the control's own DataTemplates, searched by item type when no
            /// ItemTemplate was set.
            /// </summary>
            private readonly DataTemplates? _parentDataTemplates;
            /// <summary>
            /// Controls currently bound to an item; entries are removed on detach and all cleared
            /// by UnbindAllViews.
            /// </summary>
            private readonly HashSet<Control> _bindedElements = new();

            [Content]
            public Dictionary<string, IDataTemplate> Templates { get; } = new();

            public DataTemplateSelectorWrapper(ItemsControl view, IListFrame listFrame)
            {
                _parentItemTemplate = view.ItemTemplate;
                _parentDataTemplates = view.DataTemplates;
            }

            public Control Build(object? itemVm)
            {
                var parentTemplate = _parentItemTemplate;
                // The first assignable match wins. For example, for an item of class B deriving
                // from A, with templates for A and then B, the A template is chosen.
                if (parentTemplate == null && _parentDataTemplates != null)
                    parentTemplate = _parentDataTemplates.OfType<DataTemplate>().FirstOrDefault(x => x.DataType?.IsAssignableFrom(itemVm.GetType()) == true);
                if (parentTemplate == null) throw new NotSupportedException("Could not find any suitable DataTemplate");
                var control = parentTemplate.Build(itemVm);
                // The exact type is compared, so a control of a class deriving from
                // ItemsControlItem is rejected as well.
                if (control.GetType() != typeof(ItemsControlItem)) throw new NotSupportedException("You should set ItemsControlItem as root element!");
                var bindedVM = control.GetBindedFrame();
                // A reused control may still be bound to an earlier item. Rebinding happens only
                // when the bound frame is a different object from itemVm, so building again for
                // the same item changes nothing.
                if (!ReferenceEquals(bindedVM, itemVm))
                {
                    if (bindedVM != null)
                    {
                        // Unbinding first also removes the detach handler, so adding it again
                        // below does not register it twice.
                        UnbindElement(control);
                        _bindedElements.Remove(control);
                    }

                    control.BindFrame(itemVm);
                    // Leaving the visual tree releases this item's binding even while the list
                    // stays bound.
                    control.DetachedFromVisualTree += ElementOnDetachedFromVisualTree;
                    _bindedElements.Add(control);
                }
                return control;
            }

            private void ElementOnDetachedFromVisualTree(object? sender, VisualTreeAttachmentEventArgs e)
            {
                if (sender is not Control control) return;
                UnbindElement(control);
                _bindedElements.Remove(control);
            }

            public bool Match(object? itemVm)
            {
                // Any non-null item is accepted; choosing a template by type happens inside Build.
                return itemVm != null;
            }

            public void UnbindAllViews()
            {
                foreach (var bindedElement in _bindedElements)
                {
                    UnbindElement(bindedElement);
                }

                _bindedElements.Clear();
            }
            
            /// <summary>
            /// The detach handler is removed before unbinding, so a later detach cannot unbind the
            /// same control a second time.
            /// </summary>
            public void UnbindElement(Control element)
            {
                element.DetachedFromVisualTree -= ElementOnDetachedFromVisualTree;
                element.UnbindFrameWithChildren();
            }
        }
    }
    /// <summary>
    /// Keeps selection in step both ways between a ListBox holding items and a list frame holding
    /// indexes. It also turns taps into item clicks and requests the next page when the list is
    /// scrolled to the bottom.
    /// </summary>
    public class ListFrameWithListBoxBinder : BindingController<ListBox, IListFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(Frame.SelectedItemsIndexes), OnFrameSelectedItemsChanged);
            View.SelectionChanged += OnViewSelectionChanged;
            View.Tapped += OnViewTapped;
            SubscribeOnScroll();
        }

        private CompositeDisposable? _scrollViewerDisposables;
        private readonly CompositeDisposable _disposables = new CompositeDisposable();
        
        private void SubscribeOnScroll()
        {
            // The ScrollViewer exists only once the template is applied. OfType skips null values,
            // and Take(1) keeps the first real ScrollViewer reported through ScrollProperty.
            View.GetObservable(ListBox.ScrollProperty).OfType<ScrollViewer>().Take(1).Subscribe(sv =>
            {
                _scrollViewerDisposables?.Dispose();
                _scrollViewerDisposables = new CompositeDisposable();
                
                // The cached maximum vertical offset is what the offset handler compares against
                // to detect the bottom.
                sv.GetObservable(ScrollViewer.ScrollBarMaximumProperty).Subscribe(newMax =>
                {
                    _verticalHeightMax = newMax.Y;
                }).DisposeWith(_scrollViewerDisposables);
                
                sv.GetObservable(ScrollViewer.OffsetProperty).Subscribe(offset =>
                {
                    // Only one page request may run at a time; the NextPageLoaded callback clears
                    // this flag.
                    if (_loadingNextPage) return;

                    // This is effectively exact equality. For example, with a maximum of 1200, an
                    // offset of 1200 requests a page, while 1199.5 returns.
                    if (Math.Abs(_verticalHeightMax - offset.Y) > double.Epsilon) return;

                    // Nothing is loaded when the frame is not virtually scrollable or that feature
                    // is disabled.
                    var virtualScrollable = Frame.AsVirtuallyScrollable();

                    if (virtualScrollable is null || !virtualScrollable.Enabled) return;
                    _loadingNextPage = true;
                    
                    // The handler removes itself, so the variable is declared first to let the
                    // lambda refer to it. It runs once per request, whether or not new rows
                    // arrived.
                    Action<bool> complete = null!;
                    complete = (hasNewRows) =>
                    {
                        virtualScrollable.NextPageLoaded -= complete;
                        _loadingNextPage = false;
                    };
                    virtualScrollable.NextPageLoaded += complete;
                    // Subscribing before the request means a NextPageLoaded raised inside
                    // RequestNextPage is still seen, and the flag is cleared.
                    virtualScrollable.RequestNextPage();
                }).DisposeWith(_disposables);
            }).DisposeWith(_disposables);
        }

        protected override void Unbind()
        {
            // The ScrollBarMaximum subscription is held in its own container, so it is disposed
            // separately from _disposables.
            _scrollViewerDisposables?.Dispose();
            _disposables?.Dispose();
            View.Tapped -= OnViewTapped;
            View.SelectionChanged -= OnViewSelectionChanged;
            base.Unbind();
        }

        private void OnViewTapped(object? sender, TappedEventArgs e)
        {
            // A tap counts as a click only when an item is selected, and the selected item is
            // passed rather than the tapped element.
            if (View.SelectedItem == null) return;
            Frame.ItemClick(View.SelectedItem);
        }
        private double _verticalHeightMax;
        private bool _loadingNextPage;
        
        private void OnFrameSelectedItemsChanged()
        {
            // When both sides already agree, nothing is written, which stops a change made in the
            // view from being pushed back into it.
            if (IsSelectedItemsEquals()) return;
            var indexes = Frame.SelectedItemsIndexes;
            if (View.SelectionMode == Avalonia.Controls.SelectionMode.Single)
            {
                // Single mode uses only the first index. For example, [3, 5] selects item 3, while
                // an empty array yields -1 and clears the selection.
                var index = Frame.SelectedItemsIndexes.FirstOrDefault(-1);
                if (index >= 0)
                {
                    View.SelectedItem = Frame.GetItemAtIndex(index);
                    return;
                }
                View.SelectedItem = null;
            }
            else
            {
                // Multiple mode rebuilds the view selection from scratch, in the frame's index
                // order.
                View.SelectedItems?.Clear();
                indexes.Foreach(x => View.SelectedItems?.Add(Frame.GetItemAtIndex(x)));
            }
        }

        private void OnViewSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            if (IsSelectedItemsEquals()) return;
            if (View.SelectionMode == Avalonia.Controls.SelectionMode.Single)
            {
                // Items are turned back into indexes through Frame.IndexOf; an empty single
                // selection writes null rather than an empty array.
                var indexes = View.SelectedItem == null ? null : new[] { Frame.IndexOf(View.SelectedItem) };
                Frame.SelectedItemsIndexes = indexes;
            }
            else
                Frame.SelectedItemsIndexes = View.SelectedItems?.OfType<object>().Select(x => Frame.IndexOf(x)).ToArray();
        }
        /// <summary>
        /// True when the view's selection and the frame's indexes name the same item objects.
        /// Single mode needs exactly one index whose item is the selected one, or no index and no
        /// selection. Multiple mode compares position by position, so the same items in a different
        /// order count as different.
        /// </summary>
        private bool IsSelectedItemsEquals()
        {
            if (View.SelectionMode == Avalonia.Controls.SelectionMode.Single)
            {
                if (View.SelectedItem == null && Frame.SelectedItemsIndexes.Length == 0) return true;
                if (View.SelectedItem != null && Frame.SelectedItemsIndexes.Length != 0 && Frame.SelectedItemsIndexes.Length <= 1 && View.SelectedItem == Frame.GetItemAtIndex(Frame.SelectedItemsIndexes[0])) return true;
            }
            else
            {
                if (Frame.SelectedItemsIndexes.Length != View.SelectedItems!.Count) return false;
                for (var i = 0; i < View.SelectedItems.Count; i++)
                {
                    if (Frame.GetItemAtIndex(Frame.SelectedItemsIndexes[i]) != View.SelectedItems[i]) return false;
                }

                return true;
            }

            return false;
        }
    }
    /// <summary>
    /// Makes a page view model the DataContext of a UserControl.
    /// </summary>
    public class PageWithFrameworkElementDataContextBinder : BindingController<UserControl, IPageVM>
    {
        /// <summary>
        /// Only DataContext is set and no handler is attached, so nothing has to be detached on
        /// unbind.
        /// </summary>
        protected override bool NeedUnbind => false;
        
        protected override void Bind()
        {
            // DataContext is assigned only when it holds a different object.
            if (ReferenceEquals(View.DataContext, Frame))
                return;
            View.DataContext = Frame;
        }
    }
    public class ProgressBarFrameWithProgressBarBinder : BindingController<ProgressBar, IProgressBarFrame>
    {
        protected override void Bind()
        {
            // The range is set before Value so the bar does not clamp Value against the old range.
            // For example, with an old range of 0–100, writing Value 150 first would clamp it to
            // 100 before Maximum became 200.
            View.Minimum = Frame.MinValue;
            View.Maximum = Frame.MaxValue;
            View.Value = Frame.Value;
            
            // Listens to every frame property change; UpdateProgress picks the handled ones by
            // name.
            SubscribeOnPropertyChanged(Frame, UpdateProgress);
        }
        
        private void UpdateProgress(string? propertyName)
        {
            switch (propertyName)
            {
                case nameof(Frame.Value):
                    View.Value = Frame.Value;
                    break;
                case nameof(Frame.MaxValue):
                    // Maximum and Minimum are written only when they differ, while Value is always
                    // written.
                    if (View.Maximum != Frame.MaxValue)
                        View.Maximum = Frame.MaxValue;
                    break;
                case nameof(Frame.MinValue):
                    if (View.Minimum != Frame.MinValue)
                        View.Minimum = Frame.MinValue;
                    break;
            }
        }
    }
    public class ProgressBarWithIndicatorFrameBinder : BindingController<ProgressBar, IndicatorFrame>
    {
        protected override void Bind()
        {
            // The indicator has no amount, so the bar is always indeterminate and only its
            // visibility follows Exists.
            View.IsIndeterminate = true;
            SubscribeOnPropertyChanged(Frame, nameof(IndicatorFrame.Exists), UpdateProgress);
        }

        private void UpdateProgress()
        {
            View.IsVisible = Frame.Exists;
        }
    }
    /// <summary>
    /// Mirrors only the frame's indeterminate flag onto the ProgressBar, once at bind time and
    /// again whenever it changes.
    /// </summary>
    public class ProgressIndicatorFrameWithProgressBarBinder : BindingController<ProgressBar, IProgressIndicatorFrame>
    {
        protected override void Bind()
        {
            View.IsIndeterminate = Frame.IsIndeterminate;
            SubscribeOnPropertyChanged(Frame, UpdateProgress);
        }

        private void UpdateProgress(string? propertyName)
        {
            switch (propertyName)
            {
                case nameof(Frame.IsIndeterminate):
                    View.IsIndeterminate = Frame.IsIndeterminate;
                    break;
            }
        }
    }
    /// <summary>
    /// Keeps the ComboBox items, placeholder and selected index in step with a selector frame; the
    /// selected index flows both ways.
    /// </summary>
    public class SelectorFrameWithComboboxBinder : BindingController<ComboBox, ISelectorFrame>
    {
        protected override void Bind()
        {
            // Items changes go through a direct PropertyChanged handler, which Unbind removes
            // explicitly.
            Frame.PropertyChanged += OnFramePropertyChanged;
            SubscribeOnPropertyChanged(Frame, nameof(IEditorFrame.DisplayHint), OnHintChanged);
            OnHintChanged();
            SubscribeOnPropertyChanged(Frame, nameof(Frame.SelectedItemIndex), UpdateSelectedItem);
            UpdateSelectedItem();
            // UpdateItems sets the index again after ItemsSource is assigned, because the index
            // applied just above may point past items the ComboBox did not yet have.
            UpdateItems();
            // Attached last, so the initial assignments above are not written back to the frame.
            View.SelectionChanged += ViewOnSelectionChanged;
        }

        private void OnHintChanged()
        {
            View.PlaceholderText = Frame.DisplayHint;
        }

        protected override void Unbind()
        {
            View.SelectionChanged -= ViewOnSelectionChanged;
            Frame.PropertyChanged -= OnFramePropertyChanged;
            base.Unbind();
        }
        
        private void OnFramePropertyChanged(object? sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(Frame.Items)) UpdateItems();
        }

        private bool _lockSelection;
        private void UpdateItems()
        {
            // Selection changes raised while ItemsSource is replaced are ignored, so they cannot
            // overwrite Frame.SelectedItemIndex; the frame's index is then applied again.
            _lockSelection = true;
            View.ItemsSource = Frame.Items;
            _lockSelection = false;
            View.SelectedIndex = Frame.SelectedItemIndex;
        }
        
        private void ViewOnSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            // Equal indexes mean the change came from the frame side, so nothing is written back.
            if (_lockSelection || View.SelectedIndex == Frame.SelectedItemIndex) return;
            Frame.SelectedItemIndex = View.SelectedIndex;
        }

        private void UpdateSelectedItem()
        {
            View.SelectedIndex = Frame.SelectedItemIndex;
        }
    }
    /// <summary>
    /// Shows a plain string once; nothing is subscribed, so nothing needs undoing on unbind.
    /// </summary>
    public class StringWithTextBlockBinder : BindingController<TextBlock, string>
    {
        protected override bool NeedUnbind => false;
        
        protected override void Bind()
        {
            View.Text = Frame;
        }
    }
    /// <summary>
    /// Binds a TextBox to a text editor frame. While the frame is active, the box shows and edits
    /// Text. Otherwise it shows DisplayText, and typing is not written back.
    /// </summary>
    class TextEditorFrameWithTextBoxBinder : BindingController<TextBox, ITextEditorFrame>
    {
        protected override void Bind()
        {
            UpdateText();
            UpdateMaxLength();
            UpdateFocus();
            UpdateHint();
            Frame.PropertyChanged += OnFramePropertyChanged;
            // The unbind action detaches from this captured TextBox instance.
            var view = View;
            view.TextChanged += OnViewTextChanged;
            RunWhenUnbind(() =>
            {
                view.TextChanged -= OnViewTextChanged;
                Frame.PropertyChanged -= OnFramePropertyChanged;
            });
        }

        private void OnFramePropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITextFrame.DisplayText))
                UpdateText();
            if (e.PropertyName == nameof(ITextFrame.Text))
                UpdateText();
            if (e.PropertyName == nameof(IEditorFrame.MaxLength))
                UpdateMaxLength();
            if (e.PropertyName == nameof(IEditorFrame.Hint))
                UpdateHint();
            if (e.PropertyName == nameof(IEditorFrame.DisplayHint))
                UpdateHint();
            // MaxLength is checked on every frame property change, but UpdateMaxLength writes only
            // when the value differs.
            UpdateMaxLength();
            // A change of Active switches which text is shown and may require taking focus.
            if (e.PropertyName != nameof(Frame.Active)) return;
            UpdateFocus();
            UpdateText();
            UpdateMaxLength();
        }

        private void UpdateHint()
        {
            View.Watermark = Frame.DisplayHint;
        }
        private void UpdateText()
        {
            string strValue;
            if (Frame.Active)
            {
                // For example, an active frame with a null Text shows an empty box.
                strValue = Frame.Text ?? string.Empty;
            }
            else
            {
                strValue = Frame.DisplayText ?? string.Empty;
            }
            if (View.Text == strValue) return;
            // The handler is detached while writing, so this change made in code is not sent back
            // to Frame.Text. The finally block reattaches it even if the write throws.
            View.TextChanged -= OnViewTextChanged;
            try
            {
                // For a focused box, the selection range is saved and restored around the text
                // replacement, so the user keeps their caret position.
                if (View.IsFocused)
                {
                    var selectionStart = View.SelectionStart;
                    var selectionEnd = View.SelectionEnd;
                    View.Text = strValue;
                    View.SelectionStart = selectionStart;
                    View.SelectionEnd = selectionEnd;
                }
                else
                    View.Text = strValue;
            }
            finally
            {
                View.TextChanged += OnViewTextChanged;
            }
        }
        
        private void UpdateMaxLength()
        {
            if (View.MaxLength == Frame.MaxLength) return;
            View.MaxLength = Frame.MaxLength;
        }
        
        private void UpdateFocus()
        {
            // Focus is taken only for a frame that is visible, enabled and active, and only when
            // the box does not already have it.
            if (!Frame.IsVisible() || !Frame.IsEnabled() || !Frame.Active) return;
            if (!View.IsFocused) View.Focus();
        }

        private void OnViewTextChanged(object? sender, TextChangedEventArgs e)
        {
            // An inactive box shows DisplayText, which must not be written into Text.
            if(!Frame.Active) return;
            Frame.Text = View.Text;
        }
    }
    /// <summary>
    /// Shows the frame's DisplayText as the menu item header and updates it when that text changes.
    /// </summary>
    public class TextFrameWithMenuItemBinder : BindingController<MenuItem, ITextFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
            UpdateText();
        }

        private void UpdateText()
        {
            View.Header = Frame.DisplayText;
        }
    }
    public class TextFrameWithRunBinder : BindingController<Run, TextFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(AbstractTextFrame.DisplayText), UpdateText);
            UpdateText();
        }

        private void UpdateText()
        {
            // A null DisplayText becomes an empty string.
            View.Text = Frame.DisplayText ?? string.Empty;
        }
    }
    /// <summary>
    /// Shows a text frame in a TextBlock, either as plain text or as markdown inlines.
    /// </summary>
    public class TextFrameWithTextBlockBinder : BindingController<TextBlock, ITextFrame>
    {
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayText), UpdateText);
            UpdateText();
            View.PropertyChanged += ViewOnPropertyChanged;
        }
        protected override void Unbind()
        {
            View.PropertyChanged -= ViewOnPropertyChanged;
            base.Unbind();
        }
        private void ViewOnPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
        {
            // Font size, family, weight and foreground changes rebuild the text, and other view
            // property changes are ignored; InlineBuilder is given the view itself.
            if (e.Property.Name is nameof(TextBlock.FontSize) or nameof(TextBlock.FontFamily) or nameof(TextBlock.FontWeight)
                or nameof(TextBlock.Foreground)) UpdateText();
        }
        private void UpdateText()
        {
            // A markdown frame gets a fresh InlineCollection built from DisplayText; other frames
            // set Text directly.
            if (Frame.Is<MarkDown>())
            {
                var inlines = InlineBuilder.MarkdownInlineBuilder(View, Frame.DisplayText ?? string.Empty);
                View.Inlines?.Clear();
                View.Inlines = new InlineCollection();
                View.Inlines.AddRange(inlines);
                // Limits on the number of lines are lifted only on the markdown path; plain text
                // keeps the view's MaxLines.
                View.MaxLines = int.MaxValue;
            }
            else
                View.Text = Frame.DisplayText ?? string.Empty;
        }
    }
    /// <summary>
    /// Binds a ToggleSwitch to a switch frame. Frame texts and the Checked state go to the view,
    /// and user toggles start the frame's check or uncheck process.
    /// </summary>
    public class ToggleSwitchFrameWithToggleSwitchBinder : BindingController<ToggleSwitch, ISwitchFrame>
    {
        /// <summary>
        /// Set while Checked is being written into the view, so ViewOnToggled ignores that change
        /// instead of starting a process.
        /// </summary>
        private bool _lockChecking;
        protected override void Bind()
        {
            SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayOnText), UpdateText);
            SubscribeOnPropertyChanged(Frame, nameof(Frame.DisplayOffText), UpdateText);
            SubscribeOnPropertyChanged(Frame, nameof(Frame.Checked), UpdateChecked);
            UpdateText();
            UpdateChecked();
            View.IsCheckedChanged += ViewOnToggled;
        }
        private void UpdateText()
        {
            View.OnContent = Frame.DisplayOnText;
            View.OffContent = Frame.DisplayOffText;
        }
        private void UpdateChecked()
        {
            // ISwitchFrame describes finishing a check from a child thread, so the view update
            // goes through RunOnUIThread.
            RunOnUIThread(() =>
            {
                _lockChecking = true;
                // A null Checked is shown as off.
                View.IsChecked = Frame.Checked.GetValueOrDefault();
                _lockChecking = false;
            });
        }
        private void ViewOnToggled(object? sender, RoutedEventArgs e)
        {
            if(_lockChecking) return;
            // Switching on starts checking. Without extended behavior, it finishes at once with
            // success; otherwise the frame's owner must call FinishChecking later. Switching off
            // works the same way with the uncheck calls.
            if (View.IsChecked.GetValueOrDefault())
            {
                Frame.StartChecking();
                if (!Frame.ExtendedBehaviorEnabled)
                    Frame.FinishChecking(true);
            }
            else
            {
                Frame.StartUnchecking();
                if (!Frame.ExtendedBehaviorEnabled)
                    Frame.FinishUnchecking(true);
            }
        }

        protected override void Unbind()
        {
            View.IsCheckedChanged -= ViewOnToggled;
            base.Unbind();
        }
    }
    /// <summary>
    /// Does no work in Bind; its only effect is calling the view's own Unbind when the binding
    /// ends.
    /// </summary>
    public class UnbindableViewBinder : BindingController<IUnbindable, object>
    {
        protected override void Bind()
        {
        }
        
        protected override void Unbind()
        {
            View.Unbind();
            base.Unbind();
        }
    }
    /// <summary>
    /// Sets the view model as the DataContext of any visual, skipping the assignment when it is
    /// already that object.
    /// </summary>
    [RunsAfterAll]
    public class ViewModelWithFrameworkElementDataContextBinder : BindingController<Visual, IViewModel>
    {
        protected override bool NeedUnbind => false;
        
        protected override void Bind()
        {
            if (ReferenceEquals(View.DataContext, Frame)) return;
            View.DataContext = Frame;
        }
    }
    /// <summary>
    /// Makes a page view model the DataContext of a window, skipping the assignment when it is
    /// already that object.
    /// </summary>
    public class WindowWithFrameworkElementDataContextBinder : BindingController<Window, IPageVM>
    {
        protected override bool NeedUnbind => false;
        
        protected override void Bind()
        {
            if (ReferenceEquals(View.DataContext, Frame))
                return;
            View.DataContext = Frame;
        }
    }
}
