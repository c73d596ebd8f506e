/// <summary>
/// Holds store product fields as plain strings. It also provides a LocalData singleton, created on
/// demand, whose _needPermissionCallback DalnoRexSDKCallback.NeedPermissionCallback invokes when it
/// is set.
/// </summary>
public class InAppProductStoreInfo
{
    public string productId;
    public string price;
    public string priceDesc;
    public string priceCurrencyCode;
    public string title;
    public string description;
    public string formattedPrice;
}

public class LocalData
{
    public delegate void NeedPermissionCallback();
    public NeedPermissionCallback _needPermissionCallback;

    private static LocalData instance;
    public static LocalData Instance
    {
        get
        {
            // Created on first access and reused afterwards.
            if (instance == null)
            {
                instance = new LocalData();
            }
            return instance;
        }
    }
}
