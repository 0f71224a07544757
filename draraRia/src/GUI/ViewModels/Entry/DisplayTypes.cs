/*
 * Two display states as enum values: SearchForAll is 0, MoreThan100EntriesFound is 1.
 */
namespace draraRia.Lib.GUI.ViewModels.Entry
{
    public enum DisplayTypes
    {
        SearchForAll,
        MoreThan100EntriesFound
    }
}
