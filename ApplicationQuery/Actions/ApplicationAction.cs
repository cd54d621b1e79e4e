/*
 * Pairs an ActionCode with the AQueryExpression it applies to and carries both through runtime
 * serialization, tagged with a version number that the protected constructor checks before reading
 * the fields back.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;
using ApplicationQuery.Expressions;

namespace ApplicationQuery.Actions
{
    /// <summary>
    /// An ApplicationAction describes the action that should be performed, based on the given ActionCode, as it applies to the supplied target AQueryExpression.
    /// </summary>
    [ Serializable ]
    public class ApplicationAction : ISerializable
    {
        public ApplicationAction( ActionCode code, AQueryExpression target )
        {
            this.Code = code;
            this.Target = target;
        }

        public ActionCode Code { get; private set; }

        public AQueryExpression Target { get; private set; }

        [ SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter ) ]
        public virtual void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            // Readers check this before any other field, so later layouts can add entries while
            // older data still loads.
            info.AddValue( "version", 1 ); //The current Version number
            info.AddValue( "code", this.Code, typeof( ActionCode ) );
            info.AddValue( "target", this.Target, typeof( AQueryExpression ) );
        }

        protected ApplicationAction( SerializationInfo info, StreamingContext context )
        {
            var version = info.GetInt32( "version" );

            // With a version below 1 neither field is read: Code keeps its default value, whose
            // Code string is null, and Target stays null.
            if ( version >= 1 )
            {
                this.Code = (ActionCode) info.GetValue( "code", typeof( ActionCode ) );
                this.Target = (AQueryExpression) info.GetValue( "target", typeof( AQueryExpression ) );
            }
        }
    }

}
