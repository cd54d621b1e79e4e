/*
 * The results an autoloader run can end with, one value each.
 */
namespace ZALDETIA.AutoloaderLib
{
    public enum AutoloaderReturnCode
    {
        Success,
        SystemError,
        ServerUpdating,
        Canceled,
        FileNotFound
    }
}
