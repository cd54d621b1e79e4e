// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A window group of a PK library.</summary>
    public abstract class AWindowGroup
    {
        public DimensionList Dimensions { get; set; }
        public WindowSetList WindowSets { get; set; }
        public ZALDETIA.ParadigmPlus.Data.IAppDataAccess DataAccess { get; set; }
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        public object DebugMode { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        public object MarkupDate { get; set; }
        public AVSALibrary LibraryObject { get; set; }
        /// <summary>Set by a module that changed the mulls (029) so that the configurator recalculates the start Ys on its refresh.</summary>
        public bool ForceCalculateStartYs { get; set; }
        /// <summary>The mulls between the group's units (the PK library fills them).</summary>
        public MullList mulls { get; set; } = new MullList();
        public PricingVersions PricingVersion { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
        public WebConfiguratorContext WebContext { get; set; }
        public object CommentRoomField { get; set; }
        public int CalculateStartYsVersion { get; set; }
        public object AvailableDiscountInfos { get; set; }
        public object AvailablePromotions { get; set; }
        public object WarrantiesAvailable { get; set; }
        public abstract void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy);
        public abstract void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy);
        public abstract void InitDatabaseObjects();
        public AGrilleEngine GrilleEngine { get; set; }
        public MullWindowGroupList mullWindowGroups { get; set; }
        public bool ChangingUnit { get; set; }
        /// <summary>A unit is being stacked or mulled onto the group in a subconfigurator.</summary>
        public bool StackingInProgress { get; set; }
        public bool DeletingUnit { get; set; }
        public bool DrawMeUpdatesStartYs { get; set; }
        public object Context { get; set; }
        public float Quantity { get; set; }
        public bool GrowSize { get; set; }
        public MullingWorkflows MullingWorkflow { get; set; }
        /// <summary>The base item number of the configured unit.</summary>
        public int BaseNumber { get; set; }
        /// <summary>The change of the quote's special-order approval this group asks for.</summary>
        public QuoteSpecialOrderApprovalChanges ForceQuoteSpecialOrderApproval { get; set; }
        public object aMullWindowGroups { get; set; }

        /// <summary>The number of windows of all window sets of the group.</summary>
        public virtual int WindowCount()
        {
            int iCount = 0;
            if (WindowSets != null)
            {
                foreach (AWindowset oWS in WindowSets)
                {
                    iCount += oWS.Windows == null ? 0 : oWS.Windows.Count;
                }
            }
            return iCount;
        }

        /// <summary>The windows of all window sets of the group.</summary>
        public virtual WindowList GetAllWindows()
        {
            WindowList lWindows = new WindowList();
            if (WindowSets != null)
            {
                foreach (AWindowset oWS in WindowSets)
                {
                    if (oWS.Windows != null)
                    {
                        lWindows.AddRange(oWS.Windows);
                    }
                }
            }
            return lWindows;
        }

        /// <summary>The mulled window groups (the PK works them out in CalcMullWindowGroups).</summary>
        public virtual MullWindowGroupList GetMullWindowGroups(bool Recalculate)
        {
            if (Recalculate)
            {
                CalcMullWindowGroups(false);
            }
            MullWindowGroupList lResult = new MullWindowGroupList();
            if (mullWindowGroups != null)
            {
                lResult.AddRange(mullWindowGroups);
            }
            return lResult;
        }

        /// <summary>PK library logic: draws the group.</summary>
        public abstract void DrawMe();

        /// <summary>PK library logic: places the units vertically.</summary>
        public abstract void CalculateStartYs();

        /// <summary>PK library logic: groups the units by their mulls.</summary>
        public abstract void CalcMullWindowGroups(bool p0);

        /// <summary>PK library logic: loads the grille truncations of the units.</summary>
        public abstract void LoadGrillesTruncations(bool p0);

        /// <summary>PK library logic: the limitations the group's answers break.</summary>
        public abstract System.Collections.ArrayList CalcAllLimitations(bool ShowLimitations, bool p1, bool p2, bool p3);

        public System.Collections.ArrayList CalcAllLimitations(bool ShowLimitations, bool p1)
        {
            return CalcAllLimitations(ShowLimitations, p1, false, false);
        }

        public System.Collections.ArrayList CalcAllLimitations(bool ShowLimitations, bool p1, bool p2)
        {
            return CalcAllLimitations(ShowLimitations, p1, p2, false);
        }

        /// <summary>Empties the group of its units and dimensions.</summary>
        public virtual void ClearAllData()
        {
            if (WindowSets != null)
            {
                WindowSets.Clear();
            }
            if (Dimensions != null)
            {
                Dimensions.Clear();
            }
            if (mullWindowGroups != null)
            {
                mullWindowGroups.Clear();
            }
        }

        /// <summary>A copy of the group working through DataAccess: its window sets come anew from there with the group's answers, so changing the copy leaves the group as it is.</summary>
        public virtual AWindowGroup Clone(int p0, object DataAccess)
        {
            AWindowGroup oCopy = (AWindowGroup)MemberwiseClone();
            oCopy.DataAccess = (ZALDETIA.ParadigmPlus.Data.IAppDataAccess)DataAccess;
            oCopy.ApplySnapshotForClone(GetSnapshotForClone());
            return oCopy;
        }

        /// <summary>Takes over the line item data of the group it replaces when the brand changes.</summary>
        public virtual void CopyLineItemInfoOnBrandChange(AWindowGroup Source)
        {
            if (Source == null)
            {
                return;
            }
            Quote = Source.Quote;
            MarkupDate = Source.MarkupDate;
            PricingVersion = Source.PricingVersion;
            CommentRoomField = Source.CommentRoomField;
        }

        /// <summary>
        /// The unit configuration at a boneyard matching level (the configurator hashes it). The
        /// base group writes its full configuration at every level; a PK library's group narrows it.
        /// </summary>
        public virtual string GetSerialization(bool p1, int PKVersion, bool p3, bool p4, bool p5, int BoneyardMatchLevel, bool BoneyardMatchIncludeMulls)
        {
            return GetSerialization();
        }

        /// <summary>The drawing sections the PK library offers for this group; the base group has none (null).</summary>
        public virtual ZALDETIA.ParadigmPlus.BusinessLogic.DrawingSectionList GetAvailableDrawings()
        {
            return null;
        }

        /// <summary>
        /// The group's own drawing primes for a drawing section (by number or by section) or for
        /// the whole unit: the mulls the PK library drew between its units (the units are drawn by
        /// the mull window groups).
        /// </summary>
        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers(int DrawSection)
        {
            return GetPrimeContainers(false);
        }

        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers(ZALDETIA.ParadigmPlus.BusinessLogic.DrawingSection Section)
        {
            return GetPrimeContainers(false);
        }

        public virtual ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList GetPrimeContainers(bool p1)
        {
            ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList lPrimes = new ZALDETIA.Controls.RenderControl.Primes.PrimeContainerList();
            foreach (Mull oMull in mulls ?? new MullList())
            {
                if (oMull.oPC != null)
                    lPrimes.Add(oMull.oPC);
            }
            return lPrimes;
        }

        /// <summary>
        /// The unit configuration of the group as the quote line stores it: its quantity, and for each
        /// window set its catalogue ID and its own ID (kept, as the line items are named after it), the values of its dimensions and the answer of each window's questions.
        /// </summary>
        public virtual string GetSerialization()
        {
            System.Xml.Linq.XElement oRoot = new System.Xml.Linq.XElement("WindowGroup", new System.Xml.Linq.XAttribute("Quantity", Quantity.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            foreach (AWindowset oSet in WindowSets ?? new WindowSetList())
            {
                System.Xml.Linq.XElement oSetNode = new System.Xml.Linq.XElement("WindowSet", new System.Xml.Linq.XAttribute("WSID", oSet.WSID), new System.Xml.Linq.XAttribute("ID", oSet.ID));
                foreach (Dimension oDimension in oSet.Dimensions ?? new DimensionList())
                {
                    oSetNode.Add(new System.Xml.Linq.XElement("Dimension", new System.Xml.Linq.XAttribute("Name", oDimension.BackendName ?? string.Empty),
                        new System.Xml.Linq.XAttribute("Value", oDimension.Value.ToString(System.Globalization.CultureInfo.InvariantCulture))));
                }
                foreach (AWindow oWindow in oSet.Windows ?? new List<AWindow>())
                {
                    System.Xml.Linq.XElement oWindowNode = new System.Xml.Linq.XElement("Window");
                    foreach (QuestionGroup oGroup in oWindow.QuestionGroups ?? new QuestionGroupList())
                    {
                        foreach (Question oQuestion in oGroup.Questions)
                        {
                            if (oQuestion.CurrentAnswer != null)
                            {
                                oWindowNode.Add(new System.Xml.Linq.XElement("Answer", new System.Xml.Linq.XAttribute("Question", oQuestion.BackendName ?? string.Empty),
                                    new System.Xml.Linq.XAttribute("Value", oQuestion.CurrentAnswer.BackendName ?? string.Empty)));
                            }
                        }
                    }
                    oSetNode.Add(oWindowNode);
                }
                oRoot.Add(oSetNode);
            }
            return oRoot.ToString(System.Xml.Linq.SaveOptions.DisableFormatting);
        }

        /// <summary>The answers of the group, for a group on another data access (ApplySnapshotForClone).</summary>
        public WindowGroupCloneSnapshot GetSnapshotForClone()
        {
            return new WindowGroupCloneSnapshot { UnitConfiguration = GetSerialization() };
        }

        /// <summary>Loads the snapshot's window sets through this group's own data access, with the snapshot's answers.</summary>
        public void ApplySnapshotForClone(WindowGroupCloneSnapshot Snapshot)
        {
            LoadSerialization(Snapshot.UnitConfiguration, false, true);
        }

        public void LoadSerialization(string UnitConfiguration, bool p1, bool p2)
        {
            LoadSerialization(UnitConfiguration, p1, p2, null);
        }

        /// <summary>
        /// Loads a unit configuration written by GetSerialization: each window set comes from the catalogue
        /// through DataAccess and gets the stored sizes and answers. An answer the catalogue no longer has is
        /// lost; the preferences given (if any) then answer the question.
        /// </summary>
        public void LoadSerialization(string UnitConfiguration, bool p1, bool p2, ZALDETIA.CommonLibrary.Preferences.clsPreferencesList Preferences)
        {
            System.Xml.Linq.XElement oRoot = System.Xml.Linq.XElement.Parse(UnitConfiguration);
            Quantity = (float?)oRoot.Attribute("Quantity") ?? 1;
            WindowSets = new WindowSetList();
            foreach (System.Xml.Linq.XElement oSetNode in oRoot.Elements("WindowSet"))
            {
                AWindowset oSet = (AWindowset)DataAccess.GetWindowSet((int)oSetNode.Attribute("WSID"));
                oSet.ID = (Guid?)oSetNode.Attribute("ID") ?? oSet.ID;
                foreach (System.Xml.Linq.XElement oDimensionNode in oSetNode.Elements("Dimension"))
                {
                    Dimension oDimension = (oSet.Dimensions ?? new DimensionList()).Find(d => d.BackendName == (string)oDimensionNode.Attribute("Name"));
                    if (oDimension != null)
                    {
                        oDimension.Value = float.Parse((string)oDimensionNode.Attribute("Value"), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                int iWindow = 0;
                foreach (System.Xml.Linq.XElement oWindowNode in oSetNode.Elements("Window"))
                {
                    if (oSet.Windows == null || iWindow >= oSet.Windows.Count)
                    {
                        break;
                    }
                    AWindow oWindow = oSet.Windows[iWindow++];
                    foreach (System.Xml.Linq.XElement oAnswerNode in oWindowNode.Elements("Answer"))
                    {
                        foreach (QuestionGroup oGroup in oWindow.QuestionGroups ?? new QuestionGroupList())
                        {
                            foreach (Question oQuestion in oGroup.Questions)
                            {
                                if (oQuestion.BackendName != (string)oAnswerNode.Attribute("Question"))
                                {
                                    continue;
                                }
                                Answer oAnswer = oQuestion.Answers.Find(a => a.BackendName == (string)oAnswerNode.Attribute("Value"));
                                if (oAnswer == null && Preferences != null)
                                {
                                    // the stored answer is lost: the user's preference for the question answers it
                                    ZALDETIA.CommonLibrary.Preferences.clsPreferences oPref = Preferences.Find(p => p.NameMatchesUntranslated(oQuestion.BackendName) || p.Name == oQuestion.DisplayName);
                                    oAnswer = oPref == null ? null : oQuestion.Answers.Find(a => a.BackendName == oPref.AnswerName || a.DisplayName == oPref.AnswerName);
                                }
                                if (oAnswer != null)
                                {
                                    oQuestion.SetCurrentAnswerAndAnsweredBy(oAnswer, AnsweredBy.User);
                                }
                            }
                        }
                    }
                }
                WindowSets.Add(oSet);
            }
        }
    }
}
