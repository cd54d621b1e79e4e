namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Level of a message of a catalogue (PK) update, as its ErrorLevel attribute in the message XML:
    /// an error 0 and a warning 1 (the global series change reads them so).
    /// </summary>
    public enum PKConversionErrorLevelsCommonLibrary
    {
        Error = 0,
        Warning = 1,
        FatalError = 2,
        RequiresConfigurator = 3
    }
}
