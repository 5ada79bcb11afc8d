/*
 * Carries what the native shop screen shows: the shop's deals, its cashback description and
 * conditions, and ready-made cashback strings next to the numeric rate, type and flags. It
 * implements both cashback view-model interfaces so shared cashback display code can take it.
 */
using Branevel.Mobile.Models.Deal;

namespace Branevel.Mobile.Models.Shop
{
    public class ShopNativeAppViewModel : ICashbackDescriptionViewModel, ICashBackViewModel
    {
        public ICollection<DealViewModel> Deals { get; set; }
        public CashbackDescriptionViewModel CashbackDescription { get; set; }
        public ConditionsViewModel CashbackConditions { get; set; }
        public string CashbackInfos { get; set; }
        public string CashbackValue { get; set; }
        public string CashbackBeforeIncreaseValue { get; set; }
        public bool IsCashback { get; set; }
        public bool CashbackIsIncrease { get; set; }
        public decimal CashbackRate { get; set; }

        public CommissionValueType CashbackType { get; set; }
        public MobileAffiliateOpeningType MobileAffiliateOpeningType { get; set; }
        public bool IsCumulativeCashback { get; set; }

        public bool RefuseSupportRequests { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// StaticList pairs one value with one description, while each Dynamic entry pairs one value
    /// with a list of descriptions.
    /// </summary>
    public class CashbackDescriptionViewModel
    {
        public List<CashbackStaticDescriptionsViewModel> StaticList { get; set; }
        public List<CashbackDynamicDescriptionsViewModel> Dynamic { get; set; }
    }

    public class CashbackStaticDescriptionsViewModel
    {
        public string Value { get; set; }
        public string Description { get; set; }
    }

    public class CashbackDynamicDescriptionsViewModel
    {
        public string Value { get; set; }
        public List<string> Descriptions { get; set; }
    }

    /// <summary>
    /// Conditions come as one Static text plus a list of Dynamic lines.
    /// </summary>
    public class ConditionsViewModel
    {
        public string Static { get; set; }
        public List<string> Dynamic { get; set; }
    }
}
