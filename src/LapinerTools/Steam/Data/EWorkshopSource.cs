/*
 * Three workshop item sources: public, subscribed and owned.
 */
namespace LapinerTools.Steam.Data
{
    public enum EWorkshopSource
    {
        PUBLIC,
        SUBSCRIBED,
        OWNED
    }
}
