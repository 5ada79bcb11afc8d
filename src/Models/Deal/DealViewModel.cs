/*
 * Models for deals: a deal's texts and flags, the interfaces a shop model implements for cashback,
 * the kind of commission value, and the scroll view and expander handed over when a deal's
 * conditions expander is toggled.
 */
using CommunityToolkit.Maui.Views;

namespace Branevel.Mobile.Models.Deal
{
    public class DealViewModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string DealValue { get; set; }
        public bool IsFreeDelivery { get; set; }
        public string Conditions { get; set; }
        public string ExpirationDateString { get; set; }
        public string Coupon { get; set; }
        public bool IsNotCumulative { get; set; }
        public bool IsUniqueCoupons { get; set; }
        public bool Open { get; set; }
    }

    public interface ICashbackDescriptionViewModel
    {
        /// <summary>
        /// Refers to the Shop models' types, so a model implementing this interface carries both
        /// the description and the conditions.
        /// </summary>
        Shop.CashbackDescriptionViewModel CashbackDescription { get; set; }
        Shop.ConditionsViewModel CashbackConditions { get; set; }
    }

    public interface ICashBackViewModel
    {
        bool IsCashback { get; set; }
        string CashbackValue { get; set; }
        CommissionValueType CashbackType { get; set; }
    }

    /// <summary>
    /// Kind of a CashbackType value; Percentage is 0 and Fixed is 1.
    /// </summary>
    public enum CommissionValueType
    {
        Percentage,
        Fixed
    }

    /// <summary>
    /// What the deals view hands to ToggleConditionsCommand when a deal's conditions expander is toggled.
    /// </summary>
    public class ToggleConditionsModel
    {
        public ScrollView ScrollView { get; set; }
        public Expander Expander { get; set; }
    }
}
