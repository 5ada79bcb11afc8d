/*
 * Contract for fetching an annex page's content by its AnnexPageEnum id.
 */
using Branevel.Mobile.Models.AnnexPage;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.AnnexPage;

public interface IAnnexPageService
{
    Task<AnnexPageNativeAppViewModel> GetAnnexPage(AnnexPageEnum annexPageId);
}
