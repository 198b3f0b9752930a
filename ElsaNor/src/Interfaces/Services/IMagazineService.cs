/*
 * Returns magazine articles, 200 per page by default and optionally for one rubric, and the rubric
 * list.
 */
using System.Threading.Tasks;
using ElsaNor.Models;
using ElsaNor.Models.Magazine;

namespace ElsaNor.Interfaces.Services
{
    public interface IMagazineService
    {
        Task<ApiListItems<MagazineArticleItem>> GetMagazineArticles(int itemsPerPage = 200, int? rubric = null);

        Task<ApiListItems<Rubric>> GetMagazineRubric();
    }
}
