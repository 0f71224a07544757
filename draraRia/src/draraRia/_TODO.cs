/*
 * Declares an empty internal class with no members.
 */
namespace draraRia
{
    class _TODO
    {
    }
}
