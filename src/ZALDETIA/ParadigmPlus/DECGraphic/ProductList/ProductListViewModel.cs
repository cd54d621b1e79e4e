using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace ZALDETIA.ParadigmPlus.DECGraphic.ProductList
{
  #region Top Level View Model

  /// <summary>
  /// Top-level view model for the Product List Selector
  /// </summary>
  public class ProductListSelectorViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    private MultiBrandDataAccess _dataAccess;
    private Action _closeAction;
    private BindingList<ProductListInfoViewModel> _availableProductLists;
    private ProductListInfoViewModel _selectedProductList;

    public ProductListSelectorViewModel(MultiBrandDataAccess dataAccess) : base()
    {
      _dataAccess = dataAccess;

      //Get all of the available product lists from the database, sort, then populate the available product lists binding list:
      BindingList<ProductListInfoViewModel> unsortedProductLists = new BindingList<ProductListInfoViewModel>();
      // Group orders are numbered from 1 in the order each non-blank group name first appears
      // after sorting by DisplayOrder; an ungrouped list keeps group order 0 and so sorts ahead of
      // every named group.
      Dictionary<string, int> groupOrders = new Dictionary<string, int>();
      int count = 1;
      // Ordering by DisplayOrder first is what decides the group numbering, e.g. lists with
      // display orders 5 "B", 7 "A", 9 "B" give B = 1 and A = 2.
      foreach (ProductListInfo productList in BusinessLogicProductLists.GetProductLists(dataAccess).OrderBy(x => x.DisplayOrder))
      {
        //Construct a dictionary of the group orders based on the order they showed up in the db:
        if (!string.IsNullOrWhiteSpace(productList.GroupName) && !(groupOrders.ContainsKey(productList.GroupName)))
          groupOrders.Add(productList.GroupName, count++);
        int groupOrder = 0;
        // Only null is checked here, because the dictionary would throw on a null key; a
        // whitespace-only name is never added, so TryGetValue misses and leaves groupOrder at 0.
        if (productList.GroupName != null)
          groupOrders.TryGetValue(productList.GroupName, out groupOrder);

        //Get/set the group order here
        unsortedProductLists.Add(new ProductListInfoViewModel(productList, groupOrder));
      }
      //Perform the sort based on group order and display order here
      AvailableProductLists = new BindingList<ProductListInfoViewModel>(unsortedProductLists.OrderBy(x => x.GroupOrder).ThenBy(x => x.DisplayOrder).ToList());
    }

    /// <summary>
    /// Gets or sets the action to call when the dialog should close.
    /// </summary>
    public Action CloseAction
    {
      get
      {
        return _closeAction;
      }
      set
      {
        _closeAction = value;
      }
    }

    /// <summary>
    /// Gets the list of available product lists.
    /// </summary>
    public BindingList<ProductListInfoViewModel> AvailableProductLists
    {
      get
      {
        return _availableProductLists;
      }
      set
      {
        _availableProductLists = value;
        OnPropertyChanged("AvailableProductLists");
      }
    }


    /// <summary>
    /// Gets or sets the currently selected product list.
    /// </summary>
    public ProductListInfoViewModel SelectedProductList
    {
      get
      {
        return _selectedProductList;
      }
      set
      {
        if (_selectedProductList != value)
        {
          _selectedProductList = value;
          OnPropertyChanged("SelectedProductList");

          // A list with no backend name cannot be loaded, so it clears the product list view
          // instead of building one.
          if (_selectedProductList != null && !string.IsNullOrEmpty(_selectedProductList.BackendName))
          {
            // A fresh view model is built on every change of list, so ticked answers, search text
            // and chosen tile from the previous list are dropped.
            ProductListViewModel = new ProductListViewModel(_dataAccess, _selectedProductList.BackendName);
            // CloseAction is copied by value at this point; assigning CloseAction on this class
            // later does not reach a product list view model that already exists.
            ProductListViewModel.CloseAction = CloseAction;
          } else
          {
            ProductListViewModel = null;
          }
          // Raised by hand because ProductListViewModel has an auto-property setter that raises
          // nothing.
          OnPropertyChanged("ProductListViewModel");
        }
      }
    }

    /// <summary>
    /// Gets the view model for the currently selected product list.
    /// </summary>
    public ProductListViewModel ProductListViewModel { get; private set; }


  }


  /// <summary>
  /// Provides view model presentation for a product list info - this is an item in the Available Product Lists listbox.
  /// </summary>
  public class ProductListInfoViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    /// <summary>
    /// The constructor always overwrites this initial value.
    /// </summary>
    private int _groupOrder = 1;
    public ProductListInfoViewModel(ProductListInfo info, int groupOrder) : base()
    {
      Info = info;
      GroupOrder = groupOrder;
    }

    public ProductListInfo Info { get; private set; }

    /// <summary>
    /// Gets the display name of the product list - this is what to display to the user as the name displayed
    /// in the list box.
    /// </summary>
    public string DisplayName
    {
      get
      {
        // "{0}" is put in front of the name and then filled with the group prefix or nothing, e.g.
        // group "Doors" and name "Oak" give "Doors - Oak". A brace in Info.DisplayName would make
        // string.Format throw a FormatException.
        var name = "{0}" + Info.DisplayName;
        if (!string.IsNullOrWhiteSpace(Info.GroupName))
          name = string.Format(name, Info.GroupName + " - ");
        else
          name = string.Format(name, "");
        return name;
      }
    }

    /// <summary>
    /// Gets the backend name of the product list.
    /// </summary>
    public string BackendName
    {
      get
      {
        return Info.BackendName;
      }
    }

    /// <summary>
    /// Gets the group order of the product list. This is based on the order of the database (different from the
    /// DisplayOrder of the Info).
    /// </summary>
    public int GroupOrder
    {
      get
      {
        return _groupOrder;
      }
      set
      {
        _groupOrder = value;
        OnPropertyChanged("GroupOrder");
      }
    }

    /// <summary>
    /// Gets the row number to display the info in, in the list of all the info.
    /// </summary>
    public int DisplayOrder
    {
      get
      {
        return Info.DisplayOrder;
      }
    }
  }

  /// <summary>
  /// The view model for a product list
  /// </summary>
  public class ProductListViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    private Action _closeAction;
    private MultiBrandProductListTileList _sourceTiles;
    private ICommand _updateFilterCommand;
    private string _searchString;
    private ICommand _selectTileCommand;
    private string _productListBackendName = string.Empty;
    private MultiBrandProductListTile _selectedTile;

    public ProductListViewModel(MultiBrandDataAccess dataAccess, string productListBackendName) : base()
    {
      _productListBackendName = productListBackendName;
      MultiBrandProductListQuestionList sourceQuestions;

      // Loads both the questions and the tiles in one call; _sourceTiles is kept because the tile
      // counts are recalculated against it on every filter change.
      ZALDETIA.ParadigmPlus.BusinessLogic.BusinessLogicProductLists.LoadProductList(dataAccess, productListBackendName, out sourceQuestions, out _sourceTiles);
      Questions = new ProductListQuestionListViewModel(sourceQuestions);

      BindingList<ProductListTileViewModel> tiles = new BindingList<ProductListTileViewModel>();
      foreach (MultiBrandProductListTile tile in _sourceTiles)
        tiles.Add(new ProductListTileViewModel(tile));
      Tiles = tiles;
      // Counts are filled in before anything is ticked so that each answer shows its starting tile
      // count.
      PopulateProductListTileCounts();

    }

    /// <summary>
    /// Gets or sets the action to call when the user is done with the product list window.
    /// </summary>
    public Action CloseAction
    {
      get
      {
        return _closeAction;
      }
      set
      {
        _closeAction = value;
      }
    }

    #region UpdateFilter / ApplyFilters
    public ICommand UpdateFilter
    {
      get
      {
        if (_updateFilterCommand == null)
        {
          _updateFilterCommand = new ZALDETIA.CommonLibrary.WPF.RelayCommand(() => this.ApplyFilters(), () => this.CanUpdateFilter());
        }
        return _updateFilterCommand;
      }
    }

    private bool CanUpdateFilter()
    {
      return true;
    }

    /// <summary>
    /// Every tile is re-evaluated against the full current set of ticked answers and the search
    /// text, so the result never depends on the order in which filters were changed.
    /// </summary>
    private void ApplyFilters()
    {
      MultiBrandProductListQuestionList questions = Questions.SelectedQuestions;
      foreach (ProductListTileViewModel tileViewModel in Tiles)
      {
        tileViewModel.IsVisible = tileViewModel.SourceTile.ApplyFilters(questions, _searchString);
      }
      // Counts must be recalculated after visibility so that each answer label reflects the
      // current ticked answers and search text.
      PopulateProductListTileCounts();
    }

    private void PopulateProductListTileCounts()
    {
      // The counts are written into the source answers, not into the view models, so each answer
      // view model has to be told to raise a change for its DisplayName.
      BusinessLogicProductLists.PopulateProductListTileCounts(Questions.AllQuestions, Questions.SelectedQuestions, _sourceTiles, _searchString);
      foreach (ProductListQuestionViewModel question in Questions)
      {
        foreach (ProductListAnswerViewModel answer in question.Answers)
        {
          answer.OnAssociatedTileCountChanged();
        }
      }
    }
    #endregion

    #region SearchString
    /// <summary>
    /// Gets or sets the product list search text.
    /// </summary>
    public string SearchString
    {
      get
      {
        return _searchString;
      }
      set
      {
        // Filters are applied only when the text actually changes, so setting the same text again
        // does no work.
        if (_searchString != value)
        {
          _searchString = value;
          OnPropertyChanged("SearchString");
          this.ApplyFilters();
        }
      }
    }
    #endregion

    #region SelectTile
    /// <summary>
    /// Gets the command that handles tile selection.
    /// </summary>
    public ICommand SelectTile
    {
      get
      {
        if (_selectTileCommand == null)
        {
          _selectTileCommand = new ZALDETIA.CommonLibrary.WPF.RelayCommand<ProductListTileViewModel>(DoSelectTile, CanSelectTile);
        }
        return _selectTileCommand;
      }
    }

    /// <summary>
    /// Gets whether any tile can be selected.
    /// </summary>
    /// <param name="selectedTile">The tile that was requested to be selected (not used).</param>
    /// <returns>true, always</returns>
    public bool CanSelectTile(ProductListTileViewModel selectedTile)
    {
      return true;
    }

    /// <summary>
    /// Gets the product list tile (if any) that was selected by the user.
    /// </summary>
    public MultiBrandProductListTile SelectedTile
    {
      get
      {
        return _selectedTile;
      }
    }


    public void DoSelectTile(ProductListTileViewModel selectedTile)
    {
      // The tile is stored before the close action runs, because the dialog reads it through
      // GetSelections once it has closed.
      _selectedTile = selectedTile.SourceTile;
      //call the _closeAction (if defined) here:
      if (_closeAction != null)
        _closeAction();
    }
    #endregion

    #region Questions
    private ProductListQuestionListViewModel _questions;
    public ProductListQuestionListViewModel Questions
    {
      get
      {
        return _questions;
      }
      private set
      {
        _questions = value;
        OnPropertyChanged("Questions");
      }
    }
    #endregion

    #region Tiles
    private BindingList<ProductListTileViewModel> _tiles;
    public BindingList<ProductListTileViewModel> Tiles
    {
      get
      {
        return _tiles;
      }
      private set
      {
        _tiles = value;
        OnPropertyChanged("Tiles");
      }
    }
    #endregion

    /// <summary>
    /// Gets the object for the product list and selected questions and answers.
    /// </summary>
    /// <returns></returns>
    public ProductListSelections GetSelections()
    {
      var selectedParams = Questions.SelectedQuestions;

      var productListParams = new ProductListSelectionParameters()
      {
        ProductListBackendName = _productListBackendName
        ,
        ProductListSearchText = SearchString
        ,
        ProductListTileBackendName = SelectedTile?.BackendName
        ,
        ProductListTileBrandID = SelectedTile == null ? -1 : SelectedTile.ImageBrandId
        ,
        ProductListTileDisplayName = SelectedTile?.DisplayName
        ,
        SelectedAnswers = selectedParams.GetQuestionAnswerNames(-1)
      };

      // SelectedTile can be null here when the dialog closed without a tile being picked.
      return new ProductListSelections(SelectedTile, selectedParams, productListParams);
    }
  }


  /// <summary>
  /// A BindingList that show list of questions applicable to a product list (zero or more questions)
  /// </summary>
  public class ProductListQuestionListViewModel : BindingList<ProductListQuestionViewModel>
  {
    private MultiBrandProductListQuestionList _sourceQuestions;

    public ProductListQuestionListViewModel(MultiBrandProductListQuestionList questions) : base()
    {
      _sourceQuestions = questions;

      // A null or empty question list gives an empty binding list; AllQuestions still returns the
      // null as given.
      if (_sourceQuestions != null && _sourceQuestions.Count > 0)
      {
        //Also, create the answer list:
        foreach (var question in _sourceQuestions)
        {
          this.Add(new ProductListQuestionViewModel(question));
        }
      }
    }


    #region SelectedQuestions
    /// <summary>
    /// Gets the list of questions and the answers that are selected.
    /// </summary>
    public MultiBrandProductListQuestionList SelectedQuestions
    {
      get
      {
        // Only questions with at least one ticked answer appear, each holding only its ticked
        // answers; with nothing ticked the list is empty.
        var retQuestions = new MultiBrandProductListQuestionList();
        foreach (var question in this)
        {
          // The selected question is cloned before answers are added to it, so that the original questions
          // shown in the UI do not get the selected answers copied into them.
          MultiBrandProductListQuestion retQuestion = null;
          foreach (var answer in question.Answers)
          {
            if (answer.IsChecked)
            {
              if (retQuestion == null)
              {
                // Clone(false) is taken only on the first ticked answer, so each question is added
                // once however many of its answers are ticked.
                retQuestion = question.SourceQuestion.Clone(false);
                retQuestions.AddQuestion(retQuestion);
              }
              retQuestion.Answers.AddAnswer(answer.Answer);
            }
          }
        }
        return retQuestions;
      }
    }
    #endregion

    #region AllQuestions
    /// <summary>
    /// Gets all of the questions of the product list.
    /// </summary>
    public MultiBrandProductListQuestionList AllQuestions
    {
      get
      {
        return _sourceQuestions;
      }
    }
    #endregion
  }

  /// <summary>
  /// The view model for a question in a product list.
  /// </summary>
  public class ProductListQuestionViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    private MultiBrandProductListQuestion _sourceQuestion;

    public ProductListQuestionViewModel(MultiBrandProductListQuestion sourceQuestion) : base()
    {
      _sourceQuestion = sourceQuestion;
      // With a null source question Answers stays null, and the loop over question.Answers in the
      // tile count update would then throw.
      if (_sourceQuestion != null)
        Answers = new ProductListAnswerListViewModel(_sourceQuestion.Answers);
    }

    /// <summary>
    /// Gets the source question
    /// </summary>
    public MultiBrandProductListQuestion SourceQuestion
    {
      get
      {
        return _sourceQuestion;
      }
    }

    /// <summary>
    /// Gets the answer list
    /// </summary>
    public ProductListAnswerListViewModel Answers { get; }


    /// <summary>
    /// Gets the backend name of the question.
    /// </summary>
    public string BackendName
    {
      get
      {
        return _sourceQuestion.BackendName;
      }
    }

    /// <summary>
    /// Gets the display name of the question.
    /// </summary>
    public string DisplayName
    {
      get
      {
        return _sourceQuestion.DisplayName;
      }
    }

    /// <summary>
    /// Gets the display order of the question.
    /// </summary>
    public int Order
    {
      get
      {
        return _sourceQuestion.DisplayOrder;
      }
    }
  }

  /// <summary>
  /// A list of answers within the question.
  /// </summary>
  public class ProductListAnswerListViewModel : BindingList<ProductListAnswerViewModel>
  {
    private MultiBrandProductListAnswerList _sourceAnswers;

    public ProductListAnswerListViewModel(MultiBrandProductListAnswerList answers) : base()
    {
      _sourceAnswers = answers;

      if (_sourceAnswers != null && _sourceAnswers.Count > 0)
      {
        //Also, create the answer list:
        foreach (var answer in _sourceAnswers)
        {
          this.Add(new ProductListAnswerViewModel(answer));
        }
      }
    }
  }

  /// <summary>
  /// A view model for an answer in a product list.
  /// </summary>
  public class ProductListAnswerViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    private MultiBrandProductListAnswer _answer;
    private bool _isChecked = false;

    public ProductListAnswerViewModel(MultiBrandProductListAnswer answer) : base()
    {
      _answer = answer;
    }
    /// <summary>
    /// Gets the source answer.
    /// </summary>
    public MultiBrandProductListAnswer Answer
    {
      get
      {
        return _answer;
      }
    }

    /// <summary>
    /// Gets the display order of the answer.
    /// </summary>
    public int Order
    {
      get
      {
        return _answer.DisplayOrder;
      }
    }

    /// <summary>
    /// Gets the backend name of the answer.
    /// </summary>
    public string BackendName
    {
      get
      {
        return _answer.BackendName;
      }
    }

    /// <summary>
    /// Gets the display name of the answer - including the number of tiles it is associated with.
    /// </summary>
    public string DisplayName
    {
      get
      {
        return string.Format(ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources.Strings.ProductListAnswerNameAndTileCount, _answer.DisplayName, _answer.AssociatedTileCount);
      }
    }

    /// <summary>
    /// Gets or sets whether the answer is checked.
    /// </summary>
    public bool IsChecked
    {
      get
      {
        return _isChecked;
      }
      set
      {
        // Only a change raises a notification; ticking alone does not filter, which is left to the
        // UpdateFilter command.
        if (_isChecked != value)
        {
          _isChecked = value;
          OnPropertyChanged("IsChecked");
        }
      }
    }

    /// <summary>
    /// Called by the parent product list view model when the tile count has changed.
    /// </summary>
    internal void OnAssociatedTileCountChanged()
    {
      // DisplayName embeds the tile count, so a change of count is shown by refreshing
      // DisplayName.
      OnPropertyChanged("DisplayName");
    }
  }

  /// <summary>
  /// The view model from a tile.
  /// </summary>
  public class ProductListTileViewModel : ZALDETIA.CommonLibrary.WPF.BaseViewModel
  {
    private MultiBrandProductListTile _sourceTile;
    private bool _isVisible = true;

    public ProductListTileViewModel(MultiBrandProductListTile sourceTile) : base()
    {
      _sourceTile = sourceTile;
    }

    /// <summary>
    /// Gets the source tile.
    /// </summary>
    public MultiBrandProductListTile SourceTile
    {
      get
      {
        return _sourceTile;
      }
    }

    /// <summary>
    /// Gets the backend name of the tile.
    /// </summary>
    public string BackendName
    {
      get
      {
        return _sourceTile.BackendName;
      }
    }

    /// <summary>
    /// Gets the display name of the tile.
    /// </summary>
    public string DisplayName
    {
      get
      {
        return _sourceTile.DisplayName;
      }
    }

    /// <summary>
    /// Gets the header text of the tile.
    /// </summary>
    public string Header
    {
      get
      {
        return _sourceTile.Header;
      }
    }

    /// <summary>
    /// Gets the description of the tile.
    /// </summary>
    public string Description
    {
      get
      {
        return _sourceTile.Description;
      }
    }

    /// <summary>
    /// Gets the web link associated with the tile.
    /// </summary>
    public string InfoLinkURL
    {
      get
      {
        return _sourceTile.InfoLinkURL;
      }
    }

    /// <summary>
    /// Gets the image relative path of the tile.
    /// </summary>
    public string ImageRelativePath
    {
      get
      {
        return _sourceTile.ImageRelativePath;
      }
    }

    /// <summary>
    /// Gets the brand id of the image file of the tile. 
    /// </summary>
    public int ImageBrandId
    {
      get
      {
        return _sourceTile.ImageBrandId;
      }
    }

    /// <summary>
    /// Gets the image full path of the tile.
    /// </summary>
    public string ImageFullPath
    {
      get
      {
        return _sourceTile.ImageFullPath;
      }
    }

    /// <summary>
    /// True only when the full image path is neither null nor empty.
    /// </summary>
    public bool HasImageFile
    {
      get
      {
        return !string.IsNullOrEmpty(this.ImageFullPath);
      }
    }

    /// <summary>
    /// Gets or sets whether the tile is visible.
    /// </summary>
    public bool IsVisible
    {
      get
      {
        return _isVisible;
      }
      set
      {
        // Always raises a change, even when the value is unchanged, because ApplyFilters sets
        // every tile each time.
        _isVisible = value;
        OnPropertyChanged("IsVisible");
      }
    }
  }


  #endregion

}
