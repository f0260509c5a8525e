namespace Galrovo.Driver
{
    /// <summary>
    /// State of one PLC bit or digital output; a bool casts to it directly.
    /// </summary>
    public enum BIT_STA
    {
        RESET = 0,
        SET = 1,
    }
}
