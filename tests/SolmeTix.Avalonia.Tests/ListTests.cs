/*
 * Headless Avalonia tests check that binding the library's frames to controls keeps both sides in
 * step: list items, selection, clicks, paging, item positions, progress bars and images. Most
 * tests first compose the library's modules with TestApp.Compose, show the control in a window,
 * bind the frame, and then call Dispatcher.UIThread.RunJobs so that layout and queued UI work
 * finish before asserting. Two private test classes stand in for the interfaces the frames use:
 * Positioned stores the position it is given, and Pages counts next-page requests and raises the
 * page-loaded event when asked.
 */
using System.Collections.ObjectModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media.Imaging;
using Avalonia.Threading;
using Avalonia.VisualTree;
using SolmeTix.Platform;
using Xunit;

namespace SolmeTix.Avalonia.Tests
{
    public class ListTests
    {
        /// <summary>
        /// Every item is an ItemsControlItem 30 px high, so tests can find the built items and read
        /// their bound frame. In a 100 px list, 50 items give 1500 px of content, which is enough
        /// to scroll.
        /// </summary>
        private static readonly IDataTemplate ItemTemplate = new FuncDataTemplate<object>((_, _) => new ItemsControlItem { Height = 30 });

        [AvaloniaFact]
        public void ItemsControlBindsEachItemControl()
        {
            TestApp.Compose();
            var first = new[] { new TextFrame(), new TextFrame() };
            var frame = new ListFrame { DataSource = first };
            var view = new ItemsControl { ItemTemplate = ItemTemplate };
            TestApp.Show(view);
            // Binding happens after the window is shown, and RunJobs lets the item containers be
            // created before the visual tree is searched.
            view.BindFrame(frame);
            Dispatcher.UIThread.RunJobs();
            var built = view.GetVisualDescendants().OfType<ItemsControlItem>().ToArray();
            Assert.Equal(first, built.Select(x => x.GetBindedFrame()));

            var second = new[] { new TextFrame() };
            // Swapping DataSource must rebuild the items for the new array. The assertion below
            // checks that none of the earlier items stays bound.
            frame.DataSource = second;
            Dispatcher.UIThread.RunJobs();
            var rebuilt = view.GetVisualDescendants().OfType<ItemsControlItem>().ToArray();
            Assert.Equal(second, rebuilt.Select(x => x.GetBindedFrame()));
            Assert.DoesNotContain(built, x => x.IsBinded());

            // Unbinding the view must also release the items it built.
            view.UnbindFrame();
            Assert.False(rebuilt[0].IsBinded());
        }

        [AvaloniaFact]
        public void ListBoxSelectsAndClicks()
        {
            TestApp.Compose();
            var items = new[] { "a", "b", "c" };
            var clicked = new List<object>();
            var frame = new ListFrame { DataSource = items };
            frame.ItemClicked += clicked.Add;
            var view = new ListBox { ItemTemplate = ItemTemplate };
            var window = TestApp.Show(view);
            view.BindFrame(frame);
            Dispatcher.UIThread.RunJobs();

            // Frame to view: setting indexes selects the matching item. View to frame: the click
            // below moves the frame's indexes to 2 and raises ItemClicked once with the item
            // itself.
            frame.SelectedItemsIndexes = new[] { 1 };
            Assert.Equal("b", view.SelectedItem);
            TestApp.Click(window, view.ContainerFromIndex(2)!);
            Assert.Equal(new[] { 2 }, frame.SelectedItemsIndexes);
            Assert.Equal(new object[] { "c" }, clicked);
            // Clearing the view's selection empties the frame's indexes, and setting the frame's
            // indexes to null clears the view's selection again.
            view.SelectedItem = null;
            Assert.Empty(frame.SelectedItemsIndexes);
            frame.SelectedItemsIndexes = new[] { 0 };
            frame.SelectedItemsIndexes = null;
            Assert.Null(view.SelectedItem);

            // In Multiple mode, several indexes map to SelectedItems in order, and removing one
            // item from SelectedItems updates the indexes.
            view.SelectionMode = SelectionMode.Multiple;
            frame.SelectedItemsIndexes = new[] { 0, 2 };
            Assert.Equal(new object[] { "a", "c" }, view.SelectedItems!.Cast<object>());
            view.SelectedItems.Remove("a");
            Assert.Equal(new[] { 2 }, frame.SelectedItemsIndexes);
        }

        [AvaloniaFact]
        public void ScrollingToTheEndRequestsTheNextPageOnce()
        {
            TestApp.Compose();
            var pages = new Pages();
            var frame = new ListFrame { DataSource = Enumerable.Range(0, 50).ToArray(), Features = { pages } };
            var view = new ListBox { ItemTemplate = ItemTemplate, Height = 100 };
            TestApp.Show(view);
            view.BindFrame(frame);
            Dispatcher.UIThread.RunJobs();
            var scroll = (ScrollViewer)view.Scroll!;

            // Goes to the top and then to the bottom, running jobs after each move so every scroll
            // change is processed before the next one.
            void ScrollDownAndBack()
            {
                scroll.ScrollToHome();
                Dispatcher.UIThread.RunJobs();
                scroll.ScrollToEnd();
                Dispatcher.UIThread.RunJobs();
            }

            // Reaching the end twice while a page is still pending must give only one request.
            ScrollDownAndBack();
            ScrollDownAndBack();
            Assert.Equal(1, pages.Requests);
            // Raising NextPageLoaded(true) ends the pending page, so the next trip to the end
            // makes a second request.
            pages.Loaded();
            ScrollDownAndBack();
            Assert.Equal(2, pages.Requests);
        }

