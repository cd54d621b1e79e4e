// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>What was picked in a product list for a window set: the list, the tile and the answers.</summary>
    public class ProductListSelectionParameters
    {
        public bool IsMissingRequiredData { get; set; }
        public int ProductListTileBrandID { get; set; }
        public string ProductListBackendName { get; set; }
        public string ProductListTileBackendName { get; set; }
        public string ProductListTileDisplayName { get; set; }
        public string ProductListSearchText { get; set; }
        /// <summary>
        /// Null and empty are kept distinct: the writer records -1 for null and 0 for an empty
        /// list, and the reader restores each as it was.
        /// </summary>
        public IReadOnlyList<ProductListSelectedAnswer> SelectedAnswers { get; set; }

        /// <summary>Writes the selection; LoadBinarySerialization reads the fields back in the same order.</summary>
        public void GetBinarySerialization(SerializationWriter writer)
        {
            writer.Write(IsMissingRequiredData);
            writer.WriteOptimized(ProductListTileBrandID);
            writer.WriteOptimized(ProductListBackendName);
            writer.WriteOptimized(ProductListTileBackendName);
            writer.WriteOptimized(ProductListTileDisplayName);
            writer.WriteOptimized(ProductListSearchText);
            // For two answers the stream holds 2, then the question and answer names in turn, four
            // strings in all; every entry must be non-null, as both names are read from it.
            writer.WriteOptimized(SelectedAnswers == null ? -1 : SelectedAnswers.Count);
            if (SelectedAnswers != null)
            {
                foreach (ProductListSelectedAnswer oAnswer in SelectedAnswers)
                {
                    writer.WriteOptimized(oAnswer.QuestionBackendName);
                    writer.WriteOptimized(oAnswer.AnswerBackendName);
                }
            }
        }

        /// <summary>
        /// Reads in exactly the order GetBinarySerialization writes: flag, brand ID, four strings,
        /// count, then the pairs; a field added to one method must go in the same place in the
        /// other, or every later value lands in the wrong property.
        /// </summary>
        public void LoadBinarySerialization(SerializationReader reader)
        {
            IsMissingRequiredData = reader.ReadBoolean();
            ProductListTileBrandID = reader.ReadOptimizedInt32();
            ProductListBackendName = reader.ReadOptimizedString();
            ProductListTileBackendName = reader.ReadOptimizedString();
            ProductListTileDisplayName = reader.ReadOptimizedString();
            ProductListSearchText = reader.ReadOptimizedString();
            int iCount = reader.ReadOptimizedInt32();
            // A negative count is the null marker written by GetBinarySerialization.
            if (iCount < 0)
            {
                SelectedAnswers = null;
                return;
            }
            List<ProductListSelectedAnswer> lAnswers = new List<ProductListSelectedAnswer>(iCount);
            for (int i = 0; i < iCount; i++)
            {
                // The object initializer runs its assignments in written order, so the question
                // name is read before the answer name, matching the write.
                lAnswers.Add(new ProductListSelectedAnswer { QuestionBackendName = reader.ReadOptimizedString(), AnswerBackendName = reader.ReadOptimizedString() });
            }
            SelectedAnswers = lAnswers;
        }
    }
}
