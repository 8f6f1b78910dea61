// The outcome of a keyword check, which Service.Filter maps from the native filter status.
namespace QuaviNex.KeywordFilter
{
    public enum Result
    {
        OK,
        GRAY,
        BLACK,
        ERROR,
    }
}
