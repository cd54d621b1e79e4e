// SQLHelper imports ZALDETIA.CommonLibrary.QuoteDataManager, but uses none of its types; the
// namespace is declared here so that the import resolves.
namespace ZALDETIA.CommonLibrary.QuoteDataManager
{
}
