/*
 * Connects the fiscal processor using a PIN typed by the user. A local handler keeps
 * CanValidatePin equal to "a PIN is entered and no connection is running". A handler on AppContext
 * ends the busy state when LpfrStatus reports Connected or Failed. The Connect command sets the
 * busy flag, awaits the health service and copies the failure message out of the context.
 */
namespace Velvetro.Selmero.POS.ViewModels.Login;

using System.Windows.Input;
using Microsoft.Xaml.Behaviors.Core;
using Velvetro.Selmero.POS.Services;

public class PinEntryViewModel : BindableObject, IInitializableView
{
    private ICommand connect;
    private string errorMessage;
    private string pfrPin;

    private bool isConnecting;
    private bool canValidatePin;

    public PinEntryViewModel(IPfrHealthService pfrHealthService)
    {
        var appContext = AppContext.Current;
        // Recomputes the enable flag whenever either of its inputs changes. For example, with
        // PfrPin "1234" and IsConnecting false it becomes true; while connecting, or with PfrPin "
        // ", it is false.
        PropertyChanged += (_, args) =>
        {
            switch (args.PropertyName)
            {
                case nameof(IsConnecting):
                case nameof(PfrPin):
                    CanValidatePin = !string.IsNullOrWhiteSpace(PfrPin) && !IsConnecting;
                    break;
            }
        };
        appContext.PropertyChanged += (_, args) =>
        {
            // The status can change outside the Connect command, so the busy flag is also cleared
            // here once the state settles on Connected or Failed.
            if (args.PropertyName is nameof(appContext.LpfrStatus))
            {
                switch (appContext.LpfrStatus.State)
                {
                    case Enums.PredefinedConnectionState.CONNECTED_OK or Enums.PredefinedConnectionState.CONNECTED_ERR:
                        IsConnecting = false;
                        break;
                }
            }
        };
        Connect = new ActionCommand(async () =>
        {
            // A blank PIN is ignored here as well, because the command can run even while
            // CanValidatePin is false.
            if (string.IsNullOrWhiteSpace(PfrPin))
            {
                return;
            }

            // Setting this first makes the PropertyChanged handler drop CanValidatePin to false
            // for the whole await.
            IsConnecting = true;
            await pfrHealthService.ConnectAsync(PfrPin);
            // The state is read from the context after the await, so the result depends on
            // ConnectAsync having updated LpfrStatus. ErrorMessage is only written on Failed.
            if (appContext.LpfrStatus.State == Enums.PredefinedConnectionState.CONNECTED_ERR)
            {
                ErrorMessage = appContext.LpfrStatus.Message;
            }

            // Cleared on every path that gets past the blank check, even if the status handler has
            // not fired.
            IsConnecting = false;
        });
    }

    public bool IsConnecting
    {
        get => isConnecting;
        set
        {
            if (isConnecting == value)
            {
                return;
            }

            isConnecting = value;
            OnPropertyChanged(nameof(IsConnecting));
        }
    }

    public bool CanValidatePin
    {
        get => canValidatePin;
        set
        {
            if (canValidatePin == value)
            {
                return;
            }

            canValidatePin = value;
            OnPropertyChanged(nameof(CanValidatePin));
        }
    }

    public string PfrPin
    {
        get => pfrPin;
        set
        {
            if (pfrPin == value)
            {
                return;
            }

            pfrPin = value;
            OnPropertyChanged(nameof(PfrPin));
        }
    }

    public string ErrorMessage
    {
        get => errorMessage;
        set
        {
            if (errorMessage == value)
            {
                return;
            }

            errorMessage = value;
            OnPropertyChanged(nameof(ErrorMessage));
        }
    }


    public ICommand Connect
    {
        get => connect;
        set
        {
            if (connect == value)
            {
                return;
            }

            connect = value;
            OnPropertyChanged(nameof(Connect));
        }
    }

    public async Task InitAsync()
    {
        await Task.CompletedTask;
    }
}
