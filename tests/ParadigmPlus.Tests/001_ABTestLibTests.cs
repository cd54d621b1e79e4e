/*
 * Checks the A/B test library: tests built with ABTestBuilder are placed in a group by Evaluate
 * against the quote broker of ApplicationQueryTests, and saved and loaded as XML, binary and data
 * contract. All three targets of Targeted() hold for that broker's data (total 1500 > 1000, name
 * "Smith & Sons" like "Smith*", a line with Qty 12 > 10), so tests switch one off with AlwaysFalse
 * to choose the outcome they check.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using ABTestLib;
using ApplicationQuery.Expressions;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class ABTestLibTests
    {
        private static ABTestBuilder Targeted()
        {
            return ABTestBuilder.New()
                .SetCode("T1").SetActionCode("QuoteSave")
                .SetStartDate(new DateTime(2024, 1, 1)).SetEndDate(new DateTime(2024, 6, 30))
                .SetMeasurement(TestMeasurement.ClosingRate | TestMeasurement.TotalCustomerPrice)
                .SetTestTarget(QueryPredicateBuilder.New("Quote", "Total", Operator.GreaterThan, 1000.0))
                .SetTreatmentGroupTarget(QueryPredicateBuilder.New("Quote", "Name", Operator.Like, "Smith*"))
                .SetControlGroupTarget(QueryPredicateBuilder.New("any", "Line", new IntegerPredicate("Line", "Qty", Operator.GreaterThan, 10)));
        }

        [Fact]
        public void BuilderMakesIndependentTests()
        {
            // The test expects the probability kept to three places: 0.33333 becomes 0.333, and
            // the treatment side is the rest, 1 - 0.333 = 0.667.
            var builder = ABTestBuilder.New().SetCode("T1").SetControlGroupProbability(0.33333);
            var test = builder.GetTest();
            // Renaming the builder after GetTest must leave the returned test as "T1", so GetTest
            // hands out a separate object.
            builder.SetCode("T2");

            Assert.Equal("T1", test.Code);
            Assert.Equal(0.333, test.ControlGroupProbability, 10);
            Assert.Equal(0.667, test.TreatmentGroupProbability, 10);
            Assert.Equal(ABTestGroupAssignmentType.Random, test.GroupAssignmentType);
            Assert.Equal(ABTestGroupAssignmentType.Targeted, Targeted().GetTest().GroupAssignmentType);
            Assert.Throws<ArgumentOutOfRangeException>(() => builder.SetTreatmentGroupProbability(1.5));
        }

        [Fact]
        public void EvaluateAssignsCaseToGroup()
        {
            var broker = ApplicationQueryTests.QuoteBroker();
            // Name matches the treatment target and a line the control target: treatment wins.
            Assert.Equal(ABTestGroup.Treatment, Targeted().GetTest().Evaluate(broker));
            // Once the treatment target fails, the control target on line quantity decides and
            // gives Control; when both fail, no group applies.
            Assert.Equal(ABTestGroup.Control, Targeted().SetTreatmentGroupTarget(new AlwaysFalse()).GetTest().Evaluate(broker));
            Assert.Equal(ABTestGroup.None, Targeted().SetTreatmentGroupTarget(new AlwaysFalse()).SetControlGroupTarget(new AlwaysFalse()).GetTest().Evaluate(broker));
            // The test target gates the rest: when it fails the result is None, even though both
            // group targets would match.
            Assert.Equal(ABTestGroup.None, Targeted().SetTestTarget(new AlwaysFalse()).GetTest().Evaluate(broker));
            // Random mode with all weight on one side.
            Assert.Equal(ABTestGroup.Control, ABTestBuilder.New().SetControlGroupProbability(1).GetTest().Evaluate(broker));
            Assert.Equal(ABTestGroup.Treatment, ABTestBuilder.New().SetTreatmentGroupProbability(1).GetTest().Evaluate(broker));
        }

        [Fact]
        public void SamplerDrawsInProportionToWeights()
        {
            // Weights 1, 0 and 3 for indices 0, 1 and 2: index 1 must never come up, and index 2
            // should take about 3/4 = 0.75 of the 4000 draws, checked within 0.7 to 0.8 to allow
            // for chance.
            var draws = CategoricalSampler.Sample(4000, 1, 0, 3).ToList();

            Assert.Equal(4000, draws.Count);
            Assert.DoesNotContain(1, draws);
            Assert.InRange(draws.Count(d => d == 2) / 4000.0, 0.7, 0.8);
        }

        [Fact]
        public void ListsFieldsOfAllTargetsOnce()
        {
            // Quote::Total now appears in both the test target and the treatment target but is
            // listed once, in first-seen order, followed by Line::Qty from the control target;
            // Quote::Name is no longer listed.
            var test = Targeted().SetTreatmentGroupTarget(QueryPredicateBuilder.New("Quote", "Total", Operator.LessThan, 5000.0)).GetTest();

            Assert.Equal(new[] { "Quote::Total", "Line::Qty" }, test.GetAllQueryFields().Select(q => q.GetKey()));
        }

        [Fact]
        public void XmlSaveAndLoadKeepsTheTest()
        {
            var test = Targeted().GetTest();
            var loaded = ABTest.LoadSerialization(test.GetSerialization());

            Assert.Equal(test.GetSerialization(), loaded.GetSerialization());
            Assert.Equal(new DateTime(2024, 6, 30), loaded.EndDate);
            Assert.Equal(test.Measurement, loaded.Measurement);
            Assert.Equal(ABTestGroup.Treatment, loaded.Evaluate(ApplicationQueryTests.QuoteBroker()));

            // After the round trip the treatment share is again 1 - 0.125 = 0.875.
            var random = ABTest.LoadSerialization(ABTestBuilder.New().SetControlGroupProbability(0.125).GetTest().GetSerialization());
            Assert.Equal(0.875, random.TreatmentGroupProbability);
            Assert.Throws<SerializationException>(() => ABTest.LoadSerialization("<test version=\"1\" />"));
        }

        [Fact]
        public void XmlSaveRulesForMissingTargets()
        {
            var test = Targeted().GetTest();
            test.ControlGroupTarget = null;
            // With one target missing the test is random, so the remaining target is not written.
            Assert.DoesNotContain("treatmenttarget", test.GetSerialization());
            test.TestTarget = null;
            // A test that has neither a test target nor a control target still saves and loads,
            // and the test expects it to place the quote in no group.
            Assert.Equal(ABTestGroup.None, ABTest.LoadSerialization(test.GetSerialization()).Evaluate(ApplicationQueryTests.QuoteBroker()));
        }

        [Fact]
        public void BinarySaveAndLoadKeepsTheTest()
        {
            var test = Targeted().GetTest();
            var loaded = ABTest.LoadBinarySerialization(test.GetBinarySerialization());

            Assert.Equal(test.GetSerialization(), loaded.GetSerialization());
            Assert.Equal(ABTestGroup.Treatment, loaded.Evaluate(ApplicationQueryTests.QuoteBroker()));
        }

        [Fact]
        public void DataContractHelpersRoundTrip()
        {
            // The test target is an Or of two predicates, so the data-contract form must carry a
            // nested expression; no group targets are set.
            var test = ABTestBuilder.New().SetCode("DC")
                .SetTestTarget(QueryPredicateBuilder.New("Quote", "Name", Operator.Equals, "x").Or("Quote", "Total", Operator.LessThan, 2.0))
                .GetTest();

            var loaded = test.GetDataContractSerialization().DataContractDeserialize<ABTest>();

            Assert.Equal(test.GetSerialization(), loaded.GetSerialization());
        }
    }
}
