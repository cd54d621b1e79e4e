/*
 * Fluent builder that wraps one ABTest and fills it through chained setters, each returning the
 * same builder. GetTest clones the wrapped test through the binary round trip. Tests already
 * handed out therefore don't change when the builder is edited further, and each call gives a new
 * instance.
 */
using ApplicationQuery.Expressions;
using System;

namespace ABTestLib
{
    public class ABTestBuilder
    {
        private ABTest _test;

        /// <summary>
        /// The constructor is private, so New is the only way to get a builder, and each one starts
        /// from ABTest's defaults.
        /// </summary>
        public static ABTestBuilder New()
        {
            return new ABTestBuilder();
        }

        public ABTest GetTest()
        {
            return ABTest.LoadBinarySerialization(this._test.GetBinarySerialization());
        }

        public ABTestBuilder SetActionCode(string code)
        {
            this._test.ActionCode = code;
            return this;
        }

        public ABTestBuilder SetCode(string code)
        {
            this._test.Code = code;
            return this;
        }

        /// <summary>
        /// Rounds to three decimals before storing, so 0.33333 becomes 0.333 and the treatment
        /// share reads about 0.667. This and SetTreatmentGroupProbability write the same field, so
        /// the later call wins.
        /// </summary>
        public ABTestBuilder SetControlGroupProbability(double prob)
        {
            this._test.ControlGroupProbability = Math.Round(prob, 3);
            return this;
        }

        public ABTestBuilder SetControlGroupTarget(AQueryExpression expression)
        {
            this._test.ControlGroupTarget = expression;
            return this;
        }

        public ABTestBuilder SetControlGroupTarget(QueryPredicateBuilder expression)
        {
            this._test.ControlGroupTarget = expression.GetExpression();
            return this;
        }

        public ABTestBuilder SetEndDate(DateTime end)
        {
            this._test.EndDate = end;
            return this;
        }

        /// <summary>
        /// DateTime.Parse uses the current culture, so the same text can give different dates on
        /// machines with different settings, and unparseable text throws FormatException.
        /// </summary>
        public ABTestBuilder SetEndDate(string end)
        {
            this._test.EndDate = DateTime.Parse(end);
            return this;
        }

        public ABTestBuilder SetMeasurement(TestMeasurement measurement)
        {
            this._test.Measurement = measurement;
            return this;
        }

        public ABTestBuilder SetMetric(TestMetric metric)
        {
            this._test.Metric = metric;
            return this;
        }

        public ABTestBuilder SetStartDate(string start)
        {
            this._test.StartDate = DateTime.Parse(start);
            return this;
        }

        public ABTestBuilder SetStartDate(DateTime start)
        {
            this._test.StartDate = start;
            return this;
        }

        public ABTestBuilder SetStatus(ABTestStatus status)
        {
            this._test.Status = status;
            return this;
        }

        public ABTestBuilder SetTestTarget(AQueryExpression expression)
        {
           
            this._test.TestTarget = expression;
            return this;
        }

        public ABTestBuilder SetTestTarget(QueryPredicateBuilder expression)
        {
            this._test.TestTarget = expression.GetExpression();
            return this;
        }

        public ABTestBuilder SetTreatmentGroupProbability(double prob)
        {
            this._test.TreatmentGroupProbability = Math.Round(prob, 3);
            return this;
        }

        public ABTestBuilder SetTreatmentGroupTarget(AQueryExpression expression)
        {
            this._test.TreatmentGroupTarget = expression;
            return this;
        }

        public ABTestBuilder SetTreatmentGroupTarget(QueryPredicateBuilder expression)
        {
            this._test.TreatmentGroupTarget = expression.GetExpression();
            return this;
        }

        private ABTestBuilder() 
        {
            this._test = new ABTest();
        }
    }
}
