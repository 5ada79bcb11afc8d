/*
 * Flattens a shop's cashback descriptions and conditions into two lists of bullet-point strings
 * for display. A static description gives one line. A dynamic item gives one line per description
 * text, each prefixed by the item's value. The static condition, if it is not blank, comes before
 * the dynamic ones, and missing objects or lists yield empty lists rather than errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branevel.Mobile.Models.Shop;

namespace Branevel.Mobile.ViewModels
{
    /// <summary>
    /// The shop's cashback descriptions and conditions, as bullet lists.
    /// </summary>
    public class ShopInfosViewModel : BuyingModalBaseViewModel
    {
        public List<string> CashbackDescriptions { get; } = new List<string>();

        public List<string> CashbackConditions { get; } = new List<string>();

        public ShopInfosViewModel(ShopNativeAppViewModel shopNativeAppViewModel, Action closeModal) : base(shopNativeAppViewModel, closeModal)
        {
            var description = shopNativeAppViewModel?.CashbackDescription;
            foreach (var item in description?.StaticList ?? new List<CashbackStaticDescriptionsViewModel>())
            {
                // Trim drops the space left when Value or Description is null or empty. For
                // example, Value '5%' with an empty Description gives '5%'.
                CashbackDescriptions.Add(GetBulletPointString($"{item.Value} {item.Description}".Trim()));
            }
            foreach (var item in description?.Dynamic ?? new List<CashbackDynamicDescriptionsViewModel>())
            {
                // A dynamic item with Value '10%' and two descriptions adds two lines, '10% first
                // text' and '10% second text', each passed through GetBulletPointString.
                CashbackDescriptions.AddRange((item.Descriptions ?? new List<string>()).Select(d => GetBulletPointString($"{item.Value} {d}".Trim())));
            }

            var conditions = shopNativeAppViewModel?.CashbackConditions;
            if (!string.IsNullOrWhiteSpace(conditions?.Static))
            {
                CashbackConditions.Add(GetBulletPointString(conditions.Static));
            }
            CashbackConditions.AddRange((conditions?.Dynamic ?? new List<string>()).Select(GetBulletPointString));
        }
    }
}
