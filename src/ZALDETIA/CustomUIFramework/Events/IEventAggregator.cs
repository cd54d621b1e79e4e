namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>Hands out one instance of each event type, through which publishers reach subscribers.</summary>
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : CustomUIEventBase, new();
    }
}
