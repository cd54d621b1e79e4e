using System;
using System.Linq;
using System.Text;
using System.Security.Permissions;
using System.Runtime.Serialization;

namespace ApplicationQuery.Actions
{
    /// <summary>
    /// ActionCode identifies a unique action that should be performed upon an object.
    /// </summary>
    [ Serializable ]
    public struct ActionCode : ISerializable
    {
        /// <summary>
        /// This is a mutable static field, not readonly, so any code can reassign it.
        /// </summary>
        public static ActionCode NoAction = "NOACTION";

        private readonly string _code;

        public string Code
        {
            get { return this._code; }
        }

        /// <summary>
        /// A struct's default value has a null Code, which differs from NoAction.
        /// </summary>
        public ActionCode( string code )
        {
            this._code = code;
        }

        /// <summary>
        /// Performs an implicit conversion from <see cref="System.String"/> to <see cref="ActionCode"/>.
        /// </summary>
        /// <param name="code">The code.</param>
        /// <returns>
        /// The result of the conversion.
        /// </returns>
        public static implicit operator ActionCode( string code )
        {
            return new ActionCode( code );
        }

        [ SecurityPermission( SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter ) ]
        public void GetObjectData( SerializationInfo info, StreamingContext context )
        {
            if ( info == null )
            {
                throw new ArgumentNullException( "info" );
            }

            // The version is written first so readers can gate which fields they expect.
            info.AddValue( "version", 1 ); //The current Version number
            info.AddValue( "code", this.Code );
        }

        private ActionCode( SerializationInfo info, StreamingContext context )
        {
            // Struct constructors must assign every field; Code stays null when the version is
            // below 1.
            this._code = null;
            var version = info.GetInt32( "version" );

            if ( version >= 1 )
            {
                this._code = info.GetString( "code" );
            }
        }
    }
}
