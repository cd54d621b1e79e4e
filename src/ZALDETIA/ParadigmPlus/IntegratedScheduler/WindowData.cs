/*
 * Collects the bill-of-materials values of one work order into a flat holder of strings and string
 * lists that other code reads afterwards. The constructor gives every string an empty value,
 * except the screen flag, which starts at "false", and creates every list. FillWindowData then
 * walks oWO.BOM once and matches each item's BOMName against a long switch. A matched name copies
 * its value into one or more fields, and for radius names it doubles the value first. A name with
 * no case falls to a substring test that hands it to one of the Add helpers, which append to the
 * lists passed in, so any field fed by several names ends with whichever value comes last in the
 * BOM.
 */
using System;
using System.Collections;
using ZALDETIA.CommonLibrary.Scheduling;

namespace ZALDETIA.ParadigmPlus.IntegratedScheduler
{
	/// <summary>
	/// Item data for the lux scheduler
	/// </summary>
	public class WindowData
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public WindowData()
		{
			// Fields start empty, so a work order that lacks a given BOM name still leaves a
			// defined value for callers to read. FillWindowData writes a field only when a
			// matching item appears, and in most cases only when that item's value is non-empty.
			category = "";
			bottomscreenretainerwidthpart = "";
			bottomscreenretainerlegwidthpart = "";
			topscreensidestoppart = "";
			bottomscreensidestoppart = "";
			multisidecoverpart = "";
			framewidth = "";
			frameheight = "";
			topscreenretainerwidth = "";
			topscreenretainerheight = "";
			bottomscreenretainerwidth = "";
			bottomscreenretainerlegwidth = "";
			screenretainerwidth = "";
			screenretainerheight = "";
			screenstopheight = "";
			screenstopwidth = "";
			topscreensidestop = "";
			bottomscreensidestop = "";
			stopswidth = "";
			stopsheight = "";
			// The screen flag is text, not a bool. It starts as "false", and FillWindowData sets
			// it to "true" as soon as any of the eight screen size, style, colour or bar cases
			// sees a non-empty value; nothing in this class sets it back to "false".
			screen = "false";
			screenwidth = "";
			screenheight = "";
			screencolor = "";
			screenstyle = "";
			screenbarhead = "";
			screenbarsill = "";
			screenbarleftside = "";
			screenbarrightside = "";
			sashsetstopwidth = "";
			sashsetstopheight = "";
			sashwidth = "";
			sashheight = "";
			sashmetalwidth = "";
			sashmetalheight = "";
			glasswidth = "";
			glassheight = "";
			glassstyle = "";
			glasstype = "";
			// Lists are created here because the Add helpers call Add on them directly with no
			// null check. Each list gathers every routed value in BOM order, and duplicates are
			// kept.
			alGlassNumber = new ArrayList();
			alGlassThickness = new ArrayList();
			trackwidth = "";
			insidetrackwidth = "";
			outsidetrackwidth = "";
			jambwidth = "";
			jambheight = "";
			jambdepth = "";
			headjamb="";
			leftsidejamb="";
			rightsidejamb="";
			centerjamb="";
			// These four lists are distinct from jambwidth and jambheight. The exact names "Jamb
			// Extension Head", "Sill", "Left Side" and "Right Side" are switch cases that fill
			// those strings, so only longer names containing one of those phrases reach the lists
			// through the default branch.
			alJambExtLeftSide = new ArrayList();
			alJambExtRightSide = new ArrayList();
			alJambExtSill = new ArrayList();
			alJambExtHead = new ArrayList();
			// Only the default branch fills the brickmould lists, because no switch case names a
			// brickmould item; any BOM name containing "Brickmould" is routed to AddBrickmould.
			alBrickmouldLeftSide = new ArrayList();
			alBrickmouldRightSide = new ArrayList();
			alBrickmouldSill = new ArrayList();
			alBrickmouldHead = new ArrayList();
			multisidecover = "";
			singlehungsillcover = "";
			sillwoodfiller = "";
			sillvinyl = "";
			metalsill="";
			interlockheight = "";
			reinfinterlockheight = "";
			glazinginterlockheight = "";
			grillestyle = "";
			grillecolor = "";
			grilledesign = "";
			// Mull covers and fillers are fed only through the default branch, split by whether
			// the name contains "Horizontal Mull" or "Vertical Mull".
			alHMullInsCovers = new ArrayList();
			alHMullOutCovers = new ArrayList();
			alHMullPlywoodFillers = new ArrayList();
			alVMullInsCovers = new ArrayList();
			alVMullOutCovers = new ArrayList();
			alVMullPlywoodFillers = new ArrayList();
			// The four bar lists are filled through AddNotchLocation from names containing "Bar"
			// that no explicit case has already consumed.
			alHBar = new ArrayList();
			alVBar = new ArrayList();
			alSkewBar = new ArrayList();
			alRadiusBar = new ArrayList();
			mullion = "";
			grillethickness = "";
			punchsizewidth = "";
			punchsizeheight = "";
			notchlocation = "";
			simulatedwidth = "";
			simulatedheight = "";
			truedividewidth = "";
			truedivideheight = "";
			hardwaretype = "";
			hardwarecolor = "";
			hardwarehandling = "";
			glasstint = "";
			safetyglass = "";
			fieldglaze = "";
			doorstyle="";
			doorpanel="";
			astragal="";
			cladframe="";
			mullioncoverexterior="";
			mullioncoverinterior="";
			// Backing fields of the properties start empty like the public fields; FillWindowData
			// sets them through the properties, not directly.
			m_sProductCode="";
			m_sExteriorColor = "";
			m_sMaterial = "";
			m_sUnit = "";
			m_sTopScreenRetainer="";
			m_sBottomScreenRetainer="";
			// This must not be null, because the MultiSideCover getter reads its Length, and an
			// empty value makes the getter answer "None".
			m_sMultiSideCover="";
			m_sSideStop="";
			m_sBottomRetainerLeg="";
		}
		/// <summary>
		/// ProductCode, ExteriorColor, Material and Unit are plain pass-through properties.
		/// FillWindowData writes them without the empty-value test used elsewhere, so a blank BOM
		/// value replaces an earlier non-blank one.
		/// </summary>
		private string m_sProductCode;
		public string ProductCode 
		{ 
			get{return m_sProductCode;} 
			set{m_sProductCode = value;} 
		}
		private string m_sExteriorColor;
		public string ExteriorColor 
		{ 
			get{return m_sExteriorColor;} 
			set{m_sExteriorColor = value;} 
		}
		private string m_sMaterial;
		public string Material 
		{ 
			get{return m_sMaterial;} 
			set{m_sMaterial = value;} 
		}
		private string m_sUnit;
		public string Unit 
		{ 
			get{return m_sUnit;} 
			set{m_sUnit = value;} 
		}

