// Stand-in for a manufacturer's product-knowledge (PK) library and the class factory that loads its
// classes (outside code, not served by any registry). It makes the product objects the data layer asks
// for by class name: a window group, and a window set of one window with its call sizes (width, height)
// and option questions with answers (with the library's fixed IDs), so that a window can be configured (SampleWindow takes the answers).
using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;

namespace SamplePK
{
    public class SampleClassFactory : IASIClassFactory
    {
        public object GetObject(string ClassName, string Key, object MonikerAndDll, int BrandID)
        {
            switch ((ClassName ?? string.Empty).ToLowerInvariant())
            {
                case "windowset":
                    int iWSID;
                    return CreateWindowset(int.TryParse(Key, out iWSID) ? iWSID : 1);
                case "window":
                    return CreateWindow();
                default:
                    return GetObject(ClassName, BrandID);
            }
        }

        public object GetObject(string ClassName, string Key, object MonikerAndDll)
        {
            return GetObject(ClassName, Key, MonikerAndDll, 0);
        }

        public object GetObject(string ClassName, object BrandID)
        {
            switch ((ClassName ?? string.Empty).ToLowerInvariant())
            {
                case "windowgroup":
                    return new SampleWindowGroup();
                case "library":
                    return new VSALibrary();
                default:
                    return null;
            }
        }

        public AWindowGroup GetObject(string ClassName, object BrandID, out object Error)
        {
            Error = null;
            return GetObject(ClassName, BrandID) as AWindowGroup;
        }

        public object GetObject(string ClassName, int BrandID, out Exception Error)
        {
            object oObject = GetObject(ClassName, (object)BrandID);
            Error = oObject == null ? new ArgumentException("The sample library has no class " + ClassName) : null;
            return oObject;
        }

        /// <summary>A window set of one window: call width and height, colour and glass.</summary>
        public static AWindowset CreateWindowset(int WSID)
        {
            Windowset oSet = new Windowset { WSID = WSID, ID = Guid.NewGuid(), Name = "Sample double hung", DisplayName = "Sample double hung", SubUnits = new WindowList() };
            oSet.Dimensions = new DimensionList
            {
                CreateDimension("Width", MeasurementTypes.CallWidth, 24, 36, 48),
                CreateDimension("Height", MeasurementTypes.CallHeight, 36, 48, 60)
            };
            AWindow oWindow = CreateWindow();
            oWindow.ParentWindowset = oSet;
            oSet.Windows = new System.Collections.Generic.List<AWindow> { oWindow };
            return oSet;
        }

        private static AWindow CreateWindow()
        {
            QuestionGroup oGroup = new QuestionGroup("Options") { ID = IdOf("OPTIONS"), BackendName = "OPTIONS", GroupOrder = 1 };
            oGroup.Questions.Add(CreateQuestion("Color", "White", "Tan", "Bronze"));
            oGroup.Questions.Add(CreateQuestion("Glass", "Clear", "Low-E"));
            return new SampleWindow { ID = Guid.NewGuid(), QuestionGroups = new QuestionGroupList { oGroup }, SubUnits = new WindowList() };
        }

        /// <summary>The library's fixed ID of a question group, question, answer or dimension, named by its names.</summary>
        private static Guid IdOf(params string[] Names)
        {
            using (System.Security.Cryptography.MD5 oHash = System.Security.Cryptography.MD5.Create())
            {
                return new Guid(oHash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(string.Join("/", Names))));
            }
        }

        private static Question CreateQuestion(string Name, params string[] Answers)
        {
            Question oQuestion = new Question(Name, ZALDETIA.ParadigmPlus.QuestionTypes.List, true, true, true) { QuestionID = IdOf(Name), BackendName = Name.ToUpperInvariant() };
            foreach (string sAnswer in Answers)
            {
                oQuestion.Answers.Add(new Answer(sAnswer, true, 0) { ID = IdOf(Name, sAnswer), BackendName = sAnswer.ToUpperInvariant() });
            }
            oQuestion.CurrentAnswer = oQuestion.Answers[0];
            return oQuestion;
        }

        private static Dimension CreateDimension(string Name, MeasurementTypes Kind, params float[] CallSizes)
        {
            Dimension oDimension = new Dimension { DimensionID = IdOf(Name), DisplayName = Name, BackendName = Name.ToUpperInvariant(), MeasurementKind = Kind, Visible = true, Answers = new AnswerList() };
            foreach (float fSize in CallSizes)
            {
                oDimension.Answers.Add(new Answer(fSize.ToString(System.Globalization.CultureInfo.InvariantCulture), true, fSize) { ID = IdOf(Name, fSize.ToString(System.Globalization.CultureInfo.InvariantCulture)), BackendName = Name.ToUpperInvariant() + fSize });
            }
            oDimension.CurrentAnswer = oDimension.Answers[0];
            oDimension.Value = CallSizes[0];
            return oDimension;
        }
    }
}
