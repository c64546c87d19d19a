
/*
 * Abstract base for factories that return an IEngineController, with or without a configuration
 * path. Both attributes demand full trust of immediate callers and of subclasses.
 */
namespace DrariFen.EvriMex
{
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Name = "FullTrust")]
    [System.Security.Permissions.PermissionSetAttribute(System.Security.Permissions.SecurityAction.InheritanceDemand, Name = "FullTrust")]
  public abstract class EngineControllerFactory
  {
    public abstract IEngineController GetEngineController();

    public abstract IEngineController GetEngineController(string pathToConfig);
  }
}
