/*
 * Gives view models a common ReactiveObject base for change notification.
 */
using ReactiveUI;

namespace ControlPanel.Common.ViewModels
{
	public abstract class ViewModelBase : ReactiveObject
    {
    }
}
