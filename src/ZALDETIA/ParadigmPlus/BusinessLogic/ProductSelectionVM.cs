/*
 * Builds the tile collection for product-list selection across several brands and filters tiles by
 * search text and selected answers. AddBrand is called once per brand. Under the
 * merge-by-backend-name method it joins tiles that share a backend name into one multi-brand tile,
 * and otherwise gives each tile its own entry. After all brands are added, SortAfterAddingBrands
 * orders the list. Each multi-brand tile takes its displayed properties from its first brand's
 * tile, but matches answers against every brand's sub-tile, translating each question and answer
 * into that sub-tile's brand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public class MultiBrandProductListTileList : IReadOnlyList<MultiBrandProductListTile>
    {
        private List<MultiBrandProductListTile> _list;
        /// <summary>
        /// The index is case-insensitive and is filled only under
        /// MergeMatchingTilesWithSeparateQuestionAnswers, so only that method ever finds an
        /// existing tile to merge into.
        /// </summary>
        private Dictionary<string, MultiBrandProductListTile> _indexForBackendNameMerging;

        public MultiBrandProductListTileList()
        {
            _list = new List<MultiBrandProductListTile>();
            _indexForBackendNameMerging = new Dictionary<string, MultiBrandProductListTile>(StringComparer.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Example: two brands each add a tile "DoubleHung" under the merge method, which gives one
        /// entry with two sub-tiles. Under any other method the same input gives two separate
        /// entries.
        /// </summary>
        public void AddBrand(IEnumerable<ProductListTile> tiles, ProductListTileMergeMethods mergeMethod, string brandImagesPath)
        {
            foreach (var tile in tiles)
            {
                MultiBrandProductListTile multiBrandProductListTile = null;
                if (mergeMethod != ProductListTileMergeMethods.UseFirstBrandTileOnly)
                {
                    if (Equals(mergeMethod, ProductListTileMergeMethods.MergeMatchingTilesWithSeparateQuestionAnswers))
                    {
                        _indexForBackendNameMerging.TryGetValue(tile.BackendName, out multiBrandProductListTile);
                    }
                }

                // No tile with this backend name was found, or merging is off, so a new entry is
                // made. The tile passed here becomes sub-tile 0 and supplies that entry's display
                // data.
                if (multiBrandProductListTile == null)
                {
                    multiBrandProductListTile = new MultiBrandProductListTile(tile, mergeMethod, brandImagesPath);
                    _list.Add(multiBrandProductListTile);
                    if (mergeMethod != ProductListTileMergeMethods.UseFirstBrandTileOnly)
                    {
                        if (Equals(mergeMethod, ProductListTileMergeMethods.MergeMatchingTilesWithSeparateQuestionAnswers))
                        {
                            _indexForBackendNameMerging.Add(tile.BackendName, multiBrandProductListTile);
                        }
                    }
                }
                else
                {
                    // Later brands only add a sub-tile, so their display name, order and image
                    // path are not used for the merged entry.
                    multiBrandProductListTile.AddBrand(tile);
                }
            }
        }

        /// <summary>
        /// Call this after every AddBrand call. Tiles sort by DisplayOrder first, and ties sort by
        /// DisplayName using culture-sensitive comparison. Example: orders 2 and 1 put the order-1
        /// tile first, and two tiles with order 1 sort alphabetically.
        /// </summary>
        public void SortAfterAddingBrands()
        {
            _list.Sort((x, y) =>
            {
                var compareDisplayOrder = x.DisplayOrder.CompareTo(y.DisplayOrder);
                if(compareDisplayOrder != 0)
                {
                    return compareDisplayOrder;
                }
                return String.Compare(x.DisplayName, y.DisplayName);
            });
        }

        public MultiBrandProductListTile this[int index]
        {
            get { return _list[index]; }
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public IEnumerator<MultiBrandProductListTile> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }

    public class MultiBrandProductListTile
    {
        List<ProductListTile> _tiles;
        /// <summary>
        /// Every instance gets its first sub-tile here, so the _tiles[0] reads in the properties
        /// below always have a tile to read.
        /// </summary>
        public MultiBrandProductListTile(ProductListTile tile, ProductListTileMergeMethods mergeMethod, string brandImagesPath)
        {
            _tiles = new List<ProductListTile>(1);
            MergeMethod = mergeMethod;
            AddBrand(tile);
            // The image path is built only from the first brand's folder and tile. An empty
            // ImageLocation leaves ImageFullPath null, which makes HasImageFile false.
            if (!string.IsNullOrEmpty(tile.ImageLocation))
            {
                ImageFullPath = brandImagesPath + "\\" + tile.ImageLocation;
            }
        }
        public void AddBrand(ProductListTile tile)
        {
            _tiles.Add(tile);
        }

        /// <summary>
        /// Search text must appear, ignoring case, in DisplayName, Description or Header. A tile
        /// that passes the search is then accepted if any one of its brand sub-tiles matches all
        /// the questions.
        /// </summary>
        public bool ApplyFilters(MultiBrandProductListQuestionList questions, string searchString)
        {
            if (!string.IsNullOrWhiteSpace(searchString))
            {
                if (this.DisplayName == null || this.DisplayName.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    if (this.Description == null || this.Description.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        if (this.Header == null || this.Header.IndexOf(searchString, StringComparison.CurrentCultureIgnoreCase) < 0)
                        {
                            return false;
                        }
                    }
                }
            }

            var match = false;
            if (questions != null && questions.Count > 0)
            {
                foreach (var subTile in _tiles)
                {
                    if (DoesSubTileMatch(subTile, questions))
                    {
                        match = true;
                        break;
                    }
                }
            }
            else
            {
                // A null or empty question list means no answer filter applies, so only the search
                // text decides.
                return true;
            }
            return match;
        }

        public List<ProductListTile> GetMatchingSubTiles(MultiBrandProductListQuestionList questions)
        {
            var results = new List<ProductListTile>();
            foreach (var subTile in _tiles)
            {
                if (DoesSubTileMatch(subTile, questions))
                {
                    results.Add(subTile);
                }
            }
            return results;
        }

        /// <summary>
        /// Questions are combined with AND and the answers within a question with OR. Each question
        /// and answer is first translated into the sub-tile's brand.
        /// </summary>
        private static bool DoesSubTileMatch(ProductListTile subTile, MultiBrandProductListQuestionList questions)
        {
            //for each question, if the subtile's list of question backend IDs contains that question,
            //then at least one of the answers for that question must match one of the selected answers.
            //if one of the questions does not match the above criteria, the tile is rejected.
            var match = true;
            foreach (var multiBrandQuestion in questions)
            {
                var foundMatchForSelectedAnswer = false;
                var foundSelectedAnswer = false;
                // A question with no selected answers leaves foundSelectedAnswer false, so it
                // never rejects the tile.
                if (multiBrandQuestion.Answers != null && multiBrandQuestion.Answers.Count > 0)
                {
                    foreach (var multiBrandAnswer in multiBrandQuestion.Answers)
                    {
                        foundSelectedAnswer = true;
                        var subTileQuestion = multiBrandQuestion.GetBrandQuestion(subTile.BrandId); //must get the subTile's brand Question
                        var subTileAnswer = multiBrandAnswer.GetBrandAnswer(subTile.BrandId);       //must get the subTile's brand Answer
                        HashSet<Guid> subTileAnswerIDsForQuestion;
                        // If the sub-tile's brand has no version of the question or answer, or the
                        // tile lists no answers for that question, this answer does not count as a
                        // match.
                        if (subTileQuestion != null && subTileAnswer != null && subTile.ProductListAnswers.TryGetValue(subTileQuestion.QuestionID, out subTileAnswerIDsForQuestion))
                        {
                            if (subTileAnswerIDsForQuestion.Contains(subTileAnswer.ID))
                            {
                                foundMatchForSelectedAnswer = true;
                            }
                        }
                    }
                }
                // Example: a tile whose answer IDs for a question include only "white" fails when
                // "black" alone is selected, but passes when both are selected.
                if (foundSelectedAnswer && !foundMatchForSelectedAnswer)
                {
                    match = false;
                    break;
                }
            }
            return match;
        }

        /// <summary>
        /// Returns null when no sub-tile belongs to this brand.
        /// </summary>
        public ProductListTile GetBrandSubTile(int brandID)
        {
            return _tiles.FirstOrDefault(x => x.BrandId == brandID);
        }

        public List<int> GetBrandIDs()
        {
            return _tiles.Select(x => x.BrandId).ToList();
        }

        public string BackendName
        {
            get { return _tiles[0].BackendName; }
        }

        public string DisplayName
        {
            get { return _tiles[0].DisplayName; }
        }

        public string Header
        {
            get { return _tiles[0].Header; }
        }

        public string Description
        {
            get { return _tiles[0].Description; }
        }

        public string InfoLinkURL
        {
            get { return _tiles[0].InfoLinkURL; }
        }

        public string ImageRelativePath
        {
            get { return _tiles[0].ImageLocation; }
        }

        public int ImageBrandId
        {
            get { return _tiles[0].BrandId; }
        }

        /// <summary>
        /// Set only in the constructor, from the first tile added.
        /// </summary>
        public string ImageFullPath { get; private set; }

        public bool HasImageFile
        {
            get { return !string.IsNullOrEmpty(ImageFullPath); }
        }

        public int DisplayOrder
        {
            get { return _tiles[0].DisplayOrder; }
        }

        public string ConfiguratorImagesRelativePath
        {
            get { return _tiles[0].ConfiguratorImagesRelativePath; }
        }

        public ProductListTileMergeMethods MergeMethod { get; private set; }
    }
}
