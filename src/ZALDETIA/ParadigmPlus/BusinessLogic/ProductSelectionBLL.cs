using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static class BusinessLogicProductLists
    {
        /// <summary>
        /// Sets AssociatedTileCount on every answer of every question. The count is the number of
        /// tiles matching the search string that would still show if that one answer replaced the
        /// question's current selections. For example, if Color has Red selected and Style has
        /// Casement selected, then the count for Color=Blue uses Style=Casement plus Color=Blue.
        /// </summary>
        public static void PopulateProductListTileCounts(MultiBrandProductListQuestionList allQuestions, MultiBrandProductListQuestionList selectedQuestions,MultiBrandProductListTileList allTiles, string searchString)
        {
            var selectedMatchingTiles = new List<MultiBrandProductListTile>();
            foreach (var tile in allTiles)
            {
                // A blank search keeps every tile. Otherwise only the text search is applied here,
                // and the question filters are applied per answer below.
                if (string.IsNullOrWhiteSpace(searchString) || tile.ApplyFilters(null, searchString))
                {
                    selectedMatchingTiles.Add(tile);    
                } 
            }

            // Each question's own selections are dropped first, so its answers are counted against
            // the other questions only. Without this step, every other answer of an already
            // selected question would count as zero.
            foreach (var aq in allQuestions)
            {
                //if aq has some selected answers, it is selected.
                //only create a new filter list that excludes the selected filters if the question is not yet selected.
                //otherwise just take selectedQuestions directly
                var filtersExceptAq = new MultiBrandProductListQuestionList();      //questions identical to selectedQuestions, but without aq
                if (selectedQuestions != null && selectedQuestions.Count > 0)
                {
                    foreach (var sq in selectedQuestions)
                    {
                        // Selected questions are matched by BackendName, not by reference.
                        if (!sq.BackendName.Equals(aq.BackendName)) { filtersExceptAq.AddQuestion(sq); }
                    }
                }

                //for each answer, calculate how many currently visible tiles would be visible if
                //that answer were part of the filters.
                //this requires creating a new list of questions by combining filtersExceptAq and a clone of aq with only one answer selection
                foreach (var aqa in aq.Answers)
                {
                    var tileCount = 0;
                    //fill the temporary question list
                    var tempQuestions = new MultiBrandProductListQuestionList();
                    foreach (var q in filtersExceptAq) { tempQuestions.AddQuestion(q); }
                    // The clone is made with false and then given only the one answer being
                    // counted, so the count reflects that single answer.
                    var tempAQ = aq.Clone(false);
                    tempAQ.Answers.AddAnswer(aqa);
                    tempQuestions.AddQuestion(tempAQ);

                    //count the currently matching tiles that would be selected
                    foreach (var tile in selectedMatchingTiles)
                    {
                        if (tile.ApplyFilters(tempQuestions, null))
                        {
                            tileCount++;
                        }
                    }

                    //set the count in the answer
                    aqa.AssociatedTileCount = tileCount;
                }
            }
        }

        /// <summary>
        /// Creates a new MultiBrandProductListQuestionList based on the provided product list ID and answer selection criteria and adds it to the questions collection.
        /// </summary>
        /// <param name="da">The current data source object.</param>
        /// <param name="productListId">The product list ID.</param>
        /// <param name="questionAnswers">A case-insensitive dictionary where each key name is a question backend name, and its value is a list of the question's answers' backend names.</param>
        /// <param name="questions">An existing multi-brand questions collection that will get the new questions added to it.</param>
        private static void LoadProductListQuestionsForProductList(IAppDataAccess da, int productListId, Dictionary<string, List<string>> questionAnswers, MultiBrandProductListQuestionList questions)
        {
            // If the list has no questions, nothing is added for this brand, not even an empty
            // brand.
            var questionBases = da.GetProductListQuestions(productListId);
            var subQuestionList = new QuestionList();
            if (questionBases != null && questionBases.Count > 0)
            {
                //find all the product list questions that match the criteria.  for each matching question, find the matching selected answer names
                foreach (var selectedQuestionBackendName in questionAnswers.Keys)
                {
                    // This assumes the indexer returns null for an unknown backend name.
                    // Selections naming a question this brand lacks are skipped.
                    var plQuestion = questionBases[selectedQuestionBackendName];
                    if (plQuestion != null)
                    {
                        var matchingAnswerList = new AnswerList();
                        foreach (var selectedAnswerBackendName in questionAnswers[selectedQuestionBackendName])
                        {
                            if (plQuestion.Answers[selectedAnswerBackendName] != null)
                            {
                                matchingAnswerList.Add(plQuestion.Answers[selectedAnswerBackendName]);
                            }
                        }

                        //remove non-selected answers from the question
                        plQuestion.Answers = matchingAnswerList;

                        subQuestionList.Add(plQuestion);
                    }
                }
                questions.AddBrand(subQuestionList, da.CurrentBrandID,da.ConfiguratorImagesRelativePath);
            }
        }

        /// <summary>
        /// Groups the selections by question backend name. Repeated answer names are stored once. A
        /// null input gives an empty dictionary. The keys use the default case-sensitive comparer.
        /// </summary>
        private static Dictionary<string, List<string>> GetQuestionAnswerDictionary(IReadOnlyList<ProductListSelectedAnswer> selections)
        {
            //create a dictionary from the selected answer info
            var answerDictionary = new Dictionary<string, List<string>>();      //key = question backend name, value = list of answer backend names
            if (selections != null)
            {
                foreach (var sliProductListSelection in selections)
                {
                    if (!answerDictionary.ContainsKey(sliProductListSelection.QuestionBackendName))
                    {
                        answerDictionary.Add(sliProductListSelection.QuestionBackendName, new List<string>());
                    }
                    if (!answerDictionary[sliProductListSelection.QuestionBackendName].Contains(sliProductListSelection.AnswerBackendName))
                    {
                        answerDictionary[sliProductListSelection.QuestionBackendName].Add(sliProductListSelection.AnswerBackendName);
                    }
                }
            }
            return answerDictionary;
        }

        /// <summary>
        /// Rebuilds the selected tile and its answered questions from saved parameters. It returns
        /// null when the parameters are incomplete, or when the brand, product list or tile can't
        /// be found.
        /// </summary>
        public static ProductListSelections LoadProductListSelections(
                ProductListSelectionParameters productListParams, 
                MultiBrandDataAccess allDataAccess)
        {
            //needs the brand and tile backend names
            if(productListParams == null || productListParams.IsMissingRequiredData)
            {
                return null;
            }

            //1) find the currently active brand
            IAppDataAccess da = allDataAccess.ProductSelectionBrands.FirstOrDefault(x=>x.CurrentBrandID == productListParams.ProductListTileBrandID);
            if (da == null) { return null; }

            //2) find the product list
            var productList = da.GetProductLists().FirstOrDefault(x => string.Equals(x.BackendName, productListParams.ProductListBackendName, StringComparison.InvariantCultureIgnoreCase));
            if (productList == null) { return null; }

           //3) find the highlighted tile
            var tile = da.GetProductListTile(productList.ID, productListParams.ProductListTileBackendName);
            if (tile == null) { return null; }

            // This tile starts with the selected brand only. Other brands are appended in step 5
            // when the merge method allows it.
            var tileDisplay = new MultiBrandProductListTile(tile, productList.TileMergeMethod, da.ConfiguratorImagesPath);

            //4) load the product list questions, and only include the selected answers
            var allQuestions = new MultiBrandProductListQuestionList();
            var questionAnswers = GetQuestionAnswerDictionary(productListParams.SelectedAnswers);    //question backend names are the keys; answer backend names are in a List that is the value of the key.
            LoadProductListQuestionsForProductList(da,productList.ID, questionAnswers, allQuestions);

            //5) load the product list questions for all other relevant product lists, and only include the selected answers
            if (productList.TileMergeMethod != ProductListTileMergeMethods.UseFirstBrandTileOnly)
            {
                foreach (var otherDA in allDataAccess.ProductSelectionBrands)
                {
                    if (otherDA.CurrentBrandID != da.CurrentBrandID)
                    {
                        var otherDAProductList = otherDA.GetProductLists().FirstOrDefault(x => string.Equals(x.BackendName, productListParams.ProductListBackendName, StringComparison.InvariantCultureIgnoreCase));
                        if (otherDAProductList != null)
                        {
                            //because of the tile merge method, we know these product lists will be the as the original
                            if (Equals(otherDAProductList.TileMergeMethod, productList.TileMergeMethod))
                            {
                                //make OR selections
                                if (productList.TileMergeMethod == ProductListTileMergeMethods.MergeMatchingTilesWithSeparateQuestionAnswers)
                                {
                                    //maybe its okay to just try to load the tile and it questions for this other brand, no assumptions about finding it first
                                    var otherTile = otherDA.GetProductListTile(otherDAProductList.ID, productListParams.ProductListTileBackendName);
                                    if (otherTile != null)
                                    {
                                        tileDisplay.AddBrand(otherTile);
                                        LoadProductListQuestionsForProductList(otherDA, otherDAProductList.ID, questionAnswers, allQuestions);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Brands were appended in brand order, so the combined questions are sorted once at
            // the end.
            allQuestions.SortAfterAddingBrands();

            return new ProductListSelections(tileDisplay, allQuestions, productListParams);
        }

        /// <summary>
        /// Builds the combined questions and tiles from every brand that has this product list.
        /// Product list names are compared ignoring case.
        /// </summary>
        public static void LoadProductList(MultiBrandDataAccess allDataAccess, string productListBackendName, out MultiBrandProductListQuestionList questions, out MultiBrandProductListTileList tiles)
        {
            questions = new MultiBrandProductListQuestionList();
            tiles = new MultiBrandProductListTileList();

            //load everything from everywhere
            foreach (var da in allDataAccess.ProductSelectionBrands)
            {
                //1) find the product list
                var plInfo = da.GetProductLists().FirstOrDefault(x => string.Equals(x.BackendName, productListBackendName, StringComparison.InvariantCultureIgnoreCase));
                if (plInfo != null)
                {
                    var plTiles = da.GetProductListTiles(plInfo.ID);
                    var allowedWindowsets = da.GetFilteredWindowSetIDs();
                    // This keeps a tile only if at least one of its window sets is NOT in the
                    // brand's filtered set. The filtered IDs therefore act as exclusions here.
                    var matchingTiles = plTiles.Where(t => t.WindowSetIds.Any(w => !allowedWindowsets.Contains(w))).ToList();
                    // A brand with no remaining tiles also adds no questions.
                    if (matchingTiles.Count > 0)
                    {
                        tiles.AddBrand(matchingTiles, plInfo.TileMergeMethod, da.ConfiguratorImagesPath);
                        questions.AddBrand(da.GetProductListQuestions(plInfo.ID), da.CurrentBrandID, da.ConfiguratorImagesRelativePath);
                    }
                }
            }

            questions.SortAfterAddingBrands();
            tiles.SortAfterAddingBrands();
        }

        /// <summary>
        /// Maps brand ID to the window set IDs of the sub-tiles that match the current answers. It
        /// returns null when there is no tile selected. With the flag set, brands with no match get
        /// an empty set, so callers can tell "none allowed" from "brand missing".
        /// </summary>
        public static Dictionary<int, HashSet<int>> GetAllowedWindowsets(ProductListSelections selections, MultiBrandDataAccess allDataAccess, bool addEmptyListForBrandsWithoutAnyWindowSets)
        {
            Dictionary<int, HashSet<int>> allowedWindowsets = null;
            if (selections != null && selections.Tile != null)
            {
                allowedWindowsets = new Dictionary<int, HashSet<int>>();
                //get all matching tiles,
                var matchingSubTiles = selections.Tile.GetMatchingSubTiles(selections.Questions);
                foreach (var matchingSubTile in matchingSubTiles)
                {
                    //initialize the allowed window sets dictionary
                    HashSet<int> plAllowedWindowSets;
                    if (!allowedWindowsets.TryGetValue(matchingSubTile.BrandId, out plAllowedWindowSets))
                    {
                        plAllowedWindowSets = new HashSet<int>();
                        allowedWindowsets.Add(matchingSubTile.BrandId, plAllowedWindowSets);
                    }
                    //get the allowed windowsets
                    foreach (var windowsetID in matchingSubTile.WindowSetIds)
                    {
                        plAllowedWindowSets.Add(windowsetID);
                    }
                }

                if (addEmptyListForBrandsWithoutAnyWindowSets)
                {
                    //now add the brands with no matching windowsets
                    foreach (var brandID in allDataAccess.ProductSelectionBrands.Select(x => x.CurrentBrandID))
                    {
                        if (!allowedWindowsets.ContainsKey(brandID))
                        {
                            allowedWindowsets.Add(brandID, new HashSet<int>());
                        }
                    }
                }
            }

            return allowedWindowsets;
        }

        public static void AfterProductSelection(AWindowGroup windowGroup, AWindowset productSelectionWindowset, bool changeUnit)
        {
            foreach (AWindowset w in windowGroup.WindowSets)
            {
                //1) if a window set was passed, only process the product list selections for that window set;
                //if no window set was passed, process the product list selections for all window sets
                //2) if the product list selection parameters are null or missing the required parameters,
                //and there were no validation errors, there are no product list selections for this window set
                //and thus nothing to do for this window set.
                if ((productSelectionWindowset == null || w == productSelectionWindowset) &&
                    w.ProductListSelections != null && !w.ProductListSelections.IsMissingRequiredData)
                {
                    //sometimes the unit comes from the product selection and sometimes the product selection
                    //comes from the unit; either way, the windowset.aMullWindow existing on the window itself
                    //is what signals the unit processing has been performed
                    if (windowGroup.aMullWindowGroups == null)
                    {
                        BusinessLogicQandA.RunUpdateTheWorld(windowGroup, false, false, false, false);
                    }
                    FromProductListSelectionsParameters inputParameters = new FromProductListSelectionsParameters(w, changeUnit);
                    windowGroup.LibraryObject.FromProductListSelectionsAfterProductSelection(inputParameters);
                }
            }
        }

        /// <summary>
        /// Combines the product lists of all brands, keeping the first one seen for each backend
        /// name, ignoring case. Lookup is quadratic in the total number of lists.
        /// </summary>
        public static List<ProductListInfo> GetProductLists(MultiBrandDataAccess allDataAccess)
        {
            var list = new List<ProductListInfo>();
            foreach (var da in allDataAccess.ProductSelectionBrands)
            {
                foreach (var record in da.GetProductLists())
                {
                    if (!list.Any(x => string.Equals(x.BackendName, record.BackendName, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        list.Add(record);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the first complete selection. If none is complete, it returns the last
        /// incomplete one seen, or null.
        /// </summary>
        public static ProductListSelectionParameters GetCurrentSelections(AWindowGroup windowGroup)
        {
            //return the first available ProductListSelectionParameters record.
            //if a WindowSet has valid product list selections (namely a valid PLID),
            //this method will return those regardless of whether or not the selections represent
            //selections for questions and answers.
            //however, if the WindowSet with valid selections does not, and another has question and
            //answer selections, the latter wont be returned.
            ProductListSelectionParameters lastResult = null;
            foreach(var windowSet in windowGroup.WindowSets)
            {
                if (windowSet.ProductListSelections != null)
                {
                    if (!windowSet.ProductListSelections.IsMissingRequiredData)
                    {
                        return windowSet.ProductListSelections;
                    }
                    lastResult = windowSet.ProductListSelections;
                }
            }
            return lastResult;
        }
    }

    public class ProductListSelections
    {
        public ProductListSelections(MultiBrandProductListTile tile, 
            MultiBrandProductListQuestionList questions,
            ProductListSelectionParameters inputParameters)
        {
            InputParameters = inputParameters;
            Tile = tile;
            Questions = questions;
            //basic information can be read directly from the raw data, but this guy has logic for how to look for the tile
            ProductListBackendName = inputParameters.ProductListBackendName;
            ProductListSearchText = inputParameters.ProductListSearchText;
        }

        public ProductListSelectionParameters InputParameters { get; private set; }

        public string ProductListBackendName { get; private set; }

        public string ProductListSearchText { get; private set; }

        public MultiBrandProductListTile Tile { get; private set; }

        public MultiBrandProductListQuestionList Questions { get; private set; }

        /// <summary>
        /// Builds parameters for one brand. The tile fields stay unset when that brand has no
        /// sub-tile.
        /// </summary>
        public ProductListSelectionParameters GetSelectionParameters(int currentBrandId)
        {
            var result = new ProductListSelectionParameters();

            result.ProductListBackendName = this.ProductListBackendName;
            result.ProductListSearchText = this.ProductListSearchText;

            if (this.Tile != null)
            {
                var brandTile = this.Tile.GetBrandSubTile(currentBrandId);
                if (brandTile != null)
                {
                    result.ProductListTileBackendName = brandTile.BackendName;
                    result.ProductListTileDisplayName = brandTile.DisplayName;
                    result.ProductListTileBrandID = brandTile.BrandId;
                }
            }

            result.SelectedAnswers = this.Questions.GetQuestionAnswerNames(currentBrandId);

            return result;
        }
    }
}
