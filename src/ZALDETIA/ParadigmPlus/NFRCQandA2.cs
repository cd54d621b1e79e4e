// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An NFRC question and answer.</summary>
    [Serializable]
    public class NFRCQandA2
    {

        public string QuestionGroupBackendName { get; set; }
        public string QuestionBackendName { get; set; }
        public string AnswerBackendName { get; set; }

        public static NFRCQandA2 Create(string QuestionGroupBackendName, string QuestionBackendName, string AnswerBackendName)
        {
            return new NFRCQandA2 { QuestionGroupBackendName = QuestionGroupBackendName, QuestionBackendName = QuestionBackendName, AnswerBackendName = AnswerBackendName };
        }
    }
}
