/*
 * Declares an empty MarkDown class with no members.
 */
namespace System
{
    public class MarkDown
    {
    }
}
