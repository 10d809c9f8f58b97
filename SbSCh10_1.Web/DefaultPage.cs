/*
 * Declares an empty public page class with no members.
 */
namespace SbSCh10_1.Web
{
    public class DefaultPage
    {
    }
}
