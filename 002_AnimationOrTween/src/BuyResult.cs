/// <summary>
/// Holds the outcome of a purchase attempt: a PurchaseResult and, for failures, a
/// PurchaseErrorReason. Both are exposed as plain get/set properties with no validation.
/// </summary>
public class BuyResult
{
    public enum PurchaseErrorReason
    {
        NoConnection,
        Denied,
    }

    public enum PurchaseResult
    {
        Sucess,
        NotEnoughCurrency,
        Error,
    }

    private PurchaseResult _result;
    private PurchaseErrorReason _errorReason;

    public PurchaseResult Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public PurchaseErrorReason ErrorReason
    {
        get { return _errorReason; }
        set { _errorReason = value; }
    }
}
