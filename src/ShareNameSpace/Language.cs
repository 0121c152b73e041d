/*
 * A two-value language choice: FA is 0 and EN is 1.
 */
namespace ShareNameSpace
{
    public enum Language
    {
        FA,
        EN
    }
}
