/*
 * Holds one deal row for binding. Coupon, NoMoreUniqueCouponsAvailable and IsUniqueCouponsHide
 * raise change notifications, and these are the three that DealsViewModel changes after creating a
 * row, when a unique coupon is fetched or runs out. The other properties are set once through an
 * object initializer, and a bound view would not see later writes to them.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace Branevel.Mobile.ViewModels
{
    public class DealItemViewModel : BindableObject
    {
        private string _title;
        private string _value;
        private bool _isFreeDelivery;
        private bool _isGift;
        private List<string> _conditions;
        private string _coupon;
        private int _id;
        private bool _isCumulativeCashback;
        private bool _noMoreUniqueCouponsAvailable;
        private bool _isUniqueCouponsHide;

        public DealItemViewModel()
        {
        }

        public string Title { get => _title; set => _title = value; }
        public string Value { get => _value; set => _value = value; }
        public bool IsFreeDelivery { get => _isFreeDelivery; set => _isFreeDelivery = value; }
        public bool IsGift { get => _isGift; set => _isGift = value; }
        public List<string> Conditions { get => _conditions; set => _conditions = value; }
        public string Coupon
        {
            get => _coupon;
            set
            {
                _coupon = value;
                OnPropertyChanged(nameof(Coupon));
            }
        }
        public int Id { get => _id; set => _id = value; }
        public bool IsCumulativeCashback { get => _isCumulativeCashback; set => _isCumulativeCashback = value; }

        /// <summary>
        /// Set to true when fetching a unique coupon returns null or throws.
        /// </summary>
        public bool NoMoreUniqueCouponsAvailable
        {
            get => _noMoreUniqueCouponsAvailable;
            set
            {
                _noMoreUniqueCouponsAvailable = value;
                OnPropertyChanged(nameof(NoMoreUniqueCouponsAvailable));
            }
        }

        /// <summary>
        /// True keeps the coupon hidden; it starts true for unique-coupon deals that are not open
        /// and is cleared once GetCoupon returns a coupon.
        /// </summary>
        public bool IsUniqueCouponsHide
        {
            get => _isUniqueCouponsHide;
            set
            {
                _isUniqueCouponsHide = value;
                OnPropertyChanged(nameof(IsUniqueCouponsHide));
            }
        }
    }
}