		/// <summary>
		/// Set only by the "Screen Retainer Head" case, always to the same value that goes into
		/// screenretainerwidth and topscreenretainerwidth.
		/// </summary>
		private string m_sTopScreenRetainer;
		public string TopScreenRetainer 
		{ 
			get{return m_sTopScreenRetainer;} 
			set{m_sTopScreenRetainer = value;} 
		}
		/// <summary>
		/// Set only by the "Screen Retainer Sill" case, together with the three bottom retainer
		/// width fields and screenretainerwidth.
		/// </summary>
		private string m_sBottomScreenRetainer;
		public string BottomScreenRetainer 
		{ 
			get{return m_sBottomScreenRetainer;} 
			set{m_sBottomScreenRetainer = value;} 
		}
		private string m_sMultiSideCover;
		public string MultiSideCover 
		{ 
			get
			{
				// An empty stored value reads back as "None", so a work order without the
				// "Multipoint Box Cover LX-23" item reports "None", not an empty string. A null
				// stored through the setter would make this Length call throw a
				// NullReferenceException.
				if(m_sMultiSideCover.Length > 0)
					return m_sMultiSideCover;
				else
					return "None";
			} 
			// The setter stores exactly what it is given; FillWindowData calls it only with a
			// non-empty value.
			set{m_sMultiSideCover = value;} 
		}
		/// <summary>
		/// Written by the hinge-side, head, sill, left and right screen stop cases. Whichever of
		/// those comes last in the BOM decides the value, whether it is a width or a height item.
		/// </summary>
		private string m_sSideStop;
		public string SideStop 
		{ 
			get{return m_sSideStop;} 
			set{m_sSideStop = value;} 
		}
		/// <summary>
		/// Shared by the left and right screen retainer side cases and the bottom-left and
		/// bottom-right screen stop cases. A later stop value replaces an earlier retainer value,
		/// and the other way round, depending only on BOM order.
		/// </summary>
		private string m_sBottomRetainerLeg;
		public string BottomRetainerLeg 
		{ 
			get{return m_sBottomRetainerLeg;} 
			set{m_sBottomRetainerLeg = value;} 
		}
		/// <summary>
		/// Filled from the "Windowset Name" item when its value is non-empty.
		/// </summary>
		public string category;
		/// <summary>
		/// Each field named with "part" holds an MBOMID taken from the first entry of an item's
		/// MBOM list, not a BOM value. It changes only when that list has at least one entry, so an
		/// item with an empty MBOM leaves an earlier part id in place.
		/// </summary>
		public string bottomscreenretainerwidthpart;
		public string bottomscreenretainerlegwidthpart;
		public string topscreensidestoppart;
		public string bottomscreensidestoppart;
		public string multisidecoverpart;
		/// <summary>
		/// Many frame names land here: width, sill, head, the left, right, pitched, top, bottom and
		/// total heads and sills, and both radius cases, which store twice the radius. Only the
		/// last non-empty one in BOM order survives.
		/// </summary>
		public string framewidth;
		/// <summary>
		/// Every frame side name (plain, left, right, short, tall and the two side jambs) writes
		/// this one field, last non-empty value wins.
		/// </summary>
		public string frameheight;
		public string topscreenretainerwidth;
		public string topscreenretainerheight;
		public string bottomscreenretainerwidth;
		public string bottomscreenretainerlegwidth;
		/// <summary>
		/// Shared by the sill and head screen retainer cases, so it ends with whichever of the two
		/// comes later.
		/// </summary>
		public string screenretainerwidth;
		public string screenretainerheight;
		/// <summary>
		/// screenstopheight and stopsheight are always written together with the same value, by the
		/// hinge-side, the four corner and the left and right screen stop cases.
		/// </summary>
		public string screenstopheight;
		/// <summary>
		/// screenstopwidth and stopswidth are likewise written as a pair, only by the screen stop
		/// head and sill cases.
		/// </summary>
		public string screenstopwidth;
		public string topscreensidestop;
		public string bottomscreensidestop;
		public string stopswidth;
		public string stopsheight;
		public string screen;
		public string screenwidth;
		public string screenheight;
		public string screencolor;
		public string screenstyle;
		public string screenbarhead;
		public string screenbarsill;
		public string screenbarleftside;
		public string screenbarrightside;
		public string sashsetstopwidth;
		public string sashsetstopheight;
		/// <summary>
		/// Fed by the plain "Width", the outside and inside sash widths, and every wood and clad
		/// sash sill, head, pitched head and width name. The wood and clad radius cases store twice
		/// the radius here.
		/// </summary>
		public string sashwidth;
		public string sashheight;
		/// <summary>
		/// Written only by clad sash cases, and each time with the same value as sashwidth. After a
		/// BOM that mixes wood and clad names, the two fields can therefore differ.
		/// </summary>
		public string sashmetalwidth;
		public string sashmetalheight;
		/// <summary>
		/// Every "Glass Width" variant writes here, and every "Glass Height" variant writes
		/// glassheight, so with several glass sections only the last non-empty one remains.
		/// </summary>
		public string glasswidth;
		public string glassheight;
		public string glassstyle;
		public string glasstype;
		/// <summary>
		/// Receives the values of names containing "Glass Number" that reach the default branch;
		/// glass thickness values go to the next list in the same way.
		/// </summary>
		public ArrayList alGlassNumber;
		public ArrayList alGlassThickness;
		/// <summary>
		/// trackwidth, insidetrackwidth and outsidetrackwidth come from "Slider Track", "Slider
		/// Inner Track" and "Slider Outer Track" respectively.
		/// </summary>
		public string trackwidth;
		public string insidetrackwidth;
		public string outsidetrackwidth;
		/// <summary>
		/// "Jamb Extension Head" and "Jamb Extension Sill" both write jambwidth, the two side names
		/// write jambheight, and "Jamb Depth" writes jambdepth.
		/// </summary>
		public string jambwidth;
		public string jambheight;
		public string jambdepth;
		public ArrayList alJambExtLeftSide;
		public ArrayList alJambExtRightSide;
		public ArrayList alJambExtSill;
		public ArrayList alJambExtHead;
		public ArrayList alBrickmouldLeftSide;
		public ArrayList alBrickmouldRightSide;
		public ArrayList alBrickmouldSill;
		public ArrayList alBrickmouldHead;
		/// <summary>
		/// This field is separate from the MultiSideCover property and its backing field. The
		/// "Multipoint Box Cover LX-23" case writes the property, not this field.
		/// </summary>
		public string multisidecover;
		/// <summary>
		/// Filled from the "Sill Insert" item, not from any name containing "single hung".
		/// </summary>
		public string singlehungsillcover;
		public string sillwoodfiller;
		public string sillvinyl;
		public string metalsill;
		/// <summary>
		/// Set from any of the three sash interlock stille names, plain, OS or IS, with the last
		/// one in the BOM winning.
		/// </summary>
		public string interlockheight;
		/// <summary>
		/// Set from the plain, OS or IS "Sash Reinf ... Interlock Stile" names; note that these
		/// names are spelled "Stile", while the interlock height names above use "Stille".
		/// </summary>
		public string reinfinterlockheight;
		/// <summary>
		/// Set from the wood or the clad "Glazing Bead Sash Interlock Side" item; these are the
		/// only glazing bead cases that store anything.
		/// </summary>
		public string glazinginterlockheight;
		/// <summary>
		/// grillestyle comes from "Grille Type" and grilledesign from "Grille Division", while
		/// grillecolor comes from "Grille Color".
		/// </summary>
		public string grillestyle;
		public string grillecolor;
		public string grilledesign;
		/// <summary>
		/// Inside covers, outside covers and plywood fillers are kept apart by the exact phrase in
		/// the BOM name; the vertical lists below work the same way.
		/// </summary>
		public ArrayList alHMullInsCovers;
		public ArrayList alHMullOutCovers;
		public ArrayList alHMullPlywoodFillers;
		public ArrayList alVMullInsCovers;
		public ArrayList alVMullOutCovers;
		public ArrayList alVMullPlywoodFillers;
		public ArrayList alHBar;
		public ArrayList alVBar;
		public ArrayList alSkewBar;
		public ArrayList alRadiusBar;
		public string mullion;
		public string grillethickness;
		public string punchsizewidth;
		public string punchsizeheight;
		public string notchlocation;
		public string simulatedwidth;
		public string simulatedheight;
		public string truedividewidth;
		public string truedivideheight;
		/// <summary>
		/// hardwaretype comes from the "Hardware" item and hardwarehandling from the "Multipoint"
		/// item.
		/// </summary>
		public string hardwaretype;
		public string hardwarecolor;
		public string hardwarehandling;
		public string glasstint;
		public string safetyglass;
		public string fieldglaze;
		/// <summary>
		/// doorstyle, doorpanel and astragal take the "Door Style", "Door Panel" and "Astragal"
		/// values directly.
		/// </summary>
		public string doorstyle;
		public string doorpanel;
		public string astragal;
		/// <summary>
		/// Filled from the item named "Clad Sides 695135", matched exactly including the digits.
		/// </summary>
		public string cladframe;
		/// <summary>
		/// Filled from the item named "Mullion Cover Exterior 626745"; the interior field below
		/// comes from "Mullion Cover Interior" without digits.
		/// </summary>
		public string mullioncoverexterior;
		public string mullioncoverinterior;
		/// <summary>
		/// The four jamb position fields take the "Head Jamb", "Left Side Jamb", "Right Side Jamb"
		/// and "Center Jamb" values, each only when non-empty.
		/// </summary>
		public string headjamb;
		public string leftsidejamb;
		public string rightsidejamb;
		public string centerjamb;
		

