// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Rows of the remoting message log (token).</summary>
    public class TokenRemotingMessageLogDisplayList : List<TokenRemotingMessageLogDisplay>
    {
    }
}
