// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Settings of a nomenclature applied to a window set.</summary>
    public class NomenclatureApplicationSettings
    {

        public QAPairList MappedAnswers { get; set; }
        /// <summary>The IDs of the questions the rules map answers of.</summary>
        public HashSet<Guid> MappedQuestionIDs { get; set; }
        public int GrillesGroupOrder { get; set; }
        /// <summary>Per level, the highest group order (and question order) of a mapped answer.</summary>
        public Dictionary<QAPairQuestionLevel, int> MaxMappedGroupOrders { get; set; }
        public Dictionary<QAPairQuestionLevel, int> MaxMappedQuestionOrders { get; set; }

        public NomenclatureApplicationSettings()
        {
        }

        public NomenclatureApplicationSettings(NomenclatureMappingRuleList Rules)
        {
            this.Rules = Rules;
            MappedQuestionIDs = new HashSet<Guid>();
            MaxMappedGroupOrders = new Dictionary<QAPairQuestionLevel, int>();
            MaxMappedQuestionOrders = new Dictionary<QAPairQuestionLevel, int>();
            foreach (QAPairQuestionLevel eLevel in Enum.GetValues(typeof(QAPairQuestionLevel)))
            {
                MaxMappedGroupOrders[eLevel] = int.MinValue;
                MaxMappedQuestionOrders[eLevel] = int.MinValue;
            }
            if (Rules == null)
            {
                return;
            }
            foreach (NomenclatureMappingRule oRule in Rules)
            {
                foreach (QAPairList lPairs in new[] { oRule.WindowAnswers, oRule.WrappingAnswers, oRule.LayoutAnswers })
                {
                    if (lPairs == null)
                    {
                        continue;
                    }
                    foreach (QAPair oPair in lPairs)
                    {
                        MappedQuestionIDs.Add(oPair.QuestionID);
                        MaxMappedGroupOrders[oPair.QuestionLevel] = Math.Max(MaxMappedGroupOrders[oPair.QuestionLevel], oPair.GroupOrder);
                        MaxMappedQuestionOrders[oPair.QuestionLevel] = Math.Max(MaxMappedQuestionOrders[oPair.QuestionLevel], oPair.QuestionOrder);
                    }
                }
            }
        }

        /// <summary>The rules of the window set the settings were built for.</summary>
        public NomenclatureMappingRuleList Rules { get; set; }

        /// <summary>True when no rule maps answers at the level or beyond it (so the question is past the last mapped one).</summary>
        public bool IsQuestionPastFinalMapped(QAPairQuestionLevel Level, QuestionGroup Group, Question Question)
        {
            if (Rules == null)
            {
                return true;
            }
            foreach (NomenclatureMappingRule oRule in Rules)
            {
                for (QAPairQuestionLevel eLevel = Level; eLevel <= QAPairQuestionLevel.Grilles; eLevel++)
                {
                    if (oRule.HasMappedAnswers(eLevel))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>The answer ID a grille type (GAI) gets in the nomenclature questions.</summary>
        public Guid GetAnswerIDForGAI(int GAI)
        {
            return MakeID(1, GAI);
        }

        /// <summary>The answer ID a grille pattern (GPI) gets in the nomenclature questions.</summary>
        public Guid GetAnswerIDForGPI(int GPI)
        {
            return MakeID(2, GPI);
        }

        private static Guid MakeID(int Kind, int ID)
        {
            byte[] abBytes = new byte[16];
            BitConverter.GetBytes(Kind).CopyTo(abBytes, 0);
            BitConverter.GetBytes(ID).CopyTo(abBytes, 4);
            return new Guid(abBytes);
        }

        /// <summary>IDs the grille questions get when the nomenclature shows them as a group of their own.</summary>
        public static readonly Guid GRILLES_GROUP_ID = new Guid("6d1c2f0e-0000-4000-8000-000000000001");
        public static readonly Guid GRILLE_TYPE_QUESTION_ID = new Guid("6d1c2f0e-0000-4000-8000-000000000002");
        public static readonly Guid GRILLE_PATTERN_QUESTION_ID = new Guid("6d1c2f0e-0000-4000-8000-000000000003");
    }
}
