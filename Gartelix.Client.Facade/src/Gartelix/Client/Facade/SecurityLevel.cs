/*
 * Security levels reported for the engine and jobs, from Error (0) up to High (3).
 */
namespace Gartelix.Client.Facade
{
    public enum SecurityLevel : int
    {
        Error = 0,
        Low               ,
        Medium            ,
        High              ,
    }
}
