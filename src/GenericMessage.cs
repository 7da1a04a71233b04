/// <summary>
/// Message carrying one value of type T.
/// </summary>
public class GenericMessage<T> : BasicMessage
{
    public GenericMessage(T value)
    {
        Value = value;
    }

    public T Value { get; private set; }
}
