namespace ColorPicker
{
    /// <summary>An event carrying one value, such as the colour a picker changed to.</summary>
    public class EventArgs<T> : System.EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
