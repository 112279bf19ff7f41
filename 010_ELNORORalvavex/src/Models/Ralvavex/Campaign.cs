/*
 * Adds an observable IsLast flag to RalvavexAction, with change notification generated by the
 * toolkit.
 */
using ELNORO.Data.Models.Ralvavex;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.Ralvavex
{
    [INotifyPropertyChanged]
    public partial class Campaign : RalvavexAction
    {
        [ObservableProperty]
        private bool _isLast;
    }
}
