// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>A section of questions shown to the user.</summary>
    public class QuestionSectionInformation
    {

        /// <summary>
        /// Stays null until the first AddSubQuestion; EnumerateQuestions treats null as no
        /// questions, so a section with none may hold null rather than an empty list.
        /// </summary>
        public List<QuestionInformation> SubQuestions { get; set; }
        public string SectionName { get; set; }
        public ZALDETIA.ParadigmPlus.BusinessLogic.QuestionSectionType SectionType { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public bool ExpandedByDefault { get; set; }
        public int GroupOrder { get; set; }

        /// <summary>
        /// Sections nest to any depth, and each level is walked by EnumerateQuestions. The tree
        /// must not contain a cycle, or the recursion never ends.
        /// </summary>
        public List<QuestionSectionInformation> SubSections { get; set; }

        /// <summary>
        /// The list is created on the first add. Duplicates are not checked, so a question added
        /// twice is enumerated twice.
        /// </summary>
        public void AddSubQuestion(QuestionInformation Question)
        {
            if (SubQuestions == null)
            {
                SubQuestions = new List<QuestionInformation>();
            }
            SubQuestions.Add(Question);
        }

        /// <summary>
        /// Works like AddSubQuestion: the list is created lazily, and the order of adding is the
        /// order of enumeration.
        /// </summary>
        public void AddSubSection(QuestionSectionInformation Section)
        {
            if (SubSections == null)
            {
                SubSections = new List<QuestionSectionInformation>();
            }
            SubSections.Add(Section);
        }

        /// <summary>The questions of this section, then those of its sub-sections (depth first).</summary>
        public IEnumerable<QuestionInformation> EnumerateQuestions()
        {
            // A section's own questions come before those of its sub-sections. For example,
            // section A holding q1 and q2, with sub-section B holding q3, yields q1, q2, q3.
            if (SubQuestions != null)
            {
                foreach (QuestionInformation oQuestion in SubQuestions)
                {
                    yield return oQuestion;
                }
            }
            if (SubSections != null)
            {
                foreach (QuestionSectionInformation oSection in SubSections)
                {
                    // Each level adds one nested iterator. The lists are read lazily, so changing
                    // them while a caller is still iterating makes the List enumerator throw
                    // InvalidOperationException.
                    foreach (QuestionInformation oQuestion in oSection.EnumerateQuestions())
                    {
                        yield return oQuestion;
                    }
                }
            }
        }

        /// <summary>The questions of all the sections in order.</summary>
        public static IEnumerable<QuestionInformation> EnumerateQuestions(IEnumerable<QuestionSectionInformation> Sections)
        {
            // A null sequence yields nothing instead of throwing. A null element in Sections
            // throws NullReferenceException when it is reached.
            if (Sections == null)
            {
                yield break;
            }
            foreach (QuestionSectionInformation oSection in Sections)
            {
                foreach (QuestionInformation oQuestion in oSection.EnumerateQuestions())
                {
                    yield return oQuestion;
                }
            }
        }
    }
}
