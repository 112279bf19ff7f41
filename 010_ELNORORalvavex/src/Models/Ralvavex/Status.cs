using CommunityToolkit.Mvvm.ComponentModel;

namespace ELNORO.Ralvavex.Models.Ralvavex;

[INotifyPropertyChanged]
public partial class Status : Data.Models.Ralvavex.Status
{
}
