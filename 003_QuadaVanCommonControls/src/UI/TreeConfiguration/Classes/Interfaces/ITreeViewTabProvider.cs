/*
 * Describes a tree-view tab: a tag, caption, visibility, inner and outer image strings, an
 * arbitrary data object and a notification-circle flag, with change notification.
 */
using System.ComponentModel;

namespace QuadaVan.CommonControls.UI.TreeConfiguration.Classes.Interfaces
{
    public interface ITreeViewTabProvider : INotifyPropertyChanged
    {
        string TAG { get; set; }

        string DisplayName { get; set; }

        bool IsVisible { get; set; }

        string TabInnerImage { get; set; }

        string TabOutterImage { get; set; }

        object Data { get; set; }

        bool ShowNotificationCircle { get; set; }
    }
}
