// Stand-in for the maker's plugin product key list.
public class IAPKeys
{
    public enum ProductKeys
    {
        BundleI,
        BundleII,
        FullGameVersionUpgrade
    }
}
