// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A client note type as stored.</summary>
    public class ClientNoteType
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public ClientNoteTypes NoteType { get; set; }

        public ClientNoteType()
        {
        }

        public ClientNoteType(int ID, string Name, ClientNoteTypes NoteType)
        {
            this.ID = ID;
            this.Name = Name;
            this.NoteType = NoteType;
        }
    }
}
