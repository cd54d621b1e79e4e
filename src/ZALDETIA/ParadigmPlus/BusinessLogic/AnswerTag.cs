// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>An answer as shown to the user.</summary>
    public class AnswerTag
    {

        public Answer Answer { get; set; }
        public NormalTreeNode TreeNode { get; set; }
        public int? IntID { get; set; }
        public ProductTreeImageType? ProductTreeImageKind { get; set; }
        public IProductTreeImage ProductTreeImage { get; set; }
        public string AnswerText { get; set; }
        public int? BrandID { get; set; }
        public object OverriddenProperties { get; set; }
        public string AdditionalInfo { get; set; }
        public string InfoLinkIconURLRespectingOverrides { get; set; }
        public string InfoLinkToolTipMessageRespectingOverrides { get; set; }
        public string HelpDescriptionRespectingOverrides { get; set; }
        public string InfoLinkURLRespectingOverrides { get; set; }
        public bool CanDisplayHover { get; set; }
        public object GrilleApp { get; set; }
        public object GrillePattern { get; set; }
        public bool GrowSize { get; set; }
        public object FacingType { get; set; }
        public bool? HardcodedTrueFalseAnswer { get; set; }
        public object MullType { get; set; }
        public object MullOption { get; set; }
        public Answer MullValue { get; set; }
        public bool IsCustomMullValue { get; set; }
        public object MullMirror { get; set; }
        public object ExtensibleMullAnswer { get; set; }
        public StackingTypes? StackingType { get; set; }
        public int Order { get; set; }
        public System.Collections.Generic.List<string> MarketingText { get; set; }
        /// <summary>
        /// Null and an empty list both count as no marketing text here, and
        /// AnswerTagList.HasMarketingText asks this of each answer in the list.
        /// </summary>
        public System.Collections.Generic.List<string> MarketingTextRespectingOverrides { get; set; }

        public bool HelpDescriptionDefinedRespectingOverrides()
        {
            // Null and an empty string count as undefined. Text made only of spaces counts as
            // defined, since IsNullOrEmpty does not trim.
            return !string.IsNullOrEmpty(Convert.ToString(HelpDescriptionRespectingOverrides));
        }

        public bool InfoLinkDefinedRespectingOverrides()
        {
            // The same rule as the help description applies: only a null or empty URL means there
            // is no info link.
            return !string.IsNullOrEmpty(InfoLinkURLRespectingOverrides);
        }

        public bool MarketingTextDefinedRespectingOverrides()
        {
            return MarketingTextRespectingOverrides != null && MarketingTextRespectingOverrides.Count > 0;
        }

        /// <summary>The GUID the web configurator knows the answer by: the answer's ID, else one made from the integer ID and brand.</summary>
        public Guid GetWebGuidIdentifier()
        {
            // A tag with no answer falls through to the built GUID, and so does an answer whose ID
            // is empty.
            if (Answer != null && Answer.ID != Guid.Empty)
            {
                return Answer.ID;
            }
            // IntID fills bytes 0 to 3 and BrandID fills bytes 4 to 7, with a missing ID counting
            // as 0. The last 8 bytes stay zero, so two tags with the same pair get the same GUID.
            byte[] abBytes = new byte[16];
            BitConverter.GetBytes(IntID.GetValueOrDefault()).CopyTo(abBytes, 0);
            BitConverter.GetBytes(BrandID.GetValueOrDefault()).CopyTo(abBytes, 4);
            // On a little-endian machine, IntID 5 and BrandID 2 give the bytes 05 00 00 00 02 00
            // 00 00 followed by zeros. Guid reads these as 00000005-0002-0000-0000-000000000000.
            return new Guid(abBytes);
        }
    }
}
