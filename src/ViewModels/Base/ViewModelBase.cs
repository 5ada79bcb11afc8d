/*
 * Holds what every screen model shares: the navigation service, notifying busy and offline flags,
 * and empty virtual hooks for initialisation, connectivity changes and appearing or disappearing
 * that subclasses override.
 */
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Branevel.Mobile.Services.Navigation;

namespace Branevel.Mobile.ViewModels.Base
{
    public abstract class ViewModelBase : BindableObject
    {
        #region protected members
        protected readonly INavigationService _navigationService;
        protected bool _isBusy;
        #endregion

        private bool _isNotConnected;
        public bool IsNotConnected
        {
            get => _isNotConnected;
            set
            {
                _isNotConnected = value;
                OnPropertyChanged("IsNotConnected");
            }
        }

        /// <summary>
        /// Virtual so a subclass can add side effects; such an override reads and writes the
        /// protected field directly.
        /// </summary>
        public virtual bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                OnPropertyChanged("IsBusy");
            }
        }

        public ViewModelBase(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        /// <summary>
        /// Returns an already completed task, so an override may call it last without adding any
        /// waiting.
        /// </summary>
        public virtual Task InitializeAsync(object navigationData)
        {
            return Task.CompletedTask;
        }

        public virtual void OnConnectivityChanged(bool isConnected, ConnectivityChangedEventArgs e)
        {

        }

        public virtual void OnAppearing()
        {

        }

        public virtual void OnDisappearing()
        {
        }
    }
}
