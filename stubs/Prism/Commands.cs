// Stand-in for Prism.Core (Prism.Commands.DelegateCommand), not served by any registry here.
// GalmeRen only declares a DelegateCommand property, so this is a plain command that runs an action.
using System.Windows.Input;

namespace Prism.Commands;

public class DelegateCommand(Action execute) : ICommand
{
    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => execute();
}
