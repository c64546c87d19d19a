/*
 * Explicit share visibility and access codes; READ_WRITE is 3 rather than 2.
 */
namespace DrariFen.Utility
{

    public enum ShareType
    {
        PRIVATE = 0,
        PUBLIC = 1
    }

    public enum SharePermission
    {
        READ_ONLY = 1,
        READ_WRITE = 3
    }

}
