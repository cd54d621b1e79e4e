#region

using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

#endregion

namespace PelriTix
{
    /// <summary>
    /// Base for every response; each operation sets ServiceReturnCode to NONE first, then to
    /// Success or EXCEPTION.
    /// </summary>
    [DataContract]
    public class ServiceReturnCodeWrapper
    {
        #region DataMembers

        [DataMember]
        public ReturnCodes ServiceReturnCode { get; set; }

        [DataMember]
        public string ReturnCodeDetails { get; set; }    // If an error occurs, this could be used to house the error message

        #endregion
    }
}
