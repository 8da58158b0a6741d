namespace Pribedex.PrintableCal.Data.Licensing
{
    /// <summary>
    /// One computer a licence is activated on, as the licence server reports it.
    /// </summary>
    public class Activation
    {
        public string ComputerName { get; set; }

        public string RegisteredTo { get; set; }
    }
}
