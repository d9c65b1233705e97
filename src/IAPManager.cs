using System;

/// <summary>
/// In-app purchases through the app store.
/// </summary>
public static class IAPManager
{
    /// <summary>
    /// A character's product id: its name lower-cased, without commas and spaces.
    /// </summary>
    public static string GetProductIDFromCharacterName(string name)
    {
        return name.ToLower().Replace(",", string.Empty).Replace(" ", string.Empty);
    }

    /// <summary>
    /// The store's price text for the product; empty when the store has none.
    /// </summary>
    public static string GetCostText(string productID)
    {
        string price;
        return AppStore.catalog.TryGetValue(productID, out price) ? price : string.Empty;
    }

    public static void BuyProduct(string productID, Action<string> onSuccess, Action<string> onFail)
    {
        AppStore.Purchase(productID, paid =>
        {
            if (paid)
                onSuccess(productID);
            else
                onFail(productID);
        });
    }
}
