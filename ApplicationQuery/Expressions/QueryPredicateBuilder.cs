/*
 * Builds a tree of conditions by chaining And and Or calls, grouping strictly left to right with
 * no precedence between the two. The builder holds either one expression in _head or a conjunction
 * in _current, never both. Most And and Or overloads create a typed predicate or take a given
 * expression and pass it to AndAppend or OrAppend, which grow, flatten or wrap that state; the
 * static New overloads start an empty builder and make the first append. GetExpression returns a
 * deep copy of the tree made by binary serialization, or AlwaysTrue when nothing was added, so the
 * builder can go on being used.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ApplicationQuery.Expressions
{
    public class QueryPredicateBuilder
    {
        /// <summary>
        /// Set once two or more expressions are combined; AndAppend and OrAppend clear _head when
        /// they set it, so at most one of the two fields is non-null.
        /// </summary>
        private AConjugation _current;
        /// <summary>
        /// Holds the only expression while exactly one has been appended.
        /// </summary>
        private AQueryExpression _head;
        #region construction
        /// <summary>
        /// An empty builder; GetExpression on it returns AlwaysTrue.
        /// </summary>
        public static QueryPredicateBuilder New()
        {
            return new QueryPredicateBuilder();
        }

        /// <summary>
        /// On an empty builder the first append only fills _head, so starting with And rather than
        /// Or makes no difference.
        /// </summary>
        public static QueryPredicateBuilder New(string domain, string property, Operator op, double value)
        {
            return new QueryPredicateBuilder().And(domain, property, op, value);
        }
        public static QueryPredicateBuilder New(string domain, string property, Operator op, string value)
        {
            return new QueryPredicateBuilder().And(domain, property, op, value);
        }

        public static QueryPredicateBuilder New(string domain, string property, Operator op, DateTime value)
        {
            return new QueryPredicateBuilder().And(domain, property, op, value);
        }

        public static QueryPredicateBuilder New(string domain, string property, Operator op, int value)
        {
            return new QueryPredicateBuilder().And(domain, property, op, value);
        }

        public static QueryPredicateBuilder New(AQueryExpression expression)
        {
            return new QueryPredicateBuilder().And(expression);
        }

        public static QueryPredicateBuilder New(QueryPredicateBuilder expression)
        {
            return new QueryPredicateBuilder().And(expression);
        }
        public static QueryPredicateBuilder New(string contextType, string level, AQueryExpression childExpression)
        {
            return new QueryPredicateBuilder().And(contextType, level, childExpression);
        }
        public static QueryPredicateBuilder New(string domain, AQueryExpression childExpression, int atLeast, int atMost)
        {
            return new QueryPredicateBuilder().And(domain, childExpression, atLeast, atMost);
        }
        #endregion

        #region And extensions
        public QueryPredicateBuilder And(string domain, string property, Operator op, double value)
        {
            // These checks run before the predicate constructor, which also throws
            // ArgumentException for an operator the predicate does not support.
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            DoublePredicate newPredicate = new DoublePredicate(domain, property, op, value);
            AndAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder And(string domain, string property, Operator op, int value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            IntegerPredicate newPredicate = new IntegerPredicate(domain, property, op, value);
            AndAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder And(string domain, string property, Operator op, string value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            StringPredicate newPredicate = new StringPredicate(domain, property, op, value);
            AndAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder And(string domain, string property, Operator op, DateTime value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            DatePredicate newPredicate = new DatePredicate(domain, property, op, value);
            AndAppend(newPredicate);
            return this;
        }

        /// <summary>
        /// The expression is stored by reference, not copied, until GetExpression serializes the
        /// tree.
        /// </summary>
        public QueryPredicateBuilder And(AQueryExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            AndAppend(expression);
            return this;
        }

        public QueryPredicateBuilder And(QueryPredicateBuilder expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            // An empty builder takes a deep copy of the other builder's head and root, so the two
            // builders never share nodes.
            if (_head == null && _current == null)
            {
                _head = expression._head != null ? expression.GetExpression() : null;
                // Only one of the other builder's fields is set, so only one copy is made; when
                // both builders are non-empty the other's current expression is appended by
                // reference instead, and an empty other builder changes nothing.
                _current = expression._current != null ? expression.GetExpression() as AConjugation : null;
            }
            else if (expression.Current != null)
                And(expression.Current);

            return this;
        }

        public QueryPredicateBuilder And(string contextType, string domain, AQueryExpression childExpression)
        {
            if (string.IsNullOrEmpty(contextType))
                throw new ArgumentNullException("contextType");
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (childExpression == null)
                throw new ArgumentNullException("childExpression");
            ContextExpression newPredicate = null;
            // The context type is matched case-insensitively against "any", "all" and "none".
            switch (contextType.ToLower())
            {
                case "any":
                    newPredicate = new AnyExpression(domain, childExpression);
                    break;
                case "all":
                    newPredicate = new AllExpression(domain, childExpression);
                    break;
                case "none":
                    newPredicate = new NoneExpression(domain, childExpression);
                    break;
            }
            AndAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder And(string domain, AQueryExpression childExpression, int atLeast, int atMost)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (childExpression == null)
                throw new ArgumentNullException("childExpression");

            // atLeast and atMost are passed to CountExpression unchanged.
            ContextExpression newPredicate = new CountExpression(domain, childExpression, atLeast, atMost);
            AndAppend(newPredicate);
            return this;
        }
        #endregion

        #region finalize
        /// <summary>
        /// This method resolves the expression and gives you the final and complete 
        /// ApplicationQuery.Expressions.Expression to evaluate 
        /// </summary>
        /// <returns></returns>
        public AQueryExpression GetExpression()
        {
            // Current yields _current when set, otherwise _head.
            AQueryExpression expression = Current;
            if (expression == null)
            {
                // An empty builder produces a condition that matches everything.
                expression = new AlwaysTrue();
            }
            //create a deep copy so that we are not handing out references to the original
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream ms = new MemoryStream())
            {
                // Round-tripping through BinaryFormatter needs every node to be serializable,
                // which is why the predicates implement GetObjectData and a SerializationInfo
                // constructor; each call returns a new, independent tree.
                formatter.Serialize(ms, expression);
                ms.Position = 0;
                return formatter.Deserialize(ms) as AQueryExpression;
            }
        }
        #endregion

        #region Or extensions
        public QueryPredicateBuilder Or(string domain, string property, Operator op, double value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            DoublePredicate newPredicate = new DoublePredicate(domain, property, op, value);
            OrAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder Or(string domain, string property, Operator op, string value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");
            // Unlike the And string overload, Or rejects a null or empty string value.
            if (string.IsNullOrEmpty(value))
                throw new ArgumentNullException("value");

            StringPredicate newPredicate = new StringPredicate(domain, property, op, value);
            OrAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder Or(string domain, string property, Operator op, DateTime value)
        {
            if (string.IsNullOrEmpty(domain))
                throw new ArgumentNullException("domain");
            if (string.IsNullOrEmpty(property))
                throw new ArgumentNullException("property");

            DatePredicate newPredicate = new DatePredicate(domain, property, op, value);
            OrAppend(newPredicate);
            return this;
        }

        public QueryPredicateBuilder Or(AQueryExpression expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");
            OrAppend(expression);
            return this;
        }

        /// <summary>
        /// Same copy-on-empty behaviour as And with a builder: an empty builder takes deep copies,
        /// otherwise the other builder's current expression is appended by reference through Or.
        /// </summary>
        public QueryPredicateBuilder Or(QueryPredicateBuilder expression)
        {
            if (expression == null)
                throw new ArgumentNullException("expression");

            if (_head == null && _current == null)
            {
                _head = expression._head != null ? expression.GetExpression() : null;
                _current = expression._current != null ? expression.GetExpression() as AConjugation : null;
            }
            else if (expression.Current != null)
                Or(expression.Current);

            return this;
        }
        #endregion

        /// <summary>
        /// Which of the two state fields is set tells whether the builder holds one expression or a
        /// conjunction.
        /// </summary>
        private AQueryExpression Current
        {
            get { return _current != null ? _current : _head; }
        }

        /// <summary>
        /// First expression goes to _head; the second wraps both in a new And; later ones join an
        /// existing And or wrap a non-And conjunction. A, then And B, then Or C, then And D gives
        /// And(Or(And(A, B), C), D).
        /// </summary>
        private void AndAppend(AQueryExpression newPredicate)
        {
            if ((_head == null) && (_current == null))
            {
                _head = newPredicate;
            }
            else if (_current == null)
            {
                _current = new And(new[] { _head, newPredicate });
                _head = null;
            }
            else
            {
                if (_current is And)
                {
                    if (newPredicate is And)
                    {
                        // An And argument is flattened: its children join the current And
                        // directly, so no And is nested inside another.
                        foreach (var predicate in (newPredicate as And).Predicates)
                            _current.Predicates.Add(predicate);
                    }
                    else
                        _current.Predicates.Add(newPredicate);
                }
                else
                {
                    // An Or built so far becomes the first child of a new And, which keeps
                    // left-to-right grouping.
                    _current = new And(new[] { _current, newPredicate });
                }
            }
        }

        /// <summary>
        /// Mirror of AndAppend with Or nodes; a run of Or calls stays one flat Or.
        /// </summary>
        private void OrAppend(AQueryExpression newPredicate)
        {
            if ((_head == null) && (_current == null))
            {
                _head = newPredicate;
            }
            else if (_current == null)
            {
                _current = new Or(new[] { _head, newPredicate });
                _head = null;
            }
            else
            {
                if (_current is Or)
                {//Don't create unnecessary Ors
                    if (newPredicate is Or)
                    {
                        foreach (var predicate in (newPredicate as Or).Predicates)
                            _current.Predicates.Add(predicate);
                    }
                    else
                        _current.Predicates.Add(newPredicate);
                }
                else
                    _current = new Or(new[] { _current, newPredicate });
            }
        }
    }
}
