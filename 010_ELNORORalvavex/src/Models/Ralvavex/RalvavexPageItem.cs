/*
 * Holds one page entry's type, image, four text fields and visibility as observable properties
 * whose generated setters raise PropertyChanged.
 */
using ELNORO.Data.Models.Ralvavex;
using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.Ralvavex
{
    public partial class RalvavexPageItem : ObservableObject
    {
        [ObservableProperty]
        private RalvavexPageItemType _type;

        /// <summary>
        /// Image arrays are compared by reference, so changing bytes inside the same array raises
        /// no notification.
        /// </summary>
        [ObservableProperty]
        private byte[] _image;

        [ObservableProperty]
        private string _text01;

        [ObservableProperty]
        private string _text02;

        [ObservableProperty]
        private string _text03;

        [ObservableProperty]
        private string _text04;

        [ObservableProperty]
        private bool _isVisible;
    }
}
