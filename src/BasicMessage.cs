/// <summary>
/// Message sent through the Messenger; subclasses carry extra data.
/// </summary>
public class BasicMessage
{
    public BasicMessage()
    {
        Message = string.Empty;
    }

    public string Message { get; set; }
}
