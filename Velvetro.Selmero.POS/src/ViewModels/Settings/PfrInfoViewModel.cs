/*
 * Mirrors the status of the current processor config from the shared app context, read at
 * construction and refreshed whenever LpfrConfig changes. A null config clears Status to null.
 * InitAsync has no work.
 */
using Velvetro.Selmero.POS.Data.Pfr;

namespace Velvetro.Selmero.POS.ViewModels.Settings
{
    public class PfrInfoViewModel : BindableObject, IInitializableView
    {
        private PfrStatus status;

        public PfrInfoViewModel()
        {
            var appContext = AppContext.Current;
            this.Status = appContext.LpfrConfig?.Status;
            appContext.PropertyChanged += (_, ea) =>
            {
                if (ea.PropertyName == nameof(AppContext.LpfrConfig))
                    this.Status = appContext.LpfrConfig?.Status;
            };
        }

        public PfrStatus Status
        {
            get => this.status;
            set
            {
                if (this.status == value) return;
                this.status = value;
                OnPropertyChanged();
            }
        }

        public async System.Threading.Tasks.Task InitAsync()
        {
            await System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
