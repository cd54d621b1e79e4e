// Stand-in for a manufacturer's PK library (outside code): the library's window, which takes a changed
// answer of one of its questions (the configurator reports changes through TrackQuestionChange).
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace SamplePK
{
    [Serializable]
    public class SampleWindow : Window
    {
        public override void TrackQuestionChange(object Question, object Value, object AnsweredBy)
        {
            Question oQuestion = Question as Question;
            if (oQuestion == null)
            {
                return;
            }
            if (Value is Answer)
            {
                oQuestion.CurrentAnswer = (Answer)Value;
            }
            else if (Value is float)
            {
                oQuestion.CurrentFloatValue = (float)Value;
            }
            else
            {
                // A list question given an answer name takes the answer of that name.
                oQuestion.CurrentStringValue = Convert.ToString(Value);
                if (oQuestion.Answers != null)
                {
                    foreach (Answer oAnswer in oQuestion.Answers)
                    {
                        if (string.Equals(oAnswer.DisplayName, oQuestion.CurrentStringValue, StringComparison.CurrentCultureIgnoreCase))
                        {
                            oQuestion.CurrentAnswer = oAnswer;
                            break;
                        }
                    }
                }
            }
            if (AnsweredBy is AnsweredBy)
            {
                oQuestion.AnsweredBy = (AnsweredBy)AnsweredBy;
            }
        }
    }
}
