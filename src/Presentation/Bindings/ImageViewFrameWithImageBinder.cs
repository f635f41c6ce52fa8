/*
 * Loads the image control's bitmap from the frame's Uri, at bind time and after any change to
 * Source or Uri, even though both cases read only Uri.
 */
using Avalonia.Media.Imaging;
using Avalonia.Controls;

namespace SolmeTix.Presentation.Bindings;

public class ImageViewFrameWithImageBinder : BindingController<Image, IUriImageFrame>
{
    protected override void Bind()
    {
        SubscribeOnPropertyChanged(Frame, OnFrameSourceChanged);
        UpdateSource();
    }

    private void OnFrameSourceChanged(string propertyName)
    {
        if (propertyName != nameof(Frame.Source) && propertyName != nameof(Frame.Uri))
        {
            return;
        }

        UpdateSource();
    }

    private void UpdateSource()
    {
        // A null Uri clears the image; otherwise a new Bitmap is built on each update.
        if (Frame.Uri == null)
        {
            View.Source = null;
        }
        else
        {
            View.Source = new Bitmap(Frame.Uri);
        }
    }
}
