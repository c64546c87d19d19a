
/*
 * Singleton factory that returns a new ProxyEngineController on every call. It passes along the
 * given controller URL, or null from the overload without one. The private constructor leaves
 * Instance as the only way to get the factory.
 */
namespace DrariFen.EvriMex
{
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand,
       Name = "FullTrust")]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand,
        Name = "FullTrust")]
  public class ProxyEngineControllerFactory : EngineControllerFactory
  {
    #region Singleton

    private ProxyEngineControllerFactory() { }
    public static readonly ProxyEngineControllerFactory Instance = new ProxyEngineControllerFactory();

    #endregion

    public override IEngineController GetEngineController()
    {
      return new ProxyEngineController(null);
    }

    public override IEngineController GetEngineController(string controllerURL)
    {
      return new ProxyEngineController(controllerURL);
    }
  }
}
