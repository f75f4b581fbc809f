 /*
  * Keeps a bindable copy of the shared tax list from AppContext.Current, taken at construction and
  * replaced whenever the context reports that its Taxes property changed.
  */
 using System.Collections.ObjectModel;
using Velvetro.Selmero.POS.Domain;

namespace Velvetro.Selmero.POS.ViewModels.Settings;

public class TaxesViewModel : BindableObject, IInitializableView
{
    private Tax? selectedTax;

    private ObservableCollection<Tax> taxes = [];

    public TaxesViewModel()
    {
        AppContext appContext = AppContext.Current;
        Taxes = appContext.Taxes;
        appContext.PropertyChanged += (_, ea) =>
        {
            if (ea.PropertyName == nameof(AppContext.Taxes))
            {
                Taxes = appContext.Taxes;
            }
        };
    }

    public ObservableCollection<Tax> Taxes
    {
        get => taxes;
        set
        {
            if (taxes == value)
            {
                return;
            }

            taxes = value;

            OnPropertyChanged();
        }
    }

    public Tax? SelectedTax
    {
        get => selectedTax;
        set
        {
            // Unlike Taxes, this setter has no equality check, so assigning the same tax still
            // raises PropertyChanged.
            selectedTax = value;

            OnPropertyChanged();
        }
    }

    public async Task InitAsync()
    {
        await Task.CompletedTask;
    }
}
