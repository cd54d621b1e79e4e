/*
 * Tests the ApplicationQuery library: expressions built with QueryPredicateBuilder or directly,
 * their evaluation against brokers, the fields they need, XML round trips, and the kinds of broker
 * (functional, event, routing, caching, and the named-pipe host and service). QuoteBroker is the
 * shared fixture, also used by ABTestLibTests: single-value queries are answered from a dictionary
 * keyed like GetKey, and context queries build a tree with one "Line" node per line. Fields it
 * lacks answer QueryFieldValue.NoResult. CountingBroker numbers its GetData calls, so the tests
 * can tell when the cache answered instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using ApplicationQuery.Broker;
using ApplicationQuery.Broker.IPC;
using ApplicationQuery.Caching;
using ApplicationQuery.Expressions;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class ApplicationQueryTests
    {
        // A quote (single values) with two lines (context "Line").
        internal static IQueryBroker QuoteBroker()
        {
            // Keys use the "Domain::Property" form that GetKey returns, so the lookup matches the
            // queries' own keys.
            var quote = new Dictionary<string, QueryFieldValue>
            {
                { "Quote::Total", new QueryFieldValue(1500.0) },
                { "Quote::Name", new QueryFieldValue("Smith & Sons") },
                { "Quote::Windows", new QueryFieldValue(4) },
                { "Quote::Created", new QueryFieldValue(new DateTime(2024, 3, 10, 15, 30, 0)) },
            };
            // Two lines: Qty 5 with code A1, and Qty 12 with code B2; the tests below rely on
            // these numbers.
            var lines = new[] { Line(5, "A1"), Line(12, "B2") };
            return new FunctionalDataBroker(
                (q, ct) => quote.TryGetValue(q.GetKey(), out var v) ? v : QueryFieldValue.NoResult,
                (cq, ct) =>
                {
                    var tree = new ContextQueryResultTree();
                    foreach (var line in lines)
                        tree.GraftTreeNodeToBaseNode(new ContextQueryResultTreeNode("Line",
                            cq.Queries.Select(q => new QueryResults(q, line.TryGetValue(q.Property, out var v) ? v : QueryFieldValue.NoResult)).ToArray()));
                    return tree;
                },
                "Quote", "Line");
        }

        private static Dictionary<string, QueryFieldValue> Line(int qty, string code)
        {
            return new Dictionary<string, QueryFieldValue> { { "Qty", new QueryFieldValue(qty) }, { "Code", new QueryFieldValue(code) } };
        }

        private static AQueryExpression LineQty(Operator op, int value)
        {
            return new IntegerPredicate("Line", "Qty", op, value);
        }

        [Fact]
        public void BuilderGroupsAndOrAndHandsOutDeepCopies()
        {
            // Each And or Or wraps everything built so far, left to right and with no precedence,
            // giving ((Total AND Name) OR Windows).
            var builder = QueryPredicateBuilder.New("Quote", "Total", Operator.GreaterThan, 1000)
                .And("Quote", "Name", Operator.Like, "Smith*")
                .Or("Quote", "Windows", Operator.Equals, 4);
            var first = builder.GetExpression();
            // first was taken before this And and keeps its three terms, so GetExpression returns
            // a copy, not the builder's live tree; the new root is an And.
            builder.And("Quote", "Name", Operator.Equals, "x");

            Assert.Equal("(({[Quote].[Total] > 1000} AND {[Quote].[Name] is like 'Smith*'}) OR {[Quote].[Windows] = 4})", first.GetDescription());
            Assert.IsType<And>(builder.GetExpression());
            Assert.IsType<AlwaysTrue>(QueryPredicateBuilder.New().GetExpression());
        }

        [Fact]
        public void BuilderStartedFromAnotherBuilderLeavesThatBuilderUnchanged()
        {
            var and = QueryPredicateBuilder.New("Quote", "Total", Operator.GreaterThan, 1000).And("Quote", "Windows", Operator.Equals, 4);
            // Starting a builder from another one, or passing one to Or, must leave the source
            // untouched; the asserts below check that both sources still have two terms.
            QueryPredicateBuilder.New(and).And("Quote", "Name", Operator.Equals, "x");
            var or = QueryPredicateBuilder.New("Quote", "Total", Operator.GreaterThan, 1000).Or("Quote", "Windows", Operator.Equals, 4);
            QueryPredicateBuilder.New().Or(or).Or("Quote", "Name", Operator.Equals, "x");

            Assert.Equal("({[Quote].[Total] > 1000} AND {[Quote].[Windows] = 4})", and.GetExpression().GetDescription());
            Assert.Equal("({[Quote].[Total] > 1000} OR {[Quote].[Windows] = 4})", or.GetExpression().GetDescription());
        }

        [Fact]
        public void PredicatesEvaluateAgainstBroker()
        {
            var broker = QuoteBroker();
            // Like ignores case and takes "*" as a wildcard, while Equals compares with case, so
            // the lower-case full name fails.
            Assert.True(new StringPredicate("Quote", "Name", Operator.Like, "smith*").Evaluate(broker));
            Assert.False(new StringPredicate("Quote", "Name", Operator.Equals, "smith & sons").Evaluate(broker));
            Assert.True(new DoublePredicate("Quote", "Total", Operator.GreaterThanEqual, 1500).Evaluate(broker));
            Assert.True(new IntegerPredicate("Quote", "Windows", Operator.LessThan, 5).Evaluate(broker));
            // Dates compare by day: the 10th is earlier than the 11th and equal to the 10th.
            Assert.True(new DatePredicate("Quote", "Created", Operator.LessThan, new DateTime(2024, 3, 11)).Evaluate(broker));
            // 8:00 on the 10th equals the 15:30 stamp on the same day.
            Assert.True(new DatePredicate("Quote", "Created", Operator.Equals, new DateTime(2024, 3, 10, 8, 0, 0)).Evaluate(broker));
            // Total < 10 is false, so the Or holds only through Windows = 4.
            Assert.True(QueryPredicateBuilder.New("Quote", "Total", Operator.LessThan, 10.0)
                .Or(new IntegerPredicate("Quote", "Windows", Operator.Equals, 4)).GetExpression().Evaluate(broker));
        }

        [Fact]
        public void ContextExpressionsCountLinesThroughBroker()
        {
            var broker = QuoteBroker();
            // Quantifiers over the two lines (Qty 5 and 12): any > 10 holds through 12, all > 10
            // fails on 5, all > 1 holds, and no code is like Z*.
            Assert.True(QueryPredicateBuilder.New("any", "Line", LineQty(Operator.GreaterThan, 10)).GetExpression().Evaluate(broker));
            Assert.False(QueryPredicateBuilder.New("all", "Line", LineQty(Operator.GreaterThan, 10)).GetExpression().Evaluate(broker));
            Assert.True(QueryPredicateBuilder.New("all", "Line", LineQty(Operator.GreaterThan, 1)).GetExpression().Evaluate(broker));
            Assert.True(QueryPredicateBuilder.New("none", "Line", new StringPredicate("Line", "Code", Operator.Like, "Z*")).GetExpression().Evaluate(broker));
            // Qty 12 and code B2 are on the same line, so this holds.
            Assert.True(new ContextExpression("Line", new And(LineQty(Operator.Equals, 12), new StringPredicate("Line", "Code", Operator.Equals, "B2"))).Evaluate(broker));
            // Both conditions must hold on the same line: no line has Qty 5 and code B2.
            Assert.False(new ContextExpression("Line", new And(LineQty(Operator.Equals, 5), new StringPredicate("Line", "Code", Operator.Equals, "B2"))).Evaluate(broker));
            // Both lines have Qty > 1, so two lines match: the count 2 is within 2 to 2 but not
            // within 3 to 5, read as inclusive bounds on matching lines.
            Assert.True(QueryPredicateBuilder.New("Line", LineQty(Operator.GreaterThan, 1), 2, 2).GetExpression().Evaluate(broker));
            Assert.False(QueryPredicateBuilder.New("Line", LineQty(Operator.GreaterThan, 1), 3, 5).GetExpression().Evaluate(broker));
        }

        [Fact]
        public void NestedContextQueriesCarryTheEnclosingDomain()
        {
            // Orders each with lines; the inner "any" asks again under "Order::Line", scoped to one line.
            var keys = new List<string>();
            var broker = new FunctionalDataBroker((q, ct) => QueryFieldValue.NoResult, (cq, ct) =>
            {
                keys.Add(cq.GetKey());
                // When the inner query asks, ct is not null; returning it as the answer lets the
                // inner any see only what the enclosing order passes, its own line.
                if (ct != null) return ct;
                // Two orders, each with No equal to its single line's Qty: 1 and 7.
                var tree = new ContextQueryResultTree();
                foreach (var qty in new[] { 1, 7 })
                {
                    var order = new ContextQueryResultTreeNode("Order", new QueryResults(new SingleValueQuery("Order", "No"), new QueryFieldValue(qty)));
                    order.AddChild(new ContextQueryResultTreeNode("Line", new QueryResults(new SingleValueQuery("Line", "Qty"), new QueryFieldValue(qty))));
                    tree.GraftTreeNodeToBaseNode(order);
                }
                return tree;
            });
            var inner = QueryPredicateBuilder.New("any", "Line", LineQty(Operator.GreaterThan, 5)).GetExpression();

            // Order 7's line has Qty 7 > 5, so the inner any holds; order 1's line has Qty 1, so
            // it fails.
            Assert.True(new ContextExpression("Order", new And(new IntegerPredicate("Order", "No", Operator.Equals, 7), inner)).Evaluate(broker));
            Assert.False(new ContextExpression("Order", new And(new IntegerPredicate("Order", "No", Operator.Equals, 1), inner)).Evaluate(broker));
            // The outer key lists the inner Line::Qty field as well, and the inner query's domain
            // carries the enclosing one as a prefix: Order::Line.
            Assert.Contains("Order{Order::No,Line::Qty}", keys);
            Assert.Contains("Order::Line{Line::Qty}", keys);
        }

        [Fact]
        public void ListsTheFieldsAConditionNeeds()
        {
            var expression = QueryPredicateBuilder.New("Quote", "Total", Operator.GreaterThan, 1.0)
                .And("any", "Line", new And(LineQty(Operator.Equals, 1), new StringPredicate("Line", "Code", Operator.Equals, "A")))
                .GetExpression();

            // With the default search, fields inside the any context are included, in order of
            // appearance: the outer Total, then Qty and Code.
            Assert.Equal(new[] { "Quote::Total", "Line::Qty", "Line::Code" }, expression.GetAllQueryFields().Select(q => q.GetKey()));
            // Without IncludeContext the fields inside the context are left out.
            Assert.Equal(new[] { "Quote::Total" }, expression.GetAllQueryFields(QueryFieldSearchType.IncludeChildren).Select(q => q.GetKey()));
        }

        [Fact]
        public void XmlSaveAndLoadRoundTrips()
        {
            // Uses one of each node kind: Like with ? and *, a date, any, all with a double, none,
            // and a count range over AlwaysTrue, so the round trip covers them all.
            var expression = QueryPredicateBuilder.New("Quote", "Name", Operator.Like, "Sm?th*")
                .And("Quote", "Created", Operator.GreaterThan, new DateTime(2024, 1, 2))
                .And("any", "Line", LineQty(Operator.GreaterThan, 10))
                .And("all", "Line", new DoublePredicate("Line", "Price", Operator.LessThan, 2.5))
                .Or(QueryPredicateBuilder.New("none", "Line", new AlwaysFalse()))
                .Or(QueryPredicateBuilder.New("Line", new AlwaysTrue(), 1, 3))
                .GetExpression();

            var xml = expression.GetSerialization();
            var loaded = AQueryExpression.LoadSerialization(xml);

            // The XML, the description and the result against the quote broker must all be
            // unchanged after loading.
            Assert.Equal(xml, loaded.GetSerialization());
            Assert.Equal(expression.GetDescription(), loaded.GetDescription());
            Assert.Equal(expression.Evaluate(QuoteBroker()), loaded.Evaluate(QuoteBroker()));
        }

        [Fact]
        public void ConditionRulesAndErrors()
        {
            var broker = QuoteBroker();
            // A missing field makes even NotEquals false.
            Assert.False(new StringPredicate("Quote", "Missing", Operator.NotEquals, "x").Evaluate(broker));
            // Contains looks for the value in the field's list.
            Assert.True(new StringPredicate("Line", "Code", Operator.Contains, "b").Evaluate(
                new FunctionalDataBroker((q, ct) => new QueryFieldValue("a, b;c"))));
            // Ordering operators are refused for strings when the predicate is built.
            Assert.Throws<ArgumentException>(() => new StringPredicate("Quote", "Name", Operator.LessThan, "x"));
            Assert.Throws<ArgumentNullException>(() => QueryPredicateBuilder.New("Quote", "Name", Operator.Equals, "x").Or("Quote", "Name", Operator.Equals, ""));
            // xUnit's Throws matches the exact type, so both of these errors are plain Exception:
            // an unknown element name, and an And with a single operand.
            Assert.Throws<Exception>(() => AQueryExpression.LoadSerialization("<xor version=\"1\" />"));
            Assert.Throws<Exception>(() => new And(new AlwaysTrue()).GetDescription());
        }

        [Fact]
        public void RoutingBrokerForwardsByDomain()
        {
            var lineBroker = new FunctionalDataBroker((q, ct) => new QueryFieldValue("line"), "Line");
            var router = new RoutingDataBroker(QuoteBroker());
            router.Register("Line", lineBroker);

            // The registered lineBroker answers Line, while the broker given to the constructor
            // still answers Quote.
            Assert.Equal("line", router.RequestData("Line", "Code").StringValue);
            Assert.Equal(1500.0, router.RequestData("Quote", "Total").DoubleValue);
            Assert.Equal(new[] { "Quote", "Line" }, router.GetDataDomains());
            // Unregister needs the very instance that was registered; a different broker for the
            // same domain is not removed.
            Assert.False(router.Unregister("Line", new FunctionalDataBroker((q, ct) => null)));
            Assert.True(router.Unregister("Line", lineBroker));
            Assert.Throws<Exception>(() => new RoutingDataBroker().RequestData("Line", "Code"));
        }

        [Fact]
        public void EventAndFunctionalBrokersAnswerThroughCallbacks()
        {
            var events = new EventDataBroker("Quote");
            Assert.Equal(string.Empty, events.RequestData("Quote", "Name").StringValue);
            // The handler answers with the length of the property name, so "Name" gives 4.
            events.SingleValueQuery += (s, e) => e.Results = new QueryFieldValue(e.Request.Property.Length);
            events.ContextQuery += (s, e) =>
            {
                e.Results = new ContextQueryResultTree();
                e.Results.GraftTreeNodeToBaseNode(new ContextQueryResultTreeNode("Line", new QueryResults(e.Request.Queries[0], new QueryFieldValue(3))));
            };

            Assert.Equal(4, events.RequestData("Quote", "Name").IntValue);
            Assert.True(QueryPredicateBuilder.New("any", "Line", LineQty(Operator.Equals, 3)).GetExpression().Evaluate(events));
            Assert.Equal(new[] { "Quote" }, events.GetDataDomains());
            // A functional broker turns a null answer into an empty value and an empty tree.
            var functional = new FunctionalDataBroker((q, ct) => null, (cq, ct) => null);
            Assert.Equal(string.Empty, functional.RequestData("A", "B").StringValue);
            Assert.Empty(functional.RequestData(new ContextQuery(new ContextInfo("Line"), new SingleValueQuery[0])).GetTreeNodeClustersAtDomain("Line"));
        }

        private class CountingBroker : ACachingBroker
        {
            /// <summary>
            /// Each GetData call increments Calls and returns it as the value, so a repeated number
            /// means the cache answered without calling GetData.
            /// </summary>
            public int Calls;
            public ApplicationQueryCacheItemPolicy Policy = new ApplicationQueryCacheItemPolicy();

            public override IEnumerable<string> GetDataDomains()
            {
                return new[] { "Cached" };
            }

            protected override ApplicationQueryCacheItemWithPolicy<QueryFieldValue> GetData(SingleValueQuery request, ContextQueryResultTree contextTree)
            {
                Calls++;
                // For "Wrong" the item carries a key other than the request's, and requesting it
                // throws (see CachingBrokerRulesAndErrors).
                var key = request.Property == "Wrong" ? "other" : request.GetKey();
                return new ApplicationQueryCacheItemWithPolicy<QueryFieldValue>(new ApplicationQueryCacheItem<QueryFieldValue>(key, new QueryFieldValue(Calls)), Policy);
            }

            protected override ApplicationQueryCacheItemWithPolicy<ContextQueryResultTree> GetData(ContextQuery request, ContextQueryResultTree contextTree)
            {
                Calls++;
                return new ApplicationQueryCacheItemWithPolicy<ContextQueryResultTree>(new ApplicationQueryCacheItem<ContextQueryResultTree>(request.GetKey(), new ContextQueryResultTree()), Policy);
            }
        }

        [Fact]
        public void CachingBrokerAsksOncePerKey()
        {
            using (var broker = new CountingBroker())
            {
                Assert.Equal(1, broker.RequestData("Cached", "A").IntValue);
                Assert.Equal(1, broker.RequestData("Cached", "A").IntValue);
                Assert.Equal(2, broker.RequestData("Cached", "B").IntValue);
                var query = new ContextQuery(new ContextInfo("Line"), new[] { new SingleValueQuery("Line", "Qty") });
                Assert.Same(broker.RequestData(query), broker.RequestData(query));
                // A, B and the context query each reach GetData once, giving 1, 2 and 3; the
                // repeats came from the cache, and the tree comes back as the same object.
                Assert.Equal(3, broker.Calls);
                // Reached through another broker, its own domains are reported.
                Assert.Equal(new[] { "Cached" }, new RoutingDataBroker(broker).GetDataDomains());
            }
        }

        [Fact]
        public void CachingBrokerRulesAndErrors()
        {
            using (var broker = new CountingBroker())
            {
                Assert.Throws<Exception>(() => broker.RequestData("Cached", "Wrong"));
                // A policy the cache cannot take falls back to the default policy; the value is still cached.
                broker.Policy = new ApplicationQueryCacheItemPolicy { SlidingExpiration = TimeSpan.FromMinutes(-1) };
                // The failed request above still called GetData, so Calls was already 1 and C gets
                // 2.
                Assert.Equal(2, broker.RequestData("Cached", "C").IntValue);
                Assert.Equal(2, broker.RequestData("Cached", "C").IntValue);
                // An expired absolute policy drops the value at once.
                broker.Policy = new ApplicationQueryCacheItemPolicy { AbsoluteExpiration = DateTimeOffset.Now.AddSeconds(-1) };
                // The expired item is not kept, so each request for D calls GetData again: 3, then
                // 4.
                Assert.Equal(3, broker.RequestData("Cached", "D").IntValue);
                Assert.Equal(4, broker.RequestData("Cached", "D").IntValue);
            }
        }

        [Fact]
        public void ServerHostsBrokerOnNamedPipe()
        {
            // Mono's WCF client cannot open a net.pipe channel ("IDuplexSessionChannel is not
            // supported"), so QueryBrokerClient is not called here; the host and its service are.
            using (var server = new QueryBrokerServer(QuoteBroker(), Guid.NewGuid()))
            {
                server.Start();
                Assert.True(server.Running);
                server.Stop();
                Assert.False(server.Running);
            }

            var service = new BrokerService(QuoteBroker());
            // The service is called directly, with no context tree, and answers from the broker it
            // was given.
            Assert.Equal(1500.0, service.RequestData2("Quote", "Total", null).DoubleValue);
            var reply = service.RequestData3(new ContextQuery(new ContextInfo("Line"), new[] { new SingleValueQuery("Line", "Qty") }), null);
            // The reply crosses the pipe as a data contract.
            var serializer = new DataContractSerializer(typeof(ContextQueryResultTree));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, reply);
                stream.Position = 0;
                var received = (ContextQueryResultTree)serializer.ReadObject(stream);
                // Both line quantities, 5 and 12, arrive in their original order.
                Assert.Equal(new int?[] { 5, 12 }, received.GetQueryResultsListsAtDomain("Line").Select(r => r.Results.IntValue));
            }
        }
    }
}
