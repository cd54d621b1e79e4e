using System.Collections.Generic;

namespace ZALDETIA.View
{
    /// <summary>
    /// A saved view of the scheduler's data: its fields, each with the filters that limit the rows.
    /// </summary>
    public interface IView
    {
        int ID { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        List<ViewField> Fields { get; }

        /// <summary>
        /// Replaces the view's name, description and fields with those of a definition document.
        /// </summary>
        void SetDefinition(string DefinitionXml);

        /// <summary>
        /// The view's name, description and fields as the definition document SetDefinition reads.
        /// </summary>
        string GetDefinition();
    }
}
