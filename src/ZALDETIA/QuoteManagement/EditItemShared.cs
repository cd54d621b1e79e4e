// Missing type of the program, written from its callers (038 PriroTor): the line-item editing shared by the
// quote screens, made for an application object and the programming points it calls. 038 only makes one.
using ZALDETIA.ApplicationObject;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.QuoteManagement
{
    public class EditItemShared
    {
        private readonly clsApplicationObject m_oAppObject;
        private readonly AProgrammingPoints m_oProgrammingPoints;

        public EditItemShared(clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints)
        {
            m_oAppObject = AppObject;
            m_oProgrammingPoints = ProgrammingPoints;
        }
    }
}
