/*
 * Turns event arguments into a pair of the associated element and the arguments, so a command
 * bound to the event receives both the sender and the args.
 */
using System;
using Reactive.Bindings.Interactivity;

namespace GalmeRen.Utils.Converters
{
    public class EventConverter : DelegateConverter<EventArgs, (object Sender, EventArgs EventArgs)>
    {
        protected override (object Sender, EventArgs EventArgs) OnConvert(EventArgs source) => (AssociateObject!, source);
    }
}
