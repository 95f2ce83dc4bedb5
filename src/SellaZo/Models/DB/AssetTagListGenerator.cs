/*
 * Picks a random set of style tags (for a customer's wish): up to three different product tag
 * names from the style-tag table of the given UserDataService.
 */
using System.Collections.Generic;
using System.Linq;

namespace SellaZo.Models.DB
{
    public class AssetTagListGenerator
    {
        private const int TagCount = 3;
        private readonly UserDataService _userDataService;
        private readonly System.Random _random = new System.Random();

        public AssetTagListGenerator(UserDataService userDataService)
        {
            _userDataService = userDataService;
        }

        public IEnumerable<StyleTag> GenerateAssetTagList()
        {
            var byName = _userDataService.GetStyleTagTable().ToList()
                .Where(x => x.ObjectType == "product" && !string.IsNullOrEmpty(x.TagName))
                .GroupBy(x => x.TagName)
                .Select(g => g.First())
                .ToList();
            return byName.OrderBy(x => _random.Next()).Take(TagCount).ToList();
        }
    }
}
