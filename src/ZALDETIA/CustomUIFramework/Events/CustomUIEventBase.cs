namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>Base of the events an IEventAggregator hands out.</summary>
    public abstract class CustomUIEventBase
    {
        /// <summary>False for an event that only one subscriber may answer.</summary>
        protected virtual bool AllowMultipleSubscribers
        {
            get { return true; }
        }
    }
}
