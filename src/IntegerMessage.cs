/// <summary>
/// Text message with an integer value, the player index it is meant for.
/// </summary>
public sealed class IntegerMessage : GenericMessage<int>
{
    public IntegerMessage(string message, int value)
        : base(value)
    {
        Message = message;
    }
}
