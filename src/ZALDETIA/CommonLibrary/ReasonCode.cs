namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A reason code the server keeps (e.g. "Field Install"): its code and ID. Written from its callers
    /// (038 reads the touch-time reason codes by code).
    /// </summary>
    public class ReasonCode
    {
        public int ID { get; set; }
        public string Code { get; set; }
    }
}
