// Missing type of the program start (root src/), written from its caller (011): what an application
// object loaded from its serialization takes over from its host instead of reading it again.
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.User;

namespace ZALDETIA.ApplicationObject
{
    public class ApplicationObjectCreationParams
    {
        public clsApplicationConfiguration AppConfig { get; set; }
        public clsUser User { get; set; }
    }
}
