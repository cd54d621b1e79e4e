using Xunit;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;

namespace ParadigmPlus.Tests
{
    /// <summary>011: a window of the sample product library (stubs/SamplePK) configured into a quote line.</summary>
    public class Configurator011Tests
    {
        [Fact]
        public void AConfiguredWindowBecomesAQuoteLineWithItsSizesAnswersAndDescription()
        {
            SamplePK.SampleClassFactory oFactory = new SamplePK.SampleClassFactory();
            AWindowGroup oGroup = (AWindowGroup)oFactory.GetObject("windowgroup", (object)1);
            AWindowset oSet = (AWindowset)oFactory.GetObject("windowset", "7", null, 1);
            oGroup.WindowSets.Add(oSet);
            Question oColor = (Question)oSet.Windows[0].QuestionGroups[0].Questions[0];
            oColor.CurrentAnswer = oColor.Answers[2];
            oSet.Dimensions[0].Value = 36;
            oGroup.Quantity = 2;

            WindowAndDoorConfigurator oConfigurator = new WindowAndDoorConfigurator();
            clsLineItemMaster oLine;
            Assert.True(oConfigurator.GenerateLineItemMaster(oGroup, out oLine, null));

            Assert.Equal(2f, oLine.Quantity);
            Assert.Contains("WSID=\"7\"", oLine.UnitConfiguration);
            Assert.Contains("Name=\"WIDTH\" Value=\"36\"", oLine.UnitConfiguration);
            Assert.Contains("Question=\"COLOR\" Value=\"BRONZE\"", oLine.UnitConfiguration);
            Assert.Equal("Sample double hung, Color: Bronze, Glass: Clear", oLine.Description);

            clsLineItemMaster oCopy = new clsLineItemMaster();
            oCopy.LoadSerialization(oLine.GetSerialization());
            Assert.Equal(oLine.UnitConfiguration, oCopy.UnitConfiguration);
            Assert.Equal(oLine.LineItemMasterID, oCopy.LineItemMasterID);
        }

        [Fact]
        public void WithoutAWindowGroupNoLineIsGenerated()
        {
            clsLineItemMaster oLine;
            Assert.False(new WindowAndDoorConfigurator().GenerateLineItemMaster(null, out oLine, null));
            Assert.Null(oLine);
        }
    }
}
