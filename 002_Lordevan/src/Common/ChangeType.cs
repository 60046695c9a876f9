/*
 * Lists four change kinds: added, removed, replaced and cleared.
 */
namespace Lordevan.Common
{
    public enum ChangeType 
    {
        Added,
        Removed,
        Replaced,
        Cleared
    } 

}
