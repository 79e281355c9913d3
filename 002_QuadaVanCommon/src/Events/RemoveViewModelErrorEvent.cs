/*
 * Prism pub-sub event carrying a ViewModelError; it is a separate event type from the add-error
 * event.
 */
using Prism.Events;
namespace QuadaVan.Common.Events
{
    public class RemoveViewModelErrorEvent : PubSubEvent<ViewModelError> { }
}
