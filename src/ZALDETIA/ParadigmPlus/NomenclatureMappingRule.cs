// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A nomenclature mapping rule.</summary>
    [Serializable]
    public class NomenclatureMappingRule
    {
        public int ID { get; set; }
        public QAPair NomenclatureAnswer { get; set; }
        /// <summary>
        /// A null or empty WindowSetIDs or SeriesIDs list places no limit on window sets or series,
        /// and ExistsOnUnit skips the check for such a list.
        /// </summary>
        public List<int> WindowSetIDs { get; set; }
        public List<int> SeriesIDs { get; set; }
        /// <summary>
        /// The three lists hold the mapped answers of the Window, Wrapping and Layout levels;
        /// HasMappedAnswers checks them, and NomenclatureApplicationSettings collects their
        /// question IDs and orders.
        /// </summary>
        public QAPairList WindowAnswers { get; set; }
        public QAPairList WrappingAnswers { get; set; }
        public QAPairList LayoutAnswers { get; set; }
        /// <summary>
        /// Compared with a unit's GPI and GAI respectively; 0 means the rule maps no grille pattern
        /// or grille type.
        /// </summary>
        public int GrillePatternAnswer { get; set; }
        public int GrilleAppAnswer { get; set; }

        public bool HasAnyMappedAnswers()
        {
            // True when any level maps something, e.g. a rule with empty lists but GrilleAppAnswer
            // 5 still counts.
            return (WindowAnswers != null && WindowAnswers.Count > 0) || (WrappingAnswers != null && WrappingAnswers.Count > 0)
                || (LayoutAnswers != null && LayoutAnswers.Count > 0) || GrillePatternAnswer != 0 || GrilleAppAnswer != 0;
        }

        public bool HasMappedAnswers(QAPairQuestionLevel Level)
        {
            // GrilleTypes reads GrilleAppAnswer and Grilles reads GrillePatternAnswer; any level
            // outside the five cases falls through to false.
            switch (Level)
            {
                case QAPairQuestionLevel.Window:
                    return WindowAnswers != null && WindowAnswers.Count > 0;
                case QAPairQuestionLevel.Wrapping:
                    return WrappingAnswers != null && WrappingAnswers.Count > 0;
                case QAPairQuestionLevel.Layout:
                    return LayoutAnswers != null && LayoutAnswers.Count > 0;
                case QAPairQuestionLevel.GrilleTypes:
                    return GrilleAppAnswer != 0;
                case QAPairQuestionLevel.Grilles:
                    return GrillePatternAnswer != 0;
            }
            return false;
        }

        /// <summary>True when every layout answer of the rule is selected on the window set.</summary>
        public bool MatchesLayoutQuestions(AWindowset WindowSet)
        {
            if (LayoutAnswers == null || LayoutAnswers.Count == 0)
            {
                return true;
            }
            foreach (QAPair oPair in LayoutAnswers)
            {
                bool bFound = false;
                // With no layout questions on the window set nothing can be found, so any layout
                // answer in the rule makes it fail.
                if (WindowSet.LayoutQuestions != null)
                {
                    foreach (Question oQuestion in WindowSet.LayoutQuestions)
                    {
                        // The question must have the pair's ID and a current answer with the
                        // pair's answer ID; an unanswered question never matches.
                        if (oQuestion.QuestionID == oPair.QuestionID && oQuestion.CurrentAnswer != null && oQuestion.CurrentAnswer.ID == oPair.AnswerID)
                        {
                            bFound = true;
                        }
                    }
                }
                // Every pair must be found, so the first unmatched answer ends the check with
                // false.
                if (!bFound)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>True when the rule names no grille pattern or every unit of the window set has it.</summary>
        public bool MatchesGrillePattern(AWindowset WindowSet)
        {
            if (GrillePatternAnswer == 0 || WindowSet.Windows == null)
            {
                return true;
            }
            // A unit with no grille pattern fails; an empty Windows list passes, since TrueForAll
            // holds when there are no items.
            return WindowSet.Windows.TrueForAll(w => w.Grillepattern != null && w.Grillepattern.GPI == GrillePatternAnswer);
        }

        /// <summary>True when the rule names no grille type or every unit of the window set has it.</summary>
        public bool MatchesGrilleApp(AWindowset WindowSet)
        {
            if (GrilleAppAnswer == 0 || WindowSet.Windows == null)
            {
                return true;
            }
            return WindowSet.Windows.TrueForAll(w => w.Grilleapp != null && w.Grilleapp.GAI == GrilleAppAnswer);
        }

        /// <summary>True when the rule holds for the window set (its IDs, series and answers); Windows gets the units checked.</summary>
        public bool ExistsOnUnit(AWindowset WindowSet, ref WindowList Windows)
        {
            // Each non-empty list must contain the window set's value, so a rule naming both
            // window sets and series must match both.
            if (WindowSetIDs != null && WindowSetIDs.Count > 0 && !WindowSetIDs.Contains(WindowSet.WSID))
            {
                return false;
            }
            if (SeriesIDs != null && SeriesIDs.Count > 0 && !SeriesIDs.Contains(WindowSet.SeriesID))
            {
                return false;
            }
            // Only a null list is filled, with a copy of the window set's units; a list the caller
            // passes is kept, and a rule rejected by ID or series leaves Windows unchanged.
            if (Windows == null)
            {
                Windows = new WindowList();
                if (WindowSet.Windows != null)
                {
                    Windows.AddRange(WindowSet.Windows);
                }
            }
            return MatchesLayoutQuestions(WindowSet) && MatchesGrillePattern(WindowSet) && MatchesGrilleApp(WindowSet);
        }
    }
}
