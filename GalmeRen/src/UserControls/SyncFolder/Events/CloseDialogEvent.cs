/*
 * A Prism pub/sub event whose subscribers receive a single bool payload.
 */
using Prism.Events;

namespace GalmeRen.UserControls.SyncFolder.Events
{
    public class CloseDialogEvent : PubSubEvent<bool>
    {
        public CloseDialogEvent() { }
    }
}
