/*
 * Base for buying modals: CloseCommand runs the close action passed in by the creator and does
 * nothing when that action is null, and GetBulletPointString prefixes text with a bullet and a
 * space.
 */
using System;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Branevel.Mobile.Models.Shop;

namespace Branevel.Mobile.ViewModels
{
    public abstract class BuyingModalBaseViewModel : BindableObject
    {
        private static readonly string _bulletPointChar = "•";

        private readonly Action _closeModal;

        public ICommand CloseCommand => new Command(Close);

        public BuyingModalBaseViewModel(ShopNativeAppViewModel shopNativeAppViewModel, Action closeModal)
        {
            _closeModal = closeModal;
        }
        
        private void Close()
        {
            _closeModal?.Invoke();
        }

        protected string GetBulletPointString(string str)
        {
            // For example, "A" becomes "• A".
            return _bulletPointChar + " " + str;
        }
    }
}
