using System;
using System.Collections.Generic;
using System.Reflection;

namespace ApplicationQuery.Broker
{
    /// <summary>
    /// This is a Query Broker base class that can be implemented to provide query services.
    /// This class provides a default (empty) GetDataDomains method and default RequestData method overloads.
    /// This class also provides a static method that reads a property of an object through reflection into a QueryFieldValue.
    /// </summary>
    [Serializable]
    public abstract class AQueryBroker : IQueryBroker
    {
        /// <summary>
        /// Gets the data domains.
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<string> GetDataDomains()
        {
            // Yields nothing, so a broker that does not override this reports no domains, and
            // derived brokers can union their own list onto it.
            yield break;
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public virtual QueryFieldValue RequestData( SingleValueQuery request )
        {
            // The single-value and context overloads chain down to the two abstract methods, so a
            // subclass only has to implement those two.
            return RequestData( request, (ContextQueryResultTree) null );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public virtual QueryFieldValue RequestData( string domain, string key )
        {
            return RequestData( domain, key, (ContextQueryResultTree) null );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="key">The key.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public virtual QueryFieldValue RequestData( string domain, string key, ContextQueryResultTree contextTree )
        {
            // Domain and key are wrapped into a SingleValueQuery so every single-value path ends
            // in the same abstract overload.
            return RequestData( new SingleValueQuery( domain, key ), contextTree );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns></returns>
        public virtual ContextQueryResultTree RequestData( ContextQuery request )
        {
            return RequestData( request, (ContextQueryResultTree) null );
        }

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public abstract QueryFieldValue RequestData( SingleValueQuery request, ContextQueryResultTree contextTree );

        /// <summary>
        /// Requests the data.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <param name="contextTree">The context tree.</param>
        /// <returns></returns>
        public abstract ContextQueryResultTree RequestData( ContextQuery request, ContextQueryResultTree contextTree );

        /// <summary>
        /// Uses reflection on the target object type to get back the QueryFieldValue.
        /// </summary>
        /// <param name="target"></param>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        protected static QueryFieldValue GetPropertyValue( object target, string propertyName )
        {
            // The lookup ignores case and includes inherited public instance properties, so "name"
            // matches a property called Name.
            PropertyInfo pi = target.GetType().GetProperty( propertyName,
                                                            BindingFlags.FlattenHierarchy | BindingFlags.IgnoreCase |
                                                            BindingFlags.Instance | BindingFlags.Public );

            // Indexers, write-only properties and types rejected by IsQueryableType all give
            // NoResult instead of throwing.
            if ( pi != null && pi.CanRead && pi.GetIndexParameters().Length == 0 && IsQueryableType( pi.PropertyType ) )
            {
                var value = pi.GetValue( target, null );

                // A null property value has TypeCode.Empty and gives NoResult.
                switch ( Convert.GetTypeCode( value ) )
                {
                    case TypeCode.Empty:
                        return QueryFieldValue.NoResult;

                    case TypeCode.Char:
                        return new QueryFieldValue( Convert.ToString( value ) );

                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.SByte:
                    case TypeCode.UInt16:
                    case TypeCode.Byte:
                        // Narrow integer types widen to Int32; for example a byte value of 200
                        // becomes the integer 200.
                        return new QueryFieldValue( Convert.ToInt32( value ) );

                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Decimal:
                        // Single and Decimal become Double, so a decimal can lose precision, and a
                        // float such as 0.1f becomes 0.100000001490116.
                        return new QueryFieldValue( Convert.ToDouble( value ) );

                    case TypeCode.DateTime:
                        return new QueryFieldValue( Convert.ToDateTime( value ) );

                    case TypeCode.String:
                        return new QueryFieldValue( Convert.ToString( value ) );
                }

                // Bool, enum and 64-bit integer values fall through to here and are stored as
                // their string form, for example "True" or an enum member name.
                return new QueryFieldValue( value.ToString() );
            }

            return QueryFieldValue.NoResult;
        }

        /// <summary>
        /// Arrays are excluded, and enums pass even though they are not primitive, which is why
        /// they reach the string fallback above.
        /// </summary>
        private static bool IsQueryableType( Type t )
        {
            return ( (t.IsArray == false) &&
                     ( (t.IsPrimitive) || (t.IsEnum) ||
                       (t == typeof( DateTime )) ||
                       (t == typeof( double )) || (t == typeof( float )) ||
                       (t == typeof( string )) || (t == typeof( int )) || (t == typeof( short )) || (t == typeof( ushort )) ||
                       (t == typeof( byte )) || (t == typeof( sbyte )) || (t == typeof( bool )) ) );
        }
    }
}
