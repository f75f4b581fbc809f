/*
 * A view model whose view awaits InitAsync each time it is shown.
 */
namespace Velvetro.Selmero.POS.ViewModels;

public interface IInitializableView
{
    Task InitAsync();
}
