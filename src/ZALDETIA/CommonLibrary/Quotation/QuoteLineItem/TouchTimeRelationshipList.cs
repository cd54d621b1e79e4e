// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation.QuoteLineItem
{
    public class TouchTimeRelationshipList : List<TouchTimeRelationship>
    {
    }
}
