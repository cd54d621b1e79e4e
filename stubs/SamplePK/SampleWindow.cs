// Stand-in for a manufacturer's PK library (outside code): the library's window, which takes a changed
// answer of one of its questions (the configurator reports changes through TrackQuestionChange) and
// draws its frame at its window set's call width and height.
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus;

namespace SamplePK
{
    [Serializable]
    public class SampleWindow : Window
    {
        /// <summary>The window's frame: a rectangle from its start point, as wide and high as its window set's call sizes.</summary>
        public override PrimeContainerList GetPrimeContainers()
        {
            float fWidth = 0f, fHeight = 0f;
            foreach (Dimension oDimension in ParentWindowset?.Dimensions ?? new DimensionList())
            {
                if (oDimension.MeasurementKind == MeasurementTypes.CallWidth) fWidth = oDimension.Value;
                if (oDimension.MeasurementKind == MeasurementTypes.CallHeight) fHeight = oDimension.Value;
            }
            LayerContainer oFrame = new LayerContainer("Frame");
            float[] fX = { StartX, StartX + fWidth, StartX + fWidth, StartX }, fY = { StartY, StartY, StartY + fHeight, StartY + fHeight };
            for (int i = 0; i < 4; i++)
            {
                oFrame.AddPrime(new DrawLine(fX[i], fY[i], fX[(i + 1) % 4], fY[(i + 1) % 4], 0f, System.Drawing.Color.Black, 0));
            }
            PrimeContainer oPC = new PrimeContainer { ID = ID };
            oPC.oLayers.Add(oFrame);
            return new PrimeContainerList { oPC };
        }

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
