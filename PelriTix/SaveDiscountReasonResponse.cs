/*
 * Response for the save; it carries only the inherited return code and details.
 */
using System.Runtime.Serialization;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace PelriTix
{
    [DataContract]
    public class SaveDiscountReasonResponse : ServiceReturnCodeWrapper
    {
    }
}