        [AvaloniaFact]
        public void ContextMenuClickCallsItemClick()
        {
            TestApp.Compose();
            var clicked = new List<object>();
            var frame = new ListFrame { DataSource = new[] { "copy", "paste" } };
            frame.ItemClicked += clicked.Add;
            var menu = new ContextMenu { ItemTemplate = ItemTemplate };
            var target = new Border { ContextMenu = menu };
            TestApp.Show(target);
            menu.BindFrame(frame);
            menu.Open(target);
            Dispatcher.UIThread.RunJobs();
            // The menu items live in a popup that is its own top level, so the point is translated
            // into the popup and not into the window. The mouse moves over the item before it is
            // pressed.
            var item = (MenuItem)menu.ContainerFromIndex(1)!;
            var popup = TopLevel.GetTopLevel(item)!;
            var point = item.TranslatePoint(new Point(10, item.Bounds.Height / 2), popup)!.Value;
            popup.MouseMove(point);
            popup.MouseDown(point, MouseButton.Left);
            popup.MouseUp(point, MouseButton.Left);
            Dispatcher.UIThread.RunJobs();
            Assert.Equal(new object[] { "paste" }, clicked);
        }

        [AvaloniaFact]
        public void PositionsFollowTheList()
        {
            TestApp.Compose();
            var items = new ObservableCollection<Positioned> { new Positioned(), new Positioned() };
            var frame = new ListFrame { DataSource = new[] { new Positioned() } };
            // Binds to a bare Border that is never shown. A one-element source must mark its only
            // item as Single.
            new Border().BindFrame(frame);
            Assert.Equal(ItemPositionEnum.Single, ((Positioned[])frame.DataSource)[0].Position);
            // With an observable source, adding a third item recomputes every position, so the old
            // last item becomes Inner.
            frame.DataSource = items;
            items.Add(new Positioned());
            Assert.Equal(new[] { ItemPositionEnum.First, ItemPositionEnum.Inner, ItemPositionEnum.Last }, items.Select(x => x.Position));
        }

        [AvaloniaFact]
        public void ProgressFramesDriveProgressBars()
        {
            TestApp.Compose();
            // The bar must show the frame's minimum and maximum and its latest value, 15, not the
            // initial 12.
            var progress = new ProgressBarFrame { MinValue = 10, MaxValue = 20, Value = 12 };
            var bar = new ProgressBar();
            bar.BindFrame(progress);
            progress.Value = 15;
            Assert.Equal(new[] { 10d, 20d, 15d }, new[] { bar.Minimum, bar.Maximum, bar.Value });

            // An IndicatorFrame makes the bar indeterminate and ties IsVisible to Exists.
            var indicator = new IndicatorFrame();
            var indicatorBar = new ProgressBar();
            indicatorBar.BindFrame(indicator);
            Assert.True(indicatorBar.IsIndeterminate);
            indicator.Exists = true;
            Assert.True(indicatorBar.IsVisible);
            indicator.Exists = false;
            Assert.False(indicatorBar.IsVisible);

            var spinner = new ProgressIndicatorFrame();
            var spinnerBar = new ProgressBar();
            spinnerBar.BindFrame(spinner);
            spinner.IsIndeterminate = true;
            Assert.True(spinnerBar.IsIndeterminate);
        }

        [AvaloniaFact]
        public void ImageLoadsTheFrameUri()
        {
            TestApp.Compose();
            // The Guid gives each run its own file name in the temp folder. The embedded bytes are
            // written as the image file to load.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
            var frame = new UriImageFrame { Uri = path };
            var image = new Image();
            image.BindFrame(frame);
            Assert.IsType<Bitmap>(image.Source);
            // Clearing the Uri must also clear the image's Source.
            frame.Uri = null;
            Assert.Null(image.Source);
            File.Delete(path);
        }

        [AvaloniaFact]
        public void FindsNestedChildren()
        {
            // Uses no window and no Compose. The Border and the named TextBlock are nested inside
            // an inner StackPanel, so the search must go below direct children.
            var named = new TextBlock { Name = "target" };
            var border = new Border { Child = named };
            var panel = new StackPanel { Children = { new TextBlock(), new StackPanel { Children = { border } } } };
            Assert.Same(border, panel.FindChild<Border>());
            Assert.Same(named, panel.FindChildByName<TextBlock>("target"));
        }

        /// <summary>
        /// Receives the position the list assigns, so the test can read it back.
        /// </summary>
        private class Positioned : IPositionedItemVM
        {
            public ItemPositionEnum Position { get; set; }
        }

        /// <summary>
        /// Paging is always enabled. Requests counts calls to RequestNextPage, and Loaded raises
        /// NextPageLoaded with true as a finished page would.
        /// </summary>
        private class Pages : IVirtuallyScrollable
        {
            public int Requests { get; private set; }

            public bool Enabled => true;

            public event Action<bool> NextPageLoaded;

            public void RequestNextPage()
            {
                Requests++;
            }

            public void Loaded()
            {
                NextPageLoaded?.Invoke(true);
            }
        }
    }
}
