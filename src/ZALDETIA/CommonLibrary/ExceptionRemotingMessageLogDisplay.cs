// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>One row of the remoting message log (exception) for display.</summary>
    public class ExceptionRemotingMessageLogDisplay
    {
        public int ID { get; set; }
        public long TokenID { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public DateTime EntryDate { get; set; }
        public string ErrorMessage { get; set; }
    }
}
