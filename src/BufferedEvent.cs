using Assets.Scripts.Enumerations;

/// <summary>
/// A received RPC, kept so that a repeat with the same sender, type and send time is ignored.
/// </summary>
public class BufferedEvent
{
    public BufferedEvent(int otherBotPhotonViewId, BufferedEventType eventType, object[] data, double rpcPhotonTime)
    {
        OtherBotPhotonViewId = otherBotPhotonViewId;
        EventType = eventType;
        Data = data;
        RPCPhotonTime = rpcPhotonTime;
    }

    public int OtherBotPhotonViewId { get; private set; }

    public BufferedEventType EventType { get; private set; }

    public object[] Data { get; private set; }

    public double RPCPhotonTime { get; private set; }
}
