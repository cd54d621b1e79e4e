/*
 * Wraps one row of the line item grid (a master row, a child line or a setup charge, as chosen by
 * the display type) and turns its line item master, line item and shared settings into the
 * strings, images, icons and edit permissions the row's controls bind to. The constructor builds a
 * LineItemPricing helper and runs CalculatePrices. Every price property then reads that helper's
 * formatted Display strings through PricingDisplayInformationForLineItem or its master variant,
 * followed by GetPricingString, so shown prices are only as fresh as the last CalculatePrices
 * call. User actions come in through the Activate, Set and Refresh methods, which raise the public
 * events for subscribers and in several cases recalculate prices first. Edit permissions combine
 * local rules with the ProgrammingPoints hook, which returns the final answer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using Quotation = ZALDETIA.CommonLibrary.Quotation;
using Color = System.Windows.Media.Color;
using DragEventArgs = System.Windows.DragEventArgs;
using Image = System.Windows.Controls.Image;
using RegionImage = ZALDETIA.Controls.RenderControl.Primes.DrawRegion.RegionImage;

namespace ZALDETIA.Controls.LineItemControl
{
	/// <summary>
	/// One instance per displayed row, while SharedResources is shared between rows.
	/// PKAvailableCache therefore fills up across rows, and the static
	/// RegionImage.ImageOverRidePath, which CreateImage changes for the duration of a drawing, is
	/// seen by every row while that drawing runs.
	/// </summary>
	public class LineItemDisplayData
	{
		#region Fields

		/// <summary>
		/// Thumbnail for the Standard view, cached on the first DisplayImage read and not rebuilt
		/// by anything in this class afterwards. Dispose closes its stream source and drops the
		/// reference.
		/// </summary>
		private BitmapImage m_oDisplayImage;
		/// <summary>
		/// Created in the constructor and refreshed only by CalculatePrices. It holds two views of
		/// the prices: raw Calculated doubles used for totals and formatted Display strings used
		/// for the cells. Dispose disposes it and sets the field to null.
		/// </summary>
		private LineItemPricing m_oLineItemPricing;
		/// <summary>
		/// List view item that receives the row-shape flags in SetupDependencyProperties. A null
		/// argument there keeps whichever item was stored by an earlier call.
		/// </summary>
		private WPFLineItemControlListViewItem m_oParentListViewItem;
		/// <summary>
		/// Remembers the result of the HideCustomerPrice check made in PriceRowIsVisible. Once it
		/// holds Yes or No, the application object is not asked again for this row.
		/// </summary>
		private VisibleFlag m_eCustomerPriceRowVisible;
		/// <summary>
		/// Vendor icon, name and ID cached by UpdateVendorData. IconList calls UpdateVendorData
		/// again only when the master's dealer vendor ID differs from m_iVendorID or no icon has
		/// been cached yet.
		/// </summary>
		private BitmapSource m_imgVendorIcon;
		private string m_sVendorName;
		private int m_iVendorID;

		#endregion

		#region Events

		/// <summary>
		/// These events are raised by the Activate, Set and Refresh methods below. Most of those
		/// methods test the event for null first, so a row with no subscribers skips the
		/// notification and still carries on with any price refresh that follows.
		/// </summary>
		public event LineItemButtonClickEventHandler LineItemButtonClick;
		public event LineItemIconClickEventHandler LineItemIconClick;
		public event RefreshLineEventHandler RefreshLine;
		/// <summary>
		/// RefreshParentLine and RefreshChildLines share one delegate type. Both receive this row
		/// and the clearExistingControls flag.
		/// </summary>
		public event RefreshChildLinesEventHandler RefreshParentLine;
		public event RefreshChildLinesEventHandler RefreshChildLines;
		public event LineItemSelectedEventHandler LineItemDoubleClick;
		public event LineItemUserSelectedEventHandler LineItemSingleClick;
		public event LineItemSelectedEventHandler LineItemRightClick;
		/// <summary>
		/// LineItemDirty is raised through SetDirty, which lets it fire at most once for the
		/// lifetime of this instance.
		/// </summary>
		public event LineItemSelectedEventHandler LineItemDirty;
		public event LineItemEditEventHandler LineItemDataEdited;
		public event LineItemSetDragAndDropAllowedEventHandler DragAndDropAllowed;
		public event LineItemControlEnterEventHandler LineItemControlEnter;
		public event LineItemControlUserEditEventHandler LineItemControlDataEditEventInProgress;
		public event LineItemControlUserEditEventHandler LineItemControlDataEdit;
		public event ChangeChildLineVisiblePropertyEventHandler ChangeChildLineVisibleProperty;

		#endregion

		#region Constructors

		/// <summary>
		/// Stores the row's data and settings, then computes prices at once so the price properties
		/// have values before the first binding reads them. lineItem may be null for master rows.
		/// lineItemMaster is dereferenced immediately, so it must be supplied.
		/// </summary>
		public LineItemDisplayData(clsLineItemMaster lineItemMaster, clsLineItem lineItem, LineItemDisplayType displayType, bool useTwoStepPrice, bool twoStepUser, LineItemStyle itemStyle, LineItemControlSharedResources sharedResources, bool allowDrop)
		{
			LineItem = lineItem;
			LineItemMaster = lineItemMaster;
			DisplayType = displayType;
			UseTwoStepPrice = useTwoStepPrice;
			TwoStepUser = twoStepUser;
			LineStyle = itemStyle;
			SharedResources = sharedResources;

			// Back-order masters never accept drops, whatever the caller passes in allowDrop.
			if (LineItemMaster.LineItemSourceType == LineItemSourceType.BackOrder)
				AllowDrop = false;
			else
				AllowDrop = allowDrop;

			DisplayStatus = LineItemDisplayStatus.OK;
			// The pricing helper has to exist before CalculatePrices runs, because CalculatePrices
			// ends by calling into it. Swapping these two lines would dereference a null field.
			m_oLineItemPricing = new LineItemPricing(lineItem, lineItemMaster, SharedResources.Settings);
			CalculatePrices();

			// Starts as false. Each CreateImage call then overwrites it with its own result.
			HasBlankImage = false;
		}

		#endregion

		#region Static Methods

		/// <summary>
		/// Adds up the customer extended prices of several rows and formats the sum with the "C"
		/// currency format of the current culture. If any row's customer extended price would not
		/// display as a real number (hidden, TBD or an override other than UserPrice), the result
		/// is an empty string rather than a partial sum. Example: rows worth 100 and 250.5 give
		/// 350.50 in currency form, but the result is empty if the second row shows TBD. An empty
		/// sequence gives 0 formatted as currency.
		/// </summary>
		public static string CalculateTotalCustomerExtendedForMultipleLines(IEnumerable<LineItemDisplayData> LineInfo)
		{
			bool pricingOkay = true;
			double runningTotal = 0;
			foreach (LineItemDisplayData liData in LineInfo)
			{
				string priceString = string.Empty;
				// The master-level display check is used for every row, whatever its display type.
				// The price string it fills is thrown away; only the display type it returns
				// matters here.
				if (liData.PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.ExtendedPrice, liData.UseTwoStepPrice, liData.TwoStepUser, ref priceString) != LineItemPricingDisplayType.UserPrice)
				{
					pricingOkay = false;
				}
				else
				{
					var li = liData.LineItem;
					var calculated = liData.m_oLineItemPricing.Calculated;
					double additionalRunningTotal;
					// Two-step rows add the line's own TwoStepExtendedPrice when a line is
					// present, and the calculated value-add two-step total otherwise. Other rows
					// add three calculated parts: the customer extended price, the value-add
					// customer extended price and the installation customer charges. Example: 100
					// + 20 + 5 adds 125 to the total.
					if (liData.UseTwoStepPrice)
						additionalRunningTotal = li != null ? li.TwoStepExtendedPrice : calculated.ValueAddTwoStepExtendedPrice;
					else
						additionalRunningTotal = calculated.CtrExtdPrice + calculated.ValueAddCustomerExtendedPrice + calculated.InstallChargesCustomerPrice;
					runningTotal += additionalRunningTotal;
				}
			}

			// The loop does not stop at the first failing row. Any single failure still empties
			// the result.
			if (!pricingOkay)
				return string.Empty;
			else
				return runningTotal.ToString("C");
		}

		#endregion

		/// <summary>
		/// Drops the row's references, closes the cached thumbnail stream and disposes the pricing
		/// helper. When Parent is set, it is cast to WPFLineItemDisplayControl and disposed as
		/// well, so Parent must hold that type or the cast throws InvalidCastException.
		/// </summary>
		public void Dispose()
		{
			LineItem = null;
			LineItemMaster = null;
			SharedResources = null;
			LineStyle = null;
			m_oParentListViewItem = null;

			// Only the cached Standard-view thumbnail is handled here. Tooltip images built by
			// DisplayImageForToolTip are not stored on this object.
			if ((m_oDisplayImage != null) && (m_oDisplayImage.StreamSource != null))
			{
				m_oDisplayImage.StreamSource.Dispose();
			}

			m_oDisplayImage = null;

			if (m_oLineItemPricing != null)
			{
				m_oLineItemPricing.Dispose();
				m_oLineItemPricing = null;
			}

			if (this.Parent != null)
			{
				var lineItemDisplayControl = (WPFLineItemDisplayControl)this.Parent;
				lineItemDisplayControl.Dispose();
			}
		}

		public void VirtualizedItemCleanUp()
		{			
		}

		/// <summary>
		/// Set from outside this class. Dispose treats it as a WPFLineItemDisplayControl and
		/// disposes it.
		/// </summary>
		public UserControl Parent{get; set;}
		public clsLineItem LineItem { get; private set; }
		public clsLineItemMaster LineItemMaster { get; private set; }
		public bool SelectedViaCode{get; set;}
		#region Properties

		public bool UseTwoStepPrice { get; private set; }
		public bool AllowDrop { get; private set; }
		public bool TwoStepUser { get; private set; }
		public LineItemStyle LineStyle { get; private set; }
		public LineItemDisplayStatus DisplayStatus { get; set; }
		public LineItemControlSharedResources SharedResources { get; set; }
		public WPFLineItemControlListViewItem ParentListViewItem
		{
			get { return m_oParentListViewItem; }
		}
		/// <summary>
		/// Child rows show the extra data's long description, or an empty string when there is no
		/// extra data. Setup charges use the line's description and fall back to the master's.
		/// Master rows and unknown display types show nothing.
		/// </summary>
		public string LongDescription
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if ((LineItem != null) && (LineItem.ExtraDataClass != null))
							return LineItem.ExtraDataClass.LongDescription;
						else
							return string.Empty;
					case LineItemDisplayType.LineMaster:
						return string.Empty;
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
							return LineItem.Description;
						else if (LineItemMaster != null)
							return LineItemMaster.Description;
						else
							return string.Empty;
				}

				return string.Empty;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Copies the row-shape flags onto the list view item. A non-null argument replaces the
		/// stored item. A null argument re-applies the current flag values to the item stored by an
		/// earlier call, and does nothing if no item was ever stored.
		/// </summary>
		public void SetupDependencyProperties(WPFLineItemControlListViewItem item)
		{
			if (item != null)
			{
				m_oParentListViewItem = item;
			}

			if (m_oParentListViewItem != null)
			{
				m_oParentListViewItem.IsLineItem = IsLineItem;
				m_oParentListViewItem.IsLineItemMaster = IsLineItemMaster;
				m_oParentListViewItem.IsLineItemWithSiblings = IsLineItemWithSiblings;
				m_oParentListViewItem.IsLineItemMasterWithMultipleChildren = IsLineItemMasterWithMultipleChildren;
				m_oParentListViewItem.IsLineItemMasterWithMultipleVisibleChildren = IsLineItemMasterWithMultipleVisibleChildren;
				m_oParentListViewItem.IsLineItemLastVisualChild = IsLineItemLastVisualChild;
			}
		}

		#region Property helpers

		/// <summary>
		/// Needs ShowFirstLIOnly off, more than one line, and at least one visible child according
		/// to ChildLineVisibleCount. Example: three lines with none visible gives false here but
		/// true for IsLineItemMasterWithMultipleChildren. Neither property checks DisplayType, so a
		/// child row under such a master reports the same value.
		/// </summary>
		public bool IsLineItemMasterWithMultipleVisibleChildren
		{
			get { return (LineItemMaster != null) && (!SharedResources.Settings.ShowFirstLIOnly) && (LineItemMaster.LineItemCount() > 1) && (LineItemMaster.ChildLineVisibleCount > 0); }
		}

		public bool IsLineItemMasterWithMultipleChildren
		{
			get { return (LineItemMaster != null) && (!SharedResources.Settings.ShowFirstLIOnly) && (LineItemMaster.LineItemCount() > 1); }
		}

		/// <summary>
		/// True only for a child row whose number is the highest visible one under its master. The
		/// true argument is passed to IsHighestVisibleLineNumber unchanged.
		/// </summary>
		public bool IsLineItemLastVisualChild
		{
			get { return IsLineItem && (LineItemMaster != null) && (LineItemMaster.IsHighestVisibleLineNumber(LineItem.Number, true)); }
		}

		/// <summary>
		/// True for a child row whose master has more than one line.
		/// </summary>
		public bool IsLineItemWithSiblings
		{
			get { return IsLineItem && (LineItemMaster != null) && (LineItemMaster.LineItemCount() > 1); }
		}

		public bool IsLineItemMaster
		{
			get
			{
				if (DisplayType == LineItemDisplayType.LineMaster)
					return true;
				else
					return false;
			}
		}
		public bool IsLineItem
		{
			get
			{
				if (DisplayType == LineItemDisplayType.Line)
					return true;
				else
					return false;
			}
		}

		public bool IsSetupCharge
		{
			get { return DisplayType == LineItemDisplayType.SetupCharge; }
		}
		#endregion

		#region event calls

		/// <summary>
		/// AlreadySetDirty is set only after a subscriber has actually been called. A call made
		/// before anyone subscribes therefore does not use up the single notification. Nothing in
		/// this class resets the flag.
		/// </summary>
		public void SetDirty()
		{
			if (LineItemDirty != null)
			{
			    if (AlreadySetDirty == false)
			    {
			        LineItemDirty(LineItemMaster, LineItem);
			        AlreadySetDirty = true;
			    }
			}
		}

		public void SetLineItemControlDataEdit(bool editInProgress)
		{
			if (LineItemControlDataEdit != null)
				LineItemControlDataEdit(this, editInProgress);
		}

		public void SetLineItemControlDataEventInProgress(bool eventInProgress)
		{
			if (LineItemControlDataEditEventInProgress != null)
				LineItemControlDataEditEventInProgress(this, eventInProgress);
		}

		/// <summary>
		/// Forwards the click first. Then, for the dealer and customer custom price forms only, it
		/// recalculates prices and raises RefreshLine without clearing controls, so a price changed
		/// by a subscriber appears once the event returns. Other button types get no refresh here.
		/// </summary>
		public void ActivateButtonClick(CellInformationButtons buttonInformation)
		{
			if (LineItemButtonClick != null)
				LineItemButtonClick(buttonInformation);

			switch (buttonInformation.ButtonType)
			{
				case ButtonTypes.DealerCustomPriceForm:
					RefreshAllInformation(false);
					break;
				case ButtonTypes.CustomerCustomPriceForm:
					RefreshAllInformation(false);
					break;
			}
		}

		/// <summary>
		/// Passes the master, the line (null on master rows), the edit kind and the new data to
		/// LineItemDataEdited subscribers.
		/// </summary>
		public void LineItemEdited(LineItemEditType editType, LineItemEditedData newData)
		{
			if (LineItemDataEdited != null)
			{
				LineItemDataEdited(LineItemMaster, LineItem, editType, newData);
			}
		}

		/// <summary>
		/// The refresh runs even when nobody handles the double click. It passes true, so the row's
		/// controls are rebuilt rather than updated in place.
		/// </summary>
		public void ActivateMouseDoubleClick()
		{
			if (LineItemDoubleClick != null)
				LineItemDoubleClick(LineItemMaster, LineItem);

			RefreshAllInformation(true);
		}

		public void ActivateMouseRightClick()
		{
			if (LineItemRightClick != null)
			{
				LineItemRightClick (LineItemMaster, LineItem);
			}
		}

		/// <summary>
		/// As with the double click, prices are recalculated and the row is rebuilt after the
		/// handler runs, whether or not a handler exists.
		/// </summary>
		public void ActivateIconClick(IconInformation iconInformation)
		{
			if (LineItemIconClick != null)
				LineItemIconClick(iconInformation);

			RefreshAllInformation(true);
		}

		public void ControlDragEnter(object source, DragEventArgs e)
		{
			if (LineItemControlEnter != null)
				LineItemControlEnter(source, e);
		}

		/// <summary>
		/// Notifies DragAndDropAllowed subscribers with true. DisableDragAndDrop below sends false.
		/// </summary>
		public void EnableDragAndDrop()
		{
			if (DragAndDropAllowed != null)
				DragAndDropAllowed(this, true);
		}

		public void DisableDragAndDrop()
		{
			if (DragAndDropAllowed != null)
				DragAndDropAllowed(this, false);
		}

		/// <summary>
		/// Rows without a master do nothing. Otherwise subscribers toggle the master's child
		/// visibility, and then this row is refreshed without clearing controls. Unlike
		/// RefreshAllInformation, no price recalculation happens first.
		/// </summary>
		public void ChangeChildLineVisibilty()
		{
			if (LineItemMaster == null)
				return;

			if (ChangeChildLineVisibleProperty != null)
				ChangeChildLineVisibleProperty(LineItemMaster);

			if (RefreshLine != null)
				RefreshLine(false);
		}
		/// <summary>
		/// Rows without a master return early. Otherwise this row and the clear flag are passed to
		/// RefreshChildLines subscribers.
		/// </summary>
		public void RefreshAllChildLines(bool clearExistingControls)
		{
			if (LineItemMaster == null)
				return;

			RefreshChildLines(this, clearExistingControls);
		}
		/// <summary>
		/// Prices are recalculated before RefreshLine is raised so the redrawn row reads fresh
		/// Display strings. Raising the event first would redraw the old prices.
		/// </summary>
		public void RefreshAllInformation(bool clearExistingControls)
		{
			if (LineItemMaster == null)
				return;

			CalculatePrices();

			if (RefreshLine != null)
				RefreshLine(clearExistingControls);
		}

		/// <summary>
		/// Passes this row and the clear flag to RefreshParentLine subscribers, and only for rows
		/// that have a master.
		/// </summary>
		public void RefreshThisParentLine(bool clearExistingControls)
		{
			if (LineItemMaster == null)
				return;

			if (RefreshParentLine != null)
				RefreshParentLine(this, clearExistingControls);
		}

		/// <summary>
		/// Sends this whole object, not the master and line pair, to LineItemSingleClick
		/// subscribers.
		/// </summary>
		public void LineItemSelected()
		{
			if (LineItemSingleClick != null)
				LineItemSingleClick(this);
		}

		#endregion

		/// <summary>
		/// Decides whether the custom price form may open for a price type. Rows without a line,
		/// back-order lines at either level and misc part category lines are refused before the
		/// hook is consulted. A customer edit needs three things together: a manufacturer user, a
		/// user without HideDealerPricing, or a quote that marks up from the custom dealer price; a
		/// visible customer custom price; and a master that is not a contract adjustment. A dealer
		/// edit needs a visible dealer custom price on a master that is neither dealer-vendor nor a
		/// contract adjustment.
		/// </summary>
		public bool EditPriceScreenAllowed(LineItemPriceType type)
		{
			if (LineItem == null && LineItemMaster == null) return false;
			if (LineItem == null) return false;
			if (LineItemMaster.LineItemSourceType == LineItemSourceType.BackOrder)
				return false;
			if (LineItem.LineItemSourceType == LineItemSourceType.BackOrder)
				return false;
			if (LineItem.ConfiguratorType == ConfiguratorTypes.MiscPartCategory)
				return false;
			var displaytype = LineItemDisplayPriceTypes.None;
			var allowEdit = false;
			switch (type)
			{
				case LineItemPriceType.Customer:
					if (SharedResources.Settings.AppObject.User.Manufacturer ||
						!SharedResources.Settings.AppObject.User.ValidateSecurity("HideDealerPricing") ||
						SharedResources.Settings.Quote.MarkupType == Quotation.MarkupTypes.CustomerMarkupBasedOffCustomDealerPrice)
					{
						if (SharedResources.Settings.CtrCustomPriceVisible && !LineItemMaster.ContractAdjustment)
							allowEdit = true;
					}
					displaytype = LineItemDisplayPriceTypes.Customer;
					break;
				case LineItemPriceType.Dealer:
					if (SharedResources.Settings.DlrCustomPriceVisible && !LineItemMaster.IsDealerVendorLine && !LineItemMaster.ContractAdjustment)
						allowEdit = true;
					displaytype = LineItemDisplayPriceTypes.Dealer;
					break;
				case LineItemPriceType.Manufacturer:
					allowEdit = false;
					displaytype = LineItemDisplayPriceTypes.Manufacturer;
					break;
			}
			// The hook receives the local decision for the PriceButtons column and may overrule it
			// either way. Its return value is the result.
			var manEditInfo = new LineItemControlAllowEditInfo(SharedResources.Settings.AppObject, SharedResources.Settings.Quote, LineItemMaster, LineItem, LineItemDisplayColumns.PriceButtons, displaytype, allowEdit);
			allowEdit = SharedResources.Settings.ProgrammingPoints.LineItemControlAllowEdit(manEditInfo);
			return allowEdit;
		}
		/// <summary>
		/// Before recalculating, scans the master's lines in order and stops at the first special
		/// order unit whose special pricing is not set. m_bSpecialOrderUnitBeforePricingSet ends
		/// true only if such a line exists. Example: lines [priced special, plain, unpriced
		/// special] set the flag false, false, then true and stop. When HasSpecialOrderUnit returns
		/// false, the flag keeps its earlier value.
		/// </summary>
		public void CalculatePrices()
		{
			if (LineItemMaster != null && LineItemMaster.HasSpecialOrderUnit())
			{
				foreach (clsLineItem li in LineItemMaster.LineItems)
				{
					if (li.SpecialUnitPricingSet || !li.SpecialOrderUnit)
					{
						m_bSpecialOrderUnitBeforePricingSet = false;
						continue;
					}

					m_bSpecialOrderUnitBeforePricingSet = true;
					break;
				}
			}
			m_oLineItemPricing.CalculatePrices();
		}


		/// <summary>
		/// Returns the zero-based slot a price row occupies when rows stack in manufacturer,
		/// dealer, customer order and hidden rows take no slot. Example: manufacturer hidden and
		/// dealer visible puts dealer at 0 and customer at 1. The requested type's own visibility
		/// is not checked, and unknown types give -1.
		/// </summary>
		public int GetPriceRowLocation(LineItemPriceType type)
		{
			switch (type)
			{
				case LineItemPriceType.Manufacturer:
					return 0;
				case LineItemPriceType.Dealer:
					if (PriceRowIsVisible(LineItemPriceType.Manufacturer))
						return 1;
					else
						return 0;
				case LineItemPriceType.Customer:
					if (PriceRowIsVisible(LineItemPriceType.Manufacturer) && PriceRowIsVisible(LineItemPriceType.Dealer))
						return 2;
					if (PriceRowIsVisible(LineItemPriceType.Manufacturer) || PriceRowIsVisible(LineItemPriceType.Dealer))
						return 1;
					else
						return 0;
			}
			return -1;
		}

		/// <summary>
		/// Dealer and manufacturer rows are hidden whenever promotional customer pricing or
		/// customer-only display is on, and otherwise follow their visibility setting. The customer
		/// row first asks the application object whether this client's customer price is hidden,
		/// then follows CustomerPriceVisible. Unknown types give false.
		/// </summary>
		public bool PriceRowIsVisible(LineItemPriceType type)
		{
			switch (type)
			{
				case LineItemPriceType.Customer:
					// A stored Yes still rereads CustomerPriceVisible on each call, so later
					// changes to that setting take effect. A stored No stays false for the life of
					// this row.
					switch (m_eCustomerPriceRowVisible)
					{
						case VisibleFlag.Yes:
							return SharedResources.Settings.CustomerPriceVisible;
						case VisibleFlag.No:
							return false;
						case VisibleFlag.NotChecked:
							// The true argument is passed to HideCustomerPrice unchanged.
							if (SharedResources.Settings.AppObject.HideCustomerPrice(SharedResources.Settings.Quote.ClientID, true))
							{
								m_eCustomerPriceRowVisible = VisibleFlag.No;
								return false;
							}
							else
							{
								m_eCustomerPriceRowVisible = VisibleFlag.Yes;
								if (!SharedResources.Settings.CustomerPriceVisible)
									return false;
								return true;
							}
					}
				    // Reached only when the flag holds a value outside the three cases. Execution
				    // then falls through to the final false.
				    break;
				case LineItemPriceType.Dealer:
					if (SharedResources.Settings.ShowPromotionalCustomerPricing || SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl)
						return false;
					return
						SharedResources.Settings.DealerPriceVisible;
				case LineItemPriceType.Manufacturer:
					if(SharedResources.Settings.ShowPromotionalCustomerPricing || SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl)
						return false;
					return SharedResources.Settings.ManufacturerPriceVisible;
			}

			return false;
		}

		public bool ListPriceIsVisible()
		{
			return SharedResources.Settings.ListPriceVisible;
		}

		/// <summary>
		/// The tooltip joins the configured singular system name to the shared CustomPrice text,
		/// using generic resource words when there is no application object. Dealer tooltips switch
		/// to the two-step wording only when the quote is two-step and the user is a two-step user.
		/// Manufacturer returns null, meaning no tooltip, while an unknown type returns an empty
		/// string.
		/// </summary>
		public string GetPriceButtonToolTip(LineItemPriceType type)
		{
			string sToolTip = string.Empty;
			switch (type)
			{
				case LineItemPriceType.Customer:
					if(SharedResources.Settings.AppObject != null)
						sToolTip = SharedResources.Settings.AppObject.AppConfig.SystemNameCustomerPriceSingular + " " + LineItemControlResources.Strings.CustomPrice;
					else
						sToolTip = LineItemControlResources.Strings.Customer + " " + LineItemControlResources.Strings.CustomPrice;
					break;
				case LineItemPriceType.Dealer:
					if (SharedResources.Settings.Quote.QuoteType == QuoteTypes.TwoStep && TwoStepUser)
						sToolTip = LineItemControlResources.Strings.TwoStep + " " + LineItemControlResources.Strings.CustomPrice;
					else if (SharedResources.Settings.AppObject != null)
						sToolTip = SharedResources.Settings.AppObject.AppConfig.SystemNameDealerPriceSingular + " " + LineItemControlResources.Strings.CustomPrice;
					else
						sToolTip = LineItemControlResources.Strings.Dealer + " " + LineItemControlResources.Strings.CustomPrice;
					break;
				case LineItemPriceType.Manufacturer:
					return null;
			}
			return sToolTip;
		}

		/// <summary>
		/// Customer and dealer labels use the configured singular system names when an application
		/// object exists, and generic resource words otherwise. Manufacturer shows the Cost text
		/// for users holding DisplayUnitCost. Unknown types give an empty string.
		/// </summary>
		public string GetPriceButtonLabel(LineItemPriceType type)
		{
			var sButtonText = string.Empty;
			switch (type)
			{
				case LineItemPriceType.Customer:
					if(SharedResources.Settings.AppObject != null)
						sButtonText = SharedResources.Settings.AppObject.AppConfig.SystemNameCustomerPriceSingular;
					else
						sButtonText = LineItemControlResources.Strings.Customer;
					break;

				case LineItemPriceType.Dealer:
					// A two-step user sees the TwoStep label when the quote is two-step or has a
					// non-empty two-step company. The tooltip above tests only the quote type, so
					// the label and the tooltip can differ.
					if (SharedResources.Settings.Quote.QuoteType == QuoteTypes.TwoStep ||
							SharedResources.Settings.Quote.TwoStepCompanyID != Guid.Empty)
					{
						if(TwoStepUser)
						{
							sButtonText = LineItemControlResources.Strings.TwoStep;
							// This break leaves the switch, which skips the dealer-name assignment
							// below.
							break;
						}
					}
					if (SharedResources.Settings.AppObject != null)
						sButtonText = SharedResources.Settings.AppObject.AppConfig.SystemNameDealerPriceSingular;
					else
						sButtonText = LineItemControlResources.Strings.Dealer;
					break;

				case LineItemPriceType.Manufacturer:
					if (SharedResources.Settings.AppObject != null &&
						SharedResources.Settings.AppObject.User.ValidateSecurity("DisplayUnitCost"))
						sButtonText = LineItemControlResources.Strings.Cost;
					else if (SharedResources.Settings.AppObject != null)
						sButtonText = SharedResources.Settings.AppObject.AppConfig.SystemNameManufacturerPriceSingular;
					else
						sButtonText = LineItemControlResources.Strings.Manufacturer;
					break;
			}

			return sButtonText;
		}

		/// <summary>
		/// Rows without a line item send Guid.Empty as the line ID alongside the master ID. The
		/// master is dereferenced in both branches.
		/// </summary>
		public CellInformationButtons GetButtonInformation(LineItemDisplayColumns type, ButtonTypes buttonType)
		{
			if (LineItem == null)
				return new CellInformationButtons(type, buttonType, LineItemMaster.LineItemMasterID, Guid.Empty);

			return new CellInformationButtons(type, buttonType, LineItemMaster.LineItemMasterID, LineItem.LineItemID);
		}

		/// <summary>
		/// Brand icons also carry the master's brand ID and PK version; other icon types carry only
		/// the master and line IDs. CreateIcon stores the result in each icon's Tag.
		/// </summary>
		public IconInformation GetIconInformation(IconTypes type)
		{
			if (type == IconTypes.BrandsIcon)
			{
				if (LineItem == null)
				{
					return new IconInformation(type, LineItemMaster.LineItemMasterID, Guid.Empty, LineItemMaster.BrandID, LineItemMaster.ProductKnowledgeVer);
				}
				else
				{
					return new IconInformation(type, LineItemMaster.LineItemMasterID, LineItem.LineItemID, LineItemMaster.BrandID, LineItemMaster.ProductKnowledgeVer);
				}
			}
			else
			{
				if (LineItem == null)
				{
					return new IconInformation(type, LineItemMaster.LineItemMasterID, Guid.Empty);
				}
				else
				{
					return new IconInformation(type, LineItemMaster.LineItemMasterID, LineItem.LineItemID);
				}
			}
		}

		#region Database access methods

		/// <summary>
		/// Validates typed text for a column. It returns true only when the text parses for that
		/// column and differs from the current value, so retyping the shown value is not an edit.
		/// Rows with no master, line rows with no line and misc part category lines always get
		/// false. Price and line number checks can also show a warning box as a side effect.
		/// </summary>
		public bool AllowEditedText(LineItemDisplayColumns type, LineItemDisplayPriceTypes priceType, string EditedText)
		{
			if (LineItemMaster == null || (DisplayType == LineItemDisplayType.Line && LineItem == null)) return false;
			if (LineItem != null && LineItem.ConfiguratorType == ConfiguratorTypes.MiscPartCategory) return false;
			bool allowEdit = false;
			float number;
			switch (type)
			{
				case LineItemDisplayColumns.Quantity:
					if (this.DisplayType == LineItemDisplayType.LineMaster)
					{
						if (float.TryParse(EditedText, out number) && (number != LineItemMaster.Quantity &&
							(SharedResources.Settings.AppObject != null &&
							SharedResources.Settings.AppObject.AppConfig.EnableLineItemZeroQtyCancel) ||
							number != 0))
						{
							allowEdit = true;
						}
					}
					else if (this.DisplayType == LineItemDisplayType.Line)
					{
						// The value must parse as a float and differ from the line's quantity.
						// Zero passes only when zero-quantity cancel is on, or when installation
						// lines are on and this line is created as a charge line. Whole-number
						// lines then need text that int.TryParse accepts, so "2.0" fails. Decimal
						// lines allow at most three characters after the first dot: "1.234" passes
						// and "1.2345" does not.
						if (float.TryParse(EditedText, out number) && (number != LineItem.Quantity))
						{
							if ((number != 0) || ((SharedResources.Settings.AppObject != null &&
													SharedResources.Settings.AppObject.AppConfig.EnableLineItemZeroQtyCancel) ||
													(SharedResources.Settings.AppObject != null &&
													SharedResources.Settings.AppObject.AppConfig.InstallationLinesEnabled &&
													LineItem.Installable == Installable.CreateAsChargeLine)))
							{
								if (!LineItem.QuantityCanHaveDecimal)
								{
									int iNumber;
									allowEdit = int.TryParse(EditedText, out iNumber);
								}
								else
								{
									var edits = EditedText.Split('.');
									string after = edits != null && edits.Length > 1 ? edits[1] : string.Empty;
									allowEdit = (after.Length <= 3) ? true : false;
								}
							}
						}
					}
					break;
				case LineItemDisplayColumns.LineItemControlMessage:
					// Any text that differs from the Comment property counts as an edit, including
					// an empty string.
					if (EditedText != Comment)
						allowEdit = true;
					break;
				case LineItemDisplayColumns.Prices:
					switch (priceType)
					{
						case LineItemDisplayPriceTypes.Manufacturer:
							// The text must be non-blank and must not make CurrencyToDouble return
							// -1. It is then compared as text with the formatted ManufacturerPrice
							// string, so "100" against a shown "$100.00" counts as a change.
							if (EditedText != null && EditedText.Trim().Length > 0 && MyUtilities.CurrencyToDouble(EditedText) != -1 &&
								EditedText != ManufacturerPrice)
								allowEdit = true;
							break;
						case LineItemDisplayPriceTypes.Dealer:
							// Values are compared after rounding to cents, so an entry of 10.004
							// against a stored 10.00 is no change. The whole-number part, with
							// commas removed, may have at most 13 characters. Example:
							// "12,345,678,901,234.50" leaves 14 digits, so a warning is shown and
							// the edit is refused.
							if (EditedText != null && EditedText.Trim().Length > 0 && MyUtilities.CurrencyToDouble(EditedText) != -1 &&
								Math.Round(MyUtilities.CurrencyToDouble(EditedText), 2) != Math.Round(LineItem.DealerPrice, 2))
							{
								string[] parseText = EditedText.Split('.');
								var parseInt = parseText[0].Replace(",","").Trim();
								if (parseInt.Length > 13)
									ZALDETIABox.Show(LineItemControlResources.Strings.InvalidInputNumbersIsTooBIG, LineItemControlResources.Strings.Warning);
								else
									allowEdit = true;
							}
							break;
						case LineItemDisplayPriceTypes.Customer:
							// Same rules as the dealer price, compared against the line's
							// CustomerPrice.
							if (EditedText != null && EditedText.Trim().Length > 0 && MyUtilities.CurrencyToDouble(EditedText) != -1 &&
								Math.Round(MyUtilities.CurrencyToDouble(EditedText), 2) != Math.Round(LineItem.CustomerPrice, 2))
							{
								string[] parseText = EditedText.Split('.');
								var parseInt = parseText[0].Replace(",","").Trim();
								if (parseInt.Length > 13)
									ZALDETIABox.Show(LineItemControlResources.Strings.InvalidInputNumbersIsTooBIG, LineItemControlResources.Strings.Warning);
								else
									allowEdit = true;
							}
							break;
					}
					break;
				case LineItemDisplayColumns.LineNumber:
					int iLineNumber;
					// The entry must be a positive integer whose text differs from the displayed
					// LineNumber. A positive MaximumMasterLineNumber is an upper bound, while zero
					// or less means no bound. Example: with a maximum of 999, an entry of 1000
					// shows the warning and is refused.
					if (!String.IsNullOrEmpty(EditedText) && int.TryParse(EditedText, out iLineNumber) && iLineNumber > 0 && EditedText != LineNumber)
					{
						int iMaximumMasterLineNumber = SharedResources.Settings.AppObject.AppConfig.MaximumMasterLineNumber;
						if ((iMaximumMasterLineNumber > 0) && (iLineNumber > iMaximumMasterLineNumber))
						{
							ZALDETIABox.Show(LineItemControlResources.Strings.TheNumberYouHaveEnteredIsTooLargePleaseEnterAValueLessThan + iMaximumMasterLineNumber + ".",
								LineItemControlResources.Strings.LineNumberValidation);
						}
						else
							allowEdit = true;
					}
					break;
				case LineItemDisplayColumns.SKUIdentifier:
					// Any text that differs from the master's current SKU identifier counts as an
					// edit.
					if (EditedText != SKUIdentifier)
						allowEdit = true;
					break;
			}

			return allowEdit;
		}

		/// <summary>
		/// Same as the two-argument overload with no price type, which the non-price columns
		/// ignore.
		/// </summary>
		public bool AllowEdit(LineItemDisplayColumns type)
		{
			return AllowEdit(type, LineItemDisplayPriceTypes.None);
		}

		/// <summary>
		/// Works out a local answer for the column, then hands it to the ProgrammingPoints hook,
		/// whose return value is final. Back-order lines and misc part category lines return false
		/// before the hook is reached, so the hook cannot enable them.
		/// </summary>
		public bool AllowEdit(LineItemDisplayColumns type, LineItemDisplayPriceTypes priceType)
		{
			if (LineItemMaster != null && LineItemMaster.LineItemSourceType == LineItemSourceType.BackOrder)
				return false;
			if (LineItem != null && LineItem.LineItemSourceType == LineItemSourceType.BackOrder)
				return false;
			if (LineItem != null && LineItem.ConfiguratorType == ConfiguratorTypes.MiscPartCategory)
				return false;

			var allowEdit = false;
			// A master that is locked or missing its PK locks its lines, and pricing is also
			// locked by PreventPricingChanges. The one exception: an unlocked service line under a
			// locked master with several lines, with ShowFirstLIOnly off, keeps both line and
			// pricing editable.
			var masterLocked = LineItemMaster != null && (LineItemMaster.IsLocked || LineItemMaster.MissingPK);
			var pricingLocked = LineItemMaster != null && (LineItemMaster.PreventPricingChanges || LineItemMaster.MissingPK);
			var lineLocked = masterLocked;
			if (masterLocked && LineItem != null && !LineItem.IsLocked && LineItem.ConfiguratorType == ConfiguratorTypes.ServiceLine &&
				LineItemMaster.LineItemCount() > 1 && !SharedResources.Settings.ShowFirstLIOnly)
			{
				lineLocked = false;
				pricingLocked = false;
			}

			switch (type)
			{
				case LineItemDisplayColumns.LineItemControlMessage:
					// Refused for master rows, locked lines, locked comments, internal-only lines
					// and canceled lines. It is also refused for non-manufacturer users when all
					// of these hold: the quote is in Engineering, the line's special order process
					// is incomplete, and the quote's engineering date is on or after a real
					// (non-MinValue) last engineering time on the master.
					if (LineItemMaster == null || LineItem == null)
						allowEdit = false;
					else if (lineLocked || SharedResources.Settings.CommentLocked ||
						(!SharedResources.Settings.AppObject.User.Manufacturer &&
						SharedResources.Settings.Quote.Status == QuoteStatus.Engineering &&
						!LineItem.IsSpecialOrderProcessComplete(SharedResources.Settings.AppObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines) &&
						SharedResources.Settings.Quote.EngineeringDate >= LineItemMaster.LastEngineeringTime &&
						LineItemMaster.LastEngineeringTime != DateTime.MinValue) ||
						IsInternalOnlyLine(LineItem) ||
						LineItem.Canceled == CanceledStatus.Canceled)
						allowEdit = false;
					else
						allowEdit = true;
					break;
				case LineItemDisplayColumns.Quantity:
					// Master rows start allowed. A locked master is refused unless it is a
					// dealer-vendor line, and a single canceled, deleted or internal-only child
					// refuses the whole master.
					if (LineItem == null)
					{
						allowEdit = true;
						if (masterLocked && !LineItemMaster.IsDealerVendorLine)
							allowEdit = false;
						else
						{
							foreach (clsLineItem li in LineItemMaster.LineItems)
							{
								if (li.Canceled == CanceledStatus.Canceled || li.Deleted || IsInternalOnlyLine(li))
								{
									allowEdit = false;
									break;
								}
							}
						}
					}
					else
					{
						// No later branch sets this back to true, so a child of a master with
						// several lines can never edit its quantity.
						allowEdit = true;
						if (LineItemMaster.LineItemCount() > 1)
							allowEdit = false;

						// A lock refuses only when zero-quantity cancel is off and the master is
						// not a dealer-vendor line. Deleted, canceled and third-party lines are
						// always refused. Custom lines also need EditCustomLIQuantity.
						if ((lineLocked && !SharedResources.Settings.AppObject.AppConfig.EnableLineItemZeroQtyCancel && !LineItemMaster.IsDealerVendorLine) ||
							LineItem.Deleted || LineItem.Canceled == CanceledStatus.Canceled || LineItem.ConfiguratorType == ConfiguratorTypes.ThirdParty)
							allowEdit = false;
						else if (LineItem.ConfiguratorType == ConfiguratorTypes.Custom && !SharedResources.Settings.EditCustomLIQuantity)
							allowEdit = false;
						else if (IsInternalOnlyLine(LineItem))
							allowEdit = false;
						else
						{
							// Service lines are refused on warranty service quotes or under
							// multi-line masters. The break leaves the switch directly but still
							// reaches the hook below.
							if (LineItem.ConfiguratorType == ConfiguratorTypes.ServiceLine &&
								(SharedResources.Settings.Quote.ServiceType == ServiceTypes.Warranty || LineItemMaster.LineItemCount() > 1))
							{
								allowEdit = false;
								break;
							}
							// A line whose manufacturer pricing is locked needs the
							// CanEditLinesWithLockedManufacturerPrices right to change its
							// quantity.
							if (LineItem.ManufacturerPricingLocked && !SharedResources.Settings.AppObject.User.ValidateSecurity("CanEditLinesWithLockedManufacturerPrices"))
								allowEdit = false;
						}
					}
					break;
				case LineItemDisplayColumns.Prices:
					// Without an application object, dealer visibility defaults to true. With one,
					// it needs DealerPriceVisible plus either a manufacturer user or the absence
					// of the HideDealerPricing right. After that, master rows, unpriced special
					// order units, installation charge lines the config protects, any pricing
					// lock, missing edit rights and the StopDirectDlrPriceEdits config each
					// refuse. Holding the ReducePricingGlobalChangesDealerFields right also
					// refuses.
					if (priceType == LineItemDisplayPriceTypes.Dealer)
					{
						var dealerPriceVisible = true;
						if (SharedResources.Settings.AppObject != null)
							dealerPriceVisible = SharedResources.Settings.DealerPriceVisible &&
								(SharedResources.Settings.AppObject.User.Manufacturer || !SharedResources.Settings.AppObject.User.ValidateSecurity("HideDealerPricing"));

						allowEdit = true;
						if (LineItem == null)
							allowEdit = false;
						else if (LineItem.SpecialOrderUnit && !LineItem.SpecialUnitPricingSet)
							allowEdit = false;
						else if (LineItem.Installable == Installable.CreateAsChargeLine && SharedResources.Settings.AppObject != null &&
							!SharedResources.Settings.AppObject.AppConfig.InstallationLineAllowEditDealerPrice)
							allowEdit = false;
						else if (pricingLocked || !dealerPriceVisible || !SharedResources.Settings.EditDlrPrice || LineItem.ManufacturerPricingLocked ||
							SharedResources.Settings.AppObject.AppConfig.StopDirectDlrPriceEdits ||
							(LineItem.ConfiguratorType == ConfiguratorTypes.ServiceLine && !SharedResources.Settings.AppObject.User.ValidateSecurity("EditServiceOrderPrice")) ||
							SharedResources.Settings.AppObject.User.ValidateSecurity("ReducePricingGlobalChangesDealerFields"))
							allowEdit = false;
					}
					else if (priceType == LineItemDisplayPriceTypes.Customer)
					{
						// Customer prices are refused for master rows, locked pricing, a missing
						// EditCtrPrice setting, service lines without EditServiceOrderPrice, and
						// users holding the HideCustomerPrice right.
						allowEdit = true;
						if (LineItem == null)
							allowEdit = false;
						else if (pricingLocked || !SharedResources.Settings.EditCtrPrice ||
							(LineItem.ConfiguratorType == ConfiguratorTypes.ServiceLine && !SharedResources.Settings.AppObject.User.ValidateSecurity("EditServiceOrderPrice")))
							allowEdit = false;
						else if (SharedResources.Settings.AppObject.User.ValidateSecurity("HideCustomerPrice"))
							allowEdit = false;
					}
					break;
				case LineItemDisplayColumns.LineNumber:
					// Only child rows renumber, and only with AllowLineRenumbering on and the
					// quote Open. With DisableLineRenumberingForSpecialOrder on, a set engineering
					// date or a completed special order process also blocks renumbering.
					allowEdit = true;
					if (LineItem == null)
						allowEdit = false;
					else if (!SharedResources.Settings.AppObject.AppConfig.AllowLineRenumbering)
						allowEdit = false;
					else if (SharedResources.Settings.Quote.Status != QuoteStatus.Open ||
						(SharedResources.Settings.AppObject.AppConfig.DisableLineRenumberingForSpecialOrder &&
						(SharedResources.Settings.Quote.EngineeringDate > DateTime.MinValue ||
						LineItem.IsSpecialOrderProcessComplete(SharedResources.Settings.AppObject.AppConfig.GenerateWorkflowTasksForLineItemChildLines))))
						allowEdit = false;
					break;
				case LineItemDisplayColumns.Rejected:
					// The Rejected column is editable whenever it is shown and the quote is not
					// closed.
					if (SharedResources.Settings.ShowRejectedColumn && SharedResources.Settings.Quote.Status != QuoteStatus.Closed)
						allowEdit = true;
					break;
				case LineItemDisplayColumns.SKUIdentifier:
					if (SharedResources.Settings.ShowSKUIdentifierColumn)
						allowEdit = true;
					break;
			}

			// The hook receives the column, price type and local answer. Whatever it returns
			// replaces the local decision.
			var editInfo = new LineItemControlAllowEditInfo(SharedResources.Settings.AppObject, SharedResources.Settings.Quote, LineItemMaster, LineItem, type, priceType, allowEdit);
			allowEdit = SharedResources.Settings.ProgrammingPoints.LineItemControlAllowEdit(editInfo);
			return allowEdit;
		}

		/// <summary>
		/// Special order lines created by an internal user count as internal-only for every user
		/// who is not a manufacturer user.
		/// </summary>
		private bool IsInternalOnlyLine(clsLineItem li)
		{
			return li.ConfiguratorType == ConfiguratorTypes.SpecialOrder && li.CreatedByInternalUser && !SharedResources.Settings.AppObject.User.Manufacturer;
		}
		#endregion

		#region Display value properties

		public string LineNumber
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							if (SharedResources.Settings.Quote.TouchQuote != null &&
								(SharedResources.Settings.Quote.TouchQuote.QuoteType == TabletQuoteType.TabletSmartQuote) &&
								(LineItemMaster != null && LineItemMaster.TouchQuote.TabletInformation != null &&
								(LineItemMaster.TouchQuote.TabletInformation.HasData() &&
								(LineItemMaster.TouchQuote.TabletInformation.QuoteLineGroupID == Guid.Empty))))
							{
								return LineItemMaster.TouchQuote.TabletInformation.LineNumber.ToString();
							}
							else if (LineItemMaster.LineItemCount() > 1)
							{
								if (LineItem.Number > 0)
									return ("    " + LineItemMaster.NumberForDisplay + "-" + LineItem.Number);
								else
									return ("    " + LineItemMaster.NumberForDisplay);
							}
							else
							{
								if (LineItem.Number > 0)
									return (LineItemMaster.NumberForDisplay + "-" + LineItem.Number);
								else
									return LineItemMaster.NumberForDisplay.ToString();
							}
						}
						return string.Empty;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
								return LineItemMaster.NumberForDisplay.ToString();
						return string.Empty;
					case LineItemDisplayType.SetupCharge:
						return string.Empty;
				}

				return string.Empty;
			}
		}

		public WPFTextAlignment LineNumberAlignment
		{
			get
			{
				return WPFTextAlignment.FromStyle;
			}
		}

		/// <summary>
		/// Setup charges prefer the line's quantity and fall back to the master's. A missing object
		/// gives 0.
		/// </summary>
		public float Quantity
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
							return LineItem.Quantity;
						return 0;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
								return LineItemMaster.Quantity;
						return 0;
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
							return LineItem.Quantity;
						else if (LineItemMaster != null)
								return LineItemMaster.Quantity;
						return 0;
				}

				return 0;
			}
		}

		/// <summary>
		/// A LeadTimeDisplay below zero shows "-" and any other value shows the number. Missing
		/// objects and setup charges show empty text, and unknown display types show "-".
		/// </summary>
		public string LeadTime
		{
			get
			{
				var LeadTime = -1;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							LeadTime = LineItem.LeadTimeDisplay;
							if (LeadTime > -1)
								return LeadTime.ToString();
							else
								return "-";
						}
						return string.Empty;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							LeadTime = LineItemMaster.LeadTimeDisplay;
							if (LeadTime > -1)
								return LeadTime.ToString();
							else
								return "-";
						}
						return string.Empty;
					case LineItemDisplayType.SetupCharge:
						return "";
				}

				return "-";
			}
		}

		/// <summary>
		/// Shows the configured PK version, or "configured/latest" when the latest known version
		/// differs. Dealer-vendor masters always show one number. Example: configured 12 against
		/// latest 14 gives "12/14". Child lines whose configurator type is neither Catalog nor ADW
		/// show nothing.
		/// </summary>
		public string PKVersion
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							// Catalog child lines compare the master's PKVersionNumber with
							// GetCatalogPKVersion, which falls back to 1 when no catalog entry
							// exists.
							if (LineItem.ConfiguratorType == ConfiguratorTypes.Catalog)
							{
								int iCatalogPKVersion = this.GetCatalogPKVersion();
								if ((LineItemMaster.PKVersionNumber == iCatalogPKVersion || LineItemMaster.IsDealerVendorLine))
									return LineItemMaster.PKVersionNumber.ToString();
								else
									return LineItemMaster.PKVersionNumber + "/" + iCatalogPKVersion;
							}
							else if (LineItem.ConfiguratorType == ConfiguratorTypes.ADWConfigurator)
							{
                                // A master that has an assessment without configuration reads the
                                // tablet's assessment version instead of its own PK version. When
                                // no latest version is listed for the configurator type, the bare
                                // version is shown.
                                var PKVersion = LineItemMaster.HasAssessmentWithoutConfiguration() ? LineItemMaster.TouchQuote.AssessmentProductKnowledgeVer :
                                        LineItemMaster.ProductKnowledgeVer;
								if (SharedResources.Settings.AppObject != null && 
									SharedResources.Settings.AppObject.ConfiguratorLatestVersions != null &&
									SharedResources.Settings.AppObject.ConfiguratorLatestVersions.ContainsKey(LineItem.ConfiguratorType))
								{
									if (SharedResources.Settings.AppObject.ConfiguratorLatestVersions[LineItem.ConfiguratorType] == PKVersion ||
									LineItemMaster.IsDealerVendorLine)
										return PKVersion.ToString();

									return PKVersion +
                                    	   "/" +
                                    	   SharedResources.Settings.AppObject.ConfiguratorLatestVersions[LineItem.ConfiguratorType];									
								}
								return PKVersion.ToString();
							}
						}
						return string.Empty;
					case LineItemDisplayType.LineMaster:
						// Master rows decide from the first child's configurator type, and only
						// ADW and Catalog types show a version. Catalog masters compare
						// ProductKnowledgeVer with the listed latest version rather than using
						// GetCatalogPKVersion's default of 1.
						if (LineItemMaster != null && LineItemMaster.LineItemCount() > 0)
						{
							var firstConfiguratorType = LineItemMaster.LineItems[0].ConfiguratorType;
							if (firstConfiguratorType == ConfiguratorTypes.ADWConfigurator ||
								firstConfiguratorType == ConfiguratorTypes.Catalog)
							{
                                var PKVersion = LineItemMaster.HasAssessmentWithoutConfiguration() ? LineItemMaster.TouchQuote.AssessmentProductKnowledgeVer :
                                        LineItemMaster.ProductKnowledgeVer;
								if (SharedResources.Settings.AppObject != null && 
									SharedResources.Settings.AppObject.ConfiguratorLatestVersions != null &&
									SharedResources.Settings.AppObject.ConfiguratorLatestVersions.ContainsKey(firstConfiguratorType))
								{
									if (SharedResources.Settings.AppObject.ConfiguratorLatestVersions[firstConfiguratorType] == PKVersion ||
										LineItemMaster.IsDealerVendorLine)
										return PKVersion.ToString();
                                    
									return PKVersion +
										   "/" +
										   SharedResources.Settings.AppObject.ConfiguratorLatestVersions[firstConfiguratorType];									
								}
								return PKVersion.ToString();
							}
						}
						return string.Empty;
					case LineItemDisplayType.SetupCharge:
						return string.Empty;
				}

				return string.Empty;
			}
		}
		/// <summary>
		/// The line is checked in preference to the master, so a child row never falls back to the
		/// master's drawing data.
		/// </summary>
		public bool HasPrimeContainters
		{
			get
			{
				if (LineItem != null)
					return DoesHavePrimeContainters(LineItem);
				else if (LineItemMaster != null)
					return DoesHavePrimeContainters(LineItemMaster);
				return false;
			}
		}
		/// <summary>
		/// Deserializes the drawing primitives again on every read. It returns null when there is
		/// no drawing source or a stored image exists.
		/// </summary>
		public ArrayList PrimeContainters
		{
			get
			{
				if (LineItem != null)
					return GetPrimeContainters(LineItem);
				else if (LineItemMaster != null)
					return GetPrimeContainters(LineItemMaster);
				return null;
			}
		}

		/// <summary>
		/// Overwritten by every CreateImage call, including tooltip images, so it reflects the last
		/// image built for this row.
		/// </summary>
		public bool HasBlankImage { get; set; }
		
		/// <summary>
		/// Edge length in pixels of the square Standard-view thumbnail.
		/// </summary>
		private const int m_iImageSize = 250;
		/// <summary>
		/// In the Standard view, returns the cached thumbnail. Other views return the magnifier
		/// icon when the row has drawing primitives that deserialize to at least one container, and
		/// null otherwise. Setup charges and missing objects give null.
		/// </summary>
		public BitmapImage DisplayImage
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							if (SharedResources.Settings.LineItemControlView == LineItemControlViews.Standard)
							{
								if (m_oDisplayImage == null)
								{
									// A line that is its master's only line, where the master
									// holds a stored image, uses the master's picture instead of
									// drawing its own.
									if (LineItemMaster != null && LineItemMaster.LineItems.Count == 1 && LineItemMaster.Image != null)
										m_oDisplayImage = CreateImage(LineItemMaster, m_iImageSize, true, true, 1);
									else
										m_oDisplayImage = CreateImage(LineItem, m_iImageSize, true, true, 1);
								}
								return m_oDisplayImage;
							}
							if (HasPrimeContainters)
							{
								if (LineItem.Image != null)
									return CreateIconImageForImageZoom();
								var converter = new RenderDrawing();
								// Deserialization errors are swallowed, which leaves
								// PrimeContainers unset and the row without an image. The
								// converter serves only this presence check and is then discarded.
								try
								{
									converter.PrimeContainers = new PrimeConverter().ConvertStreamToPrimes(LineItem.SerializedDrawingPrimes);
								}
								catch { }
								if (converter.PrimeContainers != null && converter.PrimeContainers.Count > 0)
									return CreateIconImageForImageZoom();
							}
						}
						return null;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							if (SharedResources.Settings.LineItemControlView == LineItemControlViews.Standard)
							{
								// Master thumbnails are drawn by ImageHelpers with dimensions and
								// text hidden and a margin of 1, then cached like child
								// thumbnails.
								if (m_oDisplayImage == null)
									m_oDisplayImage = CreateImage(LineItemMaster, m_iImageSize, true, true, 1);
								return m_oDisplayImage;
							}
							if (HasPrimeContainters)
							{
								if (LineItemMaster.Image != null)
									return CreateIconImageForImageZoom();
								var converter = new RenderDrawing();
								try
								{
									converter.PrimeContainers = new PrimeConverter().ConvertStreamToPrimes(LineItemMaster.SerializedDrawingPrimes);
								}
								catch { }
								if (converter.PrimeContainers != null && converter.PrimeContainers.Count > 0)
									return CreateIconImageForImageZoom();
							}
						}
						return null;
					case LineItemDisplayType.SetupCharge:
						return null;
				}

				return null;
			}
		}

		/// <summary>
		/// The same shared drawing icon is returned for every row.
		/// </summary>
		public BitmapImage IconDisplayImage
		{
			get
			{
				return SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.DrawingIcon);
			}
		}

		/// <summary>
		/// Built anew on each read at the user's preferred tooltip size, or 300 pixels without an
		/// application object, with a margin of 4. Child tooltips keep dimensions and text. Nothing
		/// is cached, and each build overwrites HasBlankImage.
		/// </summary>
		public BitmapImage DisplayImageForToolTip
		{
			get
			{
				int imageSize;
				if (SharedResources.Settings.AppObject != null)
					imageSize = SharedResources.Settings.AppObject.User.ApplicationPreferences.ImageToolTipSize;
				else
					imageSize = 300;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return CreateImage(LineItem, imageSize, false, false, 4);
						}
						return null;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							bool lineItemAScreenList = false;
							Boolean hideText = false;
							// Master tooltips hide dimensions and text when at least two lines are
							// not PK-generated. Example: four lines with two PK-generated gives 3
							// > 2, so they are hidden; three lines with two PK-generated gives 2 >
							// 2, false, so they are shown.
							if (LineItemMaster.LineItemCount() > 1 && (LineItemMaster.LineItemCount() - 1) > LineItemMaster.IsPKGeneratedLineCount)
							{
								lineItemAScreenList = true;
								hideText = true;
							}
							return CreateImage(LineItemMaster, imageSize, lineItemAScreenList, hideText, 4);
						}
						return null;
					case LineItemDisplayType.SetupCharge:
						return null;
				}

				return null;
			}
		}

		/// <summary>
		/// The text comes entirely from the ProgrammingPoints hook, which receives the quote,
		/// master, line, application object and display type.
		/// </summary>
		public string Description
		{
			get
			{
				return SharedResources.Settings.ProgrammingPoints.GetLineItemControlDescription(
								new LineItemControlDescriptionParam(SharedResources.Settings.Quote, LineItemMaster, LineItem, SharedResources.Settings.AppObject, DisplayType));
			}
		}

		/// <summary>
		/// Returns an empty string once SharedResources is null, which is the state Dispose leaves
		/// behind.
		/// </summary>
		public string Comment
		{
			get
			{
				if (SharedResources != null)
				{
					return SharedResources.Settings.ProgrammingPoints.GetLineItemControlComment(
						new LineItemControlCommentParam(SharedResources.Settings.Quote, LineItemMaster, LineItem,
														SharedResources.Settings.AppObject, DisplayType));
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Child rows return LineItem.AppliedCustomerPromotions as it stands. Master rows with
		/// several lines merge Copy() results of every child promotion, keyed on description, ID
		/// and start and end ticks, and add up the savings of matching entries. Single-line masters
		/// and setup charges return null.
		/// </summary>
		public AppliedCustomerPromotionList CustomerPromotions
		{
			get
			{
				AppliedCustomerPromotionList list = null;
				if (LineItem != null && DisplayType == LineItemDisplayType.Line)
				{
					list = LineItem.AppliedCustomerPromotions;
				}
				else if (DisplayType == LineItemDisplayType.LineMaster && LineItemMaster.LineItems.Count > 1)
				{
					var confirmationList = new Dictionary<string, AppliedCustomerPromotion>();
					foreach (clsLineItem li in LineItemMaster.LineItems)
					{
						foreach (AppliedCustomerPromotion existingPromo in li.AppliedCustomerPromotions)
						{
							// Only stored entries, which are Copy() results, ever have their
							// Savings changed.
							var promo = existingPromo.Copy();
							var promoKey = promo.DefaultDescription + "|" + promo.PromotionID + "|" + promo.StartDate.Ticks + "|" + promo.EndDate.Ticks;
							if (confirmationList.ContainsKey(promoKey))
							{
								// The key already holds the ID and both dates, so a key match also
								// matches these fields. Example: two children each holding the
								// same promotion with savings of 15 produce one entry with savings
								// of 30.
								if (confirmationList[promoKey].PromotionID.Equals(promo.PromotionID))
								{
									if (confirmationList[promoKey].StartDate.Equals(promo.StartDate))
									{
										if (confirmationList[promoKey].EndDate.Equals(promo.EndDate))
										{
											confirmationList[promoKey].Savings =
												confirmationList[promoKey].Savings + promo.Savings;
											continue;
										}
									}
								}
							}
							// A description that repeats with a different ID or different dates is
							// kept as a separate entry, because the key includes them.
							confirmationList.Add(promoKey, promo);
						}
					}
					list = new AppliedCustomerPromotionList();
					foreach (KeyValuePair<string, AppliedCustomerPromotion> customerPromotion in confirmationList)
					{
						list.Add(customerPromotion.Value);
					}
				}
				
				return list;
			}
		}

		/// <summary>
		/// The nine price properties share one pattern. Child rows use the line-level display
		/// check, master rows the master-level check, and setup charges the line-level check when a
		/// line exists and the master-level check otherwise. Each result goes through
		/// GetPricingString, and missing objects or unknown display types show "---".
		/// </summary>
		public string ManufacturerPrice
		{
			get
			{
				string sDefaultMfrPrice = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrPrice), sDefaultMfrPrice);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrPrice), sDefaultMfrPrice);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrPrice), sDefaultMfrPrice);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrPrice), sDefaultMfrPrice);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// Under customer-only display every list price cell shows "---". For two-step users,
		/// line-level list cells show the customer list string.
		/// </summary>
		public string ManufacturerList
		{
			get
			{
				string sDefaultMfrList = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrList), sDefaultMfrList);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrList), sDefaultMfrList);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrList), sDefaultMfrList);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrList), sDefaultMfrList);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// Extended prices come from the Display strings that CalculatePrices last produced;
		/// nothing is multiplied here.
		/// </summary>
		public string ManufacturerExtended
		{
			get
			{
				string sDefaultMfrExt = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrExt), sDefaultMfrExt);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrExt), sDefaultMfrExt);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Manufacturer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrExt), sDefaultMfrExt);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Manufacturer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultMfrExt), sDefaultMfrExt);
						}
						return "---";
				}

				return "---";
			}
		}
		
		/// <summary>
		/// Two-step users see the two-step unit price in the dealer cell instead of the dealer
		/// price.
		/// </summary>
		public string DealerPrice
		{
			get
			{
				string sDefaultDlrPrice = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrPrice), sDefaultDlrPrice);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrPrice), sDefaultDlrPrice);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrPrice), sDefaultDlrPrice);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrPrice), sDefaultDlrPrice);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// The master-level check has no dealer list branch, so the default string stays empty
		/// there unless a hiding or TBD rule applies first.
		/// </summary>
		public string DealerList
		{
			get
			{
				string sDefaultDlrList = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrList), sDefaultDlrList);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrList), sDefaultDlrList);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrList), sDefaultDlrList);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrList), sDefaultDlrList);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// Two-step users see the two-step extended price in the dealer cell.
		/// </summary>
		public string DealerExtended
		{
			get
			{
				string sDefaultDlrExt = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrExt), sDefaultDlrExt);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrExt), sDefaultDlrExt);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Dealer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrExt), sDefaultDlrExt);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Dealer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultDlrExt), sDefaultDlrExt);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// UseTwoStepPrice, not TwoStepUser, switches the customer unit cell to the two-step price.
		/// </summary>
		public string CustomerPrice
		{
			get
			{
				string sDefaultCustPrice = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustPrice), sDefaultCustPrice);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustPrice), sDefaultCustPrice);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustPrice), sDefaultCustPrice);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.UnitPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustPrice), sDefaultCustPrice);
						}
						return "---";
				}

				return "---";
			}
		}

		public string CustomerList
		{
			get
			{
				string sDefaultCustList = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustList), sDefaultCustList);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustList), sDefaultCustList);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustList), sDefaultCustList);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.ListPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustList), sDefaultCustList);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// UseTwoStepPrice switches the customer extended cell to the two-step extended price,
		/// mirroring CustomerPrice.
		/// </summary>
		public string CustomerExtended
		{
			get
			{
				string sDefaultCustExt = string.Empty;
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustExt), sDefaultCustExt);
						}
						return "---";
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustExt), sDefaultCustExt);
						}
						return "---";
					case LineItemDisplayType.SetupCharge:
						if (LineItem != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItem(LineItemPriceType.Customer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustExt), sDefaultCustExt);
						}
						else if (LineItemMaster != null)
						{
							return GetPricingString(PricingDisplayInformationForLineItemMaster(LineItemPriceType.Customer, LineItemPriceCategory.ExtendedPrice, this.UseTwoStepPrice, TwoStepUser, ref sDefaultCustExt), sDefaultCustExt);
						}
						return "---";
				}

				return "---";
			}
		}

		/// <summary>
		/// Child rows join the master's error message plus Environment.NewLine, then the line's own
		/// error message. Unless PK notes are hidden, they then add the line's PK notes and those
		/// of its direct children, each after "\n" and only for lines with a non-zero number.
		/// Example: master error A, line error B and note N give A, newline, B, "\n", N. Master
		/// rows show only the master's error message.
		/// </summary>
		public string LineItemControlMessage
		{
			get
			{
				switch (DisplayType)
				{
					case LineItemDisplayType.Line:
						if (LineItem != null)
						{
							var message = "";
							if(LineItemMaster != null && LineItemMaster.LineItemControlErrorMessage != null  && LineItemMaster.LineItemControlErrorMessage.Length > 0)
							{
								message += LineItemMaster.LineItemControlErrorMessage + Environment.NewLine;
							}

							if (LineItem.LineItemControlErrorMessage.Length > 0)
							{
								message += LineItem.LineItemControlErrorMessage;
							}

							if (!SharedResources.Settings.AppObject.AppConfig.HidePKNotes)
							{
								if (LineItem.Number != 0 && LineItem.PKNotes.Length > 0)
								{
									if (message.Length > 0)
										message += "\n";
									message += LineItem.PKNotes;
								}
								// Only direct children are visited, because GenerateMessage does
								// not recurse.
								foreach (clsLineItem childLI in LineItem.LineItems)
								{
									message = GenerateMessage(childLI, message);
								}
							}
							return message;
						}
						return string.Empty;
					case LineItemDisplayType.LineMaster:
						if (LineItemMaster != null)
						{
								return LineItemMaster.LineItemControlErrorMessage;
						}
						return string.Empty;
					case LineItemDisplayType.SetupCharge:
						return string.Empty;
				}

				return string.Empty;
			}
		}


		/// <summary>
		/// Built anew on every read, with icons shown in the order they are added. Child lines from
		/// back orders get an empty list, remake icon included. With extra icons on, child rows get
		/// a long set of status icons and master rows a short set of service line, missing PK and
		/// attachment icons. The remake icon comes last and depends on either the remake or the
		/// extra icons setting.
		/// </summary>
		public ObservableCollection<System.Windows.Controls.Image> IconList
		{
			get
			{
				var allIconList = new ObservableCollection<System.Windows.Controls.Image>();

				if (LineItem != null)
				{
					if (LineItem.LineItemSourceType == LineItemSourceType.BackOrder)
						return allIconList;
				}

				if (SharedResources.Settings.ShowExtraIcons && SharedResources.Settings.LineItemAndLineItemMasterImages != null && SharedResources.Settings.AppObject != null)
				{
					if (LineItem != null)
					{
						if (SharedResources.Settings.AppObject.AppConfig.EnableLineItemNotes)
						{
							if (LineItem.LINotes != null && LineItem.LINotes.Length > 0)
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.LINotesYes), IconTypes.LineItemNotes,
													CreateIconToolTip(LineItemControlImages.LINotesYes)));
							else
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.LINotesNo), IconTypes.LineItemNotes,
													CreateIconToolTip(LineItemControlImages.LINotesNo)));
						}
						if (LineItem.PreFinished || LineItem.PKPreFinished)
						{
							allIconList.Add(CreateIcon(
													   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
														   LineItemControlImages.PreFinished), IconTypes.NoEvent,
													   CreateIconToolTip(LineItemControlImages.PreFinished)));
						}
						if (!SharedResources.Settings.AppObject.AppConfig.HideValueAddedLineIcon)
						{
							if (HasValueAddItems())
							{
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.HasValueAdds),
													IconTypes.ValueAdd, CreateIconToolTip(LineItemControlImages.HasValueAdds)));
							}
							else
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.NoValueAdds),
													IconTypes.ValueAdd, CreateIconToolTip(LineItemControlImages.NoValueAdds)));
						}
						// Status 0 adds no icon, and any value not matched below adds none either.
						if (LineItem.ManufacturingStatus != 0)
						{
							if (LineItem.ManufacturingStatus == 1)    //Scheduled to be Manufactured
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.ScheduledForManufacturing), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.ScheduledForManufacturing)));
							else if (LineItem.ManufacturingStatus == 5)    //In Production
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.InProduction), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.InProduction)));
							else if(LineItem.ManufacturingStatus == 2) //Manufactured
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Manufactured), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.Manufactured)));
							else if(LineItem.ManufacturingStatus == 3) //Shipped
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Shipped), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.Shipped)));
							else if (LineItem.ManufacturingStatus == 6) //Waiting for Parts
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.WaitingForParts), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.WaitingForParts)));
							else if (LineItem.ManufacturingStatus == 7 || LineItem.ManufacturingStatus == 9)  //Canceled and Not Applicable share the same status Icon are the same for displaying
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Canceled), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.Canceled)));
							else if (LineItem.ManufacturingStatus == 4) //Invoiced
							    allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Invoiced), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.Invoiced)));
							else if (LineItem.ManufacturingStatus == 8) //Unknown
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Unknown), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.Unknown)));
                            else if (LineItem.ManufacturingStatus == 10) //Back Ordered
                                allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.BackOrdered), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.BackOrdered)));
						}
						if (SharedResources.Settings.AppObject.AppConfig.EnablePriceLocking)
						{
							if (LineItem.ManufacturerPricingLocked)
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.PriceLocked), IconTypes.PriceLock, CreateIconToolTip(LineItemControlImages.PriceLocked)));
							else
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.PriceUnLocked), IconTypes.PriceLock, CreateIconToolTip(LineItemControlImages.PriceUnLocked)));
						}

                        if (SharedResources.Settings.AppObject !=null && SharedResources.Settings.AppObject.VendorDefinitionList != null)
						{
                              if (SharedResources.Settings.AppObject.AppConfig.DealerSystem || SharedResources.Settings.AppObject.VendorDefinitionList.Count > 0)
							
								{
									// The vendor lookup runs only when the master's dealer vendor
									// has changed or nothing is cached, so a row usually resolves
									// its vendor once.
									if (m_iVendorID != LineItemMaster.DealerVendor.VendorID || m_imgVendorIcon == null)
										UpdateVendorData(LineItemMaster.DealerVendor.VendorID);
									allIconList.Add(CreateIcon(m_imgVendorIcon, IconTypes.DealerVendor, m_sVendorName));
								}							

						}
						if (this.SharedResources.Settings.AppObject.AppConfig.HideAssemblyTypeIcon == false)
						{
						    switch (LineItem.AssemblyType)
						    {
						        case AssemblyTypes.CrossMemberAssembled:
						            allIconList.Add(CreateIcon(
						                SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
						                    LineItemControlImages.CrossMember), IconTypes.NoEvent,
						                CreateIconToolTip(LineItemControlImages.CrossMember)));
						            break;
						        case AssemblyTypes.ManufactureAssembled:
						            allIconList.Add(CreateIcon(
						                SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
						                    LineItemControlImages.ManufactureAssembled), IconTypes.NoEvent,
						                CreateIconToolTip(LineItemControlImages.ManufactureAssembled)));
						            break;
						        case AssemblyTypes.BranchAssembled:
						            allIconList.Add(CreateIcon(
						                SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
						                    LineItemControlImages.BranchAssembled), IconTypes.NoEvent,
						                CreateIconToolTip(LineItemControlImages.BranchAssembled)));
						            break;
						    }
						}

						if (LineItem.StopType != StopTypeEnum.None)
						{
							switch (LineItem.StopType)
							{
								case StopTypeEnum.Errors:
									allIconList.Add(CreateIcon(
															   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
																   LineItemControlImages.WarningStopOrderingCertifying), IconTypes.NoEvent,
															   CreateIconToolTip(LineItemControlImages.WarningStopOrderingCertifying)));
									break;
								case StopTypeEnum.Warning:
									allIconList.Add(CreateIcon(
															   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
																   LineItemControlImages.WarningPromptUser), IconTypes.NoEvent,
															   CreateIconToolTip(LineItemControlImages.WarningPromptUser)));
									break;
								case StopTypeEnum.CertificationWarning:
									allIconList.Add(CreateIcon(
															   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
																   LineItemControlImages.WarningStopCertifying), IconTypes.NoEvent,
															   CreateIconToolTip(LineItemControlImages.WarningStopCertifying)));
									break;
								case StopTypeEnum.OrderingWarning:
									allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.WarningStopOrdering), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.WarningStopOrdering)));
									break;
							}
						}
						if (SharedResources.Settings.AppObject.AppConfig.ShowLineItemBackorderStatus)
						{
							if (LineItem.Backordered)
								allIconList.Add(
									CreateIcon(
											   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
												   LineItemControlImages.Backordered), IconTypes.Backorder,
											   CreateIconToolTip(LineItemControlImages.Backordered)));
							else
								allIconList.Add(
									CreateIcon(
											   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
												   LineItemControlImages.NotBackordered), IconTypes.Backorder,
											   CreateIconToolTip(LineItemControlImages.NotBackordered)));
						}
						if (LineItem.SpecialUnitDrawingSet)
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.SpecialOrderDrawing), IconTypes.NoEvent,
								CreateIconToolTip(LineItemControlImages.SpecialOrderDrawing)));
						}

						// The service line icon goes on the child row when the master has exactly
						// one line. When it has more, the icon goes on the master row instead.
						if ((LineItemMaster.LineItems.Count == 1) && AllowServiceLine(LineItemMaster))
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.ServiceLine), IconTypes.ServiceLine, CreateIconToolTip(LineItemControlImages.ServiceLine)));
						}

						// IsPKAvailable caches its answer in the shared dictionary, so this check
						// costs one local lookup per brand, configurator and version combination.
						if (!IsPKAvailable())
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.MissingPK), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.MissingPK)));
						}

						if (SharedResources.Settings.AppObject != null && SharedResources.Settings.AppObject.AppConfig.UseLineLevelInstallation)
						{
							if (LineItem.InstallationCharges != null && LineItem.InstallationCharges.HasCharges())
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.InstallationChargesYes), IconTypes.InstallationCharges, CreateIconToolTip(LineItemControlImages.InstallationChargesYes)));
							else
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.InstallationChargesNo), IconTypes.InstallationCharges, CreateIconToolTip(LineItemControlImages.InstallationChargesNo)));
						}

						if (SharedResources.Settings.AppObject != null && SharedResources.Settings.AppObject.AppConfig.EnableRetentionAndHeldItems)
						{
							if (LineItem.HeldItems != null && LineItem.HeldItems.HasItems())
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.HeldItemYes), IconTypes.HeldItems, CreateIconToolTip(LineItemControlImages.HeldItemYes)));
							else
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.HeldItemNo), IconTypes.HeldItems, CreateIconToolTip(LineItemControlImages.HeldItemNo)));
						}

						HandleAttachmentIcon(allIconList);

						if (SharedResources.Settings.AppObject != null)
						{
							if (SharedResources.Settings.AppObject.AppConfig.ShowSentToBackendSystemLineItemIcon)
							{
								if(LineItem.SentToBackendSystem)
									allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.BackendSystemIntegrationStatusYes), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.BackendSystemIntegrationStatusYes)));
								else
									allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.BackendSystemIntegrationStatusNo), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.BackendSystemIntegrationStatusNo)));
							}
						}

						if (LineItem.ExtendedInstallWarranty)
							allIconList.Add(
								CreateIcon(
									   SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(
										   LineItemControlImages.ExtendedWarranty), IconTypes.NoEvent,
									   CreateIconToolTip(LineItemControlImages.ExtendedWarranty)));
					}
					else if (LineItemMaster != null)
					{
						if (LineItemMaster.LineItems.Count > 1 && AllowServiceLine(LineItemMaster))
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.ServiceLine), IconTypes.ServiceLine, CreateIconToolTip(LineItemControlImages.ServiceLine)));
						}

						if (!IsPKAvailable())
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.MissingPK), IconTypes.NoEvent, CreateIconToolTip(LineItemControlImages.MissingPK)));
						}

						HandleAttachmentIcon(allIconList);
					}
				}

				// A child row shows the remake icon only when it is its master's single line. A
				// master row shows one remake icon if any child is a remake, stopping at the
				// first. Children of multi-line masters show none.
				if (SharedResources.Settings.ShowRemakeIcon || SharedResources.Settings.ShowExtraIcons)
				{
					if (SharedResources.Settings.AppObject != null)
					{
						if (LineItem != null && LineItemMaster != null && LineItemMaster.LineItems.Count == 1)
						{
							if (LineItem.IsRemake)
								allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.IsRemake), IconTypes.NoEvent,
													 CreateIconToolTip(LineItemControlImages.IsRemake)));
						}
						else if (LineItem == null && LineItemMaster != null && LineItemMaster.LineItems.Count > 0)
						{
							foreach (clsLineItem li in LineItemMaster.LineItems)
							{
								if (li.IsRemake)
								{
									allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.IsRemake), IconTypes.NoEvent,
														 CreateIconToolTip(LineItemControlImages.IsRemake)));
									break;
								}
							}
						}
					}
				}

				return allIconList;
			}
		}

		/// <summary>
		/// Looks for any quote attachment tied to this master, reading LineItemMasterID and falling
		/// back to LineID when that is empty. Child rows also match on the master's ID, so every
		/// row of a master shows the same attachment state. Without AllowQuoteAttachments, no icon
		/// is added.
		/// </summary>
		private void HandleAttachmentIcon(ObservableCollection<System.Windows.Controls.Image> ImageList)
		{
			if (SharedResources.Settings.AppObject != null)
			{
				if (SharedResources.Settings.AppObject.AppConfig.AllowQuoteAttachments)
				{
					var HasAttachements = false;
					if (SharedResources.Settings.Quote.QuoteAttachments != null)
					{
						foreach (QuoteAttachmentBase attachment in SharedResources.Settings.Quote.QuoteAttachments)
						{
							Guid LineID = attachment.LineItemMasterID;
							if (LineID == Guid.Empty)
								LineID = attachment.LineID;
							if (LineID != Guid.Empty && LineID == LineItemMaster.LineItemMasterID)
							{
								HasAttachements = true;
								break;
							}
						}
					}
					LineItemControlImages type = HasAttachements ? LineItemControlImages.HasAttachments : LineItemControlImages.NoAttachment;
					ImageList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(type), IconTypes.Attachments, CreateIconToolTip(type)));
				}
			}
		}
		/// <summary>
		/// The brand icon appears only on master rows or on the single child of a one-line master.
		/// A master with a brand ID uses the first brand in BrandImages with that ID. Tablet smart
		/// quote masters whose brand ID is 0 get the assessment icon instead.
		/// </summary>
		public ObservableCollection<System.Windows.Controls.Image> BrandIconList
		{
			get
			{
				var allIconList = new ObservableCollection<System.Windows.Controls.Image>();

				if (SharedResources.Settings.LineItemAndLineItemMasterImages != null
					&& SharedResources.Settings.AppObject != null
					&& LineItemMaster != null)
				{
					// Add brand data only if we are not expanded or only
					// one line exists.

					if (LineItem == null || LineItemMaster.LineItems.Count == 1)
					{
						//Brand from datamanager
						if (SharedResources.BrandImages != null && LineItemMaster.BrandID != 0)
						{
							foreach (CommonLibrary.Brands.CPBrand brand in SharedResources.BrandImages)
							{
								if (brand.BrandID == LineItemMaster.BrandID)
								{
									// The relative path is the base folder, then the vendor
									// backend subfolder when one is named, then the brand's image
									// location. A missing file adds nothing. The loop stops at the
									// first brand with a matching ID whether the file exists or
									// not, and a load exception is swallowed.
									string brandpath = "Configurators\\PP\\Images\\";
									if (!String.IsNullOrEmpty(brand.PKVendorBackendName))
									{
										brandpath += brand.PKVendorBackendName + "\\";
									}
									brandpath += brand.ProductTreeImageLocation;
									try
									{
										if (System.IO.File.Exists(brandpath))
										{
											var img = new BitmapImage();
											img.BeginInit();
											img.UriSource = new Uri(brandpath, UriKind.Relative);
											img.EndInit();
											// Freezing makes the WPF bitmap read-only, so it can
											// be shared between icons and threads.
											img.Freeze();
											allIconList.Add(CreateIcon(img, IconTypes.BrandsIcon, brand.DisplayName));
										}
										break;
									}
									catch
									{
										break;
									}
								}
							}
						}

						//If assessment quote LineItemMaster.BrandID = 0
						else if (SharedResources.Settings.Quote.TouchQuote != null &&
							(SharedResources.Settings.Quote.TouchQuote.QuoteType == TabletQuoteType.TabletSmartQuote) &&
							(LineItemMaster != null && LineItemMaster.TouchQuote.TabletInformation != null &&
							(LineItemMaster.TouchQuote.TabletInformation.HasData() &&
							(LineItemMaster.TouchQuote.TabletInformation.QuoteLineGroupID == Guid.Empty))))
						{
							allIconList.Add(CreateIcon(SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.Assessment), IconTypes.BrandsIcon, CreateIconToolTip(LineItemControlImages.Assessment)));
						}
					}
				}

				return allIconList;
			}
		}
		/// <summary>
		/// Reads the master directly, so every row of a master reports the same value.
		/// </summary>
		public bool Rejected
		{
			get
			{
				return LineItemMaster.Rejected;
			}
		}
		public string SKUIdentifier
		{
			get
			{
				return LineItemMaster.SKUIdentifier;
			}
		}

		#endregion

		#region Helper methods

        /// <summary>
        /// Copies alpha, red, green and blue unchanged from a System.Drawing color into a WPF
        /// color.
        /// </summary>
        private Color GetColorFromLegacyColor(System.Drawing.Color color)
        {
            return Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// Maps an icon kind to its tooltip text. Kinds without a case, such as DrawingIcon and
        /// MagnifyingGlass, return null, which leaves the icon without a tooltip.
        /// </summary>
        private string CreateIconToolTip(LineItemControlImages type)
        {
            switch(type)
            {
                case LineItemControlImages.LINotesYes:
                    return LineItemControlResources.Strings.Thislinehasassociatednotesclickheretoviewthem;
                case LineItemControlImages.LINotesNo:
                    return LineItemControlResources.Strings.Thislinehasnoassociatednotesclickheretoadd;
                case LineItemControlImages.PreFinished:
                    return LineItemControlResources.Strings.Thislineisprefinished;
                case LineItemControlImages.HasAttachments:
                    return LineItemControlResources.Strings.Thislinecontainsattachmentsclickheretoviewtheattachments;
                case LineItemControlImages.BranchAssembled:
                    return LineItemControlResources.Strings.Thislineisbranchedassembled;
                case LineItemControlImages.Backordered:
					// With UtilizeSourceLIMForBackorders on, finds the first master in the quote
					// holding the line's BackorderSource and names it by number. When no master
					// matches, or the setting is off, the plain backordered text is used.
					if (SharedResources.Settings.AppObject.AppConfig.UtilizeSourceLIMForBackorders)
					{
						clsLineItemMaster limFound = SharedResources.Settings.Quote.LineItemMasters.Cast<clsLineItemMaster>().FirstOrDefault(lim => lim.GetLineItem(LineItem.BackorderSource) != null);
						if (limFound != null)
							return string.Format(LineItemControlResources.Strings.Thislineisbackorderedwithsource, limFound.Number);
						else
							return LineItemControlResources.Strings.Thislineisbackordered;
					}
					else
						return LineItemControlResources.Strings.Thislineisbackordered;
                case LineItemControlImages.CrossMember:
                    return LineItemControlResources.Strings.Thislineisbranchfinished;
                case LineItemControlImages.HeldItemYes:
                    return LineItemControlResources.Strings.Thislineitemcurrentlyhashelditemsclickheretoviewandeditthoseitems;
                case LineItemControlImages.HeldItemNo:
                    return LineItemControlResources.Strings.Thislineitemcurrentlyhasnohelditemsclickheretoaddhelditems;
                case LineItemControlImages.InstallationChargesYes:
                    return LineItemControlResources.Strings.Thislineitemcurrentlyhasinstallationchargesclickheretoviewandeditthosecharges;
                    case LineItemControlImages.InstallationChargesNo:
                    return LineItemControlResources.Strings.Thislineitemcurrentlyhasnoinstallationchargesclickheretoaddinstallationcharges;
                case LineItemControlImages.BackOrdered:
                    return LineItemControlResources.Strings.ManufacturingstatusBackOrdered;
                case LineItemControlImages.Canceled:
                    return LineItemControlResources.Strings.ManufacturingstatusCanceled;
                case LineItemControlImages.InProduction:
                    return LineItemControlResources.Strings.ManufacturingstatusInProduction;
                case LineItemControlImages.WaitingForParts:
                    return LineItemControlResources.Strings.ManufacturingstatusWaitingforparts;
                case LineItemControlImages.Manufactured:
                    return LineItemControlResources.Strings.ManufacturingstatusManufactured;
                case LineItemControlImages.ScheduledForManufacturing:
                    return LineItemControlResources.Strings.ManufacturingstatusScheduled;
                case LineItemControlImages.Shipped:
                    return LineItemControlResources.Strings.ManufacturingstatusShipped;
                case LineItemControlImages.Unknown:
                    return LineItemControlResources.Strings.ManufacturingstatusUnknown;
                case LineItemControlImages.Invoiced:
                    return LineItemControlResources.Strings.ManufacturingstatusInvoiced;
                case LineItemControlImages.MissingPK:
					// On a terminal session that uses the shared app folder, the configured
					// instruction text replaces the default message, which otherwise embeds the
					// master's PK version.
					if (SharedResources.Settings.AppObject != null && SharedResources.Settings.AppObject.AppConfig.UseSharedAppFolderForTerminalServices && ZALDETIA.CommonLibrary.TerminalServer.TerminalServer.IsTerminalSession())
						return SharedResources.Settings.AppObject.AppConfig.TerminalServerMissingPKInstruction;
					else
						return LineItemControlResources.Strings.ThislineitemismissingthePKversionitwasconfiguredwithandcannotbeeditedThePK +
							LineItemMaster.ProductKnowledgeVer +
							LineItemControlResources.Strings.MaybedownloadedviatoolsPKManagement;
                case LineItemControlImages.NoAttachment:
                    return LineItemControlResources.Strings.Thislinedoesnotcontainattachmentsclickheretoaddattachments;
                case LineItemControlImages.NotBackordered:
                    return LineItemControlResources.Strings.Thislineisnotbackordered;
                case LineItemControlImages.SpecialOrderDrawing:
                    return LineItemControlResources.Strings.Thislinehasanoverriddenspecialorderdrawing;
                case LineItemControlImages.ManufactureAssembled:
                    return LineItemControlResources.Strings.Thislineismanufactureassembled;
                case LineItemControlImages.PriceLocked:
                    return LineItemControlResources.Strings.Thislinehasbeenpricelocked;
                case LineItemControlImages.PriceUnLocked:
                    return LineItemControlResources.Strings.Thislinehasnotbeenpricelocked;
                case LineItemControlImages.ServiceLine:
                    return LineItemControlResources.Strings.Clickheretomodifiyservicelineinformation;
                case LineItemControlImages.NoValueAdds:
                    return LineItemControlResources.Strings.Thislinehasnoassociatedvalueaddedlinesclickheretoaddsome;
                case LineItemControlImages.HasValueAdds:
                    return LineItemControlResources.Strings.Thislinehasassociatedvalueaddedlinesclickheretoedit;
                case LineItemControlImages.WarningPromptUser:
                    return LineItemControlResources.Strings.ThislineconfigurationhaserrorsPleaseeditthelineandfixaccordingly;
                case LineItemControlImages.WarningStopCertifying:
                    return LineItemControlResources.Strings.ThislinesconfigurationhaswarningsYoumayeditthelinetoviewmoredetails;
                case LineItemControlImages.WarningStopOrderingCertifying:
                    return LineItemControlResources.Strings.ThislinesconfigurationhaswarningsthatpreventcertificationPleaseeditthelineandfixaccordingly;
                case LineItemControlImages.WarningStopOrdering:
                    return LineItemControlResources.Strings.ThislinesconfigurationhaswarningsthatpreventorderingPleaseeditthelineandfixaccordingly;
				case LineItemControlImages.BackendSystemIntegrationStatusYes:
					return LineItemControlResources.Strings.Thislinehasbeenintegrated;
				case LineItemControlImages.BackendSystemIntegrationStatusNo:
                    return LineItemControlResources.Strings.Thislinehasnotbeenintegrated;
                case LineItemControlImages.ExtendedWarranty:
                    return LineItemControlResources.Strings.ExtendedWarrantyToolTip;
                case LineItemControlImages.IsRemake:
			        return GetOriginalOrderNumberForToolTip();
				case LineItemControlImages.Assessment:
					return LineItemControlResources.Strings.Assessment;
                default:
                    return null;
            }
        }

		/// <summary>
		/// Child rows get the Remake text followed by ": " and the original order number, or by
		/// nothing when that number is empty. Master rows use the first remake child's number,
		/// switching to the see-child-line text if another remake child has a different number.
		/// Example: numbers A and A give ": A", while A and B give the see-child-line text. A
		/// master with no remake children gives an empty string.
		/// </summary>
		private string GetOriginalOrderNumberForToolTip()
		{
			string returnString = String.Empty;
			if (LineItem != null)
			{
				returnString = string.Format(LineItemControlResources.Strings.Remake, (String.IsNullOrEmpty(LineItem.OriginalOrderNumber) ? String.Empty : ": " + LineItem.OriginalOrderNumber));
			}
			else if (LineItemMaster != null)
			{
				bool moreThanOneRemakeNumberFound = false;
				string oldOrderNumber = String.Empty;
				foreach (clsLineItem li in LineItemMaster.LineItems)
				{
					if (li.IsRemake)
					{
						// A remake child with an empty order number is not remembered, so the next
						// remake child's number is taken instead.
						if (oldOrderNumber == String.Empty)
						{
							oldOrderNumber = li.OriginalOrderNumber;
							returnString = string.Format(LineItemControlResources.Strings.Remake, (String.IsNullOrEmpty(li.OriginalOrderNumber) ? String.Empty : ": " + li.OriginalOrderNumber));
						}
						else
						{
							if (oldOrderNumber != li.OriginalOrderNumber)
							{
								moreThanOneRemakeNumberFound = true;
								break;
							}
						}
					}
				}

				if (moreThanOneRemakeNumberFound)
				{
					returnString = string.Format(LineItemControlResources.Strings.Remake, ": " + LineItemControlResources.Strings.SeeChildLine);
				}
			}

			return returnString;
		}

		/// <summary>
		/// Brand icons get the brand image style and are then capped at 130 pixels wide. All other
		/// icons get the item image style for the row location. The Tag holds the icon's
		/// IconInformation.
		/// </summary>
		private Image CreateIcon(BitmapImage image, IconTypes type, string toolTip)
        {
            var icon = new Image();
            icon.Source = image;
            icon.Tag = GetIconInformation(type);
            icon.ToolTip = toolTip;
	        if (type == IconTypes.BrandsIcon)
	        {
		        StyleHelper.ApplyBrandImageStyle(SharedResources.Styles, icon, IconTypes.BrandsIcon, SharedResources.Settings.LineItemControlView, StyleHelper.StyleLocations.Row);
				if (icon.Width > 130)
					icon.Width = 130;
	        }
	        else
		        StyleHelper.ApplyImageStyle(SharedResources.Styles, icon, LineItemDisplayColumns.ItemImage, SharedResources.Settings.LineItemControlView, StyleHelper.StyleLocations.Row);
            return icon;
        }
		/// <summary>
		/// This overload takes a BitmapSource, which is what UpdateVendorData produces for the
		/// vendor icon. It always applies the item image style.
		/// </summary>
		private Image CreateIcon(BitmapSource image, IconTypes type, string toolTip)
		{
			var icon = new Image();
			icon.Source = image;
			icon.Tag = GetIconInformation(type);
			icon.ToolTip = toolTip;
			StyleHelper.ApplyImageStyle(SharedResources.Styles, icon, LineItemDisplayColumns.ItemImage, SharedResources.Settings.LineItemControlView, StyleHelper.StyleLocations.Row);
			return icon;
		}

		private bool HasValueAddItems()
		{
			return (HasValueAddItems(LineItem));
		}

		/// <summary>
		/// Looks only at the line's direct children and stops at the first value-add line.
		/// </summary>
		private bool HasValueAddItems(clsLineItem li)
		{
			bool hasItems = false;
			for(int i = 0; i < li.LineItems.Count; i++)
			{
				if (li.LineItems[i].ConfiguratorType == ConfiguratorTypes.ValueAdd)
				{
					hasItems = true;
					break;
				}
			}
			return hasItems;
		}

		/// <summary>
		/// The answer is cached in the shared dictionary, keyed by the string form of brand,
		/// configurator and PK version, so rows sharing a combination check local data once. With
		/// no application object, or for a dealer-vendor master, PK counts as available without any
		/// check.
		/// </summary>
		private bool IsPKAvailable()
		{

		    var pkVars = new PKAvailableVars(LineItemMaster.BrandID, LineItemMaster.ConfiguratorID, LineItemMaster.ProductKnowledgeVer);
		    if (SharedResources.PKAvailableCache.ContainsKey(pkVars.ToString()) == false)
			{
				var vendorList = new List<int>();
				vendorList.Add(LineItemMaster.BrandID);
				if (SharedResources.Settings.AppObject == null || LineItemMaster.IsDealerVendorLine || SharedResources.Settings.AppObject.LocalDataAccess.CheckForPKVersion(LineItemMaster.ConfiguratorID, LineItemMaster.ProductKnowledgeVer, false, false, vendorList))
					SharedResources.PKAvailableCache.Add(pkVars.ToString(), PKAvailable.Available);
				else
					SharedResources.PKAvailableCache.Add(pkVars.ToString(), PKAvailable.NotAvailable);
			}
			return SharedResources.PKAvailableCache[pkVars.ToString()] == PKAvailable.Available;
		}

		/// <summary>
		/// Lines numbered 0 add nothing. Other lines append their PK notes, preceded by "\n" when
		/// the message already has text.
		/// </summary>
		private string GenerateMessage(clsLineItem LI, string message)
		{
			if (LI.Number != 0)
			{
				if (LI.PKNotes.Length > 0)
				{
					if (message.Length > 0)
						message += "\n";
					message += LI.PKNotes;
				}
			}
			return message;
		}

		/// <summary>
		/// Returns false when settings or programming points are missing. Otherwise it defers to
		/// the overload below.
		/// </summary>
		private bool AllowServiceLine(clsLineItemMaster oLIM)
		{
			var allowLine = false;
			if (SharedResources.Settings != null && SharedResources.Settings.ProgrammingPoints != null)
				allowLine = AllowServiceLine(SharedResources.Settings.Quote, oLIM, SharedResources.Settings.AppObject);
			return allowLine;
		}

		/// <summary>
		/// Only service order child quotes qualify, and only when service orders are enabled and
		/// the master is not a return master. The first line's configurator must be ADW, generic,
		/// custom, special order or user-defined. A master with no lines never qualifies.
		/// </summary>
		private bool AllowServiceLine(clsQuotation oQuote, clsLineItemMaster oLIM, ZALDETIA.ApplicationObject.clsApplicationObject oAppObject)
        {
			if (oAppObject == null || !oAppObject.AppConfig.ServiceOrderEnabled)
				return false;

            if ((oQuote == null) || (oQuote.ChildType != ChildQuoteTypes.ServiceOrder))
                return false;

            if (oLIM.ReturnLIM == ReturnLIMTypes.ReturnMaster)
                return false;

            if (oLIM.LineItems.Count > 0)
            {
				var configType = oLIM.LineItems[0].ConfiguratorType;
				if (configType == ConfiguratorTypes.ADWConfigurator ||
					configType == ConfiguratorTypes.Generic ||
					configType == ConfiguratorTypes.Custom ||
					configType == ConfiguratorTypes.SpecialOrder ||
					configType == ConfiguratorTypes.UserDefinedConfigurator)
					return true;
 
            }

            return false;
        }

		/// <summary>
		/// A vendor that has an icon uses it. Otherwise the application's own icon is used, with
		/// the vendor's name and ID kept when the vendor was found. When it was not found, a fixed
		/// no-vendor name and ID 0 are stored.
		/// </summary>
		private void UpdateVendorData(int VendorID)
		{
			CommonLibrary.DealerVendor.DealerVendorDefinition oVendor = null;
			if (SharedResources.Settings.AppObject != null)
				oVendor = SharedResources.Settings.AppObject.VendorDefinitionList.GetVendor(VendorID);
			if (oVendor != null && oVendor.Icon != null)
			{
				m_imgVendorIcon = oVendor.Icon.ToBitmapSource();
				m_sVendorName = oVendor.Name;
				m_iVendorID = oVendor.ID;
			}
			else
			{
				m_imgVendorIcon = SharedResources.Settings.AppObject.AppConfig.ApplicationIconActual.ToBitmap().ToBitmapSource();
				if (oVendor != null)
				{
					m_sVendorName = oVendor.Name;
					m_iVendorID = oVendor.ID;
				}
				else
				{
					m_sVendorName = "No vendor selected.";
					m_iVendorID = 0;
				}
			}            
        }

		/// <summary>
		/// Returns the latest catalog PK version listed on the application object, or 1 when the
		/// list or its catalog entry is missing.
		/// </summary>
		private int GetCatalogPKVersion()
		{
			ZALDETIA.CommonLibrary.ConfiguratorLatestVersionList oList = SharedResources.Settings.AppObject.ConfiguratorLatestVersions;
			int iPKVersion = 1;
			if (oList != null && oList.ContainsKey(ConfiguratorTypes.Catalog))
				iPKVersion = oList[ConfiguratorTypes.Catalog];

			return iPKVersion;
		}

		/// <summary>
		/// The numeric counterpart of the display checks, reading Calculated doubles with the same
		/// choices. List prices go by type, with the customer list used for two-step users;
		/// customer unit and extended prices follow UseTwoStepPrice; dealer prices follow
		/// TwoStepUser. No hiding or TBD rules apply, and combinations not covered return 0.
		/// </summary>
		public double GetCalculatedPriceInformationForLineItem(LineItemPriceType PriceType, LineItemPriceCategory PriceCategory)
		{
			var dPrice = 0.0d;
			if (PriceCategory == LineItemPriceCategory.ListPrice)
			{
				if (PriceType == LineItemPriceType.Customer)
				{
					dPrice = m_oLineItemPricing.Calculated.CtrListPrice;
				}
				else if (PriceType == LineItemPriceType.Dealer)
				{
					dPrice = m_oLineItemPricing.Calculated.DlrListPrice;
				}
				else if (PriceType == LineItemPriceType.Manufacturer)
				{
					dPrice = m_oLineItemPricing.Calculated.MfrListPrice;
				}
				if (TwoStepUser)
				{
					dPrice = m_oLineItemPricing.Calculated.CtrListPrice;
				}
			}
			else if (PriceType == LineItemPriceType.Customer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (UseTwoStepPrice)
					{
						dPrice = m_oLineItemPricing.Calculated.TwoStepPrice;
					}
					else
					{
						dPrice = m_oLineItemPricing.Calculated.CtrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (UseTwoStepPrice)
					{
						dPrice = m_oLineItemPricing.Calculated.TwoStepExtdPrice;
					}
					else
					{
						dPrice = m_oLineItemPricing.Calculated.CtrExtdPrice;
					}
				}
			}
			else if (PriceType == LineItemPriceType.Dealer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (TwoStepUser == true)
					{
						dPrice = m_oLineItemPricing.Calculated.TwoStepPrice;
					}
					else
					{
						dPrice = m_oLineItemPricing.Calculated.DlrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (TwoStepUser == true)
					{
						dPrice = m_oLineItemPricing.Calculated.TwoStepExtdPrice;
					}
					else
					{
						dPrice = m_oLineItemPricing.Calculated.DlrExtdPrice;
					}
				}
			}
			else if (PriceType == LineItemPriceType.Manufacturer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					dPrice = m_oLineItemPricing.Calculated.MfrPrice;
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					dPrice = m_oLineItemPricing.Calculated.MfrExtdPrice;
				}
			}
			return dPrice;
		}

		/// <summary>
		/// Set by CalculatePrices and read only by the master-level display check. The line-level
		/// check tests its own line directly.
		/// </summary>
		private bool m_bSpecialOrderUnitBeforePricingSet = false;

		/// <summary>
		/// Works in two steps. First it picks the formatted string into DefaultPrice. Then it
		/// decides how to show it, in this order: customer-only display hides some cells,
		/// AlwaysHideCustomerPriceForQuote can hide customer cells, an unpriced special order unit
		/// may show TBD, and incomplete pricing goes to the override hook. Otherwise the result is
		/// UserPrice. The order matters, because a hidden cell never turns into TBD.
		/// </summary>
		private LineItemPricingDisplayType PricingDisplayInformationForLineItem(LineItemPriceType PriceType, LineItemPriceCategory PriceCategory, Boolean TwoStep, Boolean TwoStepUser, ref string DefaultPrice)
		{
			if (PriceCategory == LineItemPriceCategory.ListPrice)
			{
				if (PriceType == LineItemPriceType.Customer)
				{
					DefaultPrice = m_oLineItemPricing.Display.CtrListPrice;
				}
				else if (PriceType == LineItemPriceType.Dealer)
				{
					DefaultPrice = m_oLineItemPricing.Display.DlrListPrice;
				}
				else if (PriceType == LineItemPriceType.Manufacturer)
				{
					DefaultPrice = m_oLineItemPricing.Display.MfrListPrice;
				}
				// For two-step users every list price shows the customer list string, whatever
				// type was asked for.
				if (TwoStepUser)
					DefaultPrice = m_oLineItemPricing.Display.CtrListPrice;
			}
			else if (PriceType == LineItemPriceType.Customer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (TwoStep)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.CtrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (TwoStep)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepExtdPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.CtrExtdPrice;
					}
				}
			}
			else if (PriceType == LineItemPriceType.Dealer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (TwoStepUser)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.DlrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (TwoStepUser)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepExtdPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.DlrExtdPrice;
					}
				}
			}
			else if (PriceType == LineItemPriceType.Manufacturer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					DefaultPrice = m_oLineItemPricing.Display.MfrPrice;
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					DefaultPrice = m_oLineItemPricing.Display.MfrExtdPrice;
				}
			}

            // LineItem is read here without a null check, so callers use this method only on rows
            // that have a line.
            bool limForSpecialOrder = LineItem.SpecialOrderUnit && !LineItem.SpecialUnitPricingSet;

			if (SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl)
			{
			    // Under customer-only display, manufacturer and list cells always show nothing.
			    // Dealer cells are hidden too unless the user is a two-step user and the line is
			    // not an unpriced special order unit.
			    if (PriceType == LineItemPriceType.Manufacturer || PriceCategory == LineItemPriceCategory.ListPrice)
					return LineItemPricingDisplayType.Nothing;

                if ((PriceType == LineItemPriceType.Dealer) && ((!TwoStepUser) || (limForSpecialOrder)))
			        return LineItemPricingDisplayType.Nothing;
			}

			// Customer cells are hidden when customer-only display is off, or when
			// AllowHideCustomerPricing is on. Example: customer-only display on with
			// AllowHideCustomerPricing off leaves the customer cell visible.
			if (SharedResources.Settings.AlwaysHideCustomerPriceForQuote && PriceType == LineItemPriceType.Customer)
			{
				if ((SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl == false) ||
					(SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowHideCustomerPricing))
					return LineItemPricingDisplayType.Nothing;
			}

		    // With the TBD setting not None, an unpriced special order unit shows TBD for list
		    // prices, for any two-step view, for every column under AllPricingColums, and for
		    // non-customer columns under OnlyCustomerColumn. Cells not caught here fall through to
		    // the checks below.
		    if ((limForSpecialOrder) && (SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD != SpecialOrderBeforePricingSetDisplayTBD.None))
		    {
		        if (PriceCategory == LineItemPriceCategory.ListPrice)
		            return LineItemPricingDisplayType.TBD;
		        if (TwoStep | TwoStepUser)
		            return LineItemPricingDisplayType.TBD;
				if (SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD == SpecialOrderBeforePricingSetDisplayTBD.AllPricingColums)
					return LineItemPricingDisplayType.TBD;
				if (SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD == SpecialOrderBeforePricingSetDisplayTBD.OnlyCustomerColumn
					&& PriceType != LineItemPriceType.Customer)
					return LineItemPricingDisplayType.TBD;
                
            }

		    // Incomplete pricing asks the override hook, which may supply both the string and the
		    // display type. If the hook returns false, the cell shows TBD.
		    if (m_oLineItemPricing.LineItemPricingComplete == false)
			{
				var lineItemControlPriceDisplayOverrideParameters = new LineItemControlPriceDisplayOverrideParameters(SharedResources.Settings.AppObject, SharedResources.Settings.Quote)
				{
					PriceType = PriceType,
					PriceCategory = PriceCategory,
					TwoStep = TwoStep,
					TwoStepUser = TwoStepUser,
					OnlyDisplayCustomerPrice = SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl,
					DefaultPrice = DefaultPrice,
					LineItemPricingObject = m_oLineItemPricing
				};

				if (SharedResources.Settings.ProgrammingPoints.LineItemControlPriceDisplayOverride(lineItemControlPriceDisplayOverrideParameters))
				{
					DefaultPrice = lineItemControlPriceDisplayOverrideParameters.DefaultPrice;
					return lineItemControlPriceDisplayOverrideParameters.DisplayTypeToReturn;
				}
				else
				{
					return LineItemPricingDisplayType.TBD;
				}
			}

			return LineItemPricingDisplayType.UserPrice;
		}
		/// <summary>
		/// Follows the same flow as the line-level method, with three differences. Customer list
		/// price appears only when ShowCustomerListPriceOnLineItemMaster is on. The special order
		/// state comes from the flag CalculatePrices sets. Completeness uses
		/// LineItemMasterPricingComplete and the master override hook. There is no two-step list
		/// swap, and dealer and manufacturer list cells keep an empty default string.
		/// </summary>
		private LineItemPricingDisplayType PricingDisplayInformationForLineItemMaster(LineItemPriceType PriceType, LineItemPriceCategory PriceCategory, Boolean TwoStep, Boolean TwoStepUser, ref string DefaultPrice)
		{
			if (PriceType == LineItemPriceType.Customer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (TwoStep)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.CtrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (TwoStep)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepExtdPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.CtrExtdPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ListPrice)
				{
					if (SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.ShowCustomerListPriceOnLineItemMaster)
					{
						DefaultPrice = m_oLineItemPricing.Display.CtrListPrice;
					}
					else
						return LineItemPricingDisplayType.Nothing;
				}
			}
			else if (PriceType == LineItemPriceType.Dealer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					if (TwoStepUser)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.DlrPrice;
					}
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					if (TwoStepUser)
					{
						DefaultPrice = m_oLineItemPricing.Display.TwoStepExtdPrice;
					}
					else
					{
						DefaultPrice = m_oLineItemPricing.Display.DlrExtdPrice;
					}
				}
			}
			else if (PriceType == LineItemPriceType.Manufacturer)
			{
				if (PriceCategory == LineItemPriceCategory.UnitPrice)
				{
					DefaultPrice = m_oLineItemPricing.Display.MfrPrice;
				}
				else if (PriceCategory == LineItemPriceCategory.ExtendedPrice)
				{
					DefaultPrice = m_oLineItemPricing.Display.MfrExtdPrice;
				}
			}

			if (SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl)
			{
				if (PriceType == LineItemPriceType.Manufacturer || PriceCategory == LineItemPriceCategory.ListPrice)
					return LineItemPricingDisplayType.Nothing;

                // The special order part of this test uses the master-wide flag, so one unpriced
                // special order line under a master affects the master's dealer cell.
                if (PriceType == LineItemPriceType.Dealer && (!TwoStepUser || m_bSpecialOrderUnitBeforePricingSet))
					return LineItemPricingDisplayType.Nothing;
			}

			if (SharedResources.Settings.AlwaysHideCustomerPriceForQuote && PriceType == LineItemPriceType.Customer)
			{
				if ((SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl == false) ||
					(SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowHideCustomerPricing))
					return LineItemPricingDisplayType.Nothing;
			}

			if (m_bSpecialOrderUnitBeforePricingSet && SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD != SpecialOrderBeforePricingSetDisplayTBD.None)
			{
				if (PriceCategory == LineItemPriceCategory.ListPrice)
					return LineItemPricingDisplayType.TBD;
				if (TwoStep | TwoStepUser)
					return LineItemPricingDisplayType.TBD;
				if (SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD == SpecialOrderBeforePricingSetDisplayTBD.AllPricingColums)
					return LineItemPricingDisplayType.TBD;
				if (SharedResources.Settings.SpecialOrderBeforePricingSetDisplayTBD == SpecialOrderBeforePricingSetDisplayTBD.OnlyCustomerColumn
					&& PriceType != LineItemPriceType.Customer)
					return LineItemPricingDisplayType.TBD;
			}

			if (m_oLineItemPricing.LineItemMasterPricingComplete == false)
			{
				var lineItemMasterControlPriceDisplayOverrideParameters = new LineItemControlPriceDisplayOverrideParameters(SharedResources.Settings.AppObject, SharedResources.Settings.Quote)
																															{
																																PriceType = PriceType,
																																PriceCategory = PriceCategory,
																																TwoStep = TwoStep,
																																TwoStepUser = TwoStepUser,
																																OnlyDisplayCustomerPrice = SharedResources.Settings.OnlyDisplayCustomerPriceOnLIControl,
																																DefaultPrice = DefaultPrice,
																																LineItemPricingObject = m_oLineItemPricing
																															};
				if (SharedResources.Settings.ProgrammingPoints.LineItemMasterControlPriceDisplayOverride(lineItemMasterControlPriceDisplayOverrideParameters))
				{
					DefaultPrice = lineItemMasterControlPriceDisplayOverrideParameters.DefaultPrice;
					return lineItemMasterControlPriceDisplayOverrideParameters.DisplayTypeToReturn;
				}
				else
				{
					return LineItemPricingDisplayType.TBD;
				}
			}

			return LineItemPricingDisplayType.UserPrice;
		}

		/// <summary>
		/// Nothing shows "---". TBD shows the configured TBD string, or "T.B.D." when that string
		/// is empty. UserPrice shows the chosen string. Any other display type gives an empty
		/// string.
		/// </summary>
		private String GetPricingString(LineItemPricingDisplayType DisplayType, String PriceString)
		{
			var sReturn = "";
			if (DisplayType == LineItemPricingDisplayType.Nothing)
			{
				sReturn = "---";
			}
			else if (DisplayType == LineItemPricingDisplayType.TBD)
			{
				if (String.IsNullOrEmpty(SharedResources.Settings.AppObject.AppConfig.TbdPriceString) == false)
					sReturn = SharedResources.Settings.AppObject.AppConfig.TbdPriceString;
				else
				sReturn = "T.B.D.";
			}
			else if (DisplayType == LineItemPricingDisplayType.UserPrice)
			{
				sReturn = PriceString;
			}

			return sReturn;
		}
		
		/// <summary>
		/// Fixed at construction. Every display property switches on it.
		/// </summary>
		private LineItemDisplayType DisplayType { get; set; }

		/// <summary>
		/// Guards SetDirty so LineItemDirty fires at most once per instance.
		/// </summary>
		private bool AlreadySetDirty { get; set; }

		/// <summary>
		/// Delegates drawing to ImageHelpers with the row's back color and the vendor's image path,
		/// then stores the helper's out flag in HasBlankImage. The special order drawing flag
		/// copies AllowLIMDrawingImportForSpecialOrder and stays false when any part of the
		/// settings chain is missing.
		/// </summary>
		private BitmapImage CreateImage(clsLineItemMaster oLIM, int imageSize, bool hideDimensions, bool hideText, int margin)
		{
			var bCreateMarkedupImage = false;
			var sCurrentWinDoorConfPath = string.Empty;
			var bAllowDrawingsForSpecialOrder = false;
			if (SharedResources != null && SharedResources.Settings != null && SharedResources.Settings.AppObject != null)
				sCurrentWinDoorConfPath = SharedResources.Settings.AppObject.GetWindowAndDoorConfiguratorImagesPathForLineItemMasterVendor(LineItemMaster);
            if (SharedResources.Settings != null && SharedResources.Settings.AppObject != null &&
                SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder)
            {
                bAllowDrawingsForSpecialOrder = SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder;
            }


			BitmapImage returnimg = ImageHelpers.CreateImage(oLIM, imageSize, hideDimensions, hideText, margin, LineStyle.BackColor, bAllowDrawingsForSpecialOrder, sCurrentWinDoorConfPath, SharedResources.Settings.UseWireFrameForImage, out bCreateMarkedupImage, false);
			HasBlankImage = bCreateMarkedupImage;
			return returnimg;
		}

		/// <summary>
		/// A stored raster image takes priority, so a line with an image reports no primitives even
		/// if drawing data exists. Otherwise, a set special unit drawing, native special drawing
		/// data when drawing import is allowed, or non-empty serialized primitives each count.
		/// </summary>
		private bool DoesHavePrimeContainters(clsLineItem oLI)
		{
			var returnValue = false;
			if (oLI.Image != null)
				returnValue = false;
			else if (oLI.SpecialUnitDrawingSet ||
				(SharedResources.Settings != null && SharedResources.Settings.AppObject != null &&
				SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder &&
				oLI.SpecialUnitDrawingNative != null && oLI.SpecialUnitDrawingNative.Length > 0))
				returnValue = true;
			else if (oLI.SerializedDrawingPrimesNative != null && oLI.SerializedDrawingPrimesNative.Length > 0)
				returnValue = true;
			else
				returnValue = false;

			return returnValue;
		}

		/// <summary>
		/// The same priority as the line version, except that HasSpecialOrderDrawing on the master
		/// replaces SpecialUnitDrawingSet.
		/// </summary>
		private bool DoesHavePrimeContainters(clsLineItemMaster oLIM)
		{
			var returnValue = false;
			if (oLIM.Image != null)
				returnValue = false;
			else if ((oLIM.HasSpecialOrderDrawing()) ||
				(SharedResources.Settings != null && SharedResources.Settings.AppObject != null &&
				SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder &&
				oLIM.SpecialUnitDrawingNative != null && oLIM.SpecialUnitDrawingNative.Length > 0))
				returnValue = true;
			else if (oLIM.SerializedDrawingPrimesNative != null && oLIM.SerializedDrawingPrimesNative.Length > 0)
				returnValue = true;
			else
				returnValue = false;

			return returnValue;
		}

		/// <summary>
		/// Uses the same priority as DoesHavePrimeContainters: the special unit drawing first,
		/// serialized primitives second. Deserialization exceptions are not caught here, unlike in
		/// DisplayImage and CreateImage.
		/// </summary>
		private ArrayList GetPrimeContainters(clsLineItem oLI)
		{
			ArrayList pc = null;
			if (oLI.Image != null)
				return null;
			else if (oLI.SpecialUnitDrawingSet ||
				(SharedResources.Settings != null && SharedResources.Settings.AppObject != null &&
				SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder &&
				oLI.SpecialUnitDrawingNative != null && oLI.SpecialUnitDrawingNative.Length > 0))
				pc = new PrimeConverter().ConvertStreamToPrimes(oLI.SpecialUnitDrawing);
			else if (oLI.SerializedDrawingPrimesNative != null && oLI.SerializedDrawingPrimesNative.Length > 0)
				pc = new PrimeConverter().ConvertStreamToPrimes(oLI.SerializedDrawingPrimes);
			else
				return null;

			return pc;
		}

		private ArrayList GetPrimeContainters(clsLineItemMaster oLIM)
		{
			ArrayList pc = null;
			if (oLIM.Image != null)
				return null;
			else if (oLIM.HasSpecialOrderDrawing() ||
				(SharedResources.Settings != null && SharedResources.Settings.AppObject != null &&
				SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder &&
				oLIM.SpecialUnitDrawingNative != null && oLIM.SpecialUnitDrawingNative.Length > 0))
				pc = new PrimeConverter().ConvertStreamToPrimes(oLIM.SpecialUnitDrawing);
			else if (oLIM.SerializedDrawingPrimesNative != null && oLIM.SerializedDrawingPrimesNative.Length > 0)
				pc = new PrimeConverter().ConvertStreamToPrimes(oLIM.SerializedDrawingPrimes);
			else
				return null;
			return pc;
		}

		/// <summary>
		/// Returns the shared magnifier icon, not a rendering of the drawing.
		/// </summary>
		private BitmapImage CreateIconImageForImageZoom()
		{
			return SharedResources.Settings.LineItemAndLineItemMasterImages.GetLineItemImage(LineItemControlImages.MagnifyingGlass);
		}

		/// <summary>
		/// Renders a square PNG thumbnail of imageSize pixels. A stored image is fitted onto the
		/// row's back color. Otherwise the special unit drawing or the serialized primitives are
		/// drawn with leading space removed, using the given margin and hiding flags. With no
		/// source at all, the method returns null and marks the image blank.
		/// </summary>
		private BitmapImage CreateImage(clsLineItem oLI, int imageSize, bool hideDimensions, bool hideText, int margin)
		{
			var returnimg = new BitmapImage();
			returnimg.BeginInit();
			var fStream = new MemoryStream();
			Bitmap oBM = null;
			// Saves the shared static override path so the finally block can put it back, whatever
			// happens during drawing.
			var sCurrentWinDoorConfPath = RegionImage.ImageOverRidePath;
			HasBlankImage = false;
			try
			{
				if(oLI.Image != null)
					oBM = ImageHelpers.CreateFixedSizeImage(oLI.GetImage(), imageSize, imageSize, LineStyle.BackColor);
				else if (oLI.SpecialUnitDrawingSet ||
						(SharedResources.Settings != null && SharedResources.Settings.AppObject != null && 
						SharedResources.Settings.AppObject.AppConfig != null && SharedResources.Settings.AppObject.AppConfig.AllowLIMDrawingImportForSpecialOrder && 
						oLI.SpecialUnitDrawingNative != null && oLI.SpecialUnitDrawingNative.Length > 0))
				{
					var sPath = string.Empty;
					if (SharedResources != null && SharedResources.Settings != null && SharedResources.Settings.AppObject != null)
						sPath = SharedResources.Settings.AppObject.GetWindowAndDoorConfiguratorImagesPathForLineItemMasterVendor(LineItemMaster);
					// A null path leaves the shared override unchanged, while an empty string
					// still replaces it.
					if (sPath != null)
						RegionImage.ImageOverRidePath = sPath;
					var converter = new RenderDrawing();
				    converter.RemoveLeadingSpace = true;
				    converter.HideDimensions = hideDimensions;
				    converter.Margin = margin;
                    converter.HideTextPrimes = hideText;

					oBM = new Bitmap(imageSize, imageSize);
					// Drawing errors are swallowed. The bitmap stays empty, and HasBlankImage
					// records whether any primitives were loaded.
					try
					{
						converter.PrimeContainers = new PrimeConverter().ConvertStreamToPrimes(oLI.SpecialUnitDrawing);
						converter.DrawOnMe(Graphics.FromImage(oBM), imageSize, imageSize, true, SharedResources.Settings.UseWireFrameForImage);
					}
					catch { }
					HasBlankImage = (converter.PrimeContainers == null || converter.PrimeContainers.Count == 0);
				}
				else if(oLI.SerializedDrawingPrimesNative != null && oLI.SerializedDrawingPrimesNative.Length > 0)
				{
					var sPath = string.Empty;
					if (SharedResources != null && SharedResources.Settings != null && SharedResources.Settings.AppObject != null)
						sPath = SharedResources.Settings.AppObject.GetWindowAndDoorConfiguratorImagesPathForLineItemMasterVendor(LineItemMaster);
					if (sPath != null)
						RegionImage.ImageOverRidePath = sPath;

					var converter = new RenderDrawing();
                    converter.RemoveLeadingSpace = true;
                    converter.HideDimensions = hideDimensions;
                    converter.Margin = margin;
                    converter.HideTextPrimes = hideText;

					oBM = new Bitmap(imageSize, imageSize);
					try
					{
						converter.PrimeContainers = new PrimeConverter().ConvertStreamToPrimes(oLI.SerializedDrawingPrimes);
						converter.DrawOnMe(Graphics.FromImage(oBM), oBM.Width, oBM.Height, true, SharedResources.Settings.UseWireFrameForImage);
					}
					catch { }
					HasBlankImage = (converter.PrimeContainers == null || converter.PrimeContainers.Count == 0);
				}
				else
				{
					HasBlankImage = true;
					return null;
				}
			}
			finally
			{
				// Restoring the path here keeps the vendor-specific folder from leaking into other
				// rows' drawings, even when an exception escapes.
				RegionImage.ImageOverRidePath = sCurrentWinDoorConfPath;
			}

			// Saves the bitmap as PNG into the memory stream that becomes the image's source. The
			// stream is not closed here; Dispose closes it only for the cached thumbnail.
			oBM.Save(fStream, ImageFormat.Png);
			returnimg.StreamSource = fStream;
			returnimg.EndInit();
			// Freezing after EndInit makes the WPF image read-only, so it can be shared by
			// bindings and across threads.
			returnimg.Freeze();
			return returnimg;
		}
		#endregion
		#endregion

	}
}
