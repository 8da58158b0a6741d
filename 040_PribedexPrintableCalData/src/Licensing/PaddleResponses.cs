namespace Pribedex.PrintableCal.Data.Licensing
{
    /// <summary>
    /// The billing service's price list; nothing reads its fields.
    /// </summary>
    public class PaddlePricesResponse
    {
    }

    /// <summary>
    /// The billing service's answer to a plan change; nothing reads its fields.
    /// </summary>
    public class PaddleSubscriptionMoveUserResponse
    {
    }
}
