/*
 * Pairs a QuickCode with the data access used for it, where the alias fixes IDataAccess to the
 * ParadigmPlus.Data interface, plus a public ResultImage field that the constructor leaves null.
 */
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.SeldaVex.UI
{
    using IDataAccess = ZALDETIA.ParadigmPlus.Data.IDataAccess;

    public class QuickCodeImageLoadingArguments
    {
        public QuickCodeImageLoadingArguments(QuickCode QuickCode, IDataAccess DataAccess)
        {
            this.QuickCode = QuickCode;            
            this.DataAccess = DataAccess;
        }

        public QuickCode QuickCode
        {
            get;
            set;
        }

        public IDataAccess DataAccess
        {
            get;
            set;
        }

        public System.Windows.Media.Imaging.BitmapImage ResultImage;
    }
}