		/// <summary>
		/// Store Bom Values from a workorder into a class
		/// </summary>
		/// <param name="oWO">Input workorder</param>
		public void FillWindowData(WorkOrder oWO)
		{
			// Walks the BOM once in its stored order and treats each item on its own. A field fed
			// by several names therefore ends with the last non-empty one: with "Frame Width" = 36
			// followed by "Frame Head" = 35.5, framewidth ends as "35.5". BOMName and BOMValue are
			// read without null checks, so both must be non-null strings for every item.
			foreach(BOMItem oSub in oWO.BOM)
			{
				// A switch on a string compares exactly and case-sensitively, so a name that
				// differs from every label in case or spacing falls to default.
				switch(oSub.BOMName)
				{
					// Inside the switch, continue moves on to the next BOM item and break leaves
					// the switch. Nothing follows the switch in the loop body, so both end the
					// item, and each empty-value test only keeps a blank value from overwriting an
					// earlier one.
					case "Multipoint Box Cover LX-23":
						if(oSub.BOMValue.Length <= 0)continue;
						// Written through the property, so the getter's "None" substitution still
						// applies when this item never appears.
						MultiSideCover = oSub.BOMValue;
						break;
					// The next four cases have no empty-value test. A blank Material, Unit,
					// Product Code or Exterior Color is stored as is.
					case "Material": 	//Material (i.e. Clad)
						Material = oSub.BOMValue;
						break;
					case "Unit": 	//Unit (i.e. Casement)
						Unit = oSub.BOMValue;
						break;
					case "Product Code": 	//-Product Code (i.e. 01860)
						ProductCode = oSub.BOMValue;
						break;
					case "Exterior Color": 	//Exterior Color
						ExteriorColor = oSub.BOMValue;
						break;
					case "Windowset Name":
						if(oSub.BOMValue.Length <= 0)continue;
						category = oSub.BOMValue;
						break;
					// Width-type frame names go to framewidth and side-type names to frameheight,
					// as laid out case by case below.
					case "Frame Width":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Height":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Side":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Side Left Jamb":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Side Right Jamb":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Short Side":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Tall Side":
						if(oSub.BOMValue.Length <= 0)continue;
						frameheight = oSub.BOMValue;
						break;
					case "Frame Left Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Right Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Left Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Right Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Left Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Right Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					// Convert.ToSingle parses with the current culture and throws on text that is
					// not a number. That exception ends the whole fill with only the earlier items
					// applied. The value is doubled, so a radius of "24.5" gives 49.0f and
					// framewidth "49".
					case "Frame Outside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fFOutRad = 0.0f;
						fFOutRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						framewidth = fFOutRad.ToString();
						break;
					// The inside radius is doubled the same way into the same field. When both
					// radius items are present, whichever comes later in the BOM wins; for
					// example, an outside radius of 30 followed by an inside radius of 28 leaves
					// "56".
					case "Frame Inside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fFInRad = 0.0f;
						fFInRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						framewidth = fFInRad.ToString();
						break;
					case "Frame Top Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Bottom Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					case "Frame Total Head":
						if(oSub.BOMValue.Length <= 0)continue;
						framewidth = oSub.BOMValue;
						break;
					// The sill retainer value goes to five places: the BottomScreenRetainer
					// property, screenretainerwidth, and the three bottom retainer width fields.
					// The first MBOM entry's MBOMID goes to both bottom retainer part fields.
					case "Screen Retainer Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						BottomScreenRetainer = oSub.BOMValue;
						screenretainerwidth = oSub.BOMValue;
						bottomscreenretainerwidth = oSub.BOMValue;
						bottomscreenretainerlegwidth = oSub.BOMValue;
						// Only the first MBOM entry is read. The cast throws InvalidCastException
						// if that entry is not an MBOMItem.
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							bottomscreenretainerwidthpart = oMB0.MBOMID;
							bottomscreenretainerlegwidthpart = oMB0.MBOMID;
						}
						break;
					// Unlike the sill case, this case reads no MBOM part id.
					case "Screen Retainer Head": 	//Top Screen Retainer
						if(oSub.BOMValue.Length <= 0)continue;
						TopScreenRetainer = oSub.BOMValue;
						screenretainerwidth = oSub.BOMValue;
						topscreenretainerwidth = oSub.BOMValue;
						break;
					// The left and right side cases write the same three targets, so with both
					// present the later item's value stays.
					case "Screen Retainer Left Side": 	//Bottom Screen Retainer Leg
						if(oSub.BOMValue.Length <= 0)continue;
						BottomRetainerLeg = oSub.BOMValue;
						screenretainerheight = oSub.BOMValue;
						topscreenretainerheight = oSub.BOMValue;
						break;
					case "Screen Retainer Right Side": 	//Bottom Screen Retainer Leg
						if(oSub.BOMValue.Length <= 0)continue;
						BottomRetainerLeg = oSub.BOMValue;
						topscreenretainerheight = oSub.BOMValue;
						screenretainerheight = oSub.BOMValue;
						break;
					// The hinge-side stop sets both the top and bottom side stop part fields from
					// one MBOM entry, but leaves the topscreensidestop and bottomscreensidestop
					// value fields unchanged.
					case "Screen Stop Hinge Side":
						if(oSub.BOMValue.Length <= 0)continue;
						SideStop = oSub.BOMValue;
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							topscreensidestoppart = oMB0.MBOMID;
							bottomscreensidestoppart = oMB0.MBOMID;
						}
						break;
					// The top corner cases fill only the top side stop value and part. They leave
					// SideStop alone, unlike the hinge-side, left and right cases.
					case "Screen Stop Top Left":
						if(oSub.BOMValue.Length <= 0)continue;
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						topscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							topscreensidestoppart = oMB0.MBOMID;
						}
						break;
					case "Screen Stop Top Right":
						if(oSub.BOMValue.Length <= 0)continue;
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						topscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							topscreensidestoppart = oMB0.MBOMID;
						}
						break;
					// The bottom corner stops also write BottomRetainerLeg, so they can replace a
					// value set earlier by a screen retainer side case.
					case "Screen Stop Bottom Left":
						if(oSub.BOMValue.Length <= 0)continue;
						BottomRetainerLeg = oSub.BOMValue; //Sill screen stop
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						bottomscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							bottomscreensidestoppart = oMB0.MBOMID;
						}
						break;
					case "Screen Stop Bottom Right":
						if(oSub.BOMValue.Length <= 0)continue;
						BottomRetainerLeg = oSub.BOMValue; //Sill screen stop
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						bottomscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							bottomscreensidestoppart = oMB0.MBOMID;
						}
						break;
					// The head and sill stops write SideStop from a width item. Since the side
					// cases write SideStop from a height item, the final SideStop reflects BOM
					// order, not the kind of item.
					case "Screen Stop Head":
						if(oSub.BOMValue.Length <= 0)continue;
						SideStop = oSub.BOMValue;
						stopswidth = oSub.BOMValue;
						screenstopwidth = oSub.BOMValue;
						break;
					case "Screen Stop Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						SideStop = oSub.BOMValue;
						stopswidth = oSub.BOMValue;
						screenstopwidth = oSub.BOMValue;
						break;
					// The left and right stops fill both the top and bottom side stop values and
					// both part fields at once. A later corner case can then override only one of
					// each pair.
					case "Screen Stop Left":
						if(oSub.BOMValue.Length <= 0)continue;
						SideStop = oSub.BOMValue;
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						topscreensidestop = oSub.BOMValue;
						bottomscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							topscreensidestoppart = oMB0.MBOMID;
							bottomscreensidestoppart = oMB0.MBOMID;
						}
						break;
					case "Screen Stop Right":
						if(oSub.BOMValue.Length <= 0)continue;
						SideStop = oSub.BOMValue;
						stopsheight = oSub.BOMValue;
						screenstopheight = oSub.BOMValue;
						topscreensidestop = oSub.BOMValue;
						bottomscreensidestop = oSub.BOMValue;
						if(oSub.MBOM.Count > 0)
						{
							MBOMItem oMB0 = (MBOMItem) oSub.MBOM[0];
							topscreensidestoppart = oMB0.MBOMID;
							bottomscreensidestoppart = oMB0.MBOMID;
						}
						break;
					// The bare "Width" and "Height" names feed the sash fields, not the frame
					// fields.
					case "Width":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Height":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Sash Width OS":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Sash Height OS":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Sash Width IS":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Sash Height IS":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Sash Left":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Sash Right":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					// Wood sash radii are doubled into sashwidth only: a radius of "15" becomes
					// sashwidth "30".
					case "Wood Sash Outside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fWSOutRad = 0.0f;
						fWSOutRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						sashwidth = fWSOutRad.ToString();
						break;
					case "Wood Sash Inside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fWSInRad = 0.0f;
						fWSInRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						sashwidth = fWSInRad.ToString();
						break;
					// Clad sash radii are doubled into both sashwidth and sashmetalwidth, so
					// "12.25" stores "24.5" in each.
					case "Clad Sash Outside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fCSOutRad = 0.0f;
						fCSOutRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						sashwidth = fCSOutRad.ToString();
						sashmetalwidth = fCSOutRad.ToString();
						break;
					case "Clad Sash Inside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						float fCSInRad = 0.0f;
						fCSInRad = (Convert.ToSingle(oSub.BOMValue) * 2.0f);
						sashwidth = fCSInRad.ToString();
						sashmetalwidth = fCSInRad.ToString();
						break;
					case "Wood Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Wood Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					// Every clad sash case writes the same value to the metal field beside the
					// sash field. The wood sash cases leave the metal fields alone.
					case "Clad Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Clad Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Wood Sash Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Clad Sash Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Wood Sash Width":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Height":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Clad Sash Width":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Height":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Wood Sash Left Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Right Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Clad Sash Left Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Right Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Wood Sash Short Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Wood Sash Tall Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						break;
					case "Clad Sash Short Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Clad Sash Tall Side":
						if(oSub.BOMValue.Length <= 0)continue;
						sashheight = oSub.BOMValue;
						sashmetalheight = oSub.BOMValue;
						break;
					case "Wood Sash Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Clad Sash Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Wood Sash Left Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Right Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Clad Sash Left Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Right Head":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Wood Sash Left Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Wood Sash Right Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						break;
					case "Clad Sash Left Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					case "Clad Sash Right Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						sashwidth = oSub.BOMValue;
						sashmetalwidth = oSub.BOMValue;
						break;
					// Cases like this one store nothing. They exist so that the name is consumed
					// here and never reaches the default branch's substring routing.
					case "Sash Bottom Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Top Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Left Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Right Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// The plain, OS and IS interlock stille names all set interlockheight; the
					// other sash stille and rail names above and below are only consumed.
					case "Sash Interlock Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						interlockheight = oSub.BOMValue;
						break;
					case "Sash Jamb Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash OS Interlock Cover":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash OS Jamb Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash OS Top Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash OS Bottom Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash OS Interlock Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						interlockheight = oSub.BOMValue;
						break;
					case "Sash IS Interlock Cover":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash IS Jamb Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash IS Top Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash IS Bottom Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash IS Interlock Stille":
						if(oSub.BOMValue.Length <= 0)continue;
						interlockheight = oSub.BOMValue;
						break;
					// All wood glazing bead names are consumed without storing anything, except
					// "Wood Glazing Bead Sash Interlock Side".
					case "Wood Glazing Bead Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Short Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Tall Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Left Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Right Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Left Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Right Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Left Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Right Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Width":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Height":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Outside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Inside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Top Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Top Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Top Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Top Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Bottom Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Bottom Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Bottom Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Bottom Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Total Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Width Ends":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Width Center":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Sash Interlock Side":
						if(oSub.BOMValue.Length <= 0)continue;
						glazinginterlockheight = oSub.BOMValue;
						break;
					case "Wood Glazing Bead Vertical":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead OS Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead OS Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead OS Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead OS Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead IS Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead IS Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead IS Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead IS Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Top Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Top Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Top Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Top Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Bottom Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Bottom Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Bottom Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wood Glazing Bead Pic/Pic Bottom Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// The clad glazing bead names mirror the wood ones, and only "Clad Glazing
					// Bead Sash Interlock Side" stores a value.
					case "Clad Glazing Bead Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Short Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Tall Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Left Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Right Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Left Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Right Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Left Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Right Pitched Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Width":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Height":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Outside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Inside Radius":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Top Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Top Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Top Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Top Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Bottom Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Bottom Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Bottom Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Bottom Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Total Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Width Ends":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Width Center":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Sash Interlock Side":
						if(oSub.BOMValue.Length <= 0)continue;
						glazinginterlockheight = oSub.BOMValue;
						break;
					case "Clad Glazing Bead Vertical":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead OS Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead OS Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead OS Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead OS Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead IS Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead IS Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead IS Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead IS Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Fixed Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Fixed Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Fixed Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Fixed Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Top Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Top Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Top Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Top Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Bottom Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Bottom Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Bottom Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Clad Glazing Bead Pic/Pic Bottom Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// Every glass width and height variant, whether sash, fixed, pic/pic, top or
					// bottom, collapses into the single pair glasswidth/glassheight, so only the
					// last non-empty one of each survives.
					case "Glass Width":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					// Area, peak location, acrylic block and edging are consumed without storing
					// anything.
					case "Glass Area":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Glass Peak Location":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Acrylic Block":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Edging":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Glass Width Oper Fixed":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Oper Fixed":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Width Sash":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Sash":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Width Pic/Pic Fixed":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Pic/Pic Fixed":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Width Pic/Pic Oper":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Pic/Pic Oper":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Width Top":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Width Bottom":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Top":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Height Bottom":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Width Pic/Pic Top":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Width Pic/Pic Bottom":
						if(oSub.BOMValue.Length <= 0)continue;
						glasswidth = oSub.BOMValue;
						break;
					case "Glass Height Pic/Pic Top":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					case "Glass Height Pic/Pic Bottom":
						if(oSub.BOMValue.Length <= 0)continue;
						glassheight = oSub.BOMValue;
						break;
					// Each of the eight screen cases sets the screen flag to "true" before storing
					// its own value. A single non-empty screen item is therefore enough to mark
					// the unit as having a screen.
					case "Screen Width": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenwidth = oSub.BOMValue;
						break;
					case "Screen Height": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenheight = oSub.BOMValue;
						break;
					case "Screen Style": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenstyle = oSub.BOMValue;
						break;
					case "Screen Color": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screencolor = oSub.BOMValue;
						break;
					case "Screen Bar Head": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenbarhead = oSub.BOMValue;
						break;
					case "Screen Bar Sill": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenbarsill = oSub.BOMValue;
						break;
					case "Screen Bar Left Side": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenbarleftside = oSub.BOMValue;
						break;
					case "Screen Bar Right Side": 	//Screen Information
						if(oSub.BOMValue.Length <= 0)continue;
						screen = "true";
						screenbarrightside = oSub.BOMValue;
						break;
					// Roll width, corner, spline and springbolt items are consumed but do not set
					// the screen flag.
					case "Screen Roll Width":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Screen Corner":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Screen Spline":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Screen Springbolts":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// The frame and sash reinforcement names store nothing; only the three
					// reinforcement interlock stile names below store a value.
					case "Frame Reinforcement Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Frame Reinforcement Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Frame Reinforcement Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Frame Reinforcement Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Reinforcement Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Reinforcement Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Reinforcement Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Reinforcement Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// The plain, OS and IS reinforcement interlock stile names all feed
					// reinfinterlockheight, so the last one in the BOM wins.
					case "Sash Reinf Interlock Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						reinfinterlockheight = oSub.BOMValue;
						break;
					case "Sash Reinf Jamb Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf OS Top Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf OS Bottom Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf OS Interlock Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						reinfinterlockheight = oSub.BOMValue;
						break;
					case "Sash Reinf OS Jamb Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf IS Top Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf IS Bottom Rail":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sash Reinf IS Interlock Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						reinfinterlockheight = oSub.BOMValue;
						break;
					case "Sash Reinf IS Jamb Stile":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// "Hardware" and "Multipoint" are exact labels, so "Multipoint Box Cover
					// LX-23" does not match here; it has its own case at the top of the switch.
					case "Hardware": 	//Hardware
						if(oSub.BOMValue.Length <= 0)continue;
						hardwaretype = oSub.BOMValue;
						break;
					case "Multipoint": 	//Hardware
						if(oSub.BOMValue.Length <= 0)continue;
						hardwarehandling = oSub.BOMValue;
						break;
					// Every Mullion T Bar name contains "Bar". These explicit cases keep those
					// names away from AddNotchLocation in the default branch.
					case "Mullion T Bar Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Reinf Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Reinf Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic Reinf Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic Reinf Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Oper Reinf":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Mullion T Bar Pic/Pic Reinf":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// The weathership, double slider sill track, wide sash stop and "Sill Track"
					// names are consumed without storing anything.
					case "Weathership Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership OS Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership OS Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership OS Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership OS Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership IS Sash Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership IS Sash Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership IS Sash Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Weathership IS Sash Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Double Slider Inner Sill Track":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Double Slider Outer Sill Track":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wide Sash Stop Head":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wide Sash Stop Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wide Sash Stop Left":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Wide Sash Stop Right":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					case "Sill Track":
						if(oSub.BOMValue.Length <= 0)continue;
						break;
					// Only the three slider track names keep a value; "Sill Track" above is
					// consumed without one.
					case "Slider Track":
						if(oSub.BOMValue.Length <= 0)continue;
						trackwidth = oSub.BOMValue;
						break;
					case "Slider Inner Track":
						if(oSub.BOMValue.Length <= 0)continue;
						insidetrackwidth = oSub.BOMValue;
						break;
					case "Slider Outer Track":
						if(oSub.BOMValue.Length <= 0)continue;
						outsidetrackwidth = oSub.BOMValue;
						break;
					// The "Sill Insert" value is what ends up in singlehungsillcover.
					case "Sill Insert":
						if(oSub.BOMValue.Length <= 0)continue;
						singlehungsillcover = oSub.BOMValue;
						break;
					case "Sill Wood Filler":
						if(oSub.BOMValue.Length <= 0)continue;
						sillwoodfiller = oSub.BOMValue;
						break;
					case "Sill Vinyl":
						if(oSub.BOMValue.Length <= 0)continue;
						sillvinyl = oSub.BOMValue;
						break;
					case "Metal Sill":
						if(oSub.BOMValue.Length <= 0)continue;
						metalsill = oSub.BOMValue;
						break;
					// "Jamb Extension Head" and "Sill" both write jambwidth, and "Left Side" and
					// "Right Side" both write jambheight. Because these exact names are handled
					// here, they never reach AddJambExtension.
					case "Jamb Extension Head": 	//Width
						if(oSub.BOMValue.Length <= 0)continue;
						jambwidth = oSub.BOMValue;
						break;
					case "Jamb Extension Sill": 	//Width
						if(oSub.BOMValue.Length <= 0)continue;
						jambwidth = oSub.BOMValue;
						break;
					case "Jamb Extension Left Side":
						if(oSub.BOMValue.Length <= 0)continue;
						jambheight = oSub.BOMValue;
						break;
					case "Jamb Extension Right Side":
						if(oSub.BOMValue.Length <= 0)continue;
						jambheight = oSub.BOMValue;
						break;
					// The depth and the four jamb positions each map to their own field and are
					// not shared with any other name.
					case "Jamb Depth": 	//Depth
						if(oSub.BOMValue.Length <= 0)continue;
						jambdepth = oSub.BOMValue;
						break;
					case "Head Jamb": 	//Head
						if(oSub.BOMValue.Length <= 0)continue;
						headjamb = oSub.BOMValue;
						break;
					case "Left Side Jamb": 	//Left Side
						if(oSub.BOMValue.Length <= 0)continue;
						leftsidejamb = oSub.BOMValue;
						break;
					case "Right Side Jamb": 	//Right Side
						if(oSub.BOMValue.Length <= 0)continue;
						rightsidejamb = oSub.BOMValue;
						break;
					case "Center Jamb": 	//Center
						if(oSub.BOMValue.Length <= 0)continue;
						centerjamb = oSub.BOMValue;
						break;
					// The door, astragal, clad sides and mullion cover items copy their value
					// straight into one field each.
					case "Door Style":
						if(oSub.BOMValue.Length <= 0)continue;
						doorstyle = oSub.BOMValue;
						break;
					case "Door Panel":
						if(oSub.BOMValue.Length <= 0)continue;
						doorpanel = oSub.BOMValue;
						break;
					case "Astragal":
						if(oSub.BOMValue.Length <= 0)continue;
						astragal = oSub.BOMValue;
						break;
					case "Clad Sides 695135":
						if(oSub.BOMValue.Length <= 0)continue;
						cladframe = oSub.BOMValue;
						break;
					case "Mullion Cover Interior":
						if(oSub.BOMValue.Length <= 0)continue;
						mullioncoverinterior = oSub.BOMValue;
						break;
					case "Mullion Cover Exterior 626745":
						if(oSub.BOMValue.Length <= 0)continue;
						mullioncoverexterior = oSub.BOMValue;
						break;
					// Grille and glass type names map one-to-one onto their fields.
					case "Grille Type":
						if(oSub.BOMValue.Length <= 0)continue;
						grillestyle = oSub.BOMValue;
						break;
					case "Grille Color":
						if(oSub.BOMValue.Length <= 0)continue;
						grillecolor = oSub.BOMValue;
						break;
					case "Grille Division":
						if(oSub.BOMValue.Length <= 0)continue;
						grilledesign = oSub.BOMValue;
						break;
					case "Glass Type":
						if(oSub.BOMValue.Length <= 0)continue;
						glasstype = oSub.BOMValue;
						break;
					default: 	//look for array settings
						// Only names that match no case above arrive here, so the substring tests
						// below never see a name that an explicit case, even one that stores
						// nothing, has already consumed.
						string sBOMName = oSub.BOMName;
						string sBOMValue = oSub.BOMValue;
						// Blank names or blank values are skipped, so no empty entry is ever added
						// to a list.
						if(sBOMName.Length > 0 && sBOMValue.Length > 0) 	//Allow multiple settings for the following
						{
							// The substring tests run in this order and the first hit wins: a name
							// containing both "Brickmould" and "Bar" goes only to the brickmould
							// lists. The tests are case-sensitive, and a name that contains none
							// of the seven phrases is dropped. For example, "Horizontal Bar 2"
							// contains no "Horizontal Mull", so it reaches the "Bar" test and ends
							// up in alHBar.
							if(sBOMName.IndexOf("Brickmould") != -1)
								AddBrickmould(sBOMName,sBOMValue,alBrickmouldLeftSide,alBrickmouldRightSide,alBrickmouldHead,alBrickmouldSill);
							else if(sBOMName.IndexOf("Jamb Extension") != -1)
								AddJambExtension(sBOMName,sBOMValue,alJambExtLeftSide,alJambExtRightSide,alJambExtHead,alJambExtSill);
							else if(sBOMName.IndexOf("Horizontal Mull") != -1)
								AddHorizontalMull(sBOMName,sBOMValue,alHMullInsCovers,alHMullOutCovers,alHMullPlywoodFillers);
							else if(sBOMName.IndexOf("Vertical Mull") != -1)
								AddVerticalMull(sBOMName,sBOMValue,alVMullInsCovers,alVMullOutCovers,alVMullPlywoodFillers);
							else if(sBOMName.IndexOf("Bar") != -1)
								AddNotchLocation(sBOMName,sBOMValue,alHBar,alVBar,alSkewBar,alRadiusBar);
							else if(sBOMName.IndexOf("Glass Number") != -1)
								AddGlassNumber(sBOMName,sBOMValue,alGlassNumber);
							else if(sBOMName.IndexOf("Glass Thickness") != -1)
								AddGlassThickness(sBOMName,sBOMValue,alGlassThickness);
						}
						// After the default routing, the loop moves on to the next BOM item; no
						// step runs after the switch.
						break;
				}
			}
		}
		/// <summary>
		/// Add Brickmould options to class
		/// </summary>
		private void AddBrickmould(string sBOMName, string sBOMValue, ArrayList alBrickmouleLeftSide, ArrayList alBrickmouldRightSide, ArrayList alBrickmouldHead, ArrayList alBrickmouldSill)
		{
			// Appends the value to one of the four lists chosen by the phrase found in the name,
			// testing left side, right side, head and sill in that order. A name that contains
			// "Brickmould" but none of these phrases adds nothing. The lists passed in are this
			// instance's own, so each append changes this object.
			if(sBOMName.IndexOf("Brickmould Left Side") != -1)
				alBrickmouleLeftSide.Add(sBOMValue);
			else if(sBOMName.IndexOf("Brickmould Right Side") != -1)
				alBrickmouldRightSide.Add(sBOMValue);
			else if(sBOMName.IndexOf("Brickmould Head") != -1)
				alBrickmouldHead.Add(sBOMValue);
			else if(sBOMName.IndexOf("Brickmould Sill") != -1)
				alBrickmouldSill.Add(sBOMValue);
		}
		/// <summary>
		/// Add Jamb Extension to class
		/// </summary>
		private void AddJambExtension(string sBOMName, string sBOMValue, ArrayList alJambExtLeftSide, ArrayList alJambExtRightSide, ArrayList alJambExtHead, ArrayList alJambExtSill)
		{
			// Chooses among the four jamb extension lists by phrase, in the same order as the
			// brickmould helper. The exact names are taken by switch cases, so only longer names
			// that contain a phrase, such as one with an added suffix, get here.
			if(sBOMName.IndexOf("Jamb Extension Left Side") != -1)
				alJambExtLeftSide.Add(sBOMValue);
			else if(sBOMName.IndexOf("Jamb Extension Right Side") != -1)
				alJambExtRightSide.Add(sBOMValue);
			else if(sBOMName.IndexOf("Jamb Extension Head") != -1)
				alJambExtHead.Add(sBOMValue);
			else if(sBOMName.IndexOf("Jamb Extension Sill") != -1)
				alJambExtSill.Add(sBOMValue);
		}
		/// <summary>
		/// Add glass number to class
		/// </summary>
		private void AddGlassNumber(string sBOMName, string sBOMValue, ArrayList alGlassNumber)
		{
			if(sBOMName.IndexOf("Glass Number") != 1)
				alGlassNumber.Add(sBOMValue);
		}
		/// <summary>
		/// Add glass thickness to class
		/// </summary>
		private void AddGlassThickness(string sBOMName, string sBOMValue, ArrayList alGlassThickness)
		{
			if(sBOMName.IndexOf("Glass Thickness") != 1)
				alGlassThickness.Add(sBOMValue);
		} 
		/// <summary>
		/// Add Horizontal Mull to class
		/// </summary>
		private void AddHorizontalMull(string sBOMName, string sBOMValue, ArrayList alHMullInsCovers, ArrayList alHMullOutCovers,ArrayList alHMullPlywoodFillers)
		{
			// Splits horizontal mull items into inside covers, outside covers and plywood fillers
			// by the full phrase. A name that contains "Horizontal Mull" but none of the three
			// phrases adds nothing.
			if(sBOMName.IndexOf("Horizontal Mull Inside Covers") != -1)
				alHMullInsCovers.Add(sBOMValue); //Interior Covers
			else if(sBOMName.IndexOf("Horizontal Mull Outside Covers") != -1)
				alHMullOutCovers.Add(sBOMValue); //Exterior Covers
			else if(sBOMName.IndexOf("Horizontal Mull Plywood Fillers") != -1)
				alHMullPlywoodFillers.Add(sBOMValue); //PlywoodFillers
		}
		/// <summary>
		/// Add Vertical Mull to class
		/// </summary>
		private void AddVerticalMull(string sBOMName, string sBOMValue, ArrayList alVMullInsCovers, ArrayList alVMullOutCovers,ArrayList alVMullPlywoodFillers)
		{
			// Works like the horizontal helper, for names containing "Vertical Mull", filling the
			// three vertical lists.
			if(sBOMName.IndexOf("Vertical Mull Inside Covers") != -1)
				alVMullInsCovers.Add(sBOMValue);
			else if(sBOMName.IndexOf("Vertical Mull Outside Covers") != -1)
				alVMullOutCovers.Add(sBOMValue);
			else if(sBOMName.IndexOf("Vertical Mull Plywood Fillers") != -1)
				alVMullPlywoodFillers.Add(sBOMValue);
		}
		/// <summary>
		/// Add Notch location to class
		/// </summary>
		private void AddNotchLocation(string sBOMName, string sBOMValue,ArrayList alHBar, ArrayList alVBar,ArrayList alSkewBar, ArrayList alRadiusBar)
		{
			// Every unconsumed name containing "Bar" is sent here, but only names holding
			// "Horizontal Bar", "Vertical Bar", "Skew Bar" or "Radius Bar" are kept. For example,
			// "Vertical Bar 1" with value "12" appends "12" to alVBar, while "Bar Count" adds
			// nothing.
			if(sBOMName.IndexOf("Horizontal Bar") != -1)
				alHBar.Add(sBOMValue);
			else if(sBOMName.IndexOf("Vertical Bar") != -1)
				alVBar.Add(sBOMValue);
			else if(sBOMName.IndexOf("Skew Bar") != -1)
				alSkewBar.Add(sBOMValue);
			else if(sBOMName.IndexOf("Radius Bar") != -1)
				alRadiusBar.Add(sBOMValue);
		} 
	}
}
