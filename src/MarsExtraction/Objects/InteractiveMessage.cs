namespace MarsExtraction.Objects
{
    /// <summary>
    /// A message sent through the Messenger, e.g. Name "door.unlock" with a door's Id as Value.
    /// </summary>
    [System.Serializable]
    public class InteractiveMessage
    {
        public string Name;
        public string Value;
    }
}
