/*
 * Prism pub-sub event whose payload is a ViewModelError, so subscribers receive the error object.
 */
using Prism.Events;

namespace QuadaVan.Common.Events
{
    public class AddViewModelErrorEvent : PubSubEvent<ViewModelError> { }
}
