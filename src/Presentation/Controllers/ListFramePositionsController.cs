/*
 * Marks each positioned view model in the list frame's data source with its place in the list.
 * Positions are recomputed at bind time and whenever the data source changes.
 */
using System.Collections;

namespace SolmeTix.Presentation.Controllers;

public class ListFramePositionsController : FrameController<IListFrame>
{
    protected override void Bind()
    {
        SubscribeOnDataSourceChanged(Frame, OnDataSourceChanged);
        OnDataSourceChanged();
    }

    private void OnDataSourceChanged()
    {
        // A data source that isn't an IList leaves the existing positions as they were.
        if (Frame.DataSource is not IList list)
        {
            return;
        }

        for (var i = 0; i < list.Count; i++)
        {
            var item = list[i];

            // Items that aren't view models are skipped but still count toward positions, so in
            // [vm, text, vm] the two view models get First and Last.
            if (item is IPositionedItemVM vm)
            {
                // A one-element list gives Single, and three elements give First, Inner and Last.
                if (list.Count == 1)
                {
                    vm.Position = ItemPositionEnum.Single;
                }
                else if (i == 0)
                {
                    vm.Position = ItemPositionEnum.First;
                }
                else if (i == list.Count - 1)
                {
                    vm.Position = ItemPositionEnum.Last;
                }
                else
                {
                    vm.Position = ItemPositionEnum.Inner;
                }
            }
        }
    }
}
